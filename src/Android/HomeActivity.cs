/*
 * The app's launcher screen. OnCreate injects dependencies and wires the views, and each resume
 * checks the account. The user is then sent to terms and conditions, or saved activities are
 * restored and sign-in starts through the account manager helper. When sign-in completes, the user
 * goes to herd selection or the saved herd's animals load. The view model's AnimalsLoadComplete
 * event then binds the user name, banner, herd menu and recent events. Refresh and upload service
 * events drive the sync button animation, recent-event rows and an upload notification. Handlers
 * kept in fields are removed in OnPause and OnDestroy, which also suspend the services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Accounts;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using DORVIREN.MINDAMating.Android.Adapters;
using DORVIREN.MINDAMating.Core;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Events;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDAMating.Core.ViewModels;
using DORVIREN.MINDASuite.Core;
using DORVIREN.MINDASuite.Core.Android;
using DORVIREN.MINDASuite.Core.Android.Services;
using DORVIREN.MINDASuite.Core.Android.Utilities;
using DORVIREN.MINDASuite.Core.Android.Utilities.Events;
using DORVIREN.MINDASuite.Core.Infrastructure;
using DORVIREN.MINDASuite.Core.Services;
using DORVIREN.MINDASuite.Core.Utilities;
using Com.Slidingmenu.Lib.App;

namespace DORVIREN.MINDAMating.Android
{
	/// <summary>
	/// SingleTask reuses a running instance, so a relaunch arrives through OnNewIntent instead of
	/// OnCreate. Listing Orientation in ConfigurationChanges stops a rotation from recreating the
	/// activity.
	/// </summary>
	[Activity(Name = "nz.co.minda.mating.HomeActivity", 
		MainLauncher=true,
		Label="Mating", 
		Theme="@style/Theme.Splash", 
		ConfigurationChanges=ConfigChanges.Orientation, 
		Icon="@drawable/ic_launcher",
		ScreenOrientation=ScreenOrientation.Portrait,
		LaunchMode = LaunchMode.SingleTask)]	
	public class HomeActivity : SlidingActivity
	{
		/// <summary>
		/// Prefix for every log line from this class: the suite tag, the app tag, then
		/// "HomeActivity".
		/// </summary>
		private readonly string TAG = string.Format("{0} {1} {2}", DORVIREN.MINDASuite.Core.Domain.AppConstants.TAG, MatingAppConstants.TAG, "HomeActivity");

		/// <summary>
		/// The two handler delegates are created once here so the same instances can be subscribed
		/// and later unsubscribed.
		/// </summary>
		public HomeActivity(){
			_animalsLoadedEventHandler = AnimalsLoaded;
			_signInEventHandler = AccountManagerHelper_SignInCompleted;
		}

		/// <summary>
		/// OnCreate calls IoC.BuildUp before anything else, and the class uses these properties
		/// without null checks, so they must be filled by that call.
		/// </summary>
		public HomeViewModel ViewModel { get; set; }
		public AccountManagerHelper AccountManagerHelper { get; set; }
		public MatingApplicationSettings MindaApplicationSettings{ get; set; }
		public ICredentialsService CredentialsService { get; set; }
		public AuthTokenType TokenType { get; set; }
		public ApplicationStateService State{get;set;}

		/// <summary>
		/// Direct cast; the application object must be a MatingApplication or this throws.
		/// </summary>
		protected MatingApplication MatingApplication {
			get {
				return (MatingApplication)Application;
			}
		}

		public IQueryService QueryService { get; set; }

		public override void OnCreate(Bundle bundle)
		{
			// Injection comes before base.OnCreate and before every other step, because all later
			// steps read the injected properties.
			IoC.BuildUp(this);
			_accountManager = AccountManager.Get(this);

			LogHelper.Info(TAG, "OnCreate");
			base.OnCreate(bundle);

			AccountManagerHelper.ResetActivity = typeof(HomeActivity);

            // The key is checked for presence before GetBoolean reads it. Finish only marks the
            // activity to close, so the setup below still runs.
            if (Intent.Extras != null && Intent.Extras.Get("Finish") != null && Intent.Extras.GetBoolean("Finish"))
            {
                LogHelper.Verbose(TAG, "Got Finish call");
                Finish();
            }
			
            SetContentView(Resource.Layout.Home);

			// The behind view is the sliding menu, which Initialise and BindMenuHerds later fill.
			SetBehindContentView (Resource.Layout.HomeMenuLayout);

			LogHelper.Info(TAG, "Subscribing to animals loaded completed event");
			ViewModel.AnimalsLoadComplete += _animalsLoadedEventHandler;


			LogHelper.Verbose (TAG, "Prompt for account from check account - on create");
			// Subscriptions come first, then the account check, then Initialise. Initialise looks
			// up views, so it needs the layouts set above.
			RegisterServiceEvents ();
			CheckAccount ();
			Initialise ();
		}

		protected void RegisterServiceEvents(){
			// Each lambda is stored in its field in the same expression that subscribes it, so
			// OnDestroy can remove exactly that delegate. Refresh callbacks post their work to the
			// UI thread.
			MatingApplication.RefreshService.RefreshStart += _refreshStart = () => {
				RunOnUiThread(() => {
					AnimateSync();
				});
			};
			MatingApplication.RefreshService.RefreshFail += _refreshFail = (s) => {
				RunOnUiThread(() => {
					// The error dialog appears only for a sync the user started while connected.
					// The offline case is handled by Suspended.
					if(_manualSync && MatingApplication.IsConnected){
						SyncFailMINDAWebErrorLoadingHerdsDialog.Show();
					}
					FinishSync();
				});

			};
			MatingApplication.RefreshService.RefreshSuccess += _refreshSuccess = () => {
				RunOnUiThread(() => {
					FinishSync();
					BindBanner();
				});
			};
			MatingApplication.RefreshService.Suspended += _suspended = () => {
				RunOnUiThread(() => {
					if(_manualSync && !MatingApplication.IsConnected){
						SyncFailNoInternetConnectionDialog.Show();
					}
					FinishSync();
				});
			};

			// Upload callbacks are not posted to the UI thread here; BindRow and AnimateSync post
			// their own view changes.
			MatingApplication.UploadService.UploadStart += _uploadStart = (AnimalEvent animalEvent) => {
				LogHelper.Info(TAG, "UploadStart triggered, binding list adaptor");
				BindRow(animalEvent);
				AnimateSync();
			};
			MatingApplication.UploadService.UploadsCompleted += _uploadsCompleted = (int numberUploaded) => {
				// A count of 1 reads "1 event uploaded" and 3 reads "3 events uploaded". A count
				// of 0 posts nothing, but the screen is still rebound and the sync button reset.
				if(numberUploaded > 0){
					string summary;
					if(numberUploaded == 1){
						summary = string.Format("{0} event uploaded",numberUploaded);
					} else{
						summary = string.Format("{0} events uploaded",numberUploaded);
					}
					var builder = new NotificationCompat.Builder(this)
						.SetContentTitle("MINDA Mating")
						.SetSmallIcon(Resource.Drawable.mobie128x128)
						.SetAutoCancel(true)
						.SetContentText(summary);

					// Tapping the notification opens HomeActivity, which as SingleTask returns to
					// the existing instance.
					var resultIntent = new Intent(this, typeof(HomeActivity));
					var resultPendingIntent = PendingIntent.GetActivity(this, 0, resultIntent, 0);
					builder.SetContentIntent(resultPendingIntent);

					// Get the notification manager:
					var notificationManager = (NotificationManager)GetSystemService(NotificationService);

					// Publish the notification:
					notificationManager.Notify(25689, builder.Build());
				}
				Bind();
				FinishSync();
			};
			MatingApplication.UploadService.UploadSuccess += _uploadSuccess = (AnimalEvent ae)  => {
				LogHelper.Info(TAG, "UploadSuccess triggered, binding list adaptor");
				BindRow(ae);
			};
			MatingApplication.UploadService.UploadFail += _uploadFail = (AnimalEvent ae, string m) => {
				LogHelper.Info(TAG, "UploadFail triggered, binding list adaptor");
				BindRow(ae);
			};
		}

		/// <summary>
		/// Removes every subscription added by OnCreate, RegisterServiceEvents and OnResume, so the
		/// application-wide services stop calling into this instance, then suspends them.
		/// </summary>
		protected override void OnDestroy(){
			base.OnDestroy ();

			LogHelper.Info(TAG, "On Destroy");
			
			ViewModel.AnimalsLoadComplete -= _animalsLoadedEventHandler;
			AccountManagerHelper.SignInCompleted -= _signInEventHandler;
			MatingApplication.RefreshService.RefreshStart -= _refreshStart;
			MatingApplication.RefreshService.RefreshFail -= _refreshFail;
			MatingApplication.RefreshService.RefreshSuccess -= _refreshSuccess;
			MatingApplication.RefreshService.Suspended -= _suspended;
			MatingApplication.UploadService.UploadStart -= _uploadStart;
			MatingApplication.UploadService.UploadsCompleted -= _uploadsCompleted;
			MatingApplication.UploadService.UploadSuccess -= _uploadSuccess;
			MatingApplication.UploadService.UploadFail -= _uploadFail;
			MatingApplication.SuspendServices();
		}

		/// <summary>
		/// The sign-in handler is removed and re-added so that repeated resumes keep exactly one
		/// subscription. Without accepted terms, the terms screen opens and this method runs again
		/// on return. Otherwise saved activities are restored and sign-in is checked. Services
		/// resume in every branch.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();

			if (!IsFinishing) {
				LogHelper.Verbose (TAG, "Not finishing {0}", !IsFinishing);
				LogHelper.Verbose (TAG, "Accepted terms and prompt for account {0}", _promptForAccount && MindaApplicationSettings.AcceptedTermsAndConditions);
				LogHelper.Verbose (TAG, "Prompt for terms {0}", _promptForTC);
				LogHelper.Verbose (TAG, "Account is not null {0}", AccountManagerHelper.GetAccount() != null);

				_promptForTC = false;

				CheckAccount ();

				AccountManagerHelper.SignInCompleted -= _signInEventHandler;
				AccountManagerHelper.SignInCompleted += _signInEventHandler;

				if (!MindaApplicationSettings.AcceptedTermsAndConditions) {
					StartActivity (typeof(TermsAndConditionsActivity));
				} else {
					_promptForAccount = false;

					RestoreState ();
					CheckAccountManager ();
				}
			} else{
				Finish();
			}

			MatingApplication.ResumeServices();
		}

		protected override void OnNewIntent (Intent newIntent)
		{
			base.OnNewIntent (newIntent);
			// Replaces the stored intent so later reads of Intent see the newest extras.
			Intent = newIntent;
		}

		protected override void OnPause ()
		{
			base.OnPause ();

			LogHelper.Info(TAG, "On Pause");
			// Pairs with the subscription made in OnResume, so a paused activity receives no
			// sign-in results.
			AccountManagerHelper.SignInCompleted -= _signInEventHandler;
			MatingApplication.SuspendServices();
		}

		#region Events

		/// <summary>
		/// _promptForAccount is set back to true on sign-out, on a sign-in exception and when no
		/// herd is selected, and cleared in OnResume.
		/// </summary>
		private bool _promptForTC = true;
		private bool _promptForAccount = true;

		private AccountManager _accountManager;

		private EventHandler<AnimalsLoadedEventArgs> _animalsLoadedEventHandler;
		private EventHandler<SignInCompletedEventArgs> _signInEventHandler;
		private Action _refreshStart, _refreshSuccess, _suspended;
		private Action<string> _refreshFail;
		private Action<AnimalEvent> _uploadStart, _uploadSuccess;
		private Action<AnimalEvent, string> _uploadFail;
		private Action<int> _uploadsCompleted;

		/// <summary>
		/// True only while a sync started by the user or by the web-error retry is running. It
		/// decides whether failure dialogs appear, and FinishSync clears it.
		/// </summary>
		private bool _manualSync;

		#endregion

		#region Private Members

		/// <summary>
		/// Loaded lazily by AnimateSync on first use and reused after that.
		/// </summary>
		private Animation rotateAboutCenterAnimation;

		private bool _checkingAccount;

		#endregion

		#region Properties

		/// <summary>
		/// Write-only; the text is posted to the UI thread so background callbacks can set it.
		/// </summary>
		private string Title {
			set {
				RunOnUiThread(() => {
					LogHelper.Verbose(TAG, "Setting title to {0}", value);
					FindViewById<TextView>(Resource.Id.navigation_title).Text = value;
				});
			} 
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Adds click handlers each time it runs, so it must run once per activity instance, as
		/// OnCreate does.
		/// </summary>
		private void Initialise(){
			FindViewById<Button>(Resource.Id.sync).Click += (sender, args) => {
				_manualSync = true;
				StartSync ();
				ViewModel.TrackManualSync();
			};

			FindViewById<Button>(Resource.Id.btn_menu).Click += (object sender, EventArgs e) => {
				Toggle();
			};

			FindViewById<TextView>(Resource.Id.txt_app_version).Text = string.Concat("MINDA Mating v",global::Android.App.Application.Context.PackageManager.GetPackageInfo(global::Android.App.Application.Context.PackageName,0).VersionName);

			// The box is seeded from the setting before the handler is attached, so seeding does
			// not trigger a flip. The handler inverts the stored value instead of reading
			// e.IsChecked, which stays in step only because of that seeding.
			FindViewById<CheckBox>(Resource.Id.checkBoxRecordBulls).Checked = MindaApplicationSettings.RecordBullsForNaturalMatings;
			FindViewById<CheckBox>(Resource.Id.checkBoxRecordBulls).CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) => {
				MindaApplicationSettings.RecordBullsForNaturalMatings = !MindaApplicationSettings.RecordBullsForNaturalMatings;
			};

			FindViewById<View>(Resource.Id.notification_view).BringToFront ();

			var listView = FindViewById<ListView> (Resource.Id.listview_recent_events);
			listView.ItemClick += RecentEvent_ItemClick;

			// Configure the SlidingMenu
		    SlidingMenu.BehindOffset = (int)(Window.WindowManager.DefaultDisplay.Width * 0.2);
			SlidingMenu.FindViewById<TextView> (Resource.Id.menu_sign_out).Click += (a,b) => {
				SignOutConfirmation.Show();
			};

			InitialiseOptions ();
		}

		private void InitialiseOptions(){
			// The new event's id is saved into task state under CURRENT_EVENT_ID so RestoreState
			// can reload it if the app is restarted mid-task.
			FindViewById<Button>(Resource.Id.btn_heat).Click += (object sender, EventArgs e) => {
				ViewModel.StartHeatEvent();
				State.Task.Data[MatingAppConstants.CURRENT_EVENT_ID] = ViewModel.CurrentEvent.Id.ToString();
				StartActivity(typeof(FindAnimalActivity));
			};

			FindViewById<Button>(Resource.Id.btn_mating).Click += (object sender, EventArgs e) => {
				ViewModel.StartEvent();
				State.Task.Data[MatingAppConstants.CURRENT_EVENT_ID] = ViewModel.CurrentEvent.Id.ToString();
				StartActivity(typeof(SelectMatingTypeActivity));
			};
		}

		/// <summary>
		/// Also reached from dialog retries on thread-pool threads, which is why the offline dialog
		/// is posted to the UI thread. When connected, it forces the next refresh and the next
		/// upload to run.
		/// </summary>
		private void StartSync(){
			if (MatingApplication.IsConnected) {
				AnimateSync();
				MatingApplication.RefreshService.ForceNext ();
				MatingApplication.UploadService.ForceNext ();
			}else{
				RunOnUiThread(() => {
					SyncFailNoInternetConnectionDialog.Show();
					});	
			}
		}


		private void AnimateSync(){
			var syncButton = FindViewById<Button>(Resource.Id.sync);
			// A disabled button means a sync animation is already running, so repeated starts do
			// nothing until FinishSync re-enables it.
			if (!syncButton.Enabled)
				return;

			syncButton.ClearAnimation ();
			if (rotateAboutCenterAnimation == null) {
				rotateAboutCenterAnimation = AnimationUtils.LoadAnimation (this, Resource.Drawable.rotation);
			}
			RunOnUiThread (() => {
				syncButton.Clickable = false;
				syncButton.StartAnimation(rotateAboutCenterAnimation);
				// Dims the button to alpha 100 of 255 while syncing; FinishSync restores 255.
				syncButton.Background.SetAlpha(100);
				syncButton.Enabled = false;
			});
		}

		private void FinishSync()
		{
			var syncButton = FindViewById<Button> (Resource.Id.sync);
			// Cleared on the calling thread right away, before the posted view changes run.
			_manualSync = false;
			RunOnUiThread (() => {
				syncButton.ClearAnimation ();
				syncButton.Enabled = true;
				syncButton.Background.SetAlpha (255);
				syncButton.Clickable = true;
			});			
		}

		/// <summary>
		/// If a saved event id parses as a Guid, that event is reloaded first. Each saved
		/// ActivityState is then turned back into an intent, with its class looked up by full name
		/// in this assembly, and started in list order, so the last entry ends up on top.
		/// </summary>
		private void RestoreState(){
			Guid eventGuid = Guid.Empty;
			if (MatingApplication.State.Task.Data.ContainsKey(MatingAppConstants.CURRENT_EVENT_ID) 
				&& Guid.TryParse(MatingApplication.State.Task.Data[MatingAppConstants.CURRENT_EVENT_ID], out eventGuid)) {
				IoC.Get<ApplicationState> ().RestoreState (eventGuid);
				LogHelper.Info (TAG, "Retrieved event");
			}

			LogHelper.Info (TAG, "Activity stack count: " + State.Task.ActivityStack.Count);
			Assembly assembly = Assembly.GetAssembly (typeof(HomeActivity));

			foreach (ActivityState item in State.Task.ActivityStack) {
				LogHelper.Info (TAG, "Creating intent for " + item.ClassFullName);
				var intent = new Intent (ApplicationContext, assembly.GetType (item.ClassFullName));
				intent.PutExtra ("IsRestore", true);
				LogHelper.Info(TAG, "Data count: {0}",item.Data.Count);
				foreach (var dataItem in item.Data) {
					bool bValue;
					// Boolean.TryParse ignores case, so "True" and "false" become bool extras. A
					// value such as "abc" stays a string extra.
					if (Boolean.TryParse (dataItem.Value, out bValue)) {
						intent.PutExtra (dataItem.Key, bValue);
					} else {
						intent.PutExtra (dataItem.Key, dataItem.Value);
					}
				}
				StartActivity (intent);
			}
		}

		private void ClearRestoreStack(){
			State.Task.ActivityStack = new List<ActivityState> ();
		}

		/// <summary>
		/// A blank account name, or one that differs from the saved Username, signs out the view
		/// model and clears state. The comparison is ordinal and case-sensitive, so "Jo" and "jo"
		/// count as different.
		/// </summary>
		private void CheckAccount(){
			var accountName = AccountManagerHelper.GetAccountName ();

			if (string.IsNullOrWhiteSpace (accountName) || !string.Equals (accountName, MindaApplicationSettings.Username)) {
				ViewModel.SignOut();
				State.Clear();
			}
		}

		/// <summary>
		/// The nested BindBanner and BindRecentMatings posts run straight away, since this lambda
		/// is already on the UI thread.
		/// </summary>
		private void Bind(){
			RunOnUiThread(() => {
				FindViewById<TextView>(Resource.Id.user_display_name).Text = MindaApplicationSettings.UserDisplayName;

				BindBanner();
				BindMenuHerds ();
				BindRecentMatings ();
			});
		}

		private void BindBanner(){
			RunOnUiThread(() => {
				var holdingPenMessage = ViewModel.HoldingPenMessage;
				// A null or empty holding pen message hides the banner instead of showing blank
				// text.
				if(string.IsNullOrEmpty(holdingPenMessage)){
					FindViewById<TextView>(Resource.Id.notification_description).Visibility = ViewStates.Gone;
				} else {
					FindViewById<TextView>(Resource.Id.notification_description).Text = ViewModel.HoldingPenMessage;
					FindViewById<TextView>(Resource.Id.notification_description).Visibility = ViewStates.Visible;
				}
			});
		}

		private void BindMenuHerds(){
			LogHelper.Info(TAG,"Binding menu herds");
			var linearLayout = FindViewById<LinearLayout>(Resource.Id.menu_herd_items);
			// The menu is rebuilt from scratch on every bind; without clearing, items would be
			// duplicated.
			linearLayout.RemoveAllViews ();
			// The adapter only produces item views here and is never attached to a list.
			var menuHerds = new MenuHerdListAdapter(this, ViewModel.GetHerdsForMenu(), MindaApplicationSettings.SelectedHerdBPNumber);
			for(int i = 0; i < menuHerds.Count; i++){
				var view = menuHerds.GetView(i, null, null);
				// Taken inside the loop so each click handler keeps its own herd.
				var herd = menuHerds[i];
				view.Click += (sender, args) => {
					HerdMenuItem_Click(herd);
				};
				linearLayout.AddView(view);
			}
		}

		private void BindRecentMatings(){
			// Recent events are loaded on the calling thread, before the list is rebuilt on the UI
			// thread.
			ViewModel.LoadRecentMatingEvents ();
			RunOnUiThread (() => {
				LogHelper.Info(TAG,"Populating list adapter");
				var listView = FindViewById<ListView> (Resource.Id.listview_recent_events);
				listView.Adapter = new RecentEventsAdapter(this, ViewModel.RecentMatingEvents);
				FindViewById<TextView> (Resource.Id.recent_events_message).Text = ViewModel.UnsentEventsMessage;
			});
		}

		/// <summary>
		/// Updates one row in place: the new status and cows are copied into the adapter item, and
		/// the row is redrawn into its existing view. An event not in the adapter, or no adapter yet,
		/// only refreshes the message.
		/// </summary>
		private void BindRow(AnimalEvent animalEvent){
			ViewModel.LoadRecentMatingEvents();
			// The adapter is read before posting; the row is then changed on the existing adapter
			// item rather than by rebuilding the list.
			var adapter = FindViewById<ListView> (Resource.Id.listview_recent_events).Adapter as RecentEventsAdapter;
			RunOnUiThread (() => {
				var recentItem = adapter == null ? null : adapter.Events.FirstOrDefault (x => x.Event.Id == animalEvent.Id);
				if(recentItem != null){
					var pos = adapter.Events.IndexOf(recentItem);
					recentItem.Event.Status = animalEvent.Status;
					recentItem.Event.AssociatedCows = animalEvent.AssociatedCows;

					var recentListView = FindViewById<ListView>(Resource.Id.listview_recent_events);
					// GetChildAt counts only visible rows, so the adapter position is shifted by
					// the first visible position. Position 7 with row 5 first on screen gives
					// child 2.
					var view = recentListView.GetChildAt (pos - recentListView.FirstVisiblePosition);
					adapter.GetView(pos, view, recentListView);
				}
				FindViewById<TextView>(Resource.Id.recent_events_message).Text = ViewModel.UnsentEventsMessage;
			});
		}

		private void RecentEvent_ItemClick(object sender, AdapterView.ItemClickEventArgs e){
			ViewModel.TrackViewEventGroup();
			var listView = FindViewById<ListView>(Resource.Id.listview_recent_events);
			var adapter = listView.Adapter as RecentEventsAdapter;
			var recentMating = adapter [e.Position];
			// Only events with more than one cow open the expanded view; a single-cow row does
			// nothing on tap.
			if (recentMating.Cows.Count > 1) {
				// The "N" format gives the id as 32 hex digits with no hyphens.
				var animalGuid = recentMating.Event.Id.ToString ("N");
				var intent = new Intent (this, typeof(ExpandRecentEventActivity));
				intent.PutExtra ("animaleventguid", animalGuid);
				StartActivity (intent);
			}
		}

		/// <summary>
		/// Reached from the sign-out confirmation dialog. It shows the loading overlay, signs out
		/// the view model, updates the title, closes the menu, deletes the account, clears task
		/// state and marks the account prompt as needed.
		/// </summary>
		private void SignOut(){
			var loadingLayout = FindViewById<View>(Resource.Id.loading);
			loadingLayout.FindViewById<TextView>(Resource.Id.loading_text).Text = "Loading...";
			loadingLayout.Visibility = ViewStates.Visible;
			ViewModel.SignOut();
			Title = ViewModel.NavigationTitle;
			Toggle();
			AccountManagerHelper.DeleteAccount(this, TokenType);
			State.Clear ();
			_promptForAccount = true;
		}

		private void CheckAccountManager()
		{
			// A token is requested when online, or when no account exists even if offline. Offline
			// with an existing account skips the request and completes sign-in directly with
			// locally built event args.
			if (MatingApplication.IsConnected || AccountManagerHelper.GetAccount() == null) {
				LogHelper.Info (TAG, "Setting up sign in");

				// The "Signing in..." overlay is shown only for a first sign-in with no stored
				// account.
				if (AccountManagerHelper.GetAccount () == null) {
					RunOnUiThread (() => {
						var loadingLayout = FindViewById<View>(Resource.Id.loading);
						loadingLayout.FindViewById<TextView>(Resource.Id.loading_text).Text = "Signing in...";
						LogHelper.Verbose (TAG, "Showing sign in loading screen");
						loadingLayout.Visibility = ViewStates.Visible;
					});
				}

				AccountManagerHelper.GetAuthToken (this, TokenType, true,true);
			} else {
				AccountManagerHelper_SignInCompleted(this, new SignInCompletedEventArgs(false, false, AccountManagerHelper.GetAccount() == null));
			}
		}

		private void SetCurrentHerd(string animalGroupBPNumber, bool foreground = false){
			LogHelper.Verbose (TAG, "Setting current herd to {0}", animalGroupBPNumber);
			// The overlay is shown when the herd has no animals stored locally or a foreground
			// load is asked for. AnimalsLoaded hides it again.
			if(!ViewModel.AnimalsExistForHerd(animalGroupBPNumber) || foreground){
				RunOnUiThread(() => {
					var loadingLayout = FindViewById<View>(Resource.Id.loading);
					loadingLayout.FindViewById<TextView>(Resource.Id.loading_text).Text = "Loading animals...";
					LogHelper.Verbose (TAG, "Loading layout is visible");
					loadingLayout.Visibility = ViewStates.Visible;
				});
			}

			ViewModel.SelectHerd (animalGroupBPNumber, foreground);
			LogHelper.Verbose (TAG, "Animals exist for herd {0}", ViewModel.AnimalsExistForHerd (animalGroupBPNumber).ToString ());
		}

		/// <summary>
		/// Each dialog is built on first access and cached, so later Show calls reuse the same
		/// instance.
		/// </summary>
		private AlertDialog _herdUnavailableDialog;
		private AlertDialog _signOutConfirmation;
		private AlertDialog _noAnimalsDialog;
        private AlertDialog _noInternetConnectionDialog;
		private AlertDialog _mindaWebServiceError;

		public AlertDialog HerdUnavailableDialog {
			get {
				if (_herdUnavailableDialog == null) {
					var builder = DialogContentHelper.GetBuilder(ViewModel.HerdUnavailableDialog,
						this,
						(sender, args) => {
							// Goes to herd selection only when no herd is current, clearing the
							// saved selection first.
							if(ViewModel.CurrentHerd == null) {
								MindaApplicationSettings.SelectedHerdBPNumber = null;
								StartActivity (typeof(HerdSelectionActivity));
							}
						});
					_herdUnavailableDialog = builder.Create ();		
				}
				return _herdUnavailableDialog;
			}
		}

		public AlertDialog SignOutConfirmation {
			get {
				if (_signOutConfirmation == null) {
					var builder = DialogContentHelper.GetBuilder(ViewModel.SignOutDialog,
						this, (sender, args) => {
							ViewModel.TrackSignOut ();
							SignOut();
						},
						(sender, args) => {});
					_signOutConfirmation = builder.Create();
				}
				return _signOutConfirmation;
			}
		}

		public AlertDialog NoAnimalsDialog {
			get {
				if (_noAnimalsDialog == null) {
					var builder = DialogContentHelper.GetBuilder(ViewModel.NoAnimalsDialog,
						this,
						(sender, args) => {
							LogHelper.Verbose(TAG,"Loading Herd selection view");
							if(ViewModel.CurrentHerd == null){
								StartActivity(typeof(HerdSelectionActivity));
							}
						});
					_noAnimalsDialog = builder.Create();
				}
				return _noAnimalsDialog;
			}
		}

		public AlertDialog SyncFailNoInternetConnectionDialog {
			get {
				if (_noInternetConnectionDialog == null) {
					var builder = DialogContentHelper.GetBuilder (ViewModel.NoInternetConnectionDialog,
						          this,
						          (sender, args) => {
							ThreadPool.QueueUserWorkItem(context => {
								StartSync();
							});
						          });
					_noInternetConnectionDialog = builder.Create ();		
				}
				return _noInternetConnectionDialog;
			}
		}

		public AlertDialog SyncFailMINDAWebErrorLoadingHerdsDialog
		{
			get
			{
				if (_mindaWebServiceError == null) {
					var builder = DialogContentHelper.GetBuilder (ViewModel.MINDAWebErrorLoadingHerdsDialog,
						          this,
						          (sender, args) => {
							ThreadPool.QueueUserWorkItem(context => {
								// Marks the retry as manual so another failure shows its dialog
								// again.
								_manualSync = true;
										StartSync();
							});
						});
					_mindaWebServiceError = builder.Create ();
				}
				return _mindaWebServiceError;
			}
		}

		/// <summary>
		/// Disabled herds are ignored. With no local animals and no connection, a new uncached
		/// dialog is shown whose confirm button repeats the same click. Otherwise the menu closes
		/// and the herd is selected only if it differs from the current one.
		/// </summary>
		private void HerdMenuItem_Click(DORVIREN.MINDASuite.Core.Domain.Model.MenuHerd herd){
			if (herd.IsEnabled) {
				if(!ViewModel.AnimalsExistForHerd(herd.AnimalGroupBPNumber) && !MatingApplication.ConnectivityService.IsConnected){
					var builder = DialogContentHelper.GetBuilder(ViewModel.NoInternetConnectionDialog,
						this,
						(sender, args) => {
							HerdMenuItem_Click(herd);
						});
					var dialog = builder.Create();
					dialog.Show();
				} else{
					Toggle();
					if(ViewModel.CurrentHerd == null ||
					   ViewModel.CurrentHerd.AnimalGroupBPNumber != herd.AnimalGroupBPNumber){
						SetCurrentHerd(herd.AnimalGroupBPNumber);
					}
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// May be raised off the UI thread, so all work is posted. It rebinds the screen, sets the
		/// title and hides the loading overlay. It then shows the herd-unavailable dialog if the
		/// load failed, or the no-animals dialog if the herd loaded empty.
		/// </summary>
		private void AnimalsLoaded(object sender, AnimalsLoadedEventArgs e)
		{
			RunOnUiThread (() => {
				LogHelper.Verbose(TAG, "Animals have been loaded");

				Bind ();
			
				Title = ViewModel.NavigationTitle;
				FindViewById<View> (Resource.Id.loading).Visibility = ViewStates.Gone;

				if (!e.AnimalsLoaded) {
					HerdUnavailableDialog.Show ();
					return;
				}

				if (!ViewModel.AnimalsExistForCurrentHerd ()) {
					NoAnimalsDialog.Show ();
				}
			});
		}

		/// <summary>
		/// A failed sign-in hides the overlay but still continues below. A null herd number opens
		/// herd selection. A blank but non-null number binds the screen directly with a successful
		/// load result. Otherwise the herd is selected only when it differs from the current one.
		/// Services start and an upload is forced in every case.
		/// </summary>
		private void AccountManagerHelper_SignInCompleted(object sender, SignInCompletedEventArgs e)
		{
			if (e.Exception) {
				RunOnUiThread(() => {
					var loadingLayout = FindViewById<View>(Resource.Id.loading);
					loadingLayout.Visibility = ViewStates.Gone;
				});

				_promptForAccount = true;
			}

			LogHelper.Info (TAG, "Sign in completed");
			if(MindaApplicationSettings.SelectedHerdBPNumber == null){
				_promptForAccount = true;
				LogHelper.Info(TAG, "No herd selected showing herd selection screen");
				StartActivity(typeof(HerdSelectionActivity));
			} else {
				_checkingAccount = false;

				if (!string.IsNullOrWhiteSpace(MindaApplicationSettings.SelectedHerdBPNumber))
				{
					if(ViewModel.CurrentHerd == null ||
					   ViewModel.CurrentHerd.AnimalGroupBPNumber != MindaApplicationSettings.SelectedHerdBPNumber){
						SetCurrentHerd (MindaApplicationSettings.SelectedHerdBPNumber);
					}
				} else {
					AnimalsLoaded (this, new AnimalsLoadedEventArgs (true));
				}
			}


			LogHelper.Info(TAG, "Starting Services");
			MatingApplication.StartServices();
			MatingApplication.UploadService.Resume();
			MatingApplication.UploadService.ForceNext();
		}

		#endregion
	}
}
