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

	[Flags]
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

	public interface IViewParent
	{
	}

	/// <summary>
	/// A view. Sizes follow the screen: the content is 300 px shorter than the root while the
	/// soft keyboard is shown.
	/// </summary>
	public class View : Java.Lang.Object
	{
		private EventHandler _click;
		private ViewTreeObserver _observer;

		public View(Context context)
		{
			Enabled = true;
			Background = new Drawable();
		}

		public int Id { get; set; }

		public ViewStates Visibility { get; set; }

		public bool Enabled { get; set; }

		public bool Clickable { get; set; }

		public IViewParent Parent { get; internal set; }

		public Drawable Background { get; private set; }

		internal Animation Animation;

		public View RootView
		{
			get
			{
				var view = this;
				while (view.Parent is View)
					view = (View)view.Parent;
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
			get { return Window != null ? Window.Observer : _observer ?? (_observer = new ViewTreeObserver()); }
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

		public virtual bool PerformClick()
		{
			if (_click == null)
				return false;
			_click(this, EventArgs.Empty);
			return true;
		}

		public bool RequestFocus()
		{
			if (Window == null)
				return false;
			Window.Focus(this);
			return true;
		}

		public View FindViewById(int id)
		{
			if (Id == id)
				return this;
			var group = this as ViewGroup;
			if (group == null)
				return null;
			foreach (var child in group.Children.ToList())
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

		public void StartAnimation(Animation animation)
		{
			Animation = animation;
		}

		public void ClearAnimation()
		{
			Animation = null;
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
				var args = new KeyEventArgs(true, e.KeyCode);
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
			public KeyEventArgs(bool handled, Keycode keyCode)
			{
				Handled = handled;
				KeyCode = keyCode;
			}

			public bool Handled { get; set; }

			public Keycode KeyCode { get; private set; }
		}
	}

	public class ViewGroup : View, IViewParent
	{
		internal readonly List<View> Children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public virtual int ChildCount
		{
			get { return Children.Count; }
		}

		public virtual View GetChildAt(int index)
		{
			return index >= 0 && index < Children.Count ? Children[index] : null;
		}

		public void AddView(View child)
		{
			if (child.Parent != null)
				throw new InvalidOperationException("The specified child already has a parent.");
			child.Parent = this;
			Children.Add(child);
		}

		public void RemoveView(View child)
		{
			if (Children.Remove(child))
				child.Parent = null;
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
		internal DecorView(Context context, Window window) : base(context)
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
	/// An activity's window: the decor view with the content frame (and a sliding menu), the focused
	/// view, the soft input mode.
	/// </summary>
	public class Window : Java.Lang.Object, IBinder, IWindowManager
	{
		internal readonly DecorView Decor;
		internal readonly FrameLayout Content;
		internal readonly ViewTreeObserver Observer = new ViewTreeObserver();
		internal View Focused;

		internal Window(Activity activity)
		{
			Decor = new DecorView(activity, this);
			Content = new FrameLayout(activity);
			Decor.AddView(Content);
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
			var state = mode & (SoftInput)0x0f;
			if (state == SoftInput.StateVisible || state == SoftInput.StateAlwaysVisible)
				DeviceHost.SetKeyboard(true);
			else if (state == SoftInput.StateHidden || state == SoftInput.StateAlwaysHidden)
				DeviceHost.SetKeyboard(false);
		}

		internal void SetContentView(View view)
		{
			Content.RemoveAllViews();
			Content.AddView(view);
		}

		internal void RaiseGlobalLayout()
		{
			Observer.RaiseGlobalLayout();
		}

		internal void Focus(View view)
		{
			Focused = view;
		}
	}

	public class InflateException : Exception
	{
		public InflateException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Builds views from the app's layout files: element names are view classes, and the android:
	/// attributes id, text, hint, visibility, enabled, checked, clickable, inputType and maxLength
	/// are read; any other "@type/name" must name a resource of the app.
	/// </summary>
	public class LayoutInflater : Java.Lang.Object
	{
		private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
		private static readonly Dictionary<string, InputTypes> _inputTypes = new Dictionary<string, InputTypes>
		{
			{ "text", InputTypes.ClassText }, { "number", InputTypes.ClassNumber },
			{ "textCapCharacters", InputTypes.ClassText | InputTypes.TextFlagCapCharacters },
			{ "textPassword", InputTypes.ClassText | InputTypes.TextVariationPassword }
		};


		private readonly Context _context;

		private LayoutInflater(Context context)
		{
			_context = context;
		}

		public static LayoutInflater From(Context context)
		{
			return new LayoutInflater(context);
		}

		public View Inflate(int resource, ViewGroup root)
		{
			return Inflate(resource, root, root != null);
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			return Inflate(Resources.Instance.Name(resource).Item2, root, attachToRoot);
		}

		private View Inflate(string layout, ViewGroup root, bool attachToRoot)
		{
			var xml = Resources.Instance.Xml("layout", layout);
			if (xml.Name.LocalName == "merge")
			{
				foreach (var element in xml.Elements())
					root.AddView(Build(element, layout));
				return root;
			}
			var view = Build(xml, layout);
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		private View Build(XElement element, string layout)
		{
			View view;
			if (element.Name.LocalName == "include")
			{
				var reference = (string)element.Attribute("layout");
				Resources.Instance.CheckReference(reference, "layout/" + layout);
				view = Inflate(reference.Substring(reference.IndexOf('/') + 1), null, false);
			}
			else
			{
				view = Create(element.Name.LocalName, layout);
			}
			foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == AndroidNs))
				Apply(view, attribute.Name.LocalName, attribute.Value, layout);
			foreach (var child in element.Elements().Where(e => e.Name.LocalName != "requestFocus"))
				((ViewGroup)view).AddView(Build(child, layout));
			return view;
		}

		private View Create(string name, string layout)
		{
			var type = name.Contains('.')
				? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false, true)).FirstOrDefault(t => t != null)
				: typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name);
			if (type == null || !typeof(View).IsAssignableFrom(type) || type.IsAbstract)
				throw new InflateException("layout/" + layout + ": Error inflating class " + name);
			return (View)Activator.CreateInstance(type, _context);
		}

		private static void Apply(View view, string name, string value, string layout)
		{
			var text = view as TextView;
			switch (name)
			{
				case "id":
					view.Id = Resources.Instance.Id(value);
					break;
				case "text":
				case "hint":
					var resolved = value.StartsWith("@string/") ? Resources.Instance.Value("string", value.Substring(8)) : value;
					if (text != null && name == "text")
						text.Text = resolved;
					else if (text != null)
						text.Hint = resolved;
					break;
				case "visibility":
					view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
					break;
				case "enabled":
					view.Enabled = value != "false";
					break;
				case "clickable":
					view.Clickable = value == "true";
					break;
				case "checked":
					((CompoundButton)view).Checked = value == "true";
					break;
				case "inputType":
					InputTypes inputType = 0;
					foreach (var flag in value.Split('|'))
					{
						InputTypes part;
						if (!_inputTypes.TryGetValue(flag.Trim(), out part))
							throw new InflateException("layout/" + layout + ": unknown inputType " + flag);
						inputType |= part;
					}
					text.InputType = inputType;
					break;
				case "maxLength":
					text.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(int.Parse(value)) });
					break;
				default:
					Resources.Instance.CheckReference(value, "layout/" + layout);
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
		public bool ShowSoftInput(View view, ShowFlags flags)
		{
			DeviceHost.SetKeyboard(true);
			return true;
		}

		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			DeviceHost.SetKeyboard(false);
			return true;
		}
	}
}
