/*
 * Shows a read-only summary of one recent animal event: the cow, sire, event type and detail, plus
 * a list built by ExpandedEventsListAdapter over the view model. The event is chosen by a GUID
 * string passed in the "animaleventguid" extra. AddToStack stores that same extra, so the saved
 * activity state carries the value Initialise needs.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using DORVIREN.MINDAMating.Android.Adapters;
using DORVIREN.MINDAMating.Core.ViewModels;
using DORVIREN.MINDASuite.Core.Android.Services;
using DORVIREN.MINDASuite.Core.Android.Utilities;
using System;
using System.Threading.Tasks;

namespace DORVIREN.MINDAMating.Android
{
    [Activity(Label = "ExpandRecentEventActivity", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation)]
    public class ExpandRecentEventActivity : MatingBaseActivity
    {
        public RecentAnimalEventBatchViewModel ViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ExpandRecentEventView);
            this.Initialise();  
        }

        private void Initialise()
        {
            var guid = Intent.GetStringExtra("animaleventguid");
            // Guid.Parse throws if the extra is missing (ArgumentNullException) or is not a GUID
            // (FormatException), so every caller has to supply it.
            Guid animalEventGuid = Guid.Parse(guid);
            ViewModel.Initialise(animalEventGuid);

            // Invisible rather than Gone, so the hidden Next button still takes up its space in
            // the layout.
            FindViewById<Button>(Resource.Id.btnNext).Visibility = ViewStates.Invisible;

            Button btnBack = FindViewById<Button>(Resource.Id.btnBack);
            btnBack.Click += BackButton_Click;
            FindViewById<TextView>(Resource.Id.lblTopBanner).Text = "Details";
            FindViewById<TextView>(Resource.Id.cowSummary).Text = ViewModel.CowSummary;
            FindViewById<TextView>(Resource.Id.sireSummary).Text = ViewModel.BullDisplay;
            FindViewById<TextView>(Resource.Id.eventTypeSummary).Text = ViewModel.EventTypeDisplay;
            FindViewById<TextView>(Resource.Id.batchSummary).Text = ViewModel.Detail;
            
            InitialiseList();
        }

      

        private void InitialiseList()
        {
            RunOnUiThread(() =>
            {
                ListView lvList = FindViewById<ListView>(Resource.Id.listView1);
                lvList.Adapter = new ExpandedEventsListAdapter(this, this.ViewModel);

                
            });
        }

        /// <summary>
        /// Event handler for the back button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackButton_Click(object sender, EventArgs e)
        {
            this.Finish();
        }

        protected override void AddToStack()
        {
            var activityState = new ActivityState() { ClassFullName = GetType().FullName };
            // Copies the extra under the same key Initialise reads, then saves the application
            // state at once.
            activityState.Data["animaleventguid"] = Intent.GetStringExtra("animaleventguid");
            MatingApplication.State.Task.ActivityStack.Add(activityState);
            MatingApplication.State.Save();
        }
    }
}
