// Stand-in for the Android device's system side (the main looper, the activity manager with its
// task stack, the window manager's dialogs and the soft keyboard) on this host: not Android itself.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.App
{
	/// <summary>
	/// The device: one UI thread running posted work in order, the activity stack with Android's
	/// lifecycle order, the shown dialogs, the soft keyboard, connectivity and the data folder.
	/// </summary>
	internal static class DeviceHost
	{
		internal const int ScreenWidth = 1080;
		internal const int ScreenHeight = 1920;
		internal const int KeyboardHeight = 300;

		private static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
		private static readonly List<Activity> _stack = new List<Activity>();
		private static readonly List<AlertDialog> _dialogs = new List<AlertDialog>();
		private static Thread _uiThread;
		private static int _pending;
		private static int _asyncOperations;

		internal static string DataDir { get; private set; }
		internal static Application App { get; private set; }
		internal static Assembly AppAssembly { get; private set; }
		internal static volatile bool Connected = true;
		internal static bool KeyboardShown { get; private set; }
		internal static bool KeyboardForced { get; private set; }

		/// <summary>
		/// Work posted to the UI thread and not finished yet.
		/// </summary>
		internal static int UiPending
		{
			get { return Volatile.Read(ref _pending); }
		}

		/// <summary>
		/// Async void handlers started on the UI thread and not finished yet.
		/// </summary>
		internal static int AsyncOperations
		{
			get { return Volatile.Read(ref _asyncOperations); }
		}

		internal static Activity Top
		{
			get { return _stack.Count == 0 ? null : _stack[_stack.Count - 1]; }
		}

		/// <summary>
		/// The dialogs shown over the top activity, the last one on top.
		/// </summary>
		internal static List<AlertDialog> TopDialogs
		{
			get
			{
				lock (_dialogs)
				{
					return _dialogs.Where(d => d.Owner == Top).ToList();
				}
			}
		}

		/// <summary>
		/// Starts the UI thread and, on it, the app: its [Application] class, then the activity
		/// marked MainLauncher.
		/// </summary>
		internal static void Boot(string dataDir)
		{
			DataDir = dataDir;
			Directory.CreateDirectory(Path.Combine(dataDir, "files"));
			_uiThread = new Thread(Loop) { Name = "main", IsBackground = true };
			_uiThread.Start();
			Post(Launch);
		}

		private static void Post(Action action)
		{
			Interlocked.Increment(ref _pending);
			_queue.Add(action);
		}

		/// <summary>
		/// Runs at once on the UI thread, else posts, as Activity.runOnUiThread does.
		/// </summary>
		internal static void RunOnUi(Action action)
		{
			if (Thread.CurrentThread == _uiThread)
				action();
			else
				Post(action);
		}

		/// <summary>
		/// Runs func on the UI thread and waits for it (the runner's commands).
		/// </summary>
		internal static T Invoke<T>(Func<T> func)
		{
			T result = default(T);
			var done = new ManualResetEventSlim();
			Post(() =>
			{
				try
				{
					result = func();
				}
				finally
				{
					done.Set();
				}
			});
			if (!done.Wait(60000))
				throw new TimeoutException("the UI thread has been busy for 60 s");
			return result;
		}

		/// <summary>
		/// An exception thrown by app code on the UI thread would crash the app on Android; here it
		/// is told on standard error and the device goes on.
		/// </summary>
		private static void Safe(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("crash: " + e);
			}
		}

		private static void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
			foreach (var action in _queue.GetConsumingEnumerable())
			{
				Safe(action);
				Interlocked.Decrement(ref _pending);
			}
		}

		private static void Launch()
		{
			var types = AppTypes();
			var appType = types.First(t => t.IsDefined(typeof(ApplicationAttribute), false));
			var launcher = types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			AppAssembly = appType.Assembly;
			App = (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
			Safe(App.OnCreate);
			Start(new Intent(App, launcher));
		}

		/// <summary>
		/// The types of the app's assemblies: those built against this platform.
		/// </summary>
		private static List<Type> AppTypes()
		{
			var types = new List<Type>();
			foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				var assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
				if (assembly.GetReferencedAssemblies().Any(n => n.Name == "Mono.Android"))
					types.AddRange(assembly.GetTypes());
			}
			return types;
		}

		#region Activities

		/// <summary>
		/// Context.StartActivity: an intent for an activity of the app is posted; one for another
		/// app (an action with a URI) is told on standard error.
		/// </summary>
		internal static void Start(Intent intent)
		{
			if (intent.ComponentType == null)
			{
				Console.Error.WriteLine("intent: " + intent.Action + (intent.Data == null ? "" : " " + intent.Data));
				return;
			}
			Post(() => Open(intent));
		}

		/// <summary>
		/// Brings the intent's activity on top: SingleTask (or ClearTop) clears the activities above
		/// an existing instance; a SingleTask one then gets OnNewIntent, otherwise (ClearTop) it is
		/// finished too and a new instance created.
		/// </summary>
		private static void Open(Intent intent)
		{
			var type = intent.ComponentType;
			bool singleTask = type.GetCustomAttribute<ActivityAttribute>().LaunchMode == LaunchMode.SingleTask;
			var top = Top;
			var existing = _stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
			var cleared = new List<Activity>();
			if (existing != null && (singleTask || (intent.Flags & ActivityFlags.ClearTop) != 0))
			{
				cleared.AddRange(_stack.Skip(_stack.IndexOf(existing) + 1));
				if (!singleTask)
					cleared.Add(existing);
			}

			if (top != null && top.Resumed)
				Pause(top);
			foreach (var activity in cleared)
			{
				activity.IsFinishing = true;
				_stack.Remove(activity);
			}
			if (existing != null && singleTask)
			{
				Safe(() => existing.OnNewIntent(intent));
				Resume(existing);
			}
			else
			{
				Create(type, intent);
			}
			for (int i = cleared.Count - 1; i >= 0; i--)
				Destroy(cleared[i]);
		}

		private static void Create(Type type, Intent intent)
		{
			var attribute = type.GetCustomAttribute<ActivityAttribute>();
			Resources.Instance.CheckReference(attribute.Theme, type.Name);
			Resources.Instance.CheckReference(attribute.Icon, type.Name);
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			_stack.Add(activity);
			Safe(() => activity.DispatchCreate(null));
			if (activity.IsFinishing)
			{
				// Finish in OnCreate: Android goes straight to OnDestroy.
				_stack.Remove(activity);
				Destroy(activity);
				if (Top != null && !Top.Resumed)
					Resume(Top);
				return;
			}
			Resume(activity);
		}

		internal static void Finish(Activity activity)
		{
			activity.IsFinishing = true;
			Post(() => Remove(activity));
		}

		/// <summary>
		/// The finished activity pauses, the one under it resumes, then it is destroyed.
		/// </summary>
		private static void Remove(Activity activity)
		{
			if (!_stack.Contains(activity))
				return;
			bool wasTop = activity == Top;
			if (activity.Resumed)
				Pause(activity);
			_stack.Remove(activity);
			if (wasTop && Top != null)
				Resume(Top);
			Destroy(activity);
		}

		private static void Resume(Activity activity)
		{
			Safe(activity.OnResume);
			activity.Resumed = true;
			// The first layout pass after the activity comes on screen.
			Post(activity.Window.Observer.RaiseGlobalLayout);
		}

		private static void Pause(Activity activity)
		{
			Safe(activity.OnPause);
			activity.Resumed = false;
		}

		private static void Destroy(Activity activity)
		{
			activity.IsFinishing = true;
			Safe(activity.OnDestroy);
			lock (_dialogs)
			{
				_dialogs.RemoveAll(d => d.Owner == activity);
			}
		}

		#endregion

		#region Dialogs and keyboard

		internal static void AddDialog(AlertDialog dialog)
		{
			lock (_dialogs)
			{
				_dialogs.Add(dialog);
			}
		}

		internal static void RemoveDialog(AlertDialog dialog)
		{
			lock (_dialogs)
			{
				_dialogs.Remove(dialog);
			}
		}

		/// <summary>
		/// Shows or hides the soft keyboard; the top activity's window lays out again. A keyboard
		/// shown forced stays forced until it is hidden.
		/// </summary>
		internal static void SetKeyboard(bool shown, bool forced = false)
		{
			KeyboardForced = shown && (forced || KeyboardForced);
			if (KeyboardShown == shown)
				return;
			KeyboardShown = shown;
			var top = Top;
			if (top != null)
				Post(top.Window.Observer.RaiseGlobalLayout);
		}

		#endregion

		/// <summary>
		/// Brings await continuations back to the UI thread and counts the async void handlers
		/// still running.
		/// </summary>
		private sealed class UiSynchronizationContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state)
			{
				DeviceHost.Post(() => d(state));
			}

			public override void OperationStarted()
			{
				Interlocked.Increment(ref _asyncOperations);
			}

			public override void OperationCompleted()
			{
				Interlocked.Decrement(ref _asyncOperations);
			}

		}
	}
}
