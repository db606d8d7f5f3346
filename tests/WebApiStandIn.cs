using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using DORVIREN.MINDASuite.Core.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using MindaApi;

namespace DORVIREN.MINDAMating.Tests
{
	/// <summary>
	/// The web API stand-in, started once for the test assembly on a free loopback port. The module
	/// initializer points MINDA_API_URL at it before AppConstants is first read.
	/// </summary>
	public static class WebApiStandIn
	{
		public static readonly string Url = "http://127.0.0.1:" + FreePort();

		private static readonly Lazy<WebApplication> _app = new Lazy<WebApplication>(() => Program.Start(Url));

		[ModuleInitializer]
		internal static void PointApiUrlAtStandIn()
		{
			Environment.SetEnvironmentVariable("MINDA_API_URL", Url);
		}

		/// <summary>
		/// What the stand-in holds and has received; starts it first if need be.
		/// </summary>
		public static MindaData Data
		{
			get { return _app.Value.Services.GetRequiredService<MindaData>(); }
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	/// <summary>
	/// The device's settings store, in memory.
	/// </summary>
	public class MemorySettingsService : ISettingsService
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public bool GetBoolean(string key, bool defaultValue) { return _values.TryGetValue(key, out object value) ? (bool)value : defaultValue; }

		public void SetBoolean(string key, bool value) { _values[key] = value; }

		public string GetString(string key, string defaultValue) { return _values.TryGetValue(key, out object value) ? (string)value : defaultValue; }

		public void SetString(string key, string value) { _values[key] = value; }
	}
}
