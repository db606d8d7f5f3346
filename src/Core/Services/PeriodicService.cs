using System;
using System.Threading;
using DORVIREN.MINDASuite.Core.Utilities;

namespace DORVIREN.MINDAMating.Core.Services
{
	/// <summary>
	/// Runs a pass every few minutes once started and while not suspended, and at once on
	/// ForceNext; passes run one at a time on pool threads.
	/// </summary>
	public abstract class PeriodicService
	{
		private static readonly TimeSpan Interval = TimeSpan.FromMinutes(5);
		private readonly object _passLock = new object();
		private Timer _timer;
		private volatile bool _suspended;

		/// <summary>
		/// Whether the device is online; null counts as online.
		/// </summary>
		public Func<bool> IsConnected { get; set; }

		public void Start()
		{
			lock (_passLock)
			{
				if (_timer == null)
				{
					_timer = new Timer(state => { if (!_suspended) RunPass(); }, null, Interval, Interval);
				}
			}
		}

		public void Resume()
		{
			_suspended = false;
		}

		public void Suspend()
		{
			_suspended = true;
		}

		public void ForceNext()
		{
			ThreadPool.QueueUserWorkItem(state => RunPass());
		}

		private void RunPass()
		{
			lock (_passLock)
			{
				try
				{
					Pass(IsConnected == null || IsConnected());
				}
				catch (Exception e)
				{
					LogHelper.Error(GetType().Name, e.ToString());
				}
			}
		}

		protected abstract void Pass(bool connected);
	}
}
