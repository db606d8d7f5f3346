/*
 * Lets the user pick the event date, starting from the view model's date on each resume. Next
 * copies the picker's date into the view model and validates it. A valid date saves the event and
 * closes; an invalid one shows a dialog. Back closes without saving.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using DORVIREN.MINDAMating.Core.ViewModels;
using System;

namespace DORVIREN.MINDAMating.Android
{
    [Activity(Label = "EnterEventDateActivity", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation)]
    public class PickDateActivity : MatingBaseActivity
    {
        public EnterEventDateViewModel ViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.EnterEventDateView);
			// The title is read here in OnCreate, before ViewModel.Initialise runs in OnResume.
			FindViewById<TextView>(Resource.Id.lblTopBanner).Text = ViewModel.Title;
            // Subscribed before NextButton_Click, and handlers run in subscription order, so
            // EventDate holds the picker's date by the time it is validated.
            FindViewById<Button>(Resource.Id.btnNext).Click += PickDateActivity_Click;
            FindViewById<Button>(Resource.Id.btnNext).Click += NextButton_Click;
            FindViewById<Button>(Resource.Id.btnBack).Click += BackButton_Click;
 
        }

      

        private void PickDateActivity_Click(object sender, EventArgs e)
        {
            ViewModel.EventDate = FindViewById<DatePicker>(Resource.Id.datePicker1).DateTime;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Initialise runs before the picker is filled, so each resume shows the view model's
            // date and overwrites any unsaved choice.
            ViewModel.Initialise();
            FindViewById<DatePicker>(Resource.Id.datePicker1).DateTime = ViewModel.EventDate;
        }

        /// <summary>
        /// Event handler for the back button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackButton_Click(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// Event handler for the next button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextButton_Click(object sender, EventArgs e)
        {
            Action invalidDate = () =>
            {
                InvalidDateDialog.Show();
            };

            // The date was copied from the picker by PickDateActivity_Click just before this
            // handler ran.
            if (ViewModel.ValidateDate(ViewModel.EventDate))
            {
                ViewModel.UpdateEvent();
                Finish();
            }
            else {

                RunOnUiThread(invalidDate);
            }
        }

        #region Dialog Content Properties

        /// <summary>
        /// Rebuilt on each read; its only handler does nothing, leaving the user on the picker to
        /// choose again.
        /// </summary>
        public AlertDialog InvalidDateDialog { get { return DORVIREN.MINDASuite.Core.Android.DialogContentHelper.GetBuilder(ViewModel.InvalidDate, this, (s, e) => { }, null).Create(); } }

        #endregion
    }
}
