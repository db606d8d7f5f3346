using Android.App;
using Android.Content.PM;
using Android.OS;

namespace DORVIREN.MINDAMating.Android
{
	/// <summary>
	/// Tells a user who has no herds how to get access to one; back returns to the herd selection.
	/// </summary>
	[Activity(Label = "Help", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
	public class NoHerdsHelpActivity : MatingBaseActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			// Shown before a herd is chosen, like the herd selection under it, so the account is
			// not checked here.
			_checkForValidAccount = false;
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.Help);
		}

		/// <summary>
		/// Left empty so this screen, like the herd selection, is kept out of the saved activity
		/// stack.
		/// </summary>
		protected override void AddToStack()
		{
		}

		protected override void RemoveFromStack()
		{
		}
	}
}
