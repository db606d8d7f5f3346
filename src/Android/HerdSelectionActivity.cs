/*
 * Shows the signed-in user's herds in a list and lets them pick one. The base class's sign-in
 * completion handler starts PopulateHerds. That method loads herds through ViewModel on a
 * thread-pool thread and posts each view change back with RunOnUiThread. Tapping a herd stores its
 * BP number in the shared application settings and finishes with Result.Ok. Backing out, or a
 * failed sign-in, signs out, deletes the account and finishes with Result.Canceled. The error
 * dialogs offer two choices: retry, which calls PopulateHerds again, or leave, which calls Back.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDAMating.Core.ViewModels;
using DORVIREN.MINDASuite.Android.Settings;
using DORVIREN.MINDASuite.Core;
using DORVIREN.MINDASuite.Core.Android;
using DORVIREN.MINDASuite.Core.Android.Utilities.Events;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDAMating.Android.Adapters;
using DORVIREN.MINDASuite.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Utilities;
using Uri = Android.Net.Uri;

namespace DORVIREN.MINDAMating.Android
{
    /// <summary>
    /// Portrait is fixed, and declaring Orientation under ConfigurationChanges stops the activity
    /// from being recreated when the device turns, so a load in progress is not lost.
    /// </summary>
    [Activity(Label = "Herd Selection", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class HerdSelectionActivity : MatingBaseActivity
    {

        /// <summary>
        /// Holds the no-connection dialog that ShowNoInternetConnectionDialog creates.
        /// </summary>
        private AlertDialog _alert;

        /// <summary>
        /// Joins the app tag, the mating tag and the class name with spaces, for example "A B
        /// HerdSelectionActivity"; every log call here uses it.
        /// </summary>
        private readonly string TAG = string.Format("{0} {1} {2}", AppConstants.TAG, MatingAppConstants.TAG, "HerdSelectionActivity");

        public IQueryService QueryService { get; set; }

        public HerdSelectionViewModel ViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            LogHelper.Info(TAG, "Created.");
            // Both flags are set before base.OnCreate, so they are already in place for whatever
            // the base class does during creation.
            _checkForValidAccount = false;
            _forceAuthTokenCheck = true;
            LogHelper.Verbose(TAG, "Check for valid account {0}", this._checkForValidAccount);
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.HerdSelection);

            var listView = FindViewById<ListView>(Resource.Id.herd_listView);
            listView.ItemClick += listView_ItemClick;

            // Only one herd can be chosen, and the tap itself completes the selection in
            // listView_ItemClick.
            listView.ChoiceMode = ChoiceMode.Single;

            var goOnlineButton = FindViewById<Button>(Resource.Id.GoOnlineButton);
            goOnlineButton.Click += GoOnlineButton_Click;

            var backButton = FindViewById<Button>(Resource.Id.upButton);
            backButton.Click += UpButton_Click;

            // When the device is offline at creation, the dialog lets the user retry the load or
            // leave. ViewModel must already be assigned, because its dialog content is read here.
            if (!base.ConnectivityService.IsConnected)
            {
                ShowNoInternetConnectionDialog();
            }

        }

        protected override void OnResume()
        {
            base.OnResume();
        }
        
        /// <summary>
        /// The hardware back key goes through Back, so leaving this screen also signs the user out
        /// instead of only closing it.
        /// </summary>
        public override void OnBackPressed()
        {
            Back();
        }

        /// <summary>
        /// SetResult comes before Finish so the caller receives Canceled. Signing out and deleting
        /// the account mean no account is left behind when no herd was chosen.
        /// </summary>
        private void Back()
        {
            SetResult(Result.Canceled);
            ViewModel.SignOut();

            base.AccountManagerHelper.DeleteAccount(this, null);

            Finish();
        }

        #region Event Handlers

        private void GoOnlineButton_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Intent.ActionView, Uri.Parse(AppConstants.MINDA_WEB_URL));
            StartActivity(intent);
        }

        private void UpButton_Click(object sender, EventArgs e)
        {
            Back();
        }

        /// <summary>
        /// The herd is read from the current adapter by the tapped position. The caller gets the
        /// choice from MindaApplicationSettings, not from result extras.
        /// </summary>
        private void listView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var listView = FindViewById<ListView>(Resource.Id.herd_listView);
            var herd = ((HerdListAdapter)listView.Adapter)[e.Position];
            LogHelper.Verbose(TAG, "herd.AnimalGroupBPNumber {0}", herd.AnimalGroupBPNumber);
            base.MindaApplicationSettings.SelectedHerdBPNumber = herd.AnimalGroupBPNumber;
            
            SetResult(Result.Ok);
            Finish();
        }

        #endregion Event Handlers

        /// <summary>
        /// The base handler runs first. A bad authentication or an exception during sign-in leads
        /// to Back, which cancels. Otherwise the herds are loaded.
        /// </summary>
        protected override void AccountManagerHelper_SignInCompleted(object sender, SignInCompletedEventArgs e)
        {
            LogHelper.Info(TAG, "Sign in completed");
            base.AccountManagerHelper_SignInCompleted(sender, e);
            if (e.BadAuth || e.Exception)
            {
                Back();
                return;
            }
            PopulateHerds();
        }

        /// <summary>
        /// The work runs on the thread pool so that the blocking ViewModel.LoadHerds call does not
        /// freeze the UI, and every view change is posted with RunOnUiThread. Each retry from a
        /// dialog queues a fresh work item. Connectivity is checked again here through
        /// MatingApplication, because the state may have changed since OnCreate.
        /// </summary>
        private void PopulateHerds()
        {

            ThreadPool.QueueUserWorkItem(o =>
                                             {
                                                 if (!MatingApplication.ConnectivityService.IsConnected)
                                                 {
                                                     var builder = DialogContentHelper.GetBuilder(ViewModel.NoInternetConnectionDialog, this, (sender, args) => PopulateHerds(),
                                                                                                  (sender, args) => Back());
                                                     
                                                     RunOnUiThread(() => builder.Show());
                                                     return;
                                                 }

                                                 // The view is only looked up on the worker thread;
                                                 // its changes are all made inside RunOnUiThread.
                                                 var loadingLayoutRoot = FindViewById<View>(Resource.Id.loadingLayoutRoot);
                                                 RunOnUiThread(() =>
                                                     {
                                                         loadingLayoutRoot.FindViewById<TextView>(Resource.Id.messageTextView).Text= "Loading herds...";
                                                         loadingLayoutRoot.Visibility = ViewStates.Visible;
                                                     }
                                                 );

                                                 try
                                                 {
                                                     // An exception from LoadHerds is caught below, which
                                                     // hides the loading panel and shows an error dialog
                                                     // with retry and back choices.
                                                     ViewModel.LoadHerds();
                                                     RunOnUiThread(() =>
                                                     {
                                                         LogHelper.Info(TAG, "Populating list adapter");
                                                         var listView = FindViewById<ListView>(Resource.Id.herd_listView);
                                                         // Each successful load replaces the adapter with a
                                                         // new one built from ViewModel.Herds, so a retry
                                                         // never adds to an older list.
                                                         listView.Adapter = new HerdListAdapter(this, ViewModel.Herds);
                                                         listView.Invalidate();
                                                         listView.InvalidateViews();

                                                         loadingLayoutRoot.Visibility = ViewStates.Gone;

                                                         var noHerdsAvailableTextView = FindViewById<TextView>(Resource.Id.noHerdsAvailableTextView);
                                                         // The message is hidden first so that a retry which
                                                         // finds herds clears a message left by an earlier
                                                         // empty load. A null or empty Herds collection shows
                                                         // it again.
                                                         noHerdsAvailableTextView.Visibility = ViewStates.Gone;
                                                         if (ViewModel.Herds == null || !ViewModel.Herds.Any())
                                                         {
                                                             LogHelper.Info(TAG, "No herds found for current user");
                                                             loadingLayoutRoot.Visibility = ViewStates.Gone;
                                                             NoHerdsAvailable();
                                                         }
                                                     }
                                                         );
                                                 }
                                                 catch (Exception ex)
                                                 {
                                                     LogHelper.Error(TAG, "Error on populating herds: " + ex.Message);
                                                     LogHelper.Error(TAG, "{0}" + ex.ToString());
                                                     RunOnUiThread(() =>
                                                                       {
                                                                           loadingLayoutRoot.Visibility = ViewStates.Gone;
                                                                           var builder = DialogContentHelper.GetBuilder(ViewModel.MINDAWebErrorLoadingHerdsDialog, 
                                                                                                                        this,
                                                                                                                        (sender, args) => PopulateHerds(), 
                                                                                                                        (sender, args) => Back());
                                                                           builder.Show();
                                                                       }
                                                         );

                                                 }

                                             }
                );

        }

        /// <summary>
        /// Called only from inside RunOnUiThread, so it can change views directly. It shows the
        /// empty-list message and a dialog whose positive action opens NoHerdsHelpActivity; no
        /// second action is given.
        /// </summary>
        private void NoHerdsAvailable()
        {
            var noHerdsAvailableTextView = FindViewById<TextView>(Resource.Id.noHerdsAvailableTextView);
            noHerdsAvailableTextView.Visibility = ViewStates.Visible;
            
            var helpDialogBuilder = DialogContentHelper.GetBuilder(ViewModel.NoHerdsAvailableDialog, this, (sender, args) => StartActivity(typeof (NoHerdsHelpActivity)), null);
            helpDialogBuilder.Show();
        }

        /// <summary>
        /// Left empty, so this activity is neither added to nor removed from the stack handled by
        /// the base class.
        /// </summary>
        protected override void AddToStack()
        {
            
        }

        protected override void RemoveFromStack()
        {
            
        }

        /// <summary>
        /// The dialog is created and shown through RunOnUiThread, and the instance is kept in
        /// _alert. Its retry and leave actions match the ones in PopulateHerds.
        /// </summary>
        private void ShowNoInternetConnectionDialog()
        {
            var noConnectionBuilder = DialogContentHelper.GetBuilder(ViewModel.NoInternetConnectionDialog, this, (sender, args) => PopulateHerds(),
                                                                     (sender, args) => Back());
            RunOnUiThread(() =>
                              {
                                  _alert = noConnectionBuilder.Create();
                                  _alert.Show();
                              });

        }


    }
}
