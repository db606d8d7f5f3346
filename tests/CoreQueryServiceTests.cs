/*
 * Checks two QueryService reads against a fresh SQLite file from CoreTestDatabase. The first test
 * covers which events and cows count as unsent, and how the herd menu combines stored herds with a
 * herd known only from an event. The second covers how a semen batch's expiry is set when it is
 * saved and honoured when it is read.
 */
using System;
using System.Linq;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Domain.Model;
using Xunit;

namespace DORVIREN.MINDAMating.Tests
{
	public class CoreQueryServiceTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own database file, and
		/// Dispose deletes it again.
		/// </summary>
		private readonly CoreTestDatabase _db = new CoreTestDatabase();

		public void Dispose() { _db.Dispose(); }

		[Fact]
		public void UnsentEventsAndMenuHerdsCountUnsentCowsAndKeepGhostHerds()
		{
			_db.Query.InsertAllHerds(new[] { new Herd { AnimalGroupBPNumber = "BP0", Name = "CDF", CustomerName = "Jones" } });
			AnimalEvent mixed = _db.AddEvent(EventType.Heat, DateTime.Today, EventStatus.Complete, 1, 2, 3);
			// Only cow 1 is marked uploaded, so the Complete event stays unsent with cows 2 and 3.
			mixed.AssociatedCows[0].Status = EventStatus.Uploaded;
			_db.Query.UpdateAssociatedCow(mixed.AssociatedCows[0]);
			// This event is wholly uploaded and is not expected among the unsent events.
			_db.AddEvent(EventType.Heat, DateTime.Today.AddDays(-1), EventStatus.Uploaded, 4);
			AnimalEvent ghost = _db.AddEvent(EventType.DIYMating, DateTime.Today, EventStatus.Complete, 5);
			// BP9 has no Herd row, so the menu must build that herd from the event's own herd
			// fields.
			ghost.AnimalGroupBPNumber = "BP9";
			ghost.HerdName = "GHT";
			_db.Query.UpdateEvent(ghost);

			var unsent = _db.Query.GetUnsentEvents();
			Assert.Equal(new[] { mixed.Id, ghost.Id }.OrderBy(x => x), unsent.Select(x => x.Id).OrderBy(x => x));
			Assert.Equal(new[] { 2, 3 }, unsent.Single(x => x.Id == mixed.Id).AssociatedCows.Select(x => x.AnimalKey).OrderBy(x => x));

			var menu = _db.Query.GetHerdsForMenu().ToList();
			Assert.Equal(new[] { "BP1", "BP0", "BP9" }, menu.Select(x => x.AnimalGroupBPNumber));
			// Counts are of unsent cows, not events: BP1 gets mixed's cows 2 and 3, BP9 gets the
			// ghost's cow 5, and BP0 gets none.
			Assert.Equal(new[] { 2, 0, 1 }, menu.Select(x => x.UnsentEventsCount));
			// The herd known only from an event is listed last and disabled, and it takes its name
			// from the event.
			Assert.Equal(new[] { true, true, false }, menu.Select(x => x.IsEnabled));
			Assert.Equal("GHT", menu[2].Name);
		}

		[Fact]
		public void LiquidBatchesExpireAfterFourDaysAndReAddingKeepsTheExpiry()
		{
			_db.Query.UpdateSemenBatch(new SemenBatch { BatchCode = "A123", BullCode = 123456 });
			_db.Query.UpdateSemenBatch(new SemenBatch { BatchCode = "AB123", BullCode = 234567 });
			Assert.Equal(DateTime.Today.AddDays(4), _db.Query.GetSemenBatch("A123").ExpiryDate);
			Assert.Equal(DateTime.MaxValue, _db.Query.GetSemenBatch("AB123").ExpiryDate);

			SemenBatch liquid = _db.Query.GetSemenBatch("A123");
			// Now minus a minute, rather than Today, puts the expiry in the past at any time of
			// day. It is written through the raw connection so the stored value is exactly this
			// one.
			liquid.ExpiryDate = DateTime.Now.AddMinutes(-1);
			_db.Connection.Update(liquid);
			_db.Query.UpdateSemenBatch(new SemenBatch { BatchCode = "A123", BullCode = 345678 });

			// Re-adding A123 with another bull did not renew its expiry, so it is neither listed
			// nor found.
			Assert.Equal(new[] { "AB123" }, _db.Query.GetSemenBatches().Select(x => x.BatchCode));
			Assert.Null(_db.Query.GetSemenBatch("A123"));
		}
	}
}
