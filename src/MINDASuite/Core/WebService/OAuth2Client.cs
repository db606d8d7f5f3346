using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDASuite.Core.Exceptions;
using Newtonsoft.Json;

namespace DORVIREN.MINDASuite.Core.WebService
{
	/// <summary>
	/// Talks to the MINDA web API: the OAuth2 token requests at AppConstants.MINDA_API_URL + "/token",
	/// and GET and PUT requests with a bearer token. A request that fails throws a
	/// MindaAuthorizationException when authorisation is refused, else a MindaWebServiceException.
	/// </summary>
	public class OAuth2Client
	{
		private static readonly HttpClient _httpClient = new HttpClient();

		/// <summary>
		/// The body of the answer; an empty string for 204 No Content.
		/// </summary>
		public string GetRequest(string url, string accessToken)
		{
			var request = new HttpRequestMessage(HttpMethod.Get, url);
			request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
			using (var response = Send(request))
			{
				return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			}
		}

		public HttpStatusCode PutRequest(string url, string json, string accessToken)
		{
			var request = new HttpRequestMessage(HttpMethod.Put, url);
			request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
			request.Content = new StringContent(json, Encoding.UTF8, "application/json");
			using (var response = Send(request))
			{
				return response.StatusCode;
			}
		}

		/// <summary>
		/// The password grant.
		/// </summary>
		public OAuth2Token RequestToken(string username, string password)
		{
			return TokenRequest(new Dictionary<string, string> {
				{ "grant_type", "password" },
				{ "username", username },
				{ "password", password }
			});
		}

		/// <summary>
		/// The refresh_token grant.
		/// </summary>
		public OAuth2Token RefreshToken(string refreshToken)
		{
			return TokenRequest(new Dictionary<string, string> {
				{ "grant_type", "refresh_token" },
				{ "refresh_token", refreshToken }
			});
		}

		private OAuth2Token TokenRequest(Dictionary<string, string> form)
		{
			var request = new HttpRequestMessage(HttpMethod.Post, AppConstants.MINDA_API_URL + "/token");
			request.Content = new FormUrlEncodedContent(form);
			using (var response = Send(request))
			{
				return JsonConvert.DeserializeObject<OAuth2Token>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
			}
		}

		/// <summary>
		/// Returns a successful answer; a 401, or a 400 invalid_grant from the token request, throws
		/// MindaAuthorizationException; no answer or any other status throws MindaWebServiceException.
		/// </summary>
		private HttpResponseMessage Send(HttpRequestMessage request)
		{
			HttpResponseMessage response;
			try
			{
				response = _httpClient.SendAsync(request).GetAwaiter().GetResult();
			}
			catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
			{
				throw new MindaWebServiceException(request.Method + " " + request.RequestUri + " failed: " + ex.Message, ex);
			}
			if (response.IsSuccessStatusCode)
			{
				return response;
			}
			var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			var message = string.Format("{0} {1} answered {2} {3}", request.Method, request.RequestUri, (int)response.StatusCode, body);
			var status = response.StatusCode;
			response.Dispose();
			if (status == HttpStatusCode.Unauthorized || (status == HttpStatusCode.BadRequest && body.Contains("invalid_grant")))
			{
				throw new MindaAuthorizationException(message);
			}
			throw new MindaWebServiceException(message);
		}
	}
}
