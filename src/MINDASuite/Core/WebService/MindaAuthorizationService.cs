/*
 * Gets OAuth2 tokens through OAuth2Client, by password or by the stored refresh token. It stores
 * the tokens and their expiry in the settings store, and the user's name, ID and display name in
 * MindaApplicationSettings. GetAccessToken calls SignIn with no arguments when the expiry is
 * missing or past. One lock covers all three methods, so a renewal and a sign-out cannot
 * interleave.
 */
using System;
using System.Globalization;
using DORVIREN.MINDASuite.Core.Exceptions;
using DORVIREN.MINDASuite.Core.Services;

namespace DORVIREN.MINDASuite.Core.WebService
{
	/// <summary>
	/// Signs in to the MINDA web API with OAuth2 and keeps the tokens in the settings store.
	/// </summary>
	public class MindaAuthorizationService : IMindaAuthorizationService
	{
		private const string ACCESS_TOKEN = "MindaAccessToken";
		private const string REFRESH_TOKEN = "MindaRefreshToken";
		private const string ACCESS_TOKEN_EXPIRY = "MindaAccessTokenExpiry";

		/// <summary>
		/// Monitor locks are reentrant, so GetAccessToken can call SignIn while it holds this lock.
		/// </summary>
		private readonly object _lock = new object();
		private readonly OAuth2Client _oAuth2Client;
		private readonly ISettingsService _settingsService;
		private readonly MindaApplicationSettings _settings;

		public MindaAuthorizationService(OAuth2Client oAuth2Client, ISettingsService settingsService, MindaApplicationSettings settings)
		{
			_oAuth2Client = oAuth2Client;
			_settingsService = settingsService;
			_settings = settings;
		}

		/// <summary>
		/// Throws MindaAuthorizationException when the web API refuses the password or the stored
		/// refresh token, or when there is no refresh token to renew with.
		/// </summary>
		public void SignIn(string username = null, string password = null)
		{
			lock (_lock)
			{
				OAuth2Token token;
				// Only a null username selects the refresh grant; an empty username still goes to
				// the password grant.
				if (username != null)
				{
					token = _oAuth2Client.RequestToken(username, password);
				}
				else
				{
					var refreshToken = _settingsService.GetString(REFRESH_TOKEN, null);
					if (refreshToken == null)
					{
						throw new MindaAuthorizationException("Not signed in");
					}
					token = _oAuth2Client.RefreshToken(refreshToken);
				}

				// Nothing is written until the request succeeds, so a refused request leaves the
				// earlier tokens in place.
				_settingsService.SetString(ACCESS_TOKEN, token.AccessToken);
				_settingsService.SetString(REFRESH_TOKEN, token.RefreshToken);
				// Stored as a round-trip UTC string. For example, expires_in 3600 at 10:00 UTC
				// stores 11:00 UTC.
				_settingsService.SetString(ACCESS_TOKEN_EXPIRY, DateTime.UtcNow.AddSeconds(token.ExpiresIn).ToString("o"));
				_settings.Username = token.UserName;
				_settings.UserID = token.UserId;
				_settings.UserDisplayName = token.DisplayName;
			}
		}

		public void SignOut()
		{
			lock (_lock)
			{
				// Null removes each key. The next GetAccessToken then finds no expiry and tries to
				// renew, finds no refresh token, and throws MindaAuthorizationException.
				_settingsService.SetString(ACCESS_TOKEN, null);
				_settingsService.SetString(REFRESH_TOKEN, null);
				_settingsService.SetString(ACCESS_TOKEN_EXPIRY, null);
				_settings.Username = null;
				_settings.UserID = null;
				_settings.UserDisplayName = null;
			}
		}

		public string GetAccessToken()
		{
			lock (_lock)
			{
				var expiry = _settingsService.GetString(ACCESS_TOKEN_EXPIRY, null);
				if (expiry == null || DateTime.Parse(expiry, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) <= DateTime.UtcNow)
				{
					SignIn();
				}
				return _settingsService.GetString(ACCESS_TOKEN, null);
			}
		}
	}
}
