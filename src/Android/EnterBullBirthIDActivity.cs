/*
 * Collects a bull's birth ID as three typed parts (a participant code, a two-character year and a
 * sequence number), and filters a list of bulls the user can pick from instead as they type. Every
 * text change writes its part into the view model, refilters the bulls and refreshes the list.
 * Focus moves from code to year to sequence, and Done on the sequence presses Next. Next skips the
 * bull when all parts are empty. Otherwise it checks the ID, looks the animal up and requires a
 * male before saving the event. Saving closes the screen in edit mode and otherwise opens
 * FindAnimalActivity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using DORVIREN.MINDAMating.Android.Adapters;
using DORVIREN.MINDAMating.Core.ViewModels;
using DORVIREN.MINDASuite.Core.Android.Utilities;
using System;
using System.Collections.Generic;

namespace DORVIREN.MINDAMating.Android
{
    /// <summary>
    /// Orientation changes are declared as handled by the activity, so Android does not destroy and
    /// recreate it on rotation; the screen is also locked to portrait.
    /// </summary>
    [Activity(Label = "EnterBullBirthIDActivity", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation)]
    public class EnterBullBirthIDActivity : EventStepBaseActivity
    {
        /// <summary>
        /// Arms the jump back to the previous field. A first Delete with the cursor at the start of
        /// the year or sequence field only sets it. A second such Delete removes the last character
        /// of the previous field and moves focus there. One flag serves both fields, so arming it
        /// in one and pressing Delete at the start of the other jumps at once.
        /// </summary>
        private bool fieldClear;

        /// <summary>
        /// Read by OnResume and by every handler without a null check, so it must be assigned
        /// before the activity resumes.
        /// </summary>
        public EnterBullBirthIDViewModel ViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Initialise calls SetContentView, so it must run before anything looks views up.
            this.Initialise();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Refreshes the view model before SetUIState copies its parts into the fields, so each
            // return to this screen shows the model's current values.
            ViewModel.Initialise();
            ShowKeyboard(FindViewById<EditText>(Resource.Id.editTextSecondEntId));
            SetUIState();
            // Binds or refreshes the bull list after the fields are filled, so it reflects the
            // filter those values produce.
            BindRecentlyUsedBulls(); 
        }

        protected override void OnPause()
        {
            // Hides the soft keyboard through the sequence field's window token before the base
            // pause runs.
            HideKeyboard(FindViewById<EditText>(Resource.Id.editTextSecondEntId));
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        #region Private Methods

        /// <summary>
        /// Created on the first bind and reused afterwards, so later binds only tell it that the
        /// view model's bulls changed.
        /// </summary>
        private BullsListAdapter _bullListAdapter = null;
        private void BindRecentlyUsedBulls()
        {
            // The first bind creates the adapter over the view model and attaches it to the list;
            // later binds ask the existing adapter to redraw from the refiltered data.
            if (_bullListAdapter == null)
            {
                RunOnUiThread(() =>
                {
                    ListView lvList = FindViewById<ListView>(Resource.Id.listFavouriteSemenBatch);
                    lvList.Adapter = _bullListAdapter = new BullsListAdapter(this, ViewModel);
                });
            }
            else
                _bullListAdapter.NotifyDataSetChanged();

            RunOnUiThread(() =>
            {
                LinearLayout linearLayout = FindViewById<LinearLayout>(Resource.Id.linearLayout3);
                // With no matching bulls the whole list section is removed from the layout (Gone,
                // not Invisible). For example, a code that filters Bulls down to 0 entries hides
                // it until a later change brings a match back.
                if (ViewModel.Bulls.Count == 0)
                {
                    linearLayout.Visibility = ViewStates.Gone;
                }
                else
                {
                    linearLayout.Visibility = ViewStates.Visible;
                }
            });
        }

        /// <summary>
        /// Initialise the activity.
        /// </summary>
        private void Initialise()
        {
            // Must come first, since every FindViewById below looks up views in this layout.
            SetContentView(Resource.Layout.BullBirthIDView);

            Button btnBack = FindViewById<Button>(Resource.Id.btnBack);
            Button btnNext = FindViewById<Button>(Resource.Id.btnNext);

            btnBack.Click += BackButton_Click;
            btnNext.Click += NextButton_Click;

            // The participant code field has two TextChanged handlers: this named one updates the
            // view model and the list, and the lambda below normalises case and advances focus.
            FindViewById<EditText>(Resource.Id.editTextFirstEntId).TextChanged += BullBirthIDParticipantCode_TextChanged;
            // Done on the participant code moves focus to the year field (the third id), not the
            // sequence field; the entry order is code, year, sequence.
            FindViewById<EditText>(Resource.Id.editTextFirstEntId).EditorAction += (sender, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    FindViewById<EditText>(Resource.Id.editTextThirdEntId).RequestFocus();
                }
            };
            FindViewById<EditText>(Resource.Id.editTextFirstEntId).TextChanged += (sender, e) =>
            {
                EditText source = (EditText)sender;

                // Assigning Text inside its own TextChanged fires the handlers again; the second
                // pass finds the text already upper case and stops. SetSelection moves the cursor
                // back to the end after the assignment, so typing "a" yields "A" with the cursor
                // after it.
                if (source.Text != source.Text.ToUpper())
                {
                    source.Text = source.Text.ToUpper();
                    source.SetSelection(source.Text.Length);
                }

                // Reaching 4 characters raises Done on the field, which the EditorAction handler
                // above turns into a move to the year field.
                if (source.Text.Length == 4)
                {
                    source.OnEditorAction(ImeAction.Done);
                }

                UpdateNextButton();
            };

            FindViewById<EditText>(Resource.Id.editTextSecondEntId).TextChanged += BullBirthIDSequenceNumber_TextChanged;
            // Done in the sequence field, the last part, presses Next for the user.
            FindViewById<EditText>(Resource.Id.editTextSecondEntId).EditorAction += (sender, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    FindViewById<Button>(Resource.Id.btnNext).PerformClick();
                }
            };

            FindViewById<EditText>(Resource.Id.editTextThirdEntId).TextChanged += BullBirthIDYear_TextChanged;
            FindViewById<EditText>(Resource.Id.editTextThirdEntId).EditorAction += (sender, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    FindViewById<EditText>(Resource.Id.editTextSecondEntId).RequestFocus();
                }
            };
            FindViewById<EditText>(Resource.Id.editTextThirdEntId).TextChanged += (sender, e) =>
            {
                EditText source = (EditText)sender;

                // A 2-character year raises Done, which moves focus on to the sequence field.
                if (source.Text.Length == 2)
                {
                    source.OnEditorAction(ImeAction.Done);
                }
                UpdateNextButton();
            };

            FindViewById<EditText>(Resource.Id.editTextThirdEntId).KeyPress += (sender, e) =>
            {
                // Leaves the key unhandled, so the EditText still processes Delete normally when
                // no jump happens.
                e.Handled = false;

                // A second Delete at the start of the year field trims the participant code by one
                // character and puts the cursor at its end. The Length check keeps Remove from
                // running on an empty code.
                if (e.KeyCode == Keycode.Del && e.Event.Action == KeyEventActions.Down && FindViewById<EditText>(Resource.Id.editTextThirdEntId).SelectionStart == 0 && fieldClear)
                {
                    EditText editText = FindViewById<EditText>(Resource.Id.editTextFirstEntId);
                    if (editText.Text.Length > 0)
                        editText.Text = editText.Text.Remove(editText.Text.Length - 1, 1);
                    fieldClear = false;
                    editText.RequestFocus();
                    editText.SetSelection(editText.Text.Length);
                }
                else if (e.KeyCode == Keycode.Del && e.Event.Action == KeyEventActions.Down && FindViewById<EditText>(Resource.Id.editTextThirdEntId).SelectionStart == 0)
                {
                    // The first Delete at the start only arms the flag; the key still reaches the
                    // field, which has nothing before the cursor to delete.
                    fieldClear = true;
                    return;
                }
            };
            FindViewById<EditText>(Resource.Id.editTextSecondEntId).KeyPress += (sender, e) =>
            {
                // The same two-press jump, here from the sequence field back to the year field.
                if (e.KeyCode == Keycode.Del && e.Event.Action == KeyEventActions.Down && FindViewById<EditText>(Resource.Id.editTextSecondEntId).SelectionStart == 0 && fieldClear)
                {
                    EditText editText = FindViewById<EditText>(Resource.Id.editTextThirdEntId);
                    if (editText.Text.Length > 0)
                        editText.Text = editText.Text.Remove(editText.Text.Length - 1, 1);
                    fieldClear = false;
                    editText.RequestFocus();
                    editText.SetSelection(editText.Text.Length);
                }
                else if (e.KeyCode == Keycode.Del && e.Event.Action == KeyEventActions.Down && FindViewById<EditText>(Resource.Id.editTextSecondEntId).SelectionStart == 0)
                {
                    fieldClear = true;
                }
                e.Handled = false;
            };

            // Sequence edits only refresh the Next caption here; the model update happens in
            // BullBirthIDSequenceNumber_TextChanged.
            FindViewById<EditText>(Resource.Id.editTextSecondEntId).TextChanged += (sender, e) =>
            {
                UpdateNextButton();
            };

            FindViewById<ListView>(Resource.Id.listFavouriteSemenBatch).ItemClick += FavouriteBulls_ItemClick;
            ShowKeyboard(FindViewById<EditText>(Resource.Id.editTextSecondEntId));
        }

        /// <summary>
        /// Each text assignment here fires the TextChanged handlers, which write the value back,
        /// refilter, and may trigger the automatic Done moves. The participant code is only written
        /// when non-empty; otherwise the field keeps whatever it holds.
        /// </summary>
        protected void SetUIState()
        {
            if(string.IsNullOrEmpty(ViewModel.BirthIDParticipantCode) == false)
                FindViewById<EditText>(Resource.Id.editTextFirstEntId).Text = ViewModel.BirthIDParticipantCode;

            FindViewById<EditText>(Resource.Id.editTextSecondEntId).SetText(ViewModel.BirthIDSequenceNumber);
            FindViewById<EditText>(Resource.Id.editTextThirdEntId).SetText(ViewModel.BirthIDYear);
            FindViewById<TextView>(Resource.Id.lblTopBanner).Text = ViewModel.Title;

            // Runs last, so it overrides focus moves caused by the handlers fired above; for
            // example, a restored 4-character code would already have moved focus through Done.
            FindViewById<EditText>(Resource.Id.editTextThirdEntId).RequestFocus();

            UpdateNextButton();

        }

        private void UpdateNextButton()
        {
            Button btnNext = FindViewById<Button>(Resource.Id.btnNext);
            // Only the caption changes; whichever it shows, the click goes through Next().
            if (String.IsNullOrEmpty(ViewModel.BirthID))
            {
                btnNext.Text = "Skip";
            }
            else
            {
                btnNext.Text = "Next";
            }
        }

        /// <summary>
        /// Handling click of a favourite bull in the list.
        /// /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FavouriteBulls_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ListView lvList = FindViewById<ListView>(Resource.Id.listFavouriteSemenBatch);
            BullsListAdapter adapter = (BullsListAdapter)lvList.Adapter;
            // The clicked position indexes into the adapter to get the bull.
            DORVIREN.MINDAMating.Core.Domain.Model.Animal animal = adapter[e.Position];

            // Both the ID and the animal key come from the list entry, so only IsBirthIDValid is
            // checked here; no FindAnimal lookup or IsMale check is made, unlike in Next().
            ViewModel.BirthID = animal.BirthId;
            ViewModel.BullAnimalKey = animal.AnimalKey;

            if (ViewModel.IsBirthIDValid)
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
                Action invalidBirthId = () =>
                {
                    this.InvalidBirthIdDialog.Show();
                };
                this.RunOnUiThread(invalidBirthId);
            }
        }

        private void BullBirthIDParticipantCode_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            ViewModel.BirthIDParticipantCode = FindViewById<EditText>(Resource.Id.editTextFirstEntId).Text;

            // Only the participant code is coloured, black or the error colour, as it is typed;
            // the year and sequence fields get no such feedback.
            if(ViewModel.IsBirthIDParticipantCodeValid)
                FindViewById<EditText>(Resource.Id.editTextFirstEntId).SetTextColor(global::Android.Graphics.Color.Black);
            else
                FindViewById<EditText>(Resource.Id.editTextFirstEntId).SetTextColor(Resources.GetColor(Resource.Color.error));


            // Every part change refilters and rebinds, so the list narrows as each character is
            // entered.
            ViewModel.FilterBulls();
            BindRecentlyUsedBulls();

        }
        private void BullBirthIDSequenceNumber_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            ViewModel.BirthIDSequenceNumber = FindViewById<EditText>(Resource.Id.editTextSecondEntId).Text;
            ViewModel.FilterBulls();
            BindRecentlyUsedBulls();
        }
        private void BullBirthIDYear_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            ViewModel.BirthIDYear = FindViewById<EditText>(Resource.Id.editTextThirdEntId).Text;
            ViewModel.FilterBulls();
            BindRecentlyUsedBulls();
        }

        /// <summary>
        /// Show the keyboard
        /// </summary>
        /// <param name="pView">View to use to show the keyboard</param>
        public void ShowKeyboard(View pView)
        {
            // Works through the window's soft input mode rather than the given view;
            // StateAlwaysVisible asks Android to show the keyboard whenever this window takes
            // focus.
            this.Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);

        }

        /// <summary>
        /// Hide the keyboard
        /// </summary>
        /// <param name="pView">View to use to hide the keyboard</param>
        public void HideKeyboard(View pView)
        {
            // Unlike ShowKeyboard, this uses the InputMethodManager with the given view's window
            // token.
            InputMethodManager inputMethod = this.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethod.HideSoftInputFromWindow(pView.WindowToken, 0);
        }

        private void Next()
        {
            //if fields empty then skip

            if (ViewModel.EmptyFields)
            {
                // All parts empty means the bull is skipped: the animal key is cleared so no bull
                // stays linked, and the event is saved as it stands.
                ViewModel.BullAnimalKey = null;
                SaveAndNext();
                return;
            }

            // The checks run in order and stop at the first failure: ID validity, then the
            // FindAnimal lookup, then IsMale. Only a valid, found, male animal is saved.
            if (!ViewModel.IsBirthIDValid)
            {
                RunOnUiThread(() =>
                {
                    InvalidBirthIdDialog.Show();
                });
            }
            else if (!ViewModel.FindAnimal())
            {
                AnimalNotFoundDialog.Show();
            }
            else if (!ViewModel.IsMale())
            {
                FemaleSelectedDialog.Show();
            }
            else
            {
                SaveAndNext();
            }

        }

        /// <summary>
        /// Shared by Next, the empty-fields skip and the invalid-ID dialog's second handler. The
        /// event is persisted before leaving, by closing back to the caller in edit mode and
        /// otherwise by opening FindAnimalActivity.
        /// </summary>
        private void SaveAndNext()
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

        /// <summary>
        /// Event handler for the back button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackButton_Click(object sender, EventArgs e)
        {
            // When not editing, the event is deleted before closing, so backing out leaves no
            // partial event; in edit mode the existing event is kept.
            if(!IsEdit)
                ViewModel.DeleteEvent();
            
            Finish();
        }

        /// <summary>
        /// Event handler for the next button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextButton_Click(object sender, EventArgs e)
        {
            Next();
        }

        #endregion 

        #region Dialog Content Properties

        /// <summary>
        /// Each read builds a new dialog. The second handler skips the ID: the event is saved and
        /// continues without a bull, as an empty entry does.
        /// </summary>
        public AlertDialog InvalidBirthIdDialog { get { return DORVIREN.MINDASuite.Core.Android.DialogContentHelper.GetBuilder(ViewModel.InvalidBirthIdDialog, this, (s, e) => { }, (s, e) => { ViewModel.BirthID = null; ViewModel.BullAnimalKey = null; this.SaveAndNext(); }).Create(); } }

        /// <summary>
        /// Its one handler does nothing, so after dismissal the user stays on this step to correct
        /// the ID.
        /// </summary>
        public AlertDialog AnimalNotFoundDialog { get { return DORVIREN.MINDASuite.Core.Android.DialogContentHelper.GetBuilder(ViewModel.AnimalNotFoundDialog, this, (s, e) => { }, null).Create(); } }

        /// <summary>
        /// Shown when the found animal is not male; its handler does nothing, so the ID has to be
        /// changed or emptied to go on.
        /// </summary>
        public AlertDialog FemaleSelectedDialog { get { return DORVIREN.MINDASuite.Core.Android.DialogContentHelper.GetBuilder(ViewModel.FemaleAnimalSelectedDialog, this, (s, e) => { }, null).Create(); } }

        #endregion

    }
}
