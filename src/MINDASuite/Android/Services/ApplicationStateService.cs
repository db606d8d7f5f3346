using System.Collections.Generic;
using System.IO;
using Android.Content;
using Newtonsoft.Json;

namespace DORVIREN.MINDASuite.Core.Android.Services
{
	/// <summary>
	/// What the app is in the middle of, kept as JSON in the app's files so that it can be picked
	/// up again after the process was killed.
	/// </summary>
	public class ApplicationStateService
	{
		private readonly string _path;

		/// <summary>
		/// Loads the state saved last, if any.
		/// </summary>
		public ApplicationStateService(Context context)
		{
			_path = Path.Combine(context.FilesDir.AbsolutePath, "state.json");
			Task = File.Exists(_path) ? JsonConvert.DeserializeObject<TaskState>(File.ReadAllText(_path)) : new TaskState();
		}

		public TaskState Task { get; private set; }

		/// <summary>
		/// Forgets the task and saves that.
		/// </summary>
		public void Clear()
		{
			Task = new TaskState();
			Save();
		}

		public void Save()
		{
			File.WriteAllText(_path, JsonConvert.SerializeObject(Task));
		}
	}

	/// <summary>
	/// The task under way: its values, and the screens open for it, bottom first.
	/// </summary>
	public class TaskState
	{
		public TaskState()
		{
			Data = new Dictionary<string, string>();
			ActivityStack = new List<ActivityState>();
		}

		public Dictionary<string, string> Data { get; set; }

		public List<ActivityState> ActivityStack { get; set; }
	}

	/// <summary>
	/// One open screen: its activity class and the extras it was started with.
	/// </summary>
	public class ActivityState
	{
		public ActivityState()
		{
			Data = new Dictionary<string, string>();
		}

		public string ClassFullName { get; set; }

		public Dictionary<string, string> Data { get; set; }
	}
}
