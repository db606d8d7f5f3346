/*
 * Calls the remote API to download a herd's mating animals, count its pending mating events and
 * upload heat, DIY and natural mating events. Each call first gets an access token from the
 * inherited authorization service. It then hands that token to the inherited OAuth2 client, along
 * with a URL built from the API base, a fixed version "0" and either a herd BP number or an event
 * id. The three upload methods share one shape: serialize the DTO, PUT it, return true only for
 * 204 No Content, and log and return false on an exception.
 */
using System.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using DORVIREN.MINDAMating.Core.WebService.DTO;
using Newtonsoft.Json;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDASuite.Core.Utilities;
using DORVIREN.MINDASuite.Core.Exceptions;
using DORVIREN.MINDASuite.Core.WebService;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDASuite.Core.Services;

namespace DORVIREN.MINDAMating.Core.WebService
{
	public class MindaMatingAPIService : MindaAPIService, IMindaMatingAPIService
	{
		private readonly string TAG = string.Format("{0} {1} {2}", AppConstants.TAG, MatingAppConstants.TAG, "MINDAMatingAPIService");

		public MindaMatingAPIService(OAuth2Client oAuthClient, IMindaAuthorizationService mindaAuthorizationService)
			: base(oAuthClient, mindaAuthorizationService)
		{
		}

		public int? GetPendingEvents(string animalGroupBPNumber)
		{
			var accessToken = _mindaAuthorizationService.GetAccessToken();
			var url = string.Format("{0}/Services/ITOperations.EventProcessing/v{1}/pendingevents/{2}", AppConstants.MINDA_API_URL, "0", animalGroupBPNumber);
			var requestResult = _oAuth2Client.GetRequest(url, accessToken);
            LogHelper.Info(TAG, requestResult);
            // An empty body or this exact 204 message means no pending events; any other body is
            // parsed as JSON.
            if (string.IsNullOrEmpty(requestResult) || requestResult == "204 NoContent - There are no pending events in this herd")
            {
                return null; // No pending events
            }
            else
            {
                PendingEventCountDTO returnData = JsonConvert.DeserializeObject<PendingEventCountDTO>(requestResult);
                // Only the three mating event types count, and Sum over int? skips null counts and
                // gives 0 (not null) when nothing matches. For example, Heat 2, DiyMating null,
                // NaturalMating 3 and another type with 5 sum to 5.
                int? sum = returnData.EventSummaries.Where(o => o.EventType == "ITOperations.Mating.HeatEvent" || o.EventType == "ITOperations.Mating.DiyMatingEvent" || o.EventType == "ITOperations.Mating.NaturalMatingEvent").Sum(x => x.Count);
                return sum;
            }
		}

        /// <summary>
        /// Returns the raw response body for the herd's mating animals without parsing it;
        /// GetAnimals deserializes it.
        /// </summary>
        public string GetAnimalsJSON(string animalGroupBPNumber)
        {
            LogHelper.Info(TAG, "Getting Animals");
            var accessToken = _mindaAuthorizationService.GetAccessToken();
            LogHelper.Verbose(TAG, "Got Token");
            var url = string.Format("{0}/Services/ITOperations.Mobile/v{1}/matinganimals/{2}", AppConstants.MINDA_API_URL, "0", animalGroupBPNumber);
            LogHelper.Verbose(TAG, "url: {0}", url);
            return _oAuth2Client.GetRequest(url, accessToken);
        }

		public IEnumerable<AnimalDTO> GetAnimals(string animalGroupBPNumber)
		{
            var animalsJson = GetAnimalsJSON(animalGroupBPNumber);
			LogHelper.Verbose(TAG, animalsJson);
            HerdDTO herd = JsonConvert.DeserializeObject<HerdDTO>(animalsJson);
            // A JSON body of "null" or an empty string deserializes to null and, like a herd with
            // no animal list, is treated as an empty herd.
            if (herd == null || herd.Animals == null)
            {
                LogHelper.Verbose(TAG, "No animals");
                return new List<AnimalDTO>();
            }
            else
            {
                LogHelper.Verbose(TAG, "Got {0} Animals", (herd.Animals as List<AnimalDTO>).Count.ToString());
                return herd.Animals;
            }
		}


		public bool PutHeatEvent(HeatEventDTO heat)
		{
			// The token is fetched outside the try block, so a failure here propagates to the
			// caller instead of becoming false.
			var accessToken = _mindaAuthorizationService.GetAccessToken();
			try
			{
				string putData = JsonConvert.SerializeObject(heat);
				LogHelper.Verbose("PutHeatEvent", putData);
				// The event id appears in the URL as well as in the serialized body.
				var url = string.Format("{0}/Services/ITOperations.Mating/v{1}/event/heat/{2}", AppConstants.MINDA_API_URL, "0", heat.EventId);
				var requestResult = _oAuth2Client.PutRequest(url, putData, accessToken);
				// Any status other than 204, including 200 or 201, is reported as failure.
				if (requestResult != HttpStatusCode.NoContent)
				{
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				LogHelper.Error("PutHeatEvent", ex.Message + "\r\n" + ex.StackTrace);
				return false;
			}
		}

		public bool PutDIYMatingEvent(DIYMatingEventDTO diyMating)
		{
			// As in PutHeatEvent, a token failure escapes, while serialization and request errors
			// are caught below.
			var accessToken = _mindaAuthorizationService.GetAccessToken();
			try
			{
				string putData = JsonConvert.SerializeObject(diyMating);
				LogHelper.Verbose("PutDIYMatingEvent", putData);
				// Same URL layout as the heat upload, with the diymating segment.
				var url = string.Format("{0}/Services/ITOperations.Mating/v{1}/event/diymating/{2}", AppConstants.MINDA_API_URL, "0", diyMating.EventId);
				var requestResult = _oAuth2Client.PutRequest(url, putData, accessToken);
				if (requestResult != HttpStatusCode.NoContent)
				{
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				LogHelper.Error("PutDIYMatingEvent", ex.Message + "\r\n" + ex.StackTrace);
				return false;
			}
		}

		public bool PutNaturalMatingEvent(NaturalMatingDTO naturalMating)
		{
			// As in the other uploads, a token failure escapes, while serialization and request
			// errors are caught below.
			var accessToken = _mindaAuthorizationService.GetAccessToken();
			try
			{
				string putData = JsonConvert.SerializeObject(naturalMating);
				LogHelper.Verbose("PutNaturalMatingEvent", putData);
				// naturalMating.EventId holds the associated cow's Id, as set by the
				// NaturalMatingDTO constructor.
				var url = string.Format("{0}/Services/ITOperations.Mating/v{1}/event/naturalmating/{2}", AppConstants.MINDA_API_URL, "0", naturalMating.EventId);
				var requestResult = _oAuth2Client.PutRequest(url, putData, accessToken);
				if (requestResult != HttpStatusCode.NoContent)
				{
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				LogHelper.Error("PutNaturalMatingEvent", ex.Message + "\r\n" + ex.StackTrace);
				return false;
			}
		}
	}
}
