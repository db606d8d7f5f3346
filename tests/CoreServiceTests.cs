/*
 * Runs RefreshHerdsAndAnimalsService and UploadService against the test database and FakeApi, an
 * IMindaMatingAPIService whose answers the test sets and which records every DTO it is given. Each
 * pass goes through RunPass, which subscribes to the service's ending event before calling
 * ForceNext so that a quick pass cannot finish unseen. The refresh test checks what a download
 * replaces, keeps and derives, then how a failure and a lost connection are reported. The upload
 * test checks which cows are sent, how a refusal affects event status, and what each DTO carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDAMating.Core.WebService;
using DORVIREN.MINDAMating.Core.WebService.DTO;
using DORVIREN.MINDASuite.Core.Domain.Model;
using Xunit;

namespace DORVIREN.MINDAMating.Tests
{
	public class CoreServiceTests : IDisposable
	{
		private readonly CoreTestDatabase _db = new CoreTestDatabase();
		/// <summary>
		/// There is one FakeApi per test instance, so its lists, Error and Refused start empty or
		/// at their defaults.
		/// </summary>
		private readonly FakeApi _api = new FakeApi();

		public void Dispose() { _db.Dispose(); }

		/// <summary>
		/// Subscribes to the events that end a pass, forces one and waits for it.
		/// </summary>
		private static void RunPass(PeriodicService service, Action<Action> subscribe)
		{
			using ManualResetEventSlim done = new ManualResetEventSlim();
			// Subscribing first means a pass that finishes right after ForceNext still sets the
			// handle.
			subscribe(done.Set);
			service.ForceNext();
			// The wait lasts at most ten seconds, so a pass that never reports fails the test
			// instead of hanging it.
			Assert.True(done.Wait(10000));
		}

		[Fact]
		public void RefreshDownloadsHerdsAnimalsAndHoldingPenOrTellsWhyNot()
		{
			_db.Query.InsertAllHerds(new[] { new Herd { AnimalGroupBPNumber = "BP0", Name = "CDF" } });
			// Animal 9 is stored locally but not served, and animal 1 is marked as used, to see
			// what the download drops and what it keeps.
			_db.Query.UpdateAllAnimals(new[] { new Animal { AnimalKey = 1, AnimalGroupBPNumber = "BP1" }, new Animal { AnimalKey = 9, AnimalGroupBPNumber = "BP1" } }, "BP1");
			_db.Query.TrackAnimalUse(1);
			_db.Settings.SelectedHerdBPNumber = "BP1";
			_api.Herds = new List<Herd> { new Herd { AnimalGroupBPNumber = "BP1", Name = "BCD" }, new Herd { AnimalGroupBPNumber = "BP2", Name = "DFG" } };
			_api.Animals = new List<AnimalDTO>
			{
				new AnimalDTO { AnimalKey = 1, Sex = "F", BirthId = new BirthIdDTO { Prefix = "BCD", Year = 9, SequenceNumber = 12 }, HasContractMating = true },
				new AnimalDTO { AnimalKey = 2, Sex = "M", BirthId = new BirthIdDTO { Prefix = "BCD", Year = 18, SequenceNumber = 5 } }
			};
			RefreshHerdsAndAnimalsService refresh = new RefreshHerdsAndAnimalsService(_api, _db.Query, _db.Settings);
			List<string> seen = new List<string>();
			// These handlers record the order of the refresh events across all three passes.
			refresh.RefreshStart += () => seen.Add("start");
			refresh.RefreshFail += message => seen.Add("fail " + message);
			refresh.Suspended += () => seen.Add("suspended");

			RunPass(refresh, done => refresh.RefreshSuccess += done);

			// BP0, which exists only locally, is gone, so the herd list is replaced by what the
			// API returns.
			Assert.Equal(new[] { "BP1", "BP2" }, _db.Query.GetAllHerds().Select(x => x.AnimalGroupBPNumber).OrderBy(x => x));
			List<Animal> animals = _db.Query.GetAnimals("BP1").OrderBy(x => x.AnimalKey).ToList();
			// Birth ids are built as prefix-year-sequence, with the year padded to two digits but
			// the sequence not: year 9 gives "09", while sequence 5 stays "5".
			Assert.Equal(new[] { "BCD-09-12", "BCD-18-5" }, animals.Select(x => x.BirthId));
			Assert.Equal(new[] { false, true }, animals.Select(x => x.IsMale));
			Assert.True(animals[0].HasContractMating);
			Assert.NotNull(animals[0].LastUsed);
			// The 3 comes from FakeApi.GetPendingEvents, which returns 3 for any herd.
			Assert.Equal(3, _db.Query.GetHerd("BP1").EventsInHoldingPen);

			_api.Error = "herds unavailable";
			// With GetHerds throwing, the pass is expected to end in RefreshFail carrying the
			// exception's message.
			RunPass(refresh, done => refresh.RefreshFail += message => done());
			refresh.IsConnected = () => false;
			// With IsConnected false, the pass is expected to raise Suspended without
			// RefreshStart, so seen gains no third "start".
			RunPass(refresh, done => refresh.Suspended += done);
			Assert.Equal(new[] { "start", "start", "fail herds unavailable", "suspended" }, seen);
		}

		[Fact]
		public void UploadSendsEachUnsentCowOfCompleteEventsAndMarksWhatWasSent()
		{
			// Cow 1 is already uploaded, so only cow 2 of this event should be sent.
			AnimalEvent heat = _db.AddEvent(EventType.Heat, DateTime.Today, EventStatus.Complete, 1, 2);
			heat.AssociatedCows[0].Status = EventStatus.Uploaded;
			_db.Query.UpdateAssociatedCow(heat.AssociatedCows[0]);
			AnimalEvent diy = _db.AddEvent(EventType.DIYMating, DateTime.Today, EventStatus.Complete, 3);
			diy.Product = Product.NonDORVIREN;
			diy.BullCode = 77;
			diy.SemenBatchCode = "Q1";
			_db.Query.UpdateEvent(diy);
			AnimalEvent natural = _db.AddEvent(EventType.NaturalMating, DateTime.Today, EventStatus.Complete, 4, 5);
			natural.BullAnimalKey = 8;
			_db.Query.UpdateEvent(natural);
			// This is a DIY mating with a product but no bull code, and the test expects it to
			// fail.
			AnimalEvent noBull = _db.AddEvent(EventType.DIYMating, DateTime.Today, EventStatus.Complete, 6);
			noBull.Product = Product.PremierSires;
			_db.Query.UpdateEvent(noBull);
			// This Partial event's cow 7 is not expected to be sent.
			AnimalEvent partial = _db.AddEvent(EventType.Heat, DateTime.Today, EventStatus.Partial, 7);
			// FakeApi answers false for cow 5, so the natural mating event, which holds cows 4 and
			// 5, fails.
			_api.Refused = 5;
			UploadService upload = new UploadService(_api, _db.Query);
			List<Guid> succeeded = new List<Guid>(), failed = new List<Guid>();
			upload.UploadSuccess += x => succeeded.Add(x.Id);
			upload.UploadFail += (x, message) => failed.Add(x.Id);
			int completed = -1;

			RunPass(upload, done => upload.UploadsCompleted += count => { completed = count; done(); });

			// Two events succeed, heat and diy, and UploadsCompleted reports that count.
			Assert.Equal(2, completed);
			Assert.Equal(new[] { heat.Id, diy.Id }.OrderBy(x => x), succeeded.OrderBy(x => x));
			Assert.Equal(new[] { natural.Id, noBull.Id }.OrderBy(x => x), failed.OrderBy(x => x));
			Assert.Equal(EventStatus.Uploaded, _db.Query.GetEvent(heat.Id).Status);
			// A failed event keeps its Complete status.
			Assert.Equal(EventStatus.Complete, _db.Query.GetEvent(natural.Id).Status);
			// Cow 4 counts as sent although its event failed. Cow 5 was refused, cow 6 belongs to
			// the failed DIY event, and cow 7 belongs to the Partial one.
			Assert.Equal(new[] { 5, 6, 7 }, _db.Query.GetUnsentEvents().SelectMany(x => x.AssociatedCows).Select(x => x.AnimalKey).OrderBy(x => x));

			HeatEventDTO heatSent = _api.Sent.OfType<HeatEventDTO>().Single();
			// EventId carries the cow's Id, not the event's, and Date is the event date converted
			// to UTC.
			Assert.Equal((heat.AssociatedCows[1].Id, 2, "BP1", DateTime.Today.ToUniversalTime()), (heatSent.EventId, heatSent.AnimalKey, heatSent.AnimalGroupBpNumber, heatSent.Date));
			DIYMatingEventDTO diySent = _api.Sent.OfType<DIYMatingEventDTO>().Single();
			// For diy's product with a bull code, the charge type is expected to be "Nominated",
			// while the provider is the product's name.
			Assert.Equal((3, "Nominated", "NonDORVIREN", 77, "Q1"), (diySent.AnimalKey, diySent.MatingChargeType, diySent.SemenBatchProvider, diySent.BullId, diySent.SemenBatchNumber));
			// This DTO is built directly: with Product.PremierSires and a bull code, the charge
			// type is the product's name.
			Assert.Equal("PremierSires", new DIYMatingEventDTO(new AnimalEvent { Product = Product.PremierSires, BullCode = 123456 }, new AssociatedCow()).MatingChargeType);
			// First is needed because both cows 4 and 5 were sent, and cow 4 is expected to go
			// first.
			NaturalMatingDTO naturalSent = _api.Sent.OfType<NaturalMatingDTO>().First();
			Assert.Equal((4, 8, "BP1", "Natural"), (naturalSent.AnimalKey, naturalSent.BullAnimalKey, naturalSent.AnimalGroupBPNumber, naturalSent.MatingType));
		}

		/// <summary>
		/// Serves what the test gives it and records what it is sent.
		/// </summary>
		private class FakeApi : IMindaMatingAPIService
		{
			public List<Herd> Herds = new List<Herd>();
			public List<AnimalDTO> Animals = new List<AnimalDTO>();
			public string Error;
			public int Refused;
			public readonly List<object> Sent = new List<object>();

			/// <summary>
			/// GetHerds throws InvalidOperationException with Error as its message whenever Error
			/// is set.
			/// </summary>
			public IEnumerable<Herd> GetHerds() { return Error == null ? Herds : throw new InvalidOperationException(Error); }

			/// <summary>
			/// The same animals are served for any herd number.
			/// </summary>
			public IEnumerable<AnimalDTO> GetAnimals(string animalGroupBPNumber) { return Animals; }

			public int? GetPendingEvents(string animalGroupBPNumber) { return 3; }

			public bool PutHeatEvent(HeatEventDTO heat) { return Put(heat, heat.AnimalKey); }

			public bool PutDIYMatingEvent(DIYMatingEventDTO diyMating) { return Put(diyMating, diyMating.AnimalKey); }

			public bool PutNaturalMatingEvent(NaturalMatingDTO naturalMating) { return Put(naturalMating, naturalMating.AnimalKey); }

			/// <summary>
			/// Every DTO is recorded, refused ones too, and only the cow whose key equals Refused
			/// is refused. The default of 0 matches no cow in these tests.
			/// </summary>
			private bool Put(object dto, int animalKey)
			{
				Sent.Add(dto);
				return animalKey != Refused;
			}
		}
	}
}
