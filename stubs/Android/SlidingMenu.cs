// Stand-in for the SlidingMenu library (Com.Slidingmenu.Lib) the app links, on this host: not the
// library itself. Only what the app calls.
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Com.Slidingmenu.Lib
{
	/// <summary>
	/// The menu behind the content; the runner prints its views while it is open.
	/// </summary>
	public class SlidingMenu : RelativeLayout
	{
		public SlidingMenu()
		{
			Visibility = ViewStates.Gone;
		}

		public int BehindOffset { get; set; }

		public bool IsMenuShowing
		{
			get { return Visibility == ViewStates.Visible; }
		}

		public void Toggle()
		{
			Visibility = IsMenuShowing ? ViewStates.Gone : ViewStates.Visible;
		}

		public void ShowContent()
		{
			Visibility = ViewStates.Gone;
		}
	}
}

namespace Com.Slidingmenu.Lib.App
{
	/// <summary>
	/// An activity with a sliding menu. Its OnCreate is public, as the library's is; the device
	/// still calls it. FindViewById finds the menu's views too, as they are in the window.
	/// </summary>
	public class SlidingActivity : Activity
	{
		private SlidingMenu _slidingMenu;

		public SlidingMenu SlidingMenu
		{
			get
			{
				if (_slidingMenu == null)
				{
					_slidingMenu = new SlidingMenu();
					Window.Decor.AddView(_slidingMenu);
				}
				return _slidingMenu;
			}
		}

		internal override void DispatchCreate(Bundle savedInstanceState)
		{
			OnCreate(savedInstanceState);
		}

		/// <summary>
		/// Back closes an open menu first.
		/// </summary>
		internal override void DispatchBack()
		{
			if (SlidingMenu.IsMenuShowing)
				SlidingMenu.ShowContent();
			else
				base.DispatchBack();
		}

		public new virtual void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public void SetBehindContentView(int layoutResID)
		{
			SlidingMenu.AddView(LayoutInflater.Inflate(layoutResID, null));
		}

		public void Toggle()
		{
			SlidingMenu.Toggle();
		}
	}
}
