/*
 * Lets the user choose the event's product from a list. The current product, if any, is
 * highlighted when the list is built. Tapping a row stores it through the view model. In edit mode
 * an unchanged product returns to the summary, and anything else continues to bull code entry.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDAMating.Core.ViewModels;

using DORVIREN.MINDAMating.Android.Adapters;
using DORVIREN.MINDAMating.Core.Domain.Model;

namespace DORVIREN.MINDAMating.Android
{
	[Activity (Label = "SelectProductActivity", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]			
	public class SelectProductActivity : EventStepBaseActivity
	{		
		public SelectProductViewModel ViewModel { get; set; }
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			SetContentView(Resource.Layout.OptionsSelectorView);
			Initialise();
		}
		
		private void Initialise()
		{
			FindViewById<Button>(Resource.Id.nexttButton).Visibility = ViewStates.Invisible;
			FindViewById<Button>(Resource.Id.backButton).Click += BackButton_Click;
			FindViewById<TextView>(Resource.Id.titleText).Text = ViewModel.Title;
			
			InitialiseList();
		}
		
		private void InitialiseList()
		{
			var displayableOptions = ViewModel.OptionsList;
			
		   	var dataList = FindViewById<ListView>(Resource.Id.DataListView);
			
            var listAdapter = new EnumListAdapter<Product>(this, displayableOptions);
            
			dataList.Adapter = listAdapter;
			dataList.ItemClick += ListView_ItemClick;
			
			if( ViewModel.Event.Product != null )
			{
				// IndexOf gives -1 when the event's product is not in OptionsList.
				listAdapter.SelectedIndex = ViewModel.OptionsList.IndexOf((Product)ViewModel.Event.Product);
			}
            
		}

		void ListView_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			var listView = sender as ListView;
			var adapter = listView.Adapter as EnumListAdapter<Product>;
			adapter.UpdateSelectedItem(e.Position, listView);
			var item = adapter[e.Position];
			
			
			var intent = new Intent(this, typeof(EnterBullCodeActivity));
			// ClearTop removes the activities above an existing EnterBullCodeActivity instead of
			// stacking a new one.
			intent.AddFlags(ActivityFlags.ClearTop);
			
			
			//if we haven't changed the product and we are in edit mode then go back to summary
			if(!ViewModel.UpdateEvent(item) && IsEdit)
			{
				Finish();
				return;
			}
			
			StartActivity(intent);
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			// Back leaves the event as it is.
			Finish();
		}
	}
}
