/*
 * Drives the mating view models against a fresh test database, using ApplicationState.CurrentEvent
 * as the event each step works on. The tests cover completing an event: merging it into the same
 * day's event, remembering a semen batch, and cloning it. They also cover the warnings shown for a
 * picked animal, narrowing bulls by birth id parts, and starting the bull code step with no event.
 * The last test covers how changing a DIY event's product clears its batch and bull.
 */
using System;
using System.Linq;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.ViewModels;
using Xunit;

namespace DORVIREN.MINDAMating.Tests
{
	public class CoreViewModelTests : IDisposable
	{
		private readonly CoreTestDatabase _db = new CoreTestDatabase();

		public void Dispose() { _db.Dispose(); }

		[Fact]
		public void CompleteEventMergesNewCowsIntoTheSameDaysEventAndRemembersTheBatch()
		{
			AnimalEvent existing = _db.AddEvent(EventType.Heat, DateTime.Today, EventStatus.Uploaded, 1);
			// This event has the same type and day as existing, with cow 1 repeated and cow 3 new.
			_db.State.CurrentEvent = _db.AddEvent(EventType.Heat, DateTime.Today, EventStatus.Partial, 1, 3);
			AnimalEventSummaryViewModel summary = new AnimalEventSummaryViewModel(_db.State, _db.Query, new CoreTestDatabase.NoAnalytics(), _db.Settings);

			// Completing is expected to fold the current event into existing. The current event is
			// deleted, and existing moves from Uploaded to Complete with cows 1 and 3, cow 1 not
			// doubled.
			summary.CompleteEvent();

			Assert.Null(_db.Query.GetEvent(_db.State.CurrentEvent.Id));
			AnimalEvent merged = _db.Query.GetEvent(existing.Id);
			Assert.Equal(EventStatus.Complete, merged.Status);
			Assert.Equal(new[] { 1, 3 }, merged.AssociatedCows.Select(x => x.AnimalKey).OrderBy(x => x));

			AnimalEvent diy = _db.AddEvent(EventType.DIYMating, DateTime.Today, EventStatus.Partial, 3);
			diy.SemenBatchCode = "A123";
			diy.BullCode = 123456;
			_db.State.CurrentEvent = diy;
			summary.CompleteEvent();
			Assert.Equal(EventStatus.Complete, _db.Query.GetEvent(diy.Id).Status);
			// Completing a DIY mating that has both a batch code and a bull code stores the batch
			// with that bull.
			Assert.Equal(123456, _db.Query.GetSemenBatch("A123").BullCode);

			// The same kind of event without a bull code still completes under its own Id, but no
			// batch is stored.
			AnimalEvent noBullCode = _db.AddEvent(EventType.DIYMating, DateTime.Today, EventStatus.Partial, 4);
			noBullCode.SemenBatchCode = "B123";
			_db.State.CurrentEvent = noBullCode;
			summary.CompleteEvent();
			Assert.Equal(EventStatus.Complete, _db.Query.GetEvent(noBullCode.Id).Status);
			Assert.Null(_db.Query.GetSemenBatch("B123"));

			// Bull 9 must exist as a male animal for the natural mating to name it.
			_db.AddAnimal(9, "BCD-18-9", true);
			AnimalEvent natural = _db.AddEvent(EventType.NaturalMating, DateTime.Today, EventStatus.Partial, 5);
			natural.BullAnimalKey = 9;
			_db.State.CurrentEvent = natural;
			summary.CompleteEvent();
			// CloneEvent makes and saves a new current event, and the clone is expected to keep
			// bull 9.
			summary.CloneEvent();
			Assert.Equal(9, _db.Query.GetEvent(_db.State.CurrentEvent.Id).BullAnimalKey);
		}

		/// <summary>
		/// Each row gives the event type, days since the last heat, days since the last mating, the
		/// contract flag and the expected text. A heat 1 day ago gives the singular "day". A heat
		/// 18 days ago with a mating 1 day ago gives no warning for a Heat event. A Natural mating
		/// on a contract cow mated today gives two lines, with the mating line first.
		/// </summary>
		[Theory]
		[InlineData(EventType.Heat, 5, null, false, "Heat 5 days ago")]
		[InlineData(EventType.Heat, 1, null, false, "Heat 1 day ago")]
		[InlineData(EventType.Heat, 18, 1, false, "")]
		[InlineData(EventType.Heat, 20, null, true, "DORVIREN contract cow")]
		[InlineData(EventType.DIYMating, 2, null, false, "")]
		[InlineData(EventType.NaturalMating, null, 0, true, "Mated today\nDORVIREN contract cow")]
		public void AnimalWarningsTellShortReturnsAndContractCows(EventType type, int? heatDaysAgo, int? matingDaysAgo, bool contract, string expected)
		{
			Animal cow = new Animal { AnimalKey = 1, AnimalGroupBPNumber = "BP1", HasContractMating = contract,
				LastHeatDate = DaysAgo(heatDaysAgo), LastMatingDate = DaysAgo(matingDaysAgo) };
			_db.Connection.Insert(cow);
			_db.State.CurrentEvent = new AnimalEvent { EventType = type };

			string warnings = new FindAnimalViewModel(_db.Query, _db.State, new CoreTestDatabase.NoAnalytics(), _db.Settings).GetAnimalWarnings(1);

			// Lines are expected to be joined with Environment.NewLine, so the "\n" in the data is
			// converted first.
			Assert.Equal(expected.Replace("\n", Environment.NewLine), warnings);
		}

		/// <summary>
		/// Null stays null. Otherwise days are counted back from Today, so 5 gives Today minus five
		/// days at midnight.
		/// </summary>
		private static DateTime? DaysAgo(int? days) { return days == null ? null : DateTime.Today.AddDays(-days.Value); }

		[Fact]
		public void AnimalWarningsTakeALaterOrTheOnlyEventRecordedOnTheDevice()
		{
			_db.Connection.Insert(new Animal { AnimalKey = 1, AnimalGroupBPNumber = "BP1", LastMatingDate = DateTime.Today.AddDays(-30) });
			_db.Connection.Insert(new Animal { AnimalKey = 2, AnimalGroupBPNumber = "BP1" });
			// This device event from three days ago takes precedence over the animal's stored
			// mating from 30 days ago.
			_db.AddEvent(EventType.NaturalMating, DateTime.Today.AddDays(-3), EventStatus.Complete, 1);
			// Animal 2 has no stored dates, and this event still counts although it is Uploaded.
			_db.AddEvent(EventType.Heat, DateTime.Today, EventStatus.Uploaded, 2);
			FindAnimalViewModel findAnimal = new FindAnimalViewModel(_db.Query, _db.State, new CoreTestDatabase.NoAnalytics(), _db.Settings);

			_db.State.CurrentEvent = new AnimalEvent { EventType = EventType.DIYMating };
			Assert.Equal("Mated 3 days ago", findAnimal.GetAnimalWarnings(1));
			_db.State.CurrentEvent = new AnimalEvent { EventType = EventType.Heat };
			Assert.Equal("Heat today", findAnimal.GetAnimalWarnings(2));
		}

		[Fact]
		public void BullBirthIDPartsAndFilterNarrowTheBullsAsTyped()
		{
			// Animals 1 to 4 are male, while animal 5 is female and is not expected among the
			// bulls.
			_db.AddAnimal(1, "BCD-18-5", true);
			_db.AddAnimal(2, "BCD-18-52", true);
			_db.AddAnimal(3, "BCD-19-7", true);
			_db.AddAnimal(4, "CDF-18-5", true);
			_db.AddAnimal(5, "BCD-18-6");
			_db.State.CurrentEvent = new AnimalEvent { EventType = EventType.NaturalMating, BullAnimalKey = 3, BullDisplayId = "BCD-19-7" };
			EnterBullBirthIDViewModel bull = new EnterBullBirthIDViewModel(_db.Query, _db.State);

			// Initialise splits the current event's BullDisplayId into its three parts.
			bull.Initialise();
			Assert.Equal(new[] { "BCD", "19", "7", "BCD-19-7" }, new[] { bull.BirthIDParticipantCode, bull.BirthIDYear, bull.BirthIDSequenceNumber, bull.BirthID });
			Assert.True(bull.IsBirthIDValid);

			bull.BirthIDYear = "18";
			bull.BirthIDSequenceNumber = string.Empty;
			// With the sequence blank, no full birth id is formed.
			Assert.Equal(string.Empty, bull.BirthID);
			bull.FilterBulls();
			// Year 18 under code BCD leaves bulls 1 and 2, because bull 3 has year 19 and bull 4
			// has code CDF.
			Assert.Equal(new[] { 1, 2 }, bull.Bulls.Select(x => x.AnimalKey).OrderBy(x => x));

			bull.BirthIDSequenceNumber = "52";
			bull.FilterBulls();
			// Sequence 52 drops bull 1, whose sequence is 5.
			Assert.Equal(new[] { 2 }, bull.Bulls.Select(x => x.AnimalKey));

			bull.BirthIDParticipantCode = "C";
			bull.BirthIDYear = string.Empty;
			bull.BirthIDSequenceNumber = "5";
			bull.FilterBulls();
			// Code "C" matches only CDF-18-5, and on its own it is reported as an invalid
			// participant code.
			Assert.Equal(new[] { 4 }, bull.Bulls.Select(x => x.AnimalKey));
			Assert.False(bull.IsBirthIDParticipantCodeValid);
		}

		[Fact]
		public void BullCodeStepStartsWithoutAnEventToRestore()
		{
			_db.State.CurrentEvent = null;
			EnterBullCodeViewModel bullCode = new EnterBullCodeViewModel(_db.State, _db.Query);

			// Initialise is expected to run with no event and offer no favourite batches.
			bullCode.Initialise();
			Assert.Empty(bullCode.FavouriteBatches);
		}

		[Fact]
		public void ChangingToOrFromNominatedOrNonDORVIRENClearsBatchAndBull()
		{
			AnimalEvent diy = _db.AddEvent(EventType.DIYMating, DateTime.Today, EventStatus.Complete, 1);
			diy.Product = Product.PremierSires;
			diy.SemenBatchCode = "A123";
			diy.BullCode = 123456;
			_db.State.CurrentEvent = diy;
			SelectProductViewModel product = new SelectProductViewModel(_db.State, _db.Query);

			// Moving from PremierSires to SireProvingScheme returns false and keeps the batch
			// code.
			Assert.False(product.UpdateEvent(Product.SireProvingScheme));
			Assert.Equal("A123", diy.SemenBatchCode);
			// Moving to Nominated returns true and saves the event with an empty batch code and a
			// null bull code.
			Assert.True(product.UpdateEvent(Product.Nominated));
			AnimalEvent saved = _db.Query.GetEvent(diy.Id);
			Assert.Equal(Product.Nominated, saved.Product);
			Assert.Equal(string.Empty, saved.SemenBatchCode);
			Assert.Null(saved.BullCode);

			diy.SemenBatchCode = "XY1234";
			// Choosing the product that is already set returns false.
			Assert.False(product.UpdateEvent(Product.Nominated));
			// Leaving Nominated clears the batch again.
			Assert.True(product.UpdateEvent(Product.PremierSires));
			Assert.Equal(string.Empty, diy.SemenBatchCode);
		}
	}
}
