namespace DORVIREN.MINDASuite.Core.Services
{
	public interface IMindaAuthorizationService
	{
		/// <summary>
		/// Signs in with the given username and password; with none, renews the sign-in with the
		/// stored refresh token.
		/// </summary>
		void SignIn(string username = null, string password = null);

		/// <summary>
		/// Forgets the tokens and the signed-in user.
		/// </summary>
		void SignOut();

		/// <summary>
		/// A valid access token, renewed first when it has expired.
		/// </summary>
		string GetAccessToken();
	}
}
