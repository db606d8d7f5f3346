using Newtonsoft.Json;

namespace DORVIREN.MINDASuite.Core.WebService
{
	/// <summary>
	/// The answer to an OAuth2 token request, with the signed-in user.
	/// </summary>
	public class OAuth2Token
	{
		[JsonProperty("access_token")]
		public string AccessToken { get; set; }

		[JsonProperty("refresh_token")]
		public string RefreshToken { get; set; }

		/// <summary>
		/// Seconds the access token stays valid.
		/// </summary>
		[JsonProperty("expires_in")]
		public int ExpiresIn { get; set; }

		[JsonProperty("user_id")]
		public string UserId { get; set; }

		[JsonProperty("user_name")]
		public string UserName { get; set; }

		[JsonProperty("display_name")]
		public string DisplayName { get; set; }
	}
}
