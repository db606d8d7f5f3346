/*
 * Fetches the herds the user may see: GetHerds takes an access token from the authorization
 * service, sends an authorized GET through OAuth2Client and reads the JSON answer as Herd objects;
 * derived services reuse both protected fields.
 */
using System.Collections.Generic;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDASuite.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Services;
using Newtonsoft.Json;

namespace DORVIREN.MINDASuite.Core.WebService
{
	/// <summary>
	/// The MINDA web API calls every MINDA app makes; an app's own service derives from this.
	/// </summary>
	public class MindaAPIService : IMindaAPIService
	{
		protected readonly OAuth2Client _oAuth2Client;
		protected readonly IMindaAuthorizationService _mindaAuthorizationService;

		public MindaAPIService(OAuth2Client oAuth2Client, IMindaAuthorizationService mindaAuthorizationService)
		{
			_oAuth2Client = oAuth2Client;
			_mindaAuthorizationService = mindaAuthorizationService;
		}

		public IEnumerable<Herd> GetHerds()
		{
			var url = AppConstants.MINDA_API_URL + "/Services/ITOperations.Mobile/v0/herds";
			// The token is fetched before the request is sent; a refused or failed request throws
			// from OAuth2Client before any JSON is read.
			return JsonConvert.DeserializeObject<List<Herd>>(_oAuth2Client.GetRequest(url, _mindaAuthorizationService.GetAccessToken()));
		}
	}
}
