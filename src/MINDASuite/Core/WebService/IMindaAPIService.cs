using System.Collections.Generic;
using DORVIREN.MINDASuite.Core.Domain.Model;

namespace DORVIREN.MINDASuite.Core.WebService
{
	public interface IMindaAPIService
	{
		/// <summary>
		/// The herds the signed-in user may see.
		/// </summary>
		IEnumerable<Herd> GetHerds();
	}
}
