/*
 * Runs the authorization service, MindaMatingAPIService, and the refresh and upload services over
 * HTTP against the MindaApi web app, which is started on a free loopback port. Results are stored
 * in a fresh SQLite file. The web app is shared by every test in the assembly, so each test signs
 * in for itself. The sign-in test checks token reuse and renewal, and how refused requests are
 * told apart from failed ones. The refresh test checks what is downloaded, and the upload test
 * follows three events to what the web app received and to its pending count.
 */
using System;
using System.Linq;
using System.Threading;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDAMating.Core.WebService;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDASuite.Core.Exceptions;
using DORVIREN.MINDASuite.Core.WebService;
using MindaApi;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DORVIREN.MINDAMating.Tests
{
	/// <summary>
	/// The app's web API code against the stand-in of stubs/MindaApi, over a real SQLite file.
	/// </summary>
	public class WebApiTests : IDisposable
	{
		/// <summary>
		/// These are herd numbers the web app serves: one with animals, one that receives uploads,
		/// and one with no animals.
		/// </summary>
		private const string HerdWithAnimals = "30012345";
		private const string UploadHerd = "30023456";
		private const string HerdWithoutAnimals = "30034567";

		/// <summary>
		/// Reading WebApiStandIn.Data starts the web app on first use, and the module initializer
		/// has already pointed MINDA_API_URL at it.
		/// </summary>
		private readonly MindaData _standIn = WebApiStandIn.Data;
		private readonly CoreTestDatabase _db = new CoreTestDatabase();
		/// <summary>
		/// Tokens are kept apart from the app settings so that the test can edit the stored expiry
		/// directly.
		/// </summary>
		private readonly MemorySettingsService _tokenStore = new MemorySettingsService();
		private readonly MindaAuthorizationService _authorization;
		private readonly MindaMatingAPIService _api;
		private readonly RefreshHerdsAndAnimalsService _refresh;

		public WebApiTests()
		{
			_authorization = new MindaAuthorizationService(new OAuth2Client(), _tokenStore, _db.Settings);
			// The API service gets its access tokens from _authorization, so its requests fail
			// with an authorization error until SignIn.
			_api = new MindaMatingAPIService(new OAuth2Client(), _authorization);
			_refresh = new RefreshHerdsAndAnimalsService(_api, _db.Query, _db.Settings);
		}

		public void Dispose() { _db.Dispose(); }

		[Fact]
		public void SignInKeepsTheUserAndARenewableTokenAndRefusalsAreToldApartFromFailures()
		{
			Assert.Throws<MindaAuthorizationException>(() => _authorization.SignIn("farmer", "wrong"));
			// A refused sign-in stores no user.
			Assert.Null(_db.Settings.Username);
			Assert.Throws<MindaAuthorizationException>(() => _api.GetHerds());

			_authorization.SignIn("farmer", "mating1");
			Assert.Equal(("farmer", "1001", "Jane Farmer"), (_db.Settings.Username, _db.Settings.UserID, _db.Settings.UserDisplayName));
			string token = _authorization.GetAccessToken();
			// An unexpired token is reused.
			Assert.Equal(token, _authorization.GetAccessToken());
			// Backdating the stored expiry, written in round-trip format, makes the next call
			// fetch a new token.
			_tokenStore.SetString("MindaAccessTokenExpiry", DateTime.UtcNow.AddMinutes(-1).ToString("o"));
			Assert.NotEqual(token, _authorization.GetAccessToken());
			Assert.Equal(3, _api.GetHerds().Count());

			OAuth2Client client = new OAuth2Client();
			// A token the server rejects is reported as MindaAuthorizationException.
			Assert.Throws<MindaAuthorizationException>(() => client.GetRequest(AppConstants.MINDA_API_URL + "/Services/ITOperations.Mobile/v0/herds", token + "x"));
			// Nothing listens on port 1, so the connection fails and is reported as
			// MindaWebServiceException instead.
			Assert.Throws<MindaWebServiceException>(() => client.GetRequest("http://127.0.0.1:1/", token));

			_authorization.SignOut();
			Assert.Null(_db.Settings.Username);
			// After SignOut, asking for a token throws.
			Assert.Throws<MindaAuthorizationException>(() => _authorization.GetAccessToken());
		}

		[Fact]
		public void RefreshDownloadsTheUsersHerdsAndTheirAnimalsIntoSQLite()
		{
			_authorization.SignIn("farmer", "mating1");
			_refresh.DownloadHerdsSync();
			_refresh.DownloadAnimalsSyncWithRefresh(HerdWithAnimals);
			_refresh.DownloadAnimalsSyncWithRefresh(HerdWithoutAnimals);

			// Exactly these three herds are expected. The BP1 herd that CoreTestDatabase inserted
			// is gone, so the download replaces the herd table.
			Assert.Equal(new[] { ("30012345", "BCDF", "Green Pastures Ltd"), ("30023456", "KLMN", "Hillside Dairy"), ("30034567", "TRV", "River Flats Farm") },
				_db.Query.GetAllHerds().OrderBy(x => x.AnimalGroupBPNumber).Select(x => (x.AnimalGroupBPNumber, x.Name, x.CustomerName)));
			var animals = _db.Query.GetAnimals(HerdWithAnimals);
			Assert.Equal(10, animals.Count);
			// For every animal, group 2 of DomainHelper.BirthIDRegex is expected to equal the
			// herd's name.
			Assert.All(animals, x => Assert.Equal("BCDF", DomainHelper.BirthIDRegex.Match(x.BirthId).Groups[2].Value));
			Assert.Equal(new[] { "BCDF-17-40", "BCDF-19-41" }, _db.Query.GetBulls(HerdWithAnimals).Select(x => x.BirthId).OrderBy(x => x));
			Animal inHeat = animals.Single(x => x.ManagementNumber == 102);
			// The heat date is compared by its date part only.
			Assert.Equal(DateTime.Today.AddDays(-5), inHeat.LastHeatDate.Value.Date);
			Assert.Equal(2, animals.Count(x => x.HasContractMating));
			Assert.False(_db.Query.AnimalsExistForHerd(HerdWithoutAnimals));

			_authorization.SignIn("visitor", "mating2");
			_refresh.DownloadHerdsSync();
			// Signing in as a user with no herds and downloading again empties the local herd
			// table.
			Assert.Empty(_db.Query.GetAllHerds());
		}

		[Fact]
		public void UploadedEventsReachTheStandInWithTheirFieldsAndCountAsPending()
		{
			_authorization.SignIn("farmer", "mating1");
			_refresh.DownloadHerdsSync();
			_refresh.DownloadNumberOfPending(UploadHerd);
			// Before any upload, the pending count stays null rather than 0.
			Assert.Null(_db.Query.GetHerd(UploadHerd).EventsInHoldingPen);

			AnimalEvent heat = AddCompleteEvent(EventType.Heat, 2101, x => { });
			AnimalEvent diy = AddCompleteEvent(EventType.DIYMating, 2102, x => { x.Product = Product.Nominated; x.BullCode = 123456; x.SemenBatchCode = "B1234"; });
			AnimalEvent natural = AddCompleteEvent(EventType.NaturalMating, 2103, x => x.BullAnimalKey = 2151);
			UploadService upload = new UploadService(_api, _db.Query);
			int completed = -1;
			using ManualResetEventSlim done = new ManualResetEventSlim();
			// The handler is set before ForceNext so that a fast pass is not missed.
			upload.UploadsCompleted += count => { completed = count; done.Set(); };
			upload.ForceNext();
			Assert.True(done.Wait(10000));

			// All three events succeed, so none are left unsent.
			Assert.Equal(3, completed);
			Assert.Empty(_db.Query.GetUnsentEvents());
			// Events are filtered to UploadHerd because the web app and its received events are
			// shared across tests. ToDictionary also requires exactly one event of each type.
			var received = _standIn.Events.Where(x => x.AnimalGroupBPNumber == UploadHerd).ToDictionary(x => x.EventType, x => x.Body);
			JObject heatSent = received["ITOperations.Mating.HeatEvent"];
			// EventId carries the cow's Id as text, and Date carries the event date in UTC.
			Assert.Equal((heat.AssociatedCows[0].Id.ToString(), 2101, heat.EventDate.ToUniversalTime()), ((string)heatSent["EventId"], (int)heatSent["AnimalKey"], (DateTime)heatSent["Date"]));
			JObject diySent = received["ITOperations.Mating.DiyMatingEvent"];
			Assert.Equal((2102, "Nominated", 123456, "B1234", "DORVIREN"), ((int)diySent["AnimalKey"], (string)diySent["MatingChargeType"], (int)diySent["BullId"], (string)diySent["SemenBatchNumber"], (string)diySent["SemenBatchProvider"]));
			JObject naturalSent = received["ITOperations.Mating.NaturalMatingEvent"];
			Assert.Equal((2103, 2151, "Natural"), ((int)naturalSent["AnimalKey"], (int)naturalSent["BullAnimalKey"], (string)naturalSent["MatingType"]));

			_refresh.DownloadNumberOfPending(UploadHerd);
			// The three uploaded events now come back as pending.
			Assert.Equal(3, _db.Query.GetHerd(UploadHerd).EventsInHoldingPen);
		}

		/// <summary>
		/// A complete event yesterday in the herd the uploads go to, with one cow.
		/// </summary>
		private AnimalEvent AddCompleteEvent(EventType type, int cowKey, Action<AnimalEvent> fill)
		{
			// AddEvent files the event under BP1 and dates it yesterday.
			AnimalEvent animalEvent = _db.AddEvent(type, DateTime.Today.AddDays(-1), EventStatus.Complete, cowKey);
			// The event is moved to the upload herd before fill adds the type's own fields.
			animalEvent.AnimalGroupBPNumber = UploadHerd;
			fill(animalEvent);
			// Saving again stores both the herd change and the fields from fill. The cow rows from
			// AddEvent are not saved again.
			_db.Query.UpdateEvent(animalEvent);
			return animalEvent;
		}
	}
}
