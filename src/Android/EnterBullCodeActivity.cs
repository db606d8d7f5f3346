/*
 * Takes a numeric bull code, or a pick from a list of favourite semen batches, and records it on
 * the current event through the view model. Each keystroke copies the field into the view model
 * and re-evaluates whether Next is enabled. Next checks the code and then opens
 * EnterSemenBatchActivity. Picking a batch sets code and batch together and goes straight to
 * FindAnimalActivity. In edit mode both paths just close after saving.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDAMating.Core.ViewModels;
using DORVIREN.MINDASuite.Core.Android;
using System.IO;
using DORVIREN.MINDASuite;
using DORVIREN.MINDASuite.Core.Android.Utilities;
using DORVIREN.MINDAMating.Android.Adapters;
using Android.Views.InputMethods;

namespace DORVIREN.MINDAMating.Android
{
	[Activity (Label = "EnterBullCodeActivity", ScreenOrientation=global::Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges=global::Android.Content.PM.ConfigChanges.Orientation)]
	public class EnterBullCodeActivity : EventStepBaseActivity
	{
        public EnterBullCodeViewModel ViewModel { get; set; }
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
            // Set before Initialise, which looks up and wires the views of this layout.
            SetContentView(Resource.Layout.BullCodeView);
            this.Initialise();
        }

        protected override void OnResume()
        {
            
            // The mode persists on the window, and HideKeyboard in OnPause leaves it at
            // StateAlwaysHidden, so it is turned back on here; BindRecentlyUsedBatches may change
            // it again below.
            Window.SetSoftInputMode(SoftInput.StateVisible);
            base.OnResume();

            // Numeric input is reapplied on every resume.
            FindViewById<EditText>(Resource.Id.editTextFirstEntId).InputType = global::Android.Text.InputTypes.ClassNumber;
            ViewModel.Initialise();
            FindViewById<TextView>(Resource.Id.lblTopBanner).Text = ViewModel.Title;
            // Setting the text fires BullCode_TextChanged, which writes it back to the view model
            // and refreshes whether Next is enabled.
            FindViewById<EditText>(Resource.Id.editTextFirstEntId).SetText(ViewModel.BullCode);
            BindRecentlyUsedBatches();   
        }

        private void BindRecentlyUsedBatches()
        {
            RunOnUiThread(() =>
            {
                ListView lvList = FindViewById<ListView>(Resource.Id.listFavouriteSemenBatch);
                // A new adapter is built on every bind, so the list reflects the favourites as
                // they stand after ViewModel.Initialise.
                lvList.Adapter = new Adapters.FavouriteBatchesListAdapter(this, ViewModel);

                LinearLayout linearLayout = FindViewById<LinearLayout>(Resource.Id.linearLayout2);
                // With two or more favourites the keyboard is kept hidden so the list can be seen;
                // otherwise it is shown for typing. For example, 3 batches hide the keyboard and
                // show the list; 1 batch shows both; 0 shows the keyboard and removes the list
                // section.
                if (ViewModel.FavouriteBatches.Count > 1)
                {
                    Window.SetSoftInputMode(SoftInput.StateHidden);
                }
                else
                {
                    Window.SetSoftInputMode(SoftInput.StateVisible);
                }
               
                if (ViewModel.FavouriteBatches.Count == 0)
                {
                    linearLayout.Visibility = ViewStates.Gone;
                }
                else
                {
                    linearLayout.Visibility = ViewStates.Visible;
                }

            });
        }

        private void FavouriteBatches_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ListView lvList = FindViewById<ListView>(Resource.Id.listFavouriteSemenBatch);
            FavouriteBatchesListAdapter adapter = (FavouriteBatchesListAdapter)lvList.Adapter;
            DORVIREN.MINDAMating.Core.Domain.Model.SemenBatch semenBatch = adapter[e.Position];

            // Writing the field fires BullCode_TextChanged, so ViewModel.BullCode follows the
            // batch's code before it is validated.
            FindViewById<EditText>(Resource.Id.editTextFirstEntId).Text = semenBatch.BullCode.ToString();
            ViewModel.SemenBatch = semenBatch.BatchCode;
            // Both the batch code and the batch itself go to the view model. Because the batch is
            // already chosen, success skips EnterSemenBatchActivity and goes to
            // FindAnimalActivity.
            ViewModel.SelectBatch(semenBatch);
            if (ViewModel.IsBullCodeValid())
            {
                ViewModel.UpdateEvent();

                if (IsEdit)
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
                Action invalidBullCode = () =>
                {
                    this.InvalidBullCodeDialog.Show();
                };
                this.RunOnUiThread(invalidBullCode);
            }
        }

		protected override void OnPause ()
		{
            HideKeyboard(FindViewById<EditText>(Resource.Id.editTextFirstEntId));
			base.OnPause ();
		}

		#region Public Interface

        /// <summary>
        /// Initialise the activity.
        /// </summary>
        private void Initialise()
        {
            // Hook up the cancel button.
            Button btnBack = FindViewById<Button>(Resource.Id.btnBack);
            btnBack.Click += BackButton_Click;

            Button btnNext = FindViewById<Button>(Resource.Id.btnNext);
            btnNext.Click += NextButton_Click;
            // Sets the initial state only; BullCode_TextChanged recomputes it on every edit,
            // including the SetText made in OnResume after ViewModel.Initialise.
            btnNext.Enabled = ViewModel.CanNext;

            //handle input
            var editBullCode = FindViewById<EditText>(Resource.Id.editTextFirstEntId);
            editBullCode.TextChanged += BullCode_TextChanged;
            // The helper text shows as a shrunken hint, in colour c2, while the field is empty.
            editBullCode.HintFormatted = global::Android.Text.Html.FromHtml("<small><small><small>" + ViewModel.FormatHelperText + "</small></small></small>");
            editBullCode.SetHintTextColor(ApplicationContext.Resources.GetColor(Resource.Color.c2));
            // Caps the typed length at ViewModel.MaxFieldLength characters; SetFilters replaces
            // any filters already on the field.
            editBullCode.SetFilters(new global::Android.Text.IInputFilter[] { new global::Android.Text.InputFilterLengthFilter(ViewModel.MaxFieldLength) });

            FindViewById<ListView>(Resource.Id.listFavouriteSemenBatch).ItemClick += FavouriteBatches_ItemClick;
		}

        /// <summary>
        /// Handle changes to the bull code.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BullCode_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            ViewModel.BullCode = FindViewById<EditText>(Resource.Id.editTextFirstEntId).Text;

            // Check to see if the next button can be enabled.
           FindViewById<Button>(Resource.Id.btnNext).Enabled = ViewModel.CanNext;
        }

        /// <summary>
        /// Event handler for the back button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackButton_Click(object sender, EventArgs e)
        {     
            // Back only closes; the event is neither updated nor deleted here.
            Finish();
        }

        /// <summary>
        /// Event handler for the next button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextButton_Click(object sender, EventArgs e)
        {

            Action invalidBullCode = () =>
            {
                this.InvalidBullCodeDialog.Show();
            };

            // The code is checked again on click; an invalid code shows the dialog and stays on
            // this step.
            if (ViewModel.IsBullCodeValid())
            {
                ViewModel.UpdateEvent();

                if (IsEdit)
                {
                    Finish();
                }
                else
                {
                    StartActivity(typeof(EnterSemenBatchActivity));
                }
            }
            else
                this.RunOnUiThread(invalidBullCode);
        }


        /// <summary>
        /// Show the keyboard
        /// </summary>
        /// <param name="pView">View to use to show the keyboard</param>
        public void ShowKeyboard(View pView)
        {
            this.Window.SetSoftInputMode(SoftInput.StateVisible);

        }

        /// <summary>
        /// Hide the keyboard
        /// </summary>
        /// <param name="pView">View to use to hide the keyboard</param>
        public void HideKeyboard(View pView)
        {
            // Uses StateAlwaysHidden on the window rather than the view; OnResume restores
            // StateVisible.
            this.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        #endregion

        #region Dialog Content Properties

        /// <summary>
        /// Rebuilt on each read; its only handler does nothing, so the user stays here to correct
        /// the code.
        /// </summary>
        public AlertDialog InvalidBullCodeDialog { get { return DORVIREN.MINDASuite.Core.Android.DialogContentHelper.GetBuilder(ViewModel.InvalidBullCodeDialog, this, (s, e) => { }, null).Create(); } }

        #endregion
    }
}
