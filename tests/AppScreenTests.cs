/*
 * Drives single tasks in the app (home, heat, DIY and natural mating, summary edits, sync, recent
 * events, the lookup link) through AppDevice, which sends commands and returns the next screen as
 * text. Each test builds a fresh AppDevice on a new temporary data folder, so the app starts at
 * the terms screen and SignInToHome brings it to the first herd. The web API the device talks to
 * lives for the whole test assembly, so its received events carry over from test to test. Tests in
 * the "device" collection do not run in parallel with one another.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace DORVIREN.MINDAMating.Tests
{
	/// <summary>
	/// Jobs 4 to 10 and 12 of the app, driven through the device runner, each with its harmless
	/// mistake. Every event goes to herd 30012345 (BCDF), the first in the herd list.
	/// </summary>
	[Collection("device")]
	public class AppScreenTests
	{
		/// <summary>
		/// Signs in, records one heat, syncs, checks the menu, then switches herds from it.
		/// </summary>
		[Fact]
		public void HomeShowsTheHerdItsRecentEventsTheHoldingPenAndTheMenu()
		{
			using (var device = new AppDevice())
			{
				Assert.Contains("navigation_title TextView \"BCDF Green Pastures Ltd\"", device.SignInToHome());
				// Heat with cow 101 goes from entry to summary to home; a successful upload shows
				// the all-uploaded message.
				string screen = Heat(device, "101", "tap next_button", "tap doneButton");
				Assert.Contains("recent_events_message TextView \"All events uploaded\"", screen);
				Assert.Contains("[0] DateHeader TextView \"" + Day(0) + "\" | CowName TextView \"Cow 101\" | EventType TextView \"Heat\"", screen);

				screen = device.Do("tap sync", "menu");
				// The count is matched with \d+ because events from other tests stay on the shared
				// API and are counted too.
				Assert.Matches("notification_description TextView \"\\d+ unapproved events? in the Holding Pen\"", screen);
				Assert.Contains("user_display_name TextView \"Jane Farmer\"", screen);
				// The herd rows are matched as consecutive lines: the selected herd's name, its
				// Current status, then the next herd.
				Assert.Contains("HerdName TextView \"BCDF Green Pastures Ltd\"\nmenu_item_status TextView \"Current\"\nHerdName TextView \"KLMN Hillside Dairy\"", screen);
				Assert.Contains("checkBoxRecordBulls CheckBox \"Record bulls for natural matings\"\n", screen);
				Assert.Contains("txt_app_version TextView \"MINDA Mating v1.0\"", screen);

				// Tapping the second herd reloads home for that herd, and the menu no longer
				// appears on the screen.
				screen = device.Do("tap HerdName 1");
				Assert.Contains("navigation_title TextView \"KLMN Hillside Dairy\"", screen);
				Assert.DoesNotContain("-- menu", screen);
			}
		}

		/// <summary>
		/// Covers cow entry: a bull tag, a repeated cow, an unknown tag and a birth ID, ending with
		/// a two-cow heat.
		/// </summary>
		[Fact]
		public void HeatFindsCowsByTagAndBirthIdWarnsAndRefusesBullsAndRepeats()
		{
			using (var device = new AppDevice())
			{
				device.SignInToHome();
				// Tag 901 gives the Male Animal dialog; the dels that follow empty the field so
				// that 102 can be added.
				Assert.Contains("dialog \"Male Animal\"", Heat(device, "901"));
				string screen = device.Do("dialog positive", "del registration_number_edittext", "del registration_number_edittext",
					"del registration_number_edittext", "type registration_number_edittext 102", "tap add_another");
				Assert.Contains("[0] CowNumber TextView \"102\" | Warning TextView \"Heat 5 days ago\"", screen);
				// Tapping an added cow opens no radio group.
				Assert.DoesNotContain("radioGroup", device.Do("tap added_cow_list 0"));
				// Adding 102 a second time is refused with Invalid Animal.
				Assert.Contains("dialog \"Invalid Animal\"", device.Do("type registration_number_edittext 102", "tap add_another"));
				Assert.Contains("dialog \"Tag Number Not Found\"", device.Do("dialog positive", "type registration_number_edittext 99999999", "tap add_another"));

				// Switches to birth-ID entry; the year stays "19" after the sequence field is
				// cleared, which the next assertion checks.
				screen = device.Do("dialog positive", "tap toggle_birth_id_view_radio_button", "type birth_id_year_edittext 19",
					"del birth_id_cow_ulin_edittext");
				Assert.Contains("birth_id_year_edittext EditText \"19\"", screen);
				// Sequence 8 with year 19 picks the second cow, so the summary counts 102 and that
				// cow as "2 Cows", with both warning kinds.
				screen = device.Do("type birth_id_cow_ulin_edittext 8", "tap next_button");
				Assert.Contains("== AnimalEventSummaryActivity", screen);
				Assert.Contains("cowText TextView \"2 Cows\"", screen);
				Assert.Contains("warningsText TextView \"Heat contains short return & contract cows\"", screen);
				Assert.Contains("CowName TextView \"2 Cows\" | EventType TextView \"Heat\"", device.Do("tap doneButton"));
			}
		}

		/// <summary>
		/// A five-digit bull code and a five-character batch are refused; adding one character to
		/// each is accepted.
		/// </summary>
		[Fact]
		public void DiyMatingRefusesBadCodesAndOffersItsBatchNextTime()
		{
			using (var device = new AppDevice())
			{
				device.SignInToHome();
				// The first DataListView tap picks DIY and the second picks the next option;
				// "12345" then fails as a bull code.
				string screen = device.Do("tap btn_mating", "tap DataListView 0", "tap DataListView 0", "type editTextFirstEntId 12345", "tap btnNext");
				Assert.Contains("dialog \"Invalid Bull Code\"", screen);
				// Typing 6 after 12345 makes 123456, which is accepted; AB12 fails as a batch, and
				// typing 3 after it makes AB123.
				screen = device.Do("dialog positive", "type editTextFirstEntId 6", "tap btnNext", "type semenBatchTextBox AB12", "tap nexttButton");
				Assert.Contains("dialog \"Invalid Batch Number\"", screen);
				screen = device.Do("dialog positive", "type semenBatchTextBox 3", "tap nexttButton", "type registration_number_edittext 103", "tap next_button");
				Assert.Contains("productText TextView \"Premier Sires\"", screen);
				Assert.Contains("bullCodeText TextView \"123456\"", screen);
				Assert.Contains("semenBatchText TextView \"AB123\"", screen);

				// On a second DIY mating, the bull and batch just used appear as favourite row 0.
				screen = device.Do("tap doneButton", "tap btn_mating", "tap DataListView 0", "tap DataListView 0");
				Assert.Contains("[0] BullCode TextView \"123456\" | SemenBatchNumber TextView \"AB123\"", screen);
				// Choosing the favourite skips bull and batch entry and goes straight to the cow
				// tag.
				screen = device.Do("tap listFavouriteSemenBatch 0", "type registration_number_edittext 105", "tap next_button");
				Assert.Contains("cowText TextView \"Cow 105\"", screen);
				Assert.Contains("semenBatchText TextView \"AB123\"", screen);
			}
		}

		/// <summary>
		/// The record-bulls menu option adds bull entry to natural matings.
		/// </summary>
		[Fact]
		public void NaturalMatingRecordsABullFromTheFilteredListButNotACow()
		{
			using (var device = new AppDevice())
			{
				device.SignInToHome();
				// Natural is item 1 of the mating list; because a bull is optional, btnNext reads
				// Skip.
				string screen = device.Do("menu", "tap checkBoxRecordBulls", "menu", "tap btn_mating", "tap DataListView 1");
				Assert.Contains("btnNext Button \"Skip\"", screen);
				Assert.Contains("[0] BullBirthID TextView \"BCDF-17-40\"\n  [1] BullBirthID TextView \"BCDF-19-41\"", screen);
				// Typing 19 into the third field narrows the two bulls to BCDF-19-41.
				screen = device.Do("type editTextThirdEntId 19");
				Assert.Contains("[0] BullBirthID TextView \"BCDF-19-41\"", screen);
				Assert.DoesNotContain("BCDF-17-40", screen);
				// Entering 7 in the second field names a female, which is refused.
				Assert.Contains("dialog \"Female Animal\"", device.Do("type editTextSecondEntId 7", "tap btnNext"));

				// Clearing the second field leaves the third field's 19 and the filter in place.
				Assert.Contains("editTextThirdEntId EditText \"19\"", device.Do("dialog positive", "del editTextSecondEntId", "del editTextSecondEntId"));
				screen = device.Do("tap listFavouriteSemenBatch 0", "type registration_number_edittext 107", "tap next_button");
				Assert.Contains("bullBirthIdText TextView \"BCDF-19-41\"", screen);
				// Tapping the recorded bull lets it be changed; the bad entry gives Invalid Birth
				// ID, and cancelling leaves no bull recorded.
				Assert.Contains("dialog \"Invalid Birth ID\"", device.Do("tap bullBirthIdText", "type editTextThirdEntId 1", "tap btnNext"));
				Assert.Contains("bullBirthIdText TextView \"Tap to record bull\"", device.Do("dialog negative"));
				// Item 1 of the list is BCDF-19-41, the same order shown at 542.
				device.Do("tap bullBirthIdText", "tap listFavouriteSemenBatch 1");
				Assert.Contains("EventType TextView \"Natural\" | BullName TextView \"Bull BCDF-19-41\"", device.Do("tap doneButton"));
			}
		}

		/// <summary>
		/// The date picker allows at most 240 days back, so today minus 241 is refused and today
		/// minus 2 is accepted.
		/// </summary>
		[Fact]
		public void SummaryChangesTheDateWithinLimitsAddsAnotherAnimalAndDeletes()
		{
			using (var device = new AppDevice())
			{
				device.SignInToHome();
				device.Do("tap btn_mating", "tap DataListView 0", "tap DataListView 0", "type editTextFirstEntId 123456", "tap btnNext",
					"type semenBatchTextBox AB123", "tap nexttButton", "type registration_number_edittext 105", "tap next_button");
				string screen = device.Do("tap dateText", "date datePicker1 " + DateTime.Today.AddDays(-241).ToString("yyyy-MM-dd"), "tap btnNext");
				Assert.Contains("dialog \"Invalid Date\" \"Date cannot be more than 240 days old or in the future.\"", screen);
				screen = device.Do("dialog positive", "date datePicker1 " + DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd"), "tap btnNext");
				Assert.Contains("dateText TextView \"" + Day(-2) + "\"", screen);

				// Adding another cow from the summary gives the new cow the date already chosen, 2
				// days ago.
				screen = device.Do("tap AddAnotherCow", "type registration_number_edittext 106", "tap next_button");
				Assert.Contains("cowText TextView \"Cow 106\"", screen);
				Assert.Contains("dateText TextView \"" + Day(-2) + "\"", screen);
				Assert.Contains("dialog \"Delete Mating\"", device.Do("tap removeEventButton"));
				// After the delete is confirmed, only cow 105's DIY mating remains on home, as the
				// check for no [1] row shows.
				screen = device.Do("dialog positive");
				Assert.Contains("[0] DateHeader TextView \"" + Day(-2) + "\" | CowName TextView \"Cow 105\" | EventType TextView \"DIY\"", screen);
				Assert.DoesNotContain("[1]", screen);
			}
		}

		/// <summary>
		/// One heat with two cows, recorded offline, stays unsent until it is synced online.
		/// </summary>
		[Fact]
		public void SyncUploadsEachCowAndNotifiesButOfflineShowsTheDialog()
		{
			using (var device = new AppDevice())
			{
				device.SignInToHome();
				// Lists the ids already on the shared API so that only this test's uploads are
				// counted.
				var before = WebApiStandIn.Data.Events.Select(x => x.EventId).ToList();
				device.Do("offline");
				string screen = Heat(device, "106", "type registration_number_edittext 107", "tap next_button", "tap doneButton");
				Assert.Contains("recent_events_message TextView \"2 unsent events\"", screen);
				Assert.Contains("UploadInProgress TextView \"Not sent\"", screen);
				// A sync while offline shows the Error dialog with Retry instead of uploading.
				Assert.Contains("dialog \"Error\" \"MINDA Mating cannot connect to the internet.\" positive \"Retry\"", device.Do("tap sync"));

				screen = device.Do("dialog negative", "online", "tap sync");
				Assert.Contains("recent_events_message TextView \"All events uploaded\"", screen);
				Assert.Contains("UploadInProgress TextView \"Uploaded\"", screen);
				// The app reports one event, but the API receives one heat per cow, so two bodies
				// with animal keys 1106 and 1107 are expected.
				Assert.Contains("notification: MINDA Mating | 1 event uploaded", device.Log);
				var received = WebApiStandIn.Data.Events.Where(x => x.AnimalGroupBPNumber == "30012345" && !before.Contains(x.EventId)).ToList();
				Assert.Equal(new[] { 1106, 1107 }, received.Select(x => (int)x.Body["AnimalKey"]).OrderBy(x => x));
				// Each body's Date must equal today's local midnight converted to UTC, and each
				// type must be the heat event type.
				Assert.All(received, x => Assert.Equal(("ITOperations.Mating.HeatEvent", DateTime.Today.ToUniversalTime()), (x.EventType, (DateTime)x.Body["Date"])));
			}
		}

		/// <summary>
		/// A heat of cows 101 and 108 appears as one recent event, which opens into its two cows.
		/// </summary>
		[Fact]
		public void RecentEventWithSeveralCowsExpandsToItsCows()
		{
			using (var device = new AppDevice())
			{
				device.SignInToHome();
				string screen = Heat(device, "101", "type registration_number_edittext 108", "tap next_button", "tap doneButton", "tap listview_recent_events 0");
				Assert.Contains("== ExpandRecentEventActivity", screen);
				Assert.Contains("cowSummary TextView \"2 Cows\"", screen);
				// The trailing newline shows that cow 101's row carries no warning.
				Assert.Contains("] CowNumber TextView \"101\"\n", screen);
				Assert.Contains("] CowNumber TextView \"108\" | Warning TextView \"Heat today\"", screen);
			}
		}

		[Fact]
		public void LookupIconOpensTheLookupAppsStorePage()
		{
			using (var device = new AppDevice())
			{
				device.SignInToHome();
				Heat(device, "101", "tap LookupIcon");
				// The store link goes to another app; AppDevice's Log shows it as an intent line
				// on standard error.
				Assert.Contains("intent: android.intent.action.VIEW market://details?id=nz.co.minda.lookup", device.Log);
			}
		}

		/// <summary>
		/// Starts a heat, adds the cow of the tag number with "add another", then runs the commands.
		/// </summary>
		private static string Heat(AppDevice device, string tag, params string[] then)
		{
			// Do sends "wait" after each command, so the returned screen is the one after the last
			// command in the list.
			return device.Do(new[] { "tap btn_heat", "type registration_number_edittext " + tag, "tap add_another" }.Concat(then).ToArray());
		}

		private static string Day(int days)
		{
			// Formats today plus days, with days usually zero or negative, in the invariant
			// culture, so that the text matches whatever the device's locale is.
			return DateTime.Today.AddDays(days).ToString("d MMM yyyy", CultureInfo.InvariantCulture);
		}
	}
}
