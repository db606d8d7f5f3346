/*
 * Collects the semen batch code for the event through a single text box. Each change to the text
 * is copied into the view model, which decides whether Next is enabled and whether the text shows
 * black or red. Next accepts the code only if the view model judges it valid. It then updates the
 * event and either returns to the summary in edit mode or moves on to finding the animal. The
 * keyboard is requested on resume and hidden on pause.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDAMating.Core.ViewModels;
using DORVIREN.MINDASuite.Core.Android;
using DORVIREN.MINDAMating.Core.Domain;

using DORVIREN.MINDASuite.Core.Android.Utilities;
using Android.Views.InputMethods;

namespace DORVIREN.MINDAMating.Android
{
	[Activity(Label = "EnterSemenBatchActivity", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
	public class EnterSemenBatchActivity : EventStepBaseActivity
	{
		public EnterSemenBatchViewModel ViewModel { get; set; }
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			SetContentView(Resource.Layout.EnterSemenBatchView);
			Initialise();
			// This sets Next's state before the user has typed anything.
			FindViewById<Button>(Resource.Id.nexttButton).Enabled = ViewModel.CanNext;
		}
		
		protected override void OnResume()
		{
			// This sets the window's soft input mode before base.OnResume runs.
			ShowKeyboard(FindViewById<EditText>(Resource.Id.semenBatchTextBox));
			
			
			base.OnResume ();
			
			ViewModel.Initialise();
			
			// SetText raises TextChanged, which writes the code back into the view model and
			// refreshes Next and the text colour.
			FindViewById<EditText>(Resource.Id.semenBatchTextBox).SetText(ViewModel.SemenBatchCode);
		}
		
		protected override void OnPause ()
		{
			HideKeyboard(FindViewById<EditText>(Resource.Id.semenBatchTextBox));
			base.OnPause ();
		}

		private void Initialise()
		{
			FindViewById<Button>(Resource.Id.backButton).Click += BackButton_Click;
			FindViewById<Button>(Resource.Id.nexttButton).Click += NextButton_Click;
			FindViewById<TextView>(Resource.Id.titleText).Text = ViewModel.Title;
			
			var semenBatchText = FindViewById<EditText>(Resource.Id.semenBatchTextBox);
			semenBatchText.TextChanged += SemenBatchNumber_TextChanged;
			// The three nested small tags shrink the hint relative to the typed text.
			var formattedHintText = Html.FromHtml("<small><small><small>" + ViewModel.FormatHelperText + "</small></small></small>");
			semenBatchText.HintFormatted = formattedHintText;
			
			var colourHint = ApplicationContext.Resources.GetColor(Resource.Color.hintTextColor);
            semenBatchText.SetHintTextColor(colourHint);
			// SetFilters replaces any existing filters, so input is capped at MaxFieldLength
			// characters.
			semenBatchText.SetFilters(new InputFilterLengthFilter[] { new InputFilterLengthFilter(ViewModel.MaxFieldLength) });
		}
		
		void SemenBatchNumber_TextChanged (object sender, TextChangedEventArgs e)
		{
			// The value is read from the box itself, not from the event args.
			ViewModel.SemenBatchCode = FindViewById<EditText>(Resource.Id.semenBatchTextBox).Text;
			
			FindViewById<Button>(Resource.Id.nexttButton).Enabled = ViewModel.CanNext;
			
			// The colour depends only on NoInvalidCharacters, while Next depends on CanNext, so
			// red text can still leave Next enabled.
			if(ViewModel.NoInvalidCharacters)
			{
				RunOnUiThread(() => 
				{
					FindViewById<EditText>(Resource.Id.semenBatchTextBox).SetTextColor(Color.Black);
				});
			}
			else
			{
				RunOnUiThread(() => 
				{
					FindViewById<EditText>(Resource.Id.semenBatchTextBox).SetTextColor(Color.Red);
				});
			}
		}
		
		private void BackButton_Click(object sender, EventArgs e)
		{
			Finish();
		}
		
		private void NextButton_Click(object sender, EventArgs e)
		{
			// Validity is checked again here, separately from CanNext, and failing codes bring up
			// a dialog instead of being saved.
			if(ViewModel.IsBatchCodeValid)
			{
				ViewModel.UpdateEvent();
				
				// In edit mode the screen returns to the summary that opened it, and otherwise the
				// new event moves on to animal selection.
				if(IsEdit)
				{
					Finish();
				}
				else
				{
					StartActivity(typeof(FindAnimalActivity));
				}
				
			}
			else
			{
				RunOnUiThread(() => InvalidBatchCodeDialog.Show());
			}
		}
		
		public void ShowKeyboard (View pView)
		{
			// StateAlwaysVisible asks the system to show the keyboard whenever this window has
			// focus.
			Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
		}
		public void HideKeyboard (View pView)
		{
			var methodManager = GetSystemService("input_method") as InputMethodManager;
			// The keyboard is hidden using the window token of the given view.
			methodManager.HideSoftInputFromWindow(pView.WindowToken, HideSoftInputFlags.None);
		}
		
		public AlertDialog InvalidBatchCodeDialog
        {
            get
            {
                // The dialog only has a positive button, and it just dismisses the dialog.
                return DialogContentHelper.GetBuilder(ViewModel.InvalidBatchCodeDialog, this, (s, a) => { }, null).Create();
            }
        }
	}
}
