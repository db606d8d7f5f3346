using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace DORVIREN.MINDAMating.Tests
{
	/// <summary>
	/// The app on the device stand-in's console runner, driven as a user drives it: one command a
	/// line in, the screen out. Its API address is the test assembly's web API stand-in.
	/// </summary>
	public sealed class AppDevice : IDisposable
	{
		private static readonly string DeviceDll = FindDeviceDll();
		private readonly Process _process;
		private readonly StringBuilder _log = new StringBuilder();

		public AppDevice(string dataDir = null)
		{
			DataDir = dataDir ?? Directory.CreateTempSubdirectory("mating-device").FullName;
			WebApiStandIn.Data.ToString();
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			start.ArgumentList.Add(DeviceDll);
			start.ArgumentList.Add("--data");
			start.ArgumentList.Add(DataDir);
			start.Environment["MINDA_API_URL"] = WebApiStandIn.Url;
			_process = Process.Start(start);
			_process.ErrorDataReceived += (sender, e) => { lock (_log) { _log.AppendLine(e.Data); } };
			_process.BeginErrorReadLine();
			Screen = ReadScreen();
		}

		public string DataDir { get; private set; }

		/// <summary>
		/// The screen printed after the last command.
		/// </summary>
		public string Screen { get; private set; }

		/// <summary>
		/// What the app and the device printed on standard error: log, intent, notification and
		/// analytics lines.
		/// </summary>
		public string Log
		{
			get { lock (_log) { return _log.ToString(); } }
		}

		/// <summary>
		/// Runs the commands in turn, each followed by `wait`, and returns the last screen.
		/// </summary>
		public string Do(params string[] commands)
		{
			foreach (string command in commands)
			{
				Send(command);
				Send("wait");
			}
			return Screen;
		}

		/// <summary>
		/// Kills the app as Android does, and starts it again on the same data.
		/// </summary>
		public AppDevice Restart()
		{
			_process.StandardInput.WriteLine("quit");
			_process.WaitForExit(10000);
			return new AppDevice(DataDir);
		}

		/// <summary>
		/// From the first start to home with the first herd: terms, sign-in, herd selection.
		/// </summary>
		public string SignInToHome()
		{
			Do("tap AcceptButton", "type Username farmer", "type Password mating1", "tap SignInButton");
			Assert.Contains("== HerdSelectionActivity", Screen);
			return Do("tap herd_listView 0");
		}

		public void Dispose()
		{
			if (!_process.HasExited)
			{
				_process.Kill(true);
			}
			_process.Dispose();
		}

		private void Send(string command)
		{
			_process.StandardInput.WriteLine(command);
			Screen = ReadScreen();
		}

		private string ReadScreen()
		{
			var screen = new StringBuilder();
			string line;
			while ((line = _process.StandardOutput.ReadLine()) != null && line != "== end")
			{
				screen.AppendLine(line);
			}
			Assert.True(line != null, "the device stopped: " + screen + Log);
			return screen.ToString();
		}

		private static string FindDeviceDll()
		{
			string folder = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(folder, "MINDAMating.sln")))
			{
				folder = Path.GetDirectoryName(folder);
			}
			string configuration = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)));
			return Path.Combine(folder, "stubs", "Android", "Device", "bin", configuration, "net10.0", "Device.dll");
		}
	}
}
