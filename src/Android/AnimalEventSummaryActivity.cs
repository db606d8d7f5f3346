/*
 * Shows the summary of the event being recorded and lets the user reopen any of its steps, finish
 * it, delete it, or start another animal from a copy of it. OnCreate wires the handlers once and
 * shows the optional rows that fit the event type. OnResume rebinds every value, so changes made
 * on an edit screen appear when that screen finishes back here. Every edit screen is opened
 * through StartEdit, which records an analytics label prefixed with the event type and marks the
 * launch as an edit.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDASuite.Core.Android;
using DORVIREN.MINDAMating.Core.ViewModels;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain.Model;

namespace DORVIREN.MINDAMating.Android
{
	[Activity (Label = "AnimalEventSummaryActivity", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]			
	public class AnimalEventSummaryActivity : MatingBaseActivity
	{		
		/// <summary>
		/// This class never assigns it, but Initialise reads it, so it must already be set when
		/// OnCreate runs.
		/// </summary>
		public AnimalEventSummaryViewModel ViewModel { get; set; }
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			SetContentView(Resource.Layout.EventSummaryView);
			// Handlers and row visibility are set up once per creation, while the text is bound in
			// OnResume.
			Initialise();
		}
		
		protected override void OnResume()
		{
			base.OnResume ();
			// This runs on every return from a screen opened by StartEdit, so values changed there
			// are shown.
			BindText();
		}

		private void Initialise()
		{
			FindViewById<TextView>(Resource.Id.titleText).Text = ViewModel.Title;
			
			var doneButton = FindViewById<Button>(Resource.Id.doneButton);
			
			// Next is hidden because Done is the way forward from the summary.
			FindViewById<Button>(Resource.Id.nexttButton).Visibility = ViewStates.Gone;
			
			FindViewById<Button>(Resource.Id.backButton).Click += BackButton_Click;
			doneButton.Visibility = ViewStates.Visible;
			doneButton.Click += DoneButton_Click;
			
			FindViewById<Button>(Resource.Id.removeEventButton).Click += Remove_Click;
			FindViewById<Button>(Resource.Id.removeEventButton).Text = ViewModel.DeleteLabel;
			FindViewById<Button>(Resource.Id.AddAnotherCow).Click += AddAnotherAnimal_Click;
			
			//set up the linkages
			((LinearLayout)FindViewById<TextView>(Resource.Id.cowText).Parent).Click += FindAnimal_Click;
			((LinearLayout)FindViewById<TextView>(Resource.Id.productText).Parent).Click += Product_Click;
			
			((LinearLayout)FindViewById<TextView>(Resource.Id.semenBatchText).Parent).Click += SemenBatch_Click;
			((LinearLayout)FindViewById<TextView>(Resource.Id.bullCodeText).Parent).Click += BullCode_Click;
			((LinearLayout)FindViewById<TextView>(Resource.Id.dateText).Parent).Click += Date_Click;
			((LinearLayout)FindViewById<TextView>(Resource.Id.bullBirthIdText).Parent).Click += BullBirthID_Click;
			
			// Only these cases make rows visible and nothing here hides them, so any other default
			// comes from the layout. Heat adds no rows, NaturalMating adds the type selector, and
			// DIYMating adds the batch, bull code and date rows.
			switch(ViewModel.Event.EventType)
			{
				case EventType.Heat:
					break;
				case EventType.NaturalMating:
					FindViewById<LinearLayout>(Resource.Id.selectTypeLayout).Visibility = ViewStates.Visible;
					break;
				case EventType.DIYMating:
					FindViewById<LinearLayout>(Resource.Id.selectSemenBatchLayout).Visibility = ViewStates.Visible;
					FindViewById<LinearLayout>(Resource.Id.selectBullCodeLayout).Visibility = ViewStates.Visible;
					FindViewById<LinearLayout>(Resource.Id.selectDateLayout).Visibility = ViewStates.Visible;
					break;
			}
		}
		
		private void AddAnotherAnimal_Click(object sender, EventArgs e)
		{
			// The current event is completed before CloneEvent runs, so the original is finished
			// before work moves to the copy.
			ViewModel.CompleteEvent();
		
			//Clone the event and start on cow screen
			ViewModel.CloneEvent();
			
			//it becomes an edit and therefore the new event's should be used
			MatingApplication.State.Clear();
			// This has to follow Clear, which would otherwise wipe it. It reads ViewModel.Event
			// after CloneEvent, so the id it stores is the clone's.
			MatingApplication.State.Task.Data[MatingAppConstants.CURRENT_EVENT_ID] = ViewModel.Event.Id.ToString();
			
			var findAnimals = new Intent(ApplicationContext, typeof(FindAnimalActivity));
			// ClearTop removes the activities stacked above an existing FindAnimalActivity, this
			// summary included, rather than opening another copy on top.
			findAnimals.AddFlags(ActivityFlags.ClearTop);
			findAnimals.PutExtra("IsAddingAnotherAnimal", true);
			StartActivity(findAnimals);
		}
		
		private void Remove_Click(object sender, EventArgs e)
		{
			// DeleteConfirmation builds a new dialog each time it is read.
			RunOnUiThread(() => DeleteConfirmation.Show());
		}
		
		private void BindText()
		{
			FindViewById<TextView>(Resource.Id.cowText).Text = ViewModel.CowDisplay;
			FindViewById<TextView>(Resource.Id.dateText).Text = ViewModel.EventDate;
			FindViewById<TextView>(Resource.Id.productText).Text = ViewModel.ProductDisplay;
			
			FindViewById<TextView>(Resource.Id.semenBatchText).Text = ViewModel.SemenBatchDisplay;
			// Text that starts with "Tap" is treated as a prompt and shown in the hint colour. For
			// example, "Tap to enter" gets the hint colour and a real batch code gets the body
			// colour.
			if (ViewModel.SemenBatchDisplay.StartsWith("Tap")) 
			{
				FindViewById<TextView>(Resource.Id.semenBatchText).SetTextColor(ApplicationContext.Resources.GetColor(Resource.Color.hintTextColor));
			}
			else
			{
				FindViewById<TextView>(Resource.Id.semenBatchText).SetTextColor(ApplicationContext.Resources.GetColor(Resource.Color.bodyTextColor));
			}
			
			
			FindViewById<TextView>(Resource.Id.bullCodeText).Text = ViewModel.BullCodeDisplay;
			FindViewById<TextView>(Resource.Id.bullBirthIdText).Text = ViewModel.BullBirthIdDisplay;
			// The bull birth ID uses the same prompt test as the semen batch above.
			if (ViewModel.BullBirthIdDisplay.StartsWith("Tap")) 
			{
				FindViewById<TextView>(Resource.Id.bullBirthIdText).SetTextColor(ApplicationContext.Resources.GetColor(Resource.Color.hintTextColor));
			}
			else
			{
				FindViewById<TextView>(Resource.Id.bullBirthIdText).SetTextColor(ApplicationContext.Resources.GetColor(Resource.Color.bodyTextColor));
			}
			
			// The warnings line takes up no space when there is nothing to show.
			if(string.IsNullOrEmpty(ViewModel.Warnings))
			{
				FindViewById<TextView>(Resource.Id.warningsText).Visibility = ViewStates.Gone;
			}
			else
			{
				FindViewById<TextView>(Resource.Id.warningsText).Visibility = ViewStates.Visible;
				FindViewById<TextView>(Resource.Id.warningsText).Text = ViewModel.Warnings;				
			}
		}
		
		void BullBirthID_Click (object sender, EventArgs e)
		{
			// This shares the label "bull" with BullCode_Click.
			StartEdit(typeof(EnterBullBirthIDActivity), "bull");
		}

		void Date_Click (object sender, EventArgs e)
		{
			StartEdit(typeof(PickDateActivity), "date");
		}

		void BullCode_Click (object sender, EventArgs e)
		{
			StartEdit(typeof(EnterBullCodeActivity), "bull");
		}

		void SemenBatch_Click (object sender, EventArgs e)
		{
			StartEdit(typeof(EnterSemenBatchActivity), "batch");
		}

		void Product_Click (object sender, EventArgs e)
		{
			StartEdit(typeof(SelectProductActivity), "product");
		}

		void FindAnimal_Click (object sender, EventArgs e)
		{
			StartEdit(typeof(FindAnimalActivity), "animals");
		}

		void DoneButton_Click (object sender, EventArgs e)
		{
			// The event is completed before leaving, and the user goes home instead of back
			// through the steps.
			ViewModel.CompleteEvent();
			GoToHomeScreen();
		}

		private void BackButton_Click(object sender, EventArgs e)
		{
			// Going back leaves without completing the event.
			Finish();
		}
		
		/// <summary>
		/// The label gets a type prefix, for example DIYMating with "batch" gives "diy_batch". Any
		/// other event type keeps the bare label. The IsEdit extra lets step screens finish back
		/// here instead of moving on.
		/// </summary>
		private void StartEdit(Type editActivityType, string analyticsLabel)
		{
			switch(ViewModel.Event.EventType)
			{
				case EventType.Heat:
					analyticsLabel = "heat_" + analyticsLabel;
					break;
				case EventType.NaturalMating:
					analyticsLabel = "natural_" + analyticsLabel;
					break;
				case EventType.DIYMating:
					analyticsLabel = "diy_" + analyticsLabel;
					break;
			}
			ViewModel.TrackSummaryEdit(analyticsLabel);
			
			var intent = new Intent(this, editActivityType);
			intent.PutExtra("IsEdit", true);
			StartActivity(intent);
		}
		
		/// <summary>
		/// The positive button deletes the event and goes home, and the negative button only
		/// dismisses the dialog.
		/// </summary>
		public AlertDialog DeleteConfirmation
        {
            get
            {
                return DialogContentHelper.GetBuilder(ViewModel.DeleteConfirmationDialog, this, (s, a) =>
                {
                	ViewModel.DeleteEvent();
                	GoToHomeScreen();
                }, (s, a) => { }).Create();
            }
        }
	}
}
