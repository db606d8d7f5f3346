using System;

namespace DORVIREN.MINDASuite.Core.Exceptions
{
	/// <summary>
	/// A request to the MINDA web API failed: no answer (network) or an error status.
	/// </summary>
	public class MindaWebServiceException : Exception
	{
		public MindaWebServiceException(string message, Exception innerException = null)
			: base(message, innerException)
		{
		}
	}
}
