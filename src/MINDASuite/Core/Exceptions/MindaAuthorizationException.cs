namespace DORVIREN.MINDASuite.Core.Exceptions
{
	/// <summary>
	/// The web API refused the sign-in or the token: a wrong username or password, an unknown
	/// refresh token (400 invalid_grant), or an access token it does not accept (401); also thrown
	/// when a token is asked for with no one signed in.
	/// </summary>
	public class MindaAuthorizationException : MindaWebServiceException
	{
		public MindaAuthorizationException(string message)
			: base(message)
		{
		}
	}
}
