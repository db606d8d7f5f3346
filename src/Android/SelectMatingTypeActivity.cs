/*
 * Lets the user choose the event's mating type from a list and sends them to the next step based
 * on that choice. Tapping a row highlights it, stores the type through the view model, and starts
 * the next screen. Natural matings skip product selection and go to bull birth ID entry or animal
 * search, depending on a setting. Backing out of a new event deletes it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.ViewModels;
using DORVIREN.MINDAMating.Android.Adapters;
using DORVIREN.MINDAMating.Core.Domain;

using DORVIREN.MINDAMating.Core;
using DORVIREN.MINDAMating.Core.Services;

namespace DORVIREN.MINDAMating.Android
{
	[Activity (Label = "SelectMatingTypeActivity", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]			
	public class SelectMatingTypeActivity : EventStepBaseActivity
	{		
		public SelectMatingTypeViewModel ViewModel { get; set; }
		/// <summary>
		/// RecordBullsForNaturalMatings decides whether natural matings go through bull birth ID
		/// entry.
		/// </summary>
		public MatingApplicationSettings MatingSettings { get; set; }
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			SetContentView(Resource.Layout.OptionsSelectorView);
			Initialise();
		}
		
		private void Initialise()
		{
			// Invisible keeps Next's space in the layout, and tapping a row is what moves on.
			FindViewById<Button>(Resource.Id.nexttButton).Visibility = ViewStates.Invisible;
			FindViewById<Button>(Resource.Id.backButton).Click += BackButton_Click;
			
			FindViewById<TextView>(Resource.Id.titleText).Text = ViewModel.Title;
			
			InitialiseList();
		}
		
		private void InitialiseList()
		{
			var displayableOptions = ViewModel.OptionsList;
			
		   	var dataList = FindViewById<ListView>(Resource.Id.DataListView);
			
            var listAdapter = new EnumListAdapter<EventType>(this, displayableOptions);
            
			dataList.Adapter = listAdapter;
			dataList.ItemClick += ListView_ItemClick;
            
            if(ViewModel.Event.EventType.HasValue)
            {
            	// Row 0 is highlighted when the type equals default(EventType), and any other
            	// value highlights row 1. The positions in OptionsList are not consulted.
            	listAdapter.SelectedIndex = ViewModel.Event.EventType == default(EventType) ? 0 : 1;
            }
            
		}

		void ListView_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			var listView = sender as ListView;
			var adapter = listView.Adapter as EnumListAdapter<EventType>;
			// The highlight is updated before the event is changed and the next screen opens.
			adapter.UpdateSelectedItem(e.Position, listView);
			var item = adapter[e.Position];
			
			ViewModel.UpdateEvent(item); 
			
			// The check reads the type after UpdateEvent, so it sees the type just chosen.
			if(ViewModel.Event.EventType.Value == EventType.NaturalMating)
			{
				Intent activityToStart;
				if(MatingSettings.RecordBullsForNaturalMatings)
				{
					activityToStart = new Intent(this, typeof(EnterBullBirthIDActivity));
				}
				else
				{
					activityToStart = new Intent(this, typeof(FindAnimalActivity));
				}
				StartActivity(activityToStart);
				
			}
			else
			{
				StartActivity(typeof(SelectProductActivity));
			}
		}

		private void BackButton_Click(object sender, EventArgs e)
		{
			if(IsEdit)
			{
				Finish();
			}
			else
			{
				// Without edit mode the event was only just started, so backing out deletes it
				// rather than leaving it behind.
				ViewModel.DeleteEvent();
				GoToHomeScreen();
			}
		}
	}
}
