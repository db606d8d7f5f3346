// Stand-in for an Android device: a console runner that starts the app on the platform stand-in
// (stubs/Android) as Android does and takes a user's actions, one command a line on standard input,
// printing the screen after each. Not Android itself.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using Com.Slidingmenu.Lib;
using Com.Slidingmenu.Lib.App;

namespace Android.Device
{
	/// <summary>
	/// `Device --data DIR`. Commands: screen; tap ID [N]; type ID TEXT; del ID; done ID;
	/// date ID yyyy-MM-dd; dialog positive|negative; back; menu; offline; online; wait; quit.
	/// </summary>
	internal static class Program
	{
		private static readonly HttpWatch _http = new HttpWatch();

		private static int Main(string[] args)
		{
			int at = Array.IndexOf(args, "--data");
			if (at < 0 || at + 1 >= args.Length)
			{
				Console.Error.WriteLine("usage: Device --data DIR");
				return 2;
			}
			AppDomain.CurrentDomain.UnhandledException += (sender, e) => Console.Error.WriteLine("crash: " + e.ExceptionObject);
			DeviceHost.Boot(Path.GetFullPath(args[at + 1]));
			Settle();
			Print(null);
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				string error = null;
				if (words[0] == "quit")
				{
					// Android kills the process: nothing more runs.
					Console.Out.Flush();
					Environment.Exit(0);
				}
				else if (words[0] == "wait")
				{
					Settle();
				}
				else
				{
					try
					{
						error = DeviceHost.Invoke(() => Command(words));
					}
					catch (TimeoutException e)
					{
						error = e.Message;
					}
					Drain();
				}
				Print(error);
			}
			return 0;
		}

		/// <summary>
		/// Runs one command on the UI thread; returns why it could not be done, or null.
		/// </summary>
		private static string Command(string[] words)
		{
			var command = words[0];
			var argument = words.Length > 1 ? words[1] : null;
			switch (command)
			{
				case "screen":
					return null;
				case "offline":
				case "online":
					DeviceHost.Connected = command == "online";
					return null;
			}
			var top = DeviceHost.Top;
			if (top == null)
				return "no activity is on screen";
			var dialog = DeviceHost.TopDialogs.LastOrDefault();
			switch (command)
			{
				case "dialog":
					if (dialog == null)
						return "no dialog is open";
					if (argument != "positive" && argument != "negative")
						return "dialog positive|negative";
					if ((argument == "positive" ? dialog.PositiveText : dialog.NegativeText) == null)
						return "the dialog has no " + argument + " button";
					dialog.Click(argument == "positive");
					return null;
				case "back":
					if (dialog != null)
					{
						dialog.Dismiss();
						return null;
					}
					top.DispatchBack();
					return null;
			}
			if (dialog != null)
				return "a dialog is open";
			if (command == "menu")
			{
				var sliding = top as SlidingActivity;
				if (sliding == null)
					return top.GetType().Name + " has no sliding menu";
				sliding.Toggle();
				return null;
			}
			if (command != "tap" && command != "type" && command != "del" && command != "done" && command != "date")
				return "unknown command " + command;
			if (argument == null)
				return command + " needs a view id";

			int id = top.Resources.GetIdentifier(argument, "id", null);
			if (id == 0)
				return "unknown id " + argument;
			var views = new List<View>();
			Collect(top.Window.Decor, id, views);
			if (views.Count == 0)
				return top.FindViewById(id) == null ? "no view " + argument + " on screen" : argument + " is not visible";
			var view = views[0];
			switch (command)
			{
				case "tap":
					int index = 0;
					if (words.Length > 2 && !int.TryParse(words[2], out index))
						return "tap ID [N]";
					var list = view as ListView;
					if (list != null)
					{
						if (words.Length < 3)
							return argument + " is a list: tap " + argument + " N";
						if (index < 0 || index >= Children(list).Count)
							return argument + " has no row " + index;
						list.ClickRow(index);
						return null;
					}
					if (index < 0 || index >= views.Count)
						return "there is no " + argument + " number " + index;
					return Tap(views[index], argument);
				case "date":
					var picker = view as DatePicker;
					DateTime date;
					if (picker == null)
						return argument + " is not a date picker";
					if (words.Length < 3 || !DateTime.TryParseExact(words[2], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
						return "date ID yyyy-MM-dd";
					picker.DateTime = date;
					return null;
			}
			var field = view as EditText;
			if (field == null)
				return argument + " is not a text field";
			if (!field.Enabled)
				return argument + " is disabled";
			Focus(field);
			switch (command)
			{
				case "type":
					if (words.Length < 3)
						return "type ID TEXT";
					// Keys go to the focused field, which the app may move on while typing.
					foreach (var c in words[2])
						((top.Window.Focused as TextView) ?? field).Type(c);
					return null;
				case "del":
					(top.Window.Focused ?? field).DispatchKey(new KeyEvent(KeyEventActions.Down, Keycode.Del));
					(top.Window.Focused ?? field).DispatchKey(new KeyEvent(KeyEventActions.Up, Keycode.Del));
					return null;
				default:
					field.OnEditorAction(Android.Views.InputMethods.ImeAction.Done);
					return null;
			}
		}

		/// <summary>
		/// A touch goes to the nearest clickable view at that place, or to the list row it is in.
		/// </summary>
		private static string Tap(View view, string name)
		{
			if (!view.Enabled)
				return name + " is disabled";
			for (var target = view; target != null; target = target.Parent)
			{
				if (target.Clickable)
				{
					if (!target.Enabled)
						return name + " is disabled";
					if (target is EditText)
						Focus((EditText)target);
					target.PerformClick();
					return null;
				}
				var list = target.Parent as ListView;
				if (list != null)
				{
					list.ClickRow(list.Children.IndexOf(target));
					return null;
				}
			}
			return "tapping " + name + " does nothing";
		}

		/// <summary>
		/// Touching a text field focuses it with the caret at the end and shows the keyboard.
		/// </summary>
		private static void Focus(EditText field)
		{
			if (!field.IsFocused)
			{
				field.RequestFocus();
				field.SetSelection(field.Text.Length);
			}
			DeviceHost.SetKeyboard(true);
		}

		/// <summary>
		/// The views on screen with the id, in screen order (rows of lists included).
		/// </summary>
		private static void Collect(View view, int id, List<View> found)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			if (view.Id == id)
				found.Add(view);
			var group = view as ViewGroup;
			if (group != null)
			{
				foreach (var child in Children(group))
					Collect(child, id, found);
			}
		}

		private static List<View> Children(ViewGroup group)
		{
			var list = group as ListView;
			if (list != null)
				list.Layout();
			return group.Children;
		}

		#region The screen

		private static void Print(string error)
		{
			string screen;
			try
			{
				screen = DeviceHost.Invoke(() => Screen(error));
			}
			catch (TimeoutException e)
			{
				screen = "== (busy)\nerror: " + e.Message + "\n== end\n";
			}
			Console.Out.Write(screen);
			Console.Out.Flush();
		}

		/// <summary>
		/// "== Activity", then each visible view ("id Type \"text\"", hint, checked, disabled), list
		/// rows indented as "  [N] view | view", the open sliding menu after "-- menu", the dialogs,
		/// and "== end".
		/// </summary>
		private static string Screen(string error)
		{
			var screen = new StringBuilder();
			var top = DeviceHost.Top;
			screen.Append("== ").Append(top == null ? "(no activity)" : top.GetType().Name).Append('\n');
			if (error != null)
				screen.Append("error: ").Append(error).Append('\n');
			if (top != null)
			{
				Write(top.Window.Decor, screen);
				foreach (var dialog in DeviceHost.TopDialogs)
				{
					screen.Append("dialog ").Append(Quote(dialog.Title)).Append(' ').Append(Quote(dialog.Message));
					if (dialog.PositiveText != null)
						screen.Append(" positive ").Append(Quote(dialog.PositiveText));
					if (dialog.NegativeText != null)
						screen.Append(" negative ").Append(Quote(dialog.NegativeText));
					screen.Append('\n');
				}
			}
			return screen.Append("== end\n").ToString();
		}

		private static void Write(View view, StringBuilder screen)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			if (view is SlidingMenu)
				screen.Append("-- menu\n");
			var line = Describe(view);
			if (line != null)
				screen.Append(line).Append('\n');
			var list = view as ListView;
			var group = view as ViewGroup;
			if (list != null)
			{
				var rows = Children(list);
				for (int i = 0; i < rows.Count; i++)
				{
					var parts = new List<string>();
					Row(rows[i], parts);
					screen.Append("  [").Append(i).Append("] ").Append(string.Join(" | ", parts)).Append('\n');
				}
			}
			else if (group != null)
			{
				foreach (var child in Children(group))
					Write(child, screen);
			}
		}

		private static void Row(View view, List<string> parts)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			var line = Describe(view);
			if (line != null)
				parts.Add(line);
			var group = view as ViewGroup;
			if (group != null)
			{
				foreach (var child in Children(group))
					Row(child, parts);
			}
		}

		/// <summary>
		/// A view's line, or null for a view with neither id nor text.
		/// </summary>
		private static string Describe(View view)
		{
			var id = Resources.Instance.IdName(view.Id);
			var text = view as TextView;
			string shown = null;
			if (text != null)
				shown = text.IsPassword ? new string('*', text.Text.Length) : text.Text;
			var picker = view as DatePicker;
			if (picker != null)
				shown = picker.DateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			if (id == null && string.IsNullOrEmpty(shown))
				return null;
			var line = new StringBuilder(id ?? "-").Append(' ').Append(view.GetType().Name);
			if (shown != null)
				line.Append(' ').Append(Quote(shown));
			if (text != null && !string.IsNullOrEmpty(text.Hint))
				line.Append(" hint ").Append(Quote(text.Hint));
			var button = view as CompoundButton;
			if (button != null && button.Checked)
				line.Append(" checked");
			if (!view.Enabled)
				line.Append(" disabled");
			return line.ToString();
		}

		private static string Quote(string text)
		{
			return "\"" + (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
		}

		#endregion

		#region Settling

		/// <summary>
		/// Runs until the UI thread is idle and no thread-pool work or HTTP request of the app is
		/// running, for 300 ms; a pool thread that only sleeps counts as idle after 3 s without
		/// progress; at most 30 s.
		/// </summary>
		private static void Settle()
		{
			var total = Stopwatch.StartNew();
			var quiet = Stopwatch.StartNew();
			var progress = Stopwatch.StartNew();
			long completed = -1;
			while (total.ElapsedMilliseconds < 30000)
			{
				int available, maximum, ports;
				ThreadPool.GetAvailableThreads(out available, out ports);
				ThreadPool.GetMaxThreads(out maximum, out ports);
				bool waiting = DeviceHost.UiPending > 0 || DeviceHost.AsyncOperations > 0 || ThreadPool.PendingWorkItemCount > 0 || _http.InFlight > 0;
				if (waiting || available < maximum)
					quiet.Restart();
				if (waiting || ThreadPool.CompletedWorkItemCount != completed)
				{
					completed = ThreadPool.CompletedWorkItemCount;
					progress.Restart();
				}
				if (quiet.ElapsedMilliseconds >= 300 || progress.ElapsedMilliseconds >= 3000)
					return;
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Until the work a command posted to the UI thread (and what that posted) has run.
		/// </summary>
		private static void Drain()
		{
			var total = Stopwatch.StartNew();
			while (DeviceHost.UiPending > 0 && total.ElapsedMilliseconds < 10000)
				Thread.Sleep(5);
		}

		/// <summary>
		/// Counts the app's HTTP requests in flight, from the runtime's own events.
		/// </summary>
		private sealed class HttpWatch : EventListener
		{
			private int _inFlight;

			internal int InFlight
			{
				get { return Volatile.Read(ref _inFlight); }
			}

			protected override void OnEventSourceCreated(EventSource eventSource)
			{
				if (eventSource.Name == "System.Net.Http")
					EnableEvents(eventSource, EventLevel.Informational);
			}

			protected override void OnEventWritten(EventWrittenEventArgs eventData)
			{
				if (eventData.EventName == "RequestStart")
					Interlocked.Increment(ref _inFlight);
				else if (eventData.EventName == "RequestStop")
					Interlocked.Decrement(ref _inFlight);
			}
		}

		#endregion
	}
}
