/*
 * Covers the app's outer flow through AppDevice: terms on first start, sign-in and sign-out, herd
 * choice for a user with no herds and one with several, and restoring a half-entered event after
 * the process is killed. Restart quits the running app and starts a new one on the same data
 * folder, so anything it saved persists. SignIn types into the fields without first accepting the
 * terms, so every test taps AcceptButton first.
 */
using Xunit;

namespace DORVIREN.MINDAMating.Tests
{
	/// <summary>
	/// Jobs 1, 2, 3 and 11 of the app, driven through the device runner.
	/// </summary>
	[Collection("device")]
	public class AppShellTests
	{
		[Fact]
		public void FirstStartShowsTheTermsOnceAndAcceptingStoresIt()
		{
			using (var device = new AppDevice())
			{
				Assert.Contains("== TermsAndConditionsActivity", device.Screen);
				Assert.Contains("== SignInActivity", device.Do("tap AcceptButton"));
				// The new device reads the same data folder, so the stored acceptance skips the
				// terms.
				using (var again = device.Restart())
				{
					Assert.DoesNotContain("TermsAndConditions", again.Screen);
				}
			}
		}

		[Fact]
		public void SignInWithTheRightPasswordAndSignOutFromTheMenuAfterAsking()
		{
			using (var device = new AppDevice())
			{
				device.Do("tap AcceptButton");
				// "mating" is one character short of the password; the "type Password 1" that
				// follows appends it to the field.
				string screen = SignIn(device, "farmer", "mating");
				Assert.Contains("== SignInActivity", screen);
				Assert.Contains("SignInError TextView \"The username or password is incorrect.\"", screen);
				// The missing last character typed, and signed in again.
				Assert.Contains("== HerdSelectionActivity", device.Do("type Password 1", "tap SignInButton"));
				Assert.Contains("user_display_name TextView \"Jane Farmer\"", device.Do("tap herd_listView 0", "menu"));
				Assert.Contains("dialog \"Sign Out\"", device.Do("tap menu_sign_out"));
				Assert.Contains("== SignInActivity", device.Do("dialog positive"));
			}
		}

		[Fact]
		public void ChooseAHerdFromTheUsersHerdsAndHomeLoadsIt()
		{
			using (var device = new AppDevice())
			{
				device.Do("tap AcceptButton");
				// This user has no herds, so the app shows the empty message and a dialog that
				// leads to help.
				string screen = SignIn(device, "visitor", "mating2");
				Assert.Contains("noHerdsAvailableTextView TextView \"You don’t have any herds available.\"", screen);
				Assert.Contains("dialog \"No Herds Available\"", screen);
				Assert.Contains("== NoHerdsHelpActivity", device.Do("dialog positive"));
				device.Do("back", "dialog negative", "tap GoOnlineButton");
				// Up signs the user without herds out; another user signs in.
				Assert.Contains("== SignInActivity", device.Do("tap upButton"));
				screen = SignIn(device, "farmer", "mating1");
				Assert.Contains("[0] HerdName TextView \"BCDF\" | HerdCustomerName TextView \"Green Pastures Ltd\"", screen);
				// Only the first and third rows are checked; there are at least three herds.
				Assert.Contains("[2] HerdName TextView \"TRV\"", screen);
				screen = device.Do("tap herd_listView 0");
				Assert.Contains("== HomeActivity", screen);
				Assert.Contains("navigation_title TextView \"BCDF Green Pastures Ltd\"", screen);
				// Go Online opened the web address in another app.
				Assert.Contains("intent: android.intent.action.VIEW " + WebApiStandIn.Url, device.Log);
			}
		}

		[Fact]
		public void AfterTheProcessIsKilledMidEventHomeReplaysTheSavedScreensWithTheEvent()
		{
			using (var device = new AppDevice())
			{
				device.SignInToHome();
				// DataListView 0 then 1 chooses DIY and then Nominated before bull-code entry
				// opens.
				Assert.Contains("== EnterBullCodeActivity", device.Do("tap btn_mating", "tap DataListView 0", "tap DataListView 1"));
				using (var again = device.Restart())
				{
					Assert.Contains("== EnterBullCodeActivity", again.Screen);
					// Each back reopens an earlier screen with the choice that was made there
					// still selected.
					Assert.Contains("[1] ListItemTitle TextView \"Nominated\" | selected_view", again.Do("back"));
					Assert.Contains("[0] ListItemTitle TextView \"DIY\" | selected_view", again.Do("back"));
				}
			}
		}

		private static string SignIn(AppDevice device, string username, string password)
		{
			return device.Do("type Username " + username, "type Password " + password, "tap SignInButton");
		}
	}
}
