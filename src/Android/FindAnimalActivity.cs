/*
 * Android screen for picking the animals attached to an event, either by tag number or by a
 * three-part birth ID made of a participant code, a year and a sequence number. Each text box
 * copies its text into FindAnimalViewModel as it changes and re-enables Next from
 * ViewModel.CanNext. A radio button switches entry mode through ToggleViews and SetUIState. Adding
 * and Next both run ViewModel.FindAnimal, then the duplicate and male checks, and show a dialog
 * for each rejection. The birth-ID boxes move focus forward when full and back on Del through the
 * shared fieldClear flag. Initialise reads ViewModel, so it must be set before OnCreate runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Text;
using Java.Lang;
using DORVIREN.MINDAMating.Core.ViewModels;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core.Android;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDASuite.Core.Android.Utilities;
using DORVIREN.MINDASuite.Core.Utilities;
using DORVIREN.MINDAMating.Android.Adapters;

namespace DORVIREN.MINDAMating.Android
{
    /// <summary>
    /// AdjustResize shrinks the window while the soft keyboard is open, and
    /// ViewTreeObserver_GlobalLayout measures that shrink to decide when to show the mode radio
    /// group.
    /// </summary>
    [Activity(Label = "Find An Animal", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode=SoftInput.AdjustResize)]
    public class FindAnimalActivity : EventStepBaseActivity
    {
        /// <summary>
        /// Log tag built from the suite and mating tags plus the class name, passed to every
        /// LogHelper call here.
        /// </summary>
        private readonly string TAG = string.Format("{0} {1} {2}", AppConstants.TAG, MatingAppConstants.TAG, "FindAnimalActivity");
        
        /// <summary>
        /// Holds the entered values, the search mode and the event being built; every handler and
        /// dialog here reads or writes it.
        /// </summary>
        public FindAnimalViewModel ViewModel { get; set; }

        public MatingApplicationSettings MatingSettings { get; set; }

        /// <summary>
        /// flag to indicate if DEL key has been pressed and field needs clearing
        /// enables us to lose a character in the first textbox because KEYCODE_DEL is sent from the second
        /// textbox without removing the first character first
        /// </summary>
        private bool fieldClear = false;

        #region activity methods

        /// <summary>
        /// base.OnCreate must run first, and Initialise then inflates the layout and attaches all
        /// handlers once for this instance.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            LogHelper.Info(TAG, "On create");
            base.OnCreate(bundle);
            Initialise();
        }

        /// <summary>
        /// Assigning these texts fires the TextChanged handlers, which write the same values back
        /// to the ViewModel and recompute Next. A two-character year can also trigger the
        /// auto-advance focus jump.
        /// </summary>
        protected override void OnResume()
        {
            // keyboard can only be shown first time after screen has resumed
            ShowKeyboard(FindViewById<EditText>(Resource.Id.registration_number_edittext));
            base.OnResume();
            ViewModel.Initialise();
            // The participant code box is only overwritten when the ViewModel has a code, so an
            // empty model value leaves whatever the box already holds.
            if (!string.IsNullOrEmpty(ViewModel.BirthIDParticipantCode))
                FindViewById<EditText>(Resource.Id.birth_id_cow_number_edittext).Text = ViewModel.BirthIDParticipantCode;
            FindViewById<EditText>(Resource.Id.birth_id_cow_ulin_edittext).SetText(ViewModel.BirthIDSequenceNumber);
            FindViewById<EditText>(Resource.Id.birth_id_year_edittext).SetText(ViewModel.BirthIDYear);
            FindViewById<EditText>(Resource.Id.registration_number_edittext).SetText(ViewModel.CowNumber);
            // Runs last so its focus request wins over any focus jumps caused by the text
            // assignments above.
            SetUIState();
        }

        protected override void OnPause()
        {
            // The keyboard is shown with the Forced flag, so it is hidden explicitly here before
            // the activity leaves the screen.
            HideKeyboard(FindViewById<EditText>(Resource.Id.registration_number_edittext));
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        #endregion

        #region methods

        /// <summary>
        /// SetContentView has to come before every FindViewById call below, or the lookups return
        /// null.
        /// </summary>
        private void Initialise()
        {
            this.SetContentView(Resource.Layout.find_animal);
            FindViewById<RadioButton>(Resource.Id.toggle_view_radio_button).CheckedChange += ToggleViewButton_Click;
            FindViewById<Button>(Resource.Id.back_button).Click += BackButton_Click;
            FindViewById<Button>(Resource.Id.next_button).Click += NextButton_Click;
            // Sets the starting enabled state. From here on each text handler keeps it in step
            // with ViewModel.CanNext.
            FindViewById<Button>(Resource.Id.next_button).Enabled = ViewModel.CanNext;
            FindViewById<LinearLayout>(Resource.Id.add_another).Click += AddAnotherCow_Click;
            // Each of the three birth-ID boxes copies its full text into the matching ViewModel
            // field and re-evaluates CanNext on every change.
            FindViewById<EditText>(Resource.Id.birth_id_cow_number_edittext).TextChanged += (sender, e) =>
                {
                    ViewModel.BirthIDParticipantCode = FindViewById<EditText>(Resource.Id.birth_id_cow_number_edittext).Text;
                    FindViewById<Button>(Resource.Id.next_button).Enabled = ViewModel.CanNext;
                };
            FindViewById<EditText>(Resource.Id.birth_id_cow_ulin_edittext).TextChanged += (sender, e) =>
            {
                ViewModel.BirthIDSequenceNumber = FindViewById<EditText>(Resource.Id.birth_id_cow_ulin_edittext).Text;
                FindViewById<Button>(Resource.Id.next_button).Enabled = ViewModel.CanNext;
            };
            FindViewById<EditText>(Resource.Id.birth_id_year_edittext).TextChanged += (sender, e) =>
            {
                ViewModel.BirthIDYear = FindViewById<EditText>(Resource.Id.birth_id_year_edittext).Text;
                FindViewById<Button>(Resource.Id.next_button).Enabled = ViewModel.CanNext;
            };
            FindViewById<EditText>(Resource.Id.registration_number_edittext).TextChanged += CowNumber_TextChanged;
            // GlobalLayout fires on every layout pass, including when the keyboard opens or closes
            // and resizes the window.
            FindViewById<RelativeLayout>(Resource.Id.find_animal_main_content).ViewTreeObserver.GlobalLayout += ViewTreeObserver_GlobalLayout;
            // Done moves through the birth-ID boxes in order: participant code, then year, then
            // sequence number, which then submits through Next.
            FindViewById<EditText>(Resource.Id.birth_id_cow_number_edittext).EditorAction += (sender, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    FindViewById<EditText>(Resource.Id.birth_id_year_edittext).RequestFocus();
                }
            };

            // when 4 characters have been typed then move focus to next textbox
            FindViewById<EditText>(Resource.Id.birth_id_cow_number_edittext).TextChanged += (sender, e) =>
            {                
                // Assigning Text fires TextChanged again. On that nested pass the text is already
                // uppercase, so this branch is skipped and no loop forms. The caret is moved to
                // the end because assigning Text would otherwise leave it at the start.
                EditText txt = (EditText)sender;
                if (txt.Text != txt.Text.ToUpper())
                {
                    txt.Text = txt.Text.ToUpper();
                    txt.SetSelection(txt.Text.Length);
                }

                // Fires only when the length is exactly 4: typing "ABCD" jumps to the year box on
                // the fourth character, while pasted text of another length stays put.
                if (txt.Text.Length == 4)
                {
                    txt.OnEditorAction(ImeAction.Done);
                }
            };
            FindViewById<EditText>(Resource.Id.birth_id_year_edittext).EditorAction += (sender, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    FindViewById<EditText>(Resource.Id.birth_id_cow_ulin_edittext).RequestFocus();
                }
            };

            // when 2 characters have been typed then move focus to next textbox
            FindViewById<EditText>(Resource.Id.birth_id_year_edittext).TextChanged += (sender, e) =>
                {
                    // Same auto-advance for the year: the second digit, for example "24", raises
                    // Done and moves focus to the sequence box.
                    EditText txt = (EditText)sender;
                    if (txt.Text.Length == 2)
                    {
                        txt.OnEditorAction(ImeAction.Done);
                    }
                };
            // Done in the last birth-ID box submits the whole entry by clicking Next, which runs
            // the same checks as a tap.
            FindViewById<EditText>(Resource.Id.birth_id_cow_ulin_edittext).EditorAction += (sender, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    FindViewById<Button>(Resource.Id.next_button).PerformClick();
                }
            };

            // In tag-number mode, Done on the only box submits through Next as well.
            FindViewById<EditText>(Resource.Id.registration_number_edittext).EditorAction += (sender, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    FindViewById<Button>(Resource.Id.next_button).PerformClick();
                }
            };

            FindViewById<EditText>(Resource.Id.birth_id_year_edittext).KeyPress += (sender, e) =>
                {
                    // the idea of this code is to remove characters in the number of first textbox when 
                    // second textbox was empty and the DEL key was pressed
                    // ie. second textbox is only being used to progress to the DEL and then control is passed back to the first 
                    // textbox
                    e.Handled = false;
                    // A Del with the caret at position 0 acts on the second press (its key-down):
                    // the first sets fieldClear, the second trims the last character of the
                    // participant code box and moves focus back there.
                    if (e.KeyCode == Keycode.Del && e.Event.Action == KeyEventActions.Down && FindViewById<EditText>(Resource.Id.birth_id_year_edittext).SelectionStart == 0 && fieldClear)
                    {
                        // Example: the code box holds "ABCD" and the caret sits at the start of an
                        // empty year box. The first Del only arms fieldClear, and the second
                        // leaves "ABC". The resulting TextChanged updates the ViewModel, and the
                        // length of 3 does not re-trigger the jump.
                        EditText txt = FindViewById<EditText>(Resource.Id.birth_id_cow_number_edittext);
                        if (txt.Text.Length > 0)
                        {
                            txt.Text = txt.Text.Remove(txt.Text.Length - 1);
                        }
                        fieldClear = false;
                        txt.RequestFocus();
                        // Puts the caret after the last character so that further Del presses keep
                        // deleting from the end of the restored box.
                        txt.SetSelection(txt.Text.Length);
                    }
                    else if (e.KeyCode == Keycode.Del && e.Event.Action == KeyEventActions.Down && FindViewById<EditText>(Resource.Id.birth_id_year_edittext).SelectionStart == 0)
                    {
                        // fieldClear is shared by both KeyPress handlers and is cleared only when
                        // a trim happens.
                        fieldClear = true;
                    }
                    return;
                };

            FindViewById<EditText>(Resource.Id.birth_id_cow_ulin_edittext).KeyPress += (sender, e) =>
                {
                    // Mirrors the year box handler one step along. With "24" in the year box and
                    // the caret at the start of the sequence box, the second Del leaves "2" and
                    // returns focus to the year box.
                    if (e.KeyCode == Keycode.Del && e.Event.Action == KeyEventActions.Down && FindViewById<EditText>(Resource.Id.birth_id_cow_ulin_edittext).SelectionStart == 0 && fieldClear)
                    {
                        EditText txt = FindViewById<EditText>(Resource.Id.birth_id_year_edittext);
                        if (txt.Text.Length > 0)
                        {
                            txt.Text = txt.Text.Remove(txt.Text.Length - 1);
                        }
                        fieldClear = false;
                        txt.RequestFocus();
                        txt.SetSelection(txt.Text.Length);
                    }
                    else if (e.KeyCode == Keycode.Del && e.Event.Action == KeyEventActions.Down && FindViewById<EditText>(Resource.Id.birth_id_cow_ulin_edittext).SelectionStart == 0)
                    {
                        fieldClear = true;
                    }
                    // Leaving Handled false lets the EditText still apply its own processing of
                    // the key.
                    e.Handled = false;
                    return;
                };

            //Check whether or not the Minda Lookup app is installed
            ViewModel.LookupInstalled = PackageManager.GetLaunchIntentForPackage("nz.co.minda.lookup") != null;

            // The list shows the cows already added to the event, drawn by FindAnimalListAdapter
            // from the ViewModel.
            ListView addedCowList = FindViewById<ListView>(Resource.Id.added_cow_list);
            // hide keyboard when user clicks an item and not the Lookup buttons
            addedCowList.ItemClick += (sender, e) =>
                {
                    HideKeyboard(FindViewById<EditText>(Resource.Id.registration_number_edittext));
                };

            ShowKeyboard(FindViewById<EditText>(Resource.Id.registration_number_edittext));
            // Creates the adapter, and ToggleViews then reaches SetUIState, which calls
            // BindAddedAnimals again and so only refreshes the list.
            BindAddedAnimals();
            ToggleViews();
        }

        /// <summary>
        /// The adapter is created once, on the UI thread, and assigned to the ListView. Later calls
        /// only notify it so the list redraws from the ViewModel's current data.
        /// </summary>
        private void BindAddedAnimals()
        {
            if (_findAnimalAdapter == null)
            {
                RunOnUiThread(() => 
                    {
                        FindViewById<ListView>(Resource.Id.added_cow_list).Adapter = _findAnimalAdapter = new FindAnimalListAdapter(this, ViewModel);
                    });
                return;
            }
            _findAnimalAdapter.NotifyDataSetChanged();
        }

        private FindAnimalListAdapter _findAnimalAdapter;

        /// <summary>
        /// Runs the same lookup and rejection checks as Next but stays on this screen.
        /// BindAddedAnimals runs whatever the outcome.
        /// </summary>
        private void AddAnotherCow_Click(object sender, EventArgs e)
        {
            var addedSuccessfully = ViewModel.FindAnimal();

            if (!addedSuccessfully)
                AnimalNotFoundDialog.Show();
            else if (ViewModel.DuplicateAnimal)
                DuplicateAnimalDialog.Show();
            else if (ViewModel.IsMale(ViewModel.AnimalKey.Value))
                MaleSelectedDialog.Show();
            else
            {
                ViewModel.UpdateEvent();
                // The participant code box is not cleared, so consecutive birth IDs only need the
                // year and sequence retyped. Clearing these boxes also empties the ViewModel
                // fields through their TextChanged handlers.
                FindViewById<EditText>(Resource.Id.registration_number_edittext).Text = FindViewById<EditText>(Resource.Id.birth_id_year_edittext).Text = FindViewById<EditText>(Resource.Id.birth_id_cow_ulin_edittext).Text = string.Empty;
                // Back is enabled only while the event has at least one associated cow.
                FindViewById<Button>(Resource.Id.back_button).Enabled = ViewModel.Event.AssociatedCows.Any();
            }

            BindAddedAnimals();
        }

        void ViewTreeObserver_GlobalLayout(object sender, EventArgs e)
        {
            RelativeLayout main = FindViewById<RelativeLayout>(Resource.Id.find_animal_main_content);
            // Example: a root view of 1920 px with content of 1100 px gives 820, above the 100 px
            // threshold, so the keyboard is taken to be open and the radio group is shown. With
            // the keyboard closed the difference stays small and the group is removed from layout.
            int heightDiff = main.RootView.Height - main.Height;
            if (heightDiff > 100)
            {
                FindViewById<RadioGroup>(Resource.Id.radioGroup).Visibility = ViewStates.Visible;
            }
            else
            {
                FindViewById<RadioGroup>(Resource.Id.radioGroup).Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Shows exactly one input according to ViewModel.FindByBirthId: the tag number box or the
        /// birth-ID panel. It also syncs the birth-ID radio button and the title, and places focus
        /// in the first box of that mode.
        /// </summary>
        protected void SetUIState()
        {
            FindViewById<EditText>(Resource.Id.registration_number_edittext).Visibility = (ViewModel.FindByBirthId) ? ViewStates.Gone : ViewStates.Visible;
            FindViewById<LinearLayout>(Resource.Id.birth_id_panel).Visibility = (ViewModel.FindByBirthId) ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<RadioButton>(Resource.Id.toggle_birth_id_view_radio_button).Checked = ViewModel.FindByBirthId;
            TextView tvSearchParam = FindViewById<TextView>(Resource.Id.find_parameters);
            tvSearchParam.Text = ViewModel.Title;

            if (!ViewModel.FindByBirthId)
            {
                FindViewById<EditText>(Resource.Id.registration_number_edittext).RequestFocus();
                // The nested small tags shrink the hint text, and the hint is only restyled in
                // tag-number mode.
                FindViewById<EditText>(Resource.Id.registration_number_edittext).HintFormatted = Html.FromHtml("<small><small><small> Animal Tag Number </small></small></small>");
                FindViewById<EditText>(Resource.Id.registration_number_edittext).SetHintTextColor(ApplicationContext.Resources.GetColor(Resource.Color.grey));
            }
            else
            {
                FindViewById<EditText>(Resource.Id.birth_id_year_edittext).RequestFocus();
            }
            BindAddedAnimals();
        }

        private void CowNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.CowNumber = FindViewById<EditText>(Resource.Id.registration_number_edittext).Text;
            FindViewById<Button>(Resource.Id.next_button).Enabled = ViewModel.CanNext;
        }

        /// <summary>
        /// Forces FindByBirthId to the opposite of toggle_view_radio_button's checked state. If
        /// both are true, for example, the mode becomes tag number. The UI is then redrawn and Next
        /// re-evaluated for the new mode.
        /// </summary>
        private void ToggleViews()
        {
            if (ViewModel.FindByBirthId == FindViewById<RadioButton>(Resource.Id.toggle_view_radio_button).Checked)
            {
                ViewModel.FindByBirthId = !ViewModel.FindByBirthId;
            }

            SetUIState();
            FindViewById<Button>(Resource.Id.next_button).Enabled = ViewModel.CanNext;
        }

        /// <summary>
        /// Forced makes the keyboard appear without a user tap on the field.
        /// </summary>
        public void ShowKeyboard(View pView)
        {
            InputMethodManager keyboardService = GetSystemService(Context.InputMethodService) as InputMethodManager;
            keyboardService.ShowSoftInput(pView, ShowFlags.Forced);
        }

        public void HideKeyboard(View pView)
        {
            InputMethodManager keyboardService = GetSystemService(Context.InputMethodService) as InputMethodManager;
            // None hides the keyboard however it was shown, Forced included.
            keyboardService.HideSoftInputFromWindow(pView.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// With all entry fields empty and at least one cow already on the event, Next just moves
        /// on. Otherwise the typed animal must pass the same lookup, duplicate and male checks as
        /// Add before the event is updated and the next screen opens.
        /// </summary>
        private void Next()
        {
            if(ViewModel.EmptyFields && ViewModel.Event.AssociatedCows.Count > 0)
            {
                GoToNextScreen();
                return;
            }
            var addedSuccessfully = ViewModel.FindAnimal();

            if (!addedSuccessfully)
            {
                AnimalNotFoundDialog.Show();
                return;
            }
            if (ViewModel.DuplicateAnimal)
            {
                DuplicateAnimalDialog.Show();
                return;
            }
            // AnimalKey.Value is read only after FindAnimal has returned true.
            if (ViewModel.IsMale(ViewModel.AnimalKey.Value))
            {
                MaleSelectedDialog.Show();
                return;
            }

            ViewModel.UpdateEvent();
            GoToNextScreen();
        }

        /// <summary>
        /// When editing an existing event, finishing returns to the calling screen. A new event
        /// goes on to the summary screen, and this activity stays on the back stack.
        /// </summary>
        private void GoToNextScreen()
        {
            if (IsEdit)
            {
                Finish();
                return;
            }
            
            //To the next screen
            Intent intent = new Intent(this, typeof (AnimalEventSummaryActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Launches the Lookup app on the Reproduction tab for the cow's animal key and the
        /// selected herd, passing this package as the return link. If the app is not installed, it
        /// opens its Play Store page instead. The lookup is tracked in both cases.
        /// </summary>
        public void StartLookup(AssociatedCow cow)
        {
            Intent intent = PackageManager.GetLaunchIntentForPackage("nz.co.minda.lookup");

            //Start Minda Lookup
            if (intent != null)
            {
                //Create the intent to open the Reproduction tab in MINDA Lookup at the relevant animal
                string animalKeyString = cow.AnimalKey.ToString();
                intent.SetAction(Intent.ActionMain);
                intent.AddCategory(Intent.CategoryLauncher);
                intent.PutExtra("animalkey", animalKeyString);
                intent.PutExtra("tab", "Reproduction");
                intent.PutExtra("herd", MindaApplicationSettings.SelectedHerdBPNumber);
                intent.PutExtra("returnlink", this.ApplicationContext.PackageName);
                intent.PutExtra("friendlyname", "MINDA Mating");
            }
            else //Otherwise send the user to Play Store to download it
            {
                intent = new Intent(Intent.ActionView);
                intent.SetData(global::Android.Net.Uri.Parse("market://details?id=nz.co.minda.lookup"));

                //Not using StartActivityForResult because no results are passed back using this method
            }
            //Track the selection
            ViewModel.TrackAnimalLookup();

            StartActivity(intent);
        }

        #endregion 

        #region dialogs

        /// <summary>
        /// Each read builds a new dialog from the ViewModel's content, and its button handler does
        /// nothing beyond closing the dialog.
        /// </summary>
        public AlertDialog AnimalNotFoundDialog
        {

            get
            {
                return DialogContentHelper.GetBuilder(ViewModel.AnimalNotFoundDialog, this, (sender, e) => { return; }).Create();
            }
        }

        public AlertDialog DuplicateAnimalDialog
        {
            get
            {
                return DialogContentHelper.GetBuilder(ViewModel.DuplicateAnimalDialog, this, (sender, e) => { return; }).Create();
            }
        }

        public AlertDialog MaleSelectedDialog
        {
            get
            {
                return DialogContentHelper.GetBuilder(ViewModel.MaleAnimalSelectedDialog, this, (sender, e) => { return; }).Create();
            }
        }

        /// <summary>
        /// Confirming updates the event with the current animal and moves to the next screen, as
        /// the final step of Next would.
        /// </summary>
        public AlertDialog ShortReturnAlertDialogNext
        {
            get
            {
                return DialogContentHelper.GetBuilder(ViewModel.ShortReturnAlertDialog,
                    this,
                    (sender, e) =>
                    {
                        ViewModel.UpdateEvent();
                        GoToNextScreen();
                    }).Create();
            }
        }

        /// <summary>
        /// Confirming updates the event and then resets the entry boxes, the Back state and the
        /// list, as AddAnotherCow_Click does on success.
        /// </summary>
        public AlertDialog ShortReturnAlertDialog
        {
            get
            {
                return DialogContentHelper.GetBuilder(ViewModel.ShortReturnAlertDialog,
                    this,
                    (sender, e) =>
                    {
                        ViewModel.UpdateEvent();
                        FindViewById<EditText>(Resource.Id.registration_number_edittext).Text = FindViewById<EditText>(Resource.Id.birth_id_year_edittext).Text = FindViewById<EditText>(Resource.Id.birth_id_cow_ulin_edittext).Text = string.Empty;
                        FindViewById<Button>(Resource.Id.back_button).Enabled = ViewModel.Event.AssociatedCows.Any();
                        BindAddedAnimals();
                    }).Create();
            }
        }
        #endregion

        #region event handlers

        private void ToggleViewButton_Click(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ToggleViews();
        }

        /// <summary>
        /// A new heat event being backed out of is deleted before going to the home screen. While
        /// editing, and for every other event type, the screen just finishes.
        /// </summary>
        private void BackButton_Click(object sender, EventArgs e)
        {
            switch (ViewModel.Event.EventType)
            {
                case EventType.Heat:
                    if (!IsEdit)
                    {
                        ViewModel.DeleteEvent();
                        GoToHomeScreen();
                        break;
                    }
                    Finish();
                    break;
                default:
                    Finish();
                    break;
            }
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            Next();
        }
        #endregion
    }
}
