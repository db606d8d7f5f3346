// Stand-in for the Android platform's Android.Views (views, windows, layout inflation, keys,
// animations, the input method) on this host: not Android itself. Nothing is drawn; the runner
// prints the views instead.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views.Animations;
using Android.Widget;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	public enum SoftInput
	{
		StateHidden = 2,
		StateAlwaysHidden = 3,
		StateVisible = 4,
		StateAlwaysVisible = 5,
		AdjustResize = 0x10
	}

	public enum Keycode
	{
		Del = 67
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public KeyEventActions Action { get; private set; }

		public Keycode KeyCode { get; private set; }
	}

	/// <summary>
	/// A view. Sizes follow the screen: the content is 300 px shorter than the root while the
	/// soft keyboard is shown.
	/// </summary>
	public class View : Java.Lang.Object
	{
		private EventHandler _click;

		public View()
		{
			Enabled = true;
			Background = new Drawable();
		}

		public int Id { get; set; }

		public ViewStates Visibility { get; set; }

		public bool Enabled { get; set; }

		public bool Clickable { get; set; }

		public ViewGroup Parent { get; internal set; }

		public Drawable Background { get; private set; }

		public View RootView
		{
			get
			{
				var view = this;
				while (view.Parent != null)
					view = view.Parent;
				return view;
			}
		}

		internal Window Window
		{
			get
			{
				var decor = RootView as DecorView;
				return decor == null ? null : decor.Window;
			}
		}

		public int Height
		{
			get
			{
				if (this is DecorView)
					return DeviceHost.ScreenHeight;
				return Window == null ? 0 : DeviceHost.ScreenHeight - (DeviceHost.KeyboardShown ? DeviceHost.KeyboardHeight : 0);
			}
		}

		public ViewTreeObserver ViewTreeObserver
		{
			get { return Window.Observer; }
		}

		public IBinder WindowToken
		{
			get { return Window; }
		}

		public bool IsFocused
		{
			get { return Window != null && Window.Focused == this; }
		}

		/// <summary>
		/// Adding a click handler makes the view clickable, as setOnClickListener does.
		/// </summary>
		public event EventHandler Click
		{
			add
			{
				_click += value;
				Clickable = true;
			}
			remove
			{
				_click -= value;
			}
		}

		public event EventHandler<KeyEventArgs> KeyPress;

		public virtual void PerformClick()
		{
			_click?.Invoke(this, EventArgs.Empty);
		}

		public void RequestFocus()
		{
			Window.Focused = this;
		}

		public View FindViewById(int id)
		{
			if (Id == id)
				return this;
			var group = this as ViewGroup;
			if (group == null)
				return null;
			foreach (var child in group.Children)
			{
				var found = child.FindViewById(id);
				if (found != null)
					return found;
			}
			return null;
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public void BringToFront()
		{
		}

		public void Invalidate()
		{
		}

		/// <summary>
		/// Nothing moves on this device.
		/// </summary>
		public void StartAnimation(Animation animation)
		{
		}

		public void ClearAnimation()
		{
		}

		/// <summary>
		/// A key from the keyboard: the KeyPress handlers first (handled unless they say not), then
		/// the view's own handling.
		/// </summary>
		internal void DispatchKey(KeyEvent e)
		{
			var handler = KeyPress;
			if (handler != null)
			{
				var args = new KeyEventArgs(true, e.KeyCode, e);
				handler(this, args);
				if (args.Handled)
					return;
			}
			OnKey(e);
		}

		internal virtual void OnKey(KeyEvent e)
		{
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
			{
				Handled = handled;
				KeyCode = keyCode;
				Event = e;
			}

			public bool Handled { get; set; }

			public Keycode KeyCode { get; private set; }

			public KeyEvent Event { get; private set; }
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View>();

		public void AddView(View child)
		{
			child.Parent = this;
			Children.Add(child);
		}

		public void RemoveAllViews()
		{
			foreach (var child in Children)
				child.Parent = null;
			Children.Clear();
		}
	}

	/// <summary>
	/// The root of an activity's window.
	/// </summary>
	internal sealed class DecorView : FrameLayout
	{
		internal DecorView(Window window)
		{
			Window = window;
		}

		internal new Window Window { get; private set; }
	}

	public class ViewTreeObserver : Java.Lang.Object
	{
		public event EventHandler GlobalLayout;

		internal void RaiseGlobalLayout()
		{
			GlobalLayout?.Invoke(this, EventArgs.Empty);
		}
	}

	public class Display : Java.Lang.Object
	{
		public int Width
		{
			get { return DeviceHost.ScreenWidth; }
		}
	}

	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	/// <summary>
	/// An activity's window: the decor view with the content (and a sliding menu), the focused
	/// view, the soft input mode.
	/// </summary>
	public class Window : Java.Lang.Object, IBinder, IWindowManager
	{
		internal readonly DecorView Decor;
		internal readonly ViewTreeObserver Observer = new ViewTreeObserver();
		internal View Focused;

		internal Window()
		{
			Decor = new DecorView(this);
		}

		public IWindowManager WindowManager
		{
			get { return this; }
		}

		public Display DefaultDisplay
		{
			get { return new Display(); }
		}

		/// <summary>
		/// A visible state shows the soft keyboard, a hidden state hides it.
		/// </summary>
		public void SetSoftInputMode(SoftInput mode)
		{
			DeviceHost.SetKeyboard(mode == SoftInput.StateVisible || mode == SoftInput.StateAlwaysVisible);
		}
	}

	/// <summary>
	/// Builds views from the app's layout files: element names are view classes of Android.Widget,
	/// and the android: attributes id, text, hint, visibility, checked and inputType are read.
	/// </summary>
	public class LayoutInflater : Java.Lang.Object
	{
		private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
		private static readonly Dictionary<string, InputTypes> _inputTypes = new Dictionary<string, InputTypes>
		{
			{ "number", InputTypes.ClassNumber },
			{ "textPassword", InputTypes.ClassText | InputTypes.TextVariationPassword }
		};

		/// <summary>
		/// The app passes no root: the view is returned unattached.
		/// </summary>
		public View Inflate(int resource, ViewGroup root)
		{
			return Build(Resources.Instance.Xml("layout", Resources.Instance.Name(resource).Item2));
		}

		private View Build(XElement element)
		{
			var type = typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName, true);
			var view = (View)Activator.CreateInstance(type);
			foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == AndroidNs))
				Apply(view, attribute.Name.LocalName, attribute.Value);
			foreach (var child in element.Elements())
				((ViewGroup)view).AddView(Build(child));
			return view;
		}

		private static void Apply(View view, string name, string value)
		{
			switch (name)
			{
				case "id":
					view.Id = Resources.Instance.Id(value);
					break;
				case "text":
					((TextView)view).Text = value;
					break;
				case "hint":
					((TextView)view).Hint = value;
					break;
				case "visibility":
					view.Visibility = value == "gone" ? ViewStates.Gone : ViewStates.Visible;
					break;
				case "checked":
					((CompoundButton)view).Checked = value == "true";
					break;
				case "inputType":
					((TextView)view).InputType = _inputTypes[value];
					break;
			}
		}
	}
}

namespace Android.Views.Animations
{
	public class Animation : Java.Lang.Object
	{
	}

	public static class AnimationUtils
	{
		/// <summary>
		/// Reads the animation's XML file (it must exist); nothing moves on this device.
		/// </summary>
		public static Animation LoadAnimation(Context context, int id)
		{
			var name = Resources.Instance.Name(id);
			Resources.Instance.Xml(name.Item1, name.Item2);
			return new Animation();
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction
	{
		Done = 6
	}

	[Flags]
	public enum ShowFlags
	{
		Forced = 2
	}

	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		NotAlways = 2
	}

	/// <summary>
	/// The soft keyboard.
	/// </summary>
	public class InputMethodManager : Java.Lang.Object
	{
		public void ShowSoftInput(View view, ShowFlags flags)
		{
			DeviceHost.SetKeyboard(true, (flags & ShowFlags.Forced) != 0);
		}

		/// <summary>
		/// NotAlways leaves a keyboard that was shown with Forced.
		/// </summary>
		public void HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			if ((flags & HideSoftInputFlags.NotAlways) == 0 || !DeviceHost.KeyboardForced)
				DeviceHost.SetKeyboard(false);
		}
	}
}
