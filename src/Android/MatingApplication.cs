/*
 * Builds the app's shared services once, when the process starts. It opens the SQLite database,
 * makes sure its five tables exist, and wires settings, authorization, the web API and the query
 * service together. It then registers these and the view models with IoC. The refresh and upload
 * services are kept as properties and judge the network only through IsConnected, which reads the
 * connectivity service. StartServices, ResumeServices and SuspendServices pass the same call on to
 * both periodic services.
 */
using System;
using System.IO;
using Android.App;
using Android.Runtime;
using Autofac;
using DORVIREN.MINDAMating.Core;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDAMating.Core.ViewModels;
using DORVIREN.MINDAMating.Core.WebService;
using DORVIREN.MINDASuite.Android.Settings;
using DORVIREN.MINDASuite.Core.Android.Services;
using DORVIREN.MINDASuite.Core.Android.Utilities;
using DORVIREN.MINDASuite.Core.Infrastructure;
using DORVIREN.MINDASuite.Core.Services;
using DORVIREN.MINDASuite.Core.WebService;
using SQLite;
using Herd = DORVIREN.MINDASuite.Core.Domain.Model.Herd;

namespace DORVIREN.MINDAMating.Android
{
	/// <summary>
	/// Opens the app's database, builds its services and registers them, with the view models,
	/// for IoC.BuildUp on the activities.
	/// </summary>
	[Application]
	public class MatingApplication : Application
	{
		public MatingApplication(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// The task under way, kept for a restart after the process is killed.
		/// </summary>
		public ApplicationStateService State { get; private set; }

		public RefreshHerdsAndAnimalsService RefreshService { get; private set; }

		public UploadService UploadService { get; private set; }

		/// <summary>
		/// Hides the ConnectivityService name inherited from Context, so on this class the name
		/// means the service object.
		/// </summary>
		public new ConnectivityService ConnectivityService { get; private set; }

		public bool IsConnected
		{
			get { return ConnectivityService.IsConnected; }
		}

		public override void OnCreate()
		{
			base.OnCreate();

			var connection = new SQLiteConnection(Path.Combine(FilesDir.AbsolutePath, "mating.db3"));
			// CreateTable creates a table only when it is missing and keeps existing rows, so
			// running these on every start keeps stored herds, animals and events.
			connection.CreateTable<Herd>();
			connection.CreateTable<Animal>();
			connection.CreateTable<AnimalEvent>();
			connection.CreateTable<AssociatedCow>();
			connection.CreateTable<SemenBatch>();

			var settingsService = new SettingsService(this);
			var analyticsService = new AnalyticsService(this, MatingAppConstants.TRACKER_ID);
			var settings = new MatingApplicationSettings(settingsService, analyticsService);
			var queryService = new QueryService(connection);
			var oAuth2Client = new OAuth2Client();
			var authorizationService = new MindaAuthorizationService(oAuth2Client, settingsService, settings);
			var apiService = new MindaMatingAPIService(oAuth2Client, authorizationService);
			var accountManagerHelper = new AccountManagerHelper(this, authorizationService, settings);

			ConnectivityService = new ConnectivityService(this);
			State = new ApplicationStateService(this);
			// The lambda is read on each pass, so every pass sees the connectivity of that moment
			// rather than of start-up.
			RefreshService = new RefreshHerdsAndAnimalsService(apiService, queryService, settings) { IsConnected = () => IsConnected };
			UploadService = new UploadService(apiService, queryService) { IsConnected = () => IsConnected };

			IoC.Setup(builder =>
			{
				builder.RegisterInstance(analyticsService).As<IAnalyticsService>();
				// Registered under both types, so components asking for either one get this same
				// settings instance.
				builder.RegisterInstance(settings).As<MatingApplicationSettings>().As<MindaApplicationSettings>();
				builder.RegisterInstance(queryService).As<IQueryService>();
				builder.RegisterInstance(authorizationService).As<IMindaAuthorizationService>();
				builder.RegisterInstance(accountManagerHelper);
				builder.RegisterInstance(new CredentialsService(accountManagerHelper)).As<ICredentialsService>();
				builder.RegisterInstance(new AuthTokenType(MatingAppConstants.ClientId));
				builder.RegisterInstance(ConnectivityService);
				builder.RegisterInstance(State);
				builder.RegisterInstance(RefreshService);
				builder.RegisterInstance(new ApplicationState(queryService, settings));

				// View models are registered as types, so IoC builds a new one on each resolve,
				// with the instances above as its dependencies.
				builder.RegisterType<HomeViewModel>();
				builder.RegisterType<HerdSelectionViewModel>();
				builder.RegisterType<SelectMatingTypeViewModel>();
				builder.RegisterType<SelectProductViewModel>();
				builder.RegisterType<EnterBullCodeViewModel>();
				builder.RegisterType<EnterSemenBatchViewModel>();
				builder.RegisterType<EnterBullBirthIDViewModel>();
				builder.RegisterType<FindAnimalViewModel>();
				builder.RegisterType<EnterEventDateViewModel>();
				builder.RegisterType<AnimalEventSummaryViewModel>();
				builder.RegisterType<RecentAnimalEventBatchViewModel>();
			});
		}

		/// <summary>
		/// Starts the refresh and upload timers; starting them again does nothing.
		/// </summary>
		public void StartServices()
		{
			RefreshService.Start();
			UploadService.Start();
		}

		public void ResumeServices()
		{
			// Resume and Suspend only flip the flag each timer tick checks; a ForceNext pass still
			// runs while suspended.
			RefreshService.Resume();
			UploadService.Resume();
		}

		public void SuspendServices()
		{
			RefreshService.Suspend();
			UploadService.Suspend();
		}
	}
}
