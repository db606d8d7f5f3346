// Stand-in for the Android platform's Android.App (activities, the application, dialogs and
// notifications) on this host: not Android itself. Only what the app calls.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public bool MainLauncher { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
	}

	public enum Result
	{
		Canceled = 0,
		Ok = -1
	}

	/// <summary>
	/// The app's process-wide context; the device creates the [Application] class first.
	/// </summary>
	public class Application : Context
	{
		public Application(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		public static Context Context
		{
			get { return DeviceHost.App; }
		}

		public virtual void OnCreate()
		{
		}
	}

	/// <summary>
	/// A screen. The device calls the lifecycle methods in Android's order.
	/// </summary>
	public class Activity : Context
	{
		private Window _window;

		internal bool Resumed;

		public Intent Intent { get; set; }

		public bool IsFinishing { get; internal set; }

		public Application Application
		{
			get { return DeviceHost.App; }
		}

		public Window Window
		{
			get { return _window ?? (_window = new Window()); }
		}

		public LayoutInflater LayoutInflater
		{
			get { return new LayoutInflater(); }
		}

		/// <summary>
		/// The device creates an activity through this, so a subclass whose OnCreate is public
		/// (SlidingActivity) is still called.
		/// </summary>
		internal virtual void DispatchCreate(Bundle savedInstanceState)
		{
			OnCreate(savedInstanceState);
		}

		/// <summary>
		/// The back key; a SlidingActivity closes its open menu first.
		/// </summary>
		internal virtual void DispatchBack()
		{
			OnBackPressed();
		}

		protected internal virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected internal virtual void OnResume()
		{
		}

		protected internal virtual void OnPause()
		{
		}

		protected internal virtual void OnDestroy()
		{
		}

		protected internal virtual void OnNewIntent(Intent intent)
		{
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual void Finish()
		{
			DeviceHost.Finish(this);
		}

		public void SetContentView(int layoutResID)
		{
			Window.Decor.AddView(LayoutInflater.Inflate(layoutResID, null));
		}

		public View FindViewById(int id)
		{
			return Window.Decor.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public void RunOnUiThread(Action action)
		{
			DeviceHost.RunOnUi(action);
		}

		/// <summary>
		/// The result for an activity that started this one for a result; none here does.
		/// </summary>
		public void SetResult(Result resultCode)
		{
		}
	}

	/// <summary>
	/// A dialog over an activity; shown dialogs are listed by the device and answered with the
	/// runner's dialog and back commands.
	/// </summary>
	public class AlertDialog : Java.Lang.Object
	{
		internal Activity Owner;
		internal bool IsShowing;
		internal string Title;
		internal string Message;
		internal string PositiveText;
		internal string NegativeText;
		internal EventHandler<DialogClickEventArgs> Positive;
		internal EventHandler<DialogClickEventArgs> Negative;

		private AlertDialog(Context context)
		{
			Owner = (Activity)context;
		}

		public void Show()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			DeviceHost.AddDialog(this);
		}

		internal void Dismiss()
		{
			IsShowing = false;
			DeviceHost.RemoveDialog(this);
		}

		/// <summary>
		/// A button: its listener runs, then the dialog closes, as AlertController does.
		/// </summary>
		internal void Click(bool positive)
		{
			(positive ? Positive : Negative)?.Invoke(this, new DialogClickEventArgs());
			Dismiss();
		}

		public class Builder : Java.Lang.Object
		{
			private readonly AlertDialog _dialog;

			public Builder(Context context)
			{
				_dialog = new AlertDialog(context);
			}

			public Builder SetTitle(string title)
			{
				_dialog.Title = title;
				return this;
			}

			public Builder SetMessage(string message)
			{
				_dialog.Message = message;
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				_dialog.PositiveText = text;
				_dialog.Positive = handler;
				return this;
			}

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				_dialog.NegativeText = text;
				_dialog.Negative = handler;
				return this;
			}

			public AlertDialog Create()
			{
				return _dialog;
			}

			public AlertDialog Show()
			{
				_dialog.Show();
				return _dialog;
			}
		}
	}

	public class Notification : Java.Lang.Object
	{
		internal string Title;
		internal string Text;
	}

	/// <summary>
	/// The status bar: each notification is told on standard error.
	/// </summary>
	public class NotificationManager : Java.Lang.Object
	{
		public void Notify(int id, Notification notification)
		{
			Console.Error.WriteLine("notification: " + notification.Title + " | " + notification.Text);
		}
	}

	public class PendingIntent : Java.Lang.Object
	{
		private PendingIntent()
		{
		}

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, int flags)
		{
			return new PendingIntent();
		}
	}
}
