/*
 * Bootstraps the Unity app in two stages. SystemConfig runs before the first scene loads: it sets
 * up logging, quits this process if another instance already holds the Windows single-app lock,
 * and then loads the build and app configuration. Init later repeats the logging and config setup,
 * migrates the desktop data directory, starts i18n and runs the container bootstrap, which calls
 * Configure to register shared services. Quitting releases the lock, closes logging and hides the
 * main window.
 */
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Common;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Translation;
using System;
using System.Diagnostics;
using System.IO;

using PeldaRia.Common;
using PeldaRia.Configurations;

using PeldaRia.Logging;
using PeldaRia.Utils;

using Sydenor.Backend.PlatformSpecific.Windows;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Logging.Startup;

using UnityEngine;

namespace Sydenor.Backend
{
	public class AppBootstrapper : UnityBootstrapperBase
	{
		static NLog.ILogger log;

		/// <summary>
		/// Together with initializing, makes Init run at most once; initializing stays true if
		/// Initialize throws, so later calls return at once.
		/// </summary>
		static bool initialized;
		static bool initializing;

		/// <summary>
		/// Set by SystemConfig; Init checks it so a quitting duplicate process never bootstraps.
		/// </summary>
		public static bool IsSecondaryInstance { get; private set; }

		[RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.BeforeSceneLoad )]
		public static void SystemConfig()
		{
			IsSecondaryInstance = false;

			StartupTelemetry.MarkStart();
			using( StartupTelemetry.Span( "system_config" ) )
			{
				try
				{
					LoggerConfigurator.Configure( global::PeldaRia.Configurations.SystemConfig.ApplicationDataPath );
					UtilsLog.Logger = new UtilsLogger();
					log = SydenorLogger.GetLogger( typeof(AppBootstrapper) );

					// A false result means another process holds the singleton, so this one hides
					// its window and exits with code -1 instead of loading config.
					if( !WindowsAppSingleton.StartAsSingletonApp() )
					{
						IsSecondaryInstance = true;
						log.Debug( "Another app instance is running, quitting this instance [ProcessId: {ProcessId}]", Process.GetCurrentProcess().Id );
						Screen.fullScreen = false;
						WindowsSysCall.HideUnityMainWindow();
						ApplicationUtils.Quit( -1 );

						return;
					}

					BuildConfig.GetInstance();

					AppConfig.Load();
				}
				catch( Exception e )
				{
					// Logging setup can itself be what threw, leaving log null, so Unity's own
					// logger is the fallback.
					if( log != null )
						log.Fatal( e, "Backend init failed: " + e.StrictToString() );
					else
						UnityEngine.Debug.LogException( e );

					ApplicationUtils.Quit( -1 );
				}
			}
		}

		public static void Init()
		{
			if( initialized || initializing || IsSecondaryInstance ) return;
			initializing = true;

			LoggerConfigurator.Configure( global::PeldaRia.Configurations.SystemConfig.ApplicationDataPath );
			UtilsLog.Logger = new UtilsLogger();
			AppConfig.Load();
			log = SydenorLogger.GetLogger( typeof(AppBootstrapper) );

			// Must follow AppConfig.Load, because the migration reads AppConfig.Storage.DataDir.
			NameChangeStatus nameChangeStatus = UpdateToSydenor();
			log.Info( "Name update result: {UpdateResult}", nameChangeStatus );

			I18nUtils.Init();

			try
			{
				(new AppBootstrapper()).Initialize();
			}
			catch( Exception ex )
			{
				log.Error( ex, "{Name} failed: {Message}", nameof(AppBootstrapper.Initialize), ex.Message );

				throw;
			}

			initialized = true;
		}

		/// <summary>
		/// Result of the data-directory migration; None means a non-desktop platform, where nothing
		/// is checked.
		/// </summary>
		enum NameChangeStatus
		{
			None,
			FirstInstall,
			AlreadyUpdated,
			JustUpdated,
			Error,
		}

		static NameChangeStatus UpdateToSydenor()
		{
			if( Platform.IsDesktop )
				return UpdateToSydenorDesktop();

			return NameChangeStatus.None;
		}

		static NameChangeStatus UpdateToSydenorDesktop()
		{
			string productName;
			if( global::PeldaRia.Configurations.SystemConfig.IsDevBuildMacro )
				productName = "Sydenor AR Dev";
			else if( global::PeldaRia.Configurations.SystemConfig.IsDebugBuildMacro )
				productName = "Sydenor AR Debug";
			else
				productName = "Sydenor AR";

			// An existing target directory means there is nothing to migrate.
			if( Directory.Exists( AppConfig.Storage.DataDir ) )
				return NameChangeStatus.AlreadyUpdated;

			// get old app directory from its file path
			string oldPath = BuildConfig.GetInstance().ApplicationDataPath;
			string oldDataDir = Path.GetFullPath( oldPath ).TrimEnd( new[] { '\\', '/' } ).ReplaceDirSeparator();
			string oldAppDataPath = Path.Combine( Application.companyName, Application.productName ).TrimEnd( new[] { '\\', '/' } );
			// The migration only rewrites the company/product tail of the path, so an old path
			// without that tail cannot be mapped.
			if( !oldDataDir.EndsWith( oldAppDataPath ) )
			{
				log.Error( "Too old application directory: {DataPath}", oldPath );

				return NameChangeStatus.Error;
			}

			// find new app directory from its name
			string newDataDir = Path.GetFullPath( AppConfig.Storage.DataDir ).TrimEnd( new[] { '\\', '/' } ).ReplaceDirSeparator();
			string newAppDataPath = Path.Combine( Application.companyName, productName ).TrimEnd( new[] { '\\', '/' } );
			// Swaps the Unity company/product segment for the build-specific product name, e.g.
			// ".../C/P/data" becomes ".../C/Sydenor AR Dev/data" in a dev build.
			string sydenorDataDir = newDataDir.Replace( oldAppDataPath, newAppDataPath );
			if( !Directory.Exists( sydenorDataDir ) )
			{
				log.Info( "First install, directory not exist: {DirPath}", sydenorDataDir );

				return NameChangeStatus.FirstInstall;
			}

			// move old directory to the new app directory
			try
			{
				// The build-named directory is moved to the configured DataDir, which the check
				// above showed does not exist yet.
				Directory.Move( sydenorDataDir, newDataDir );
			}
			catch( Exception ex )
			{
				log.Error( ex, "Unable to move dir {DirPath}: {Message}", sydenorDataDir, ex.Message );

				return NameChangeStatus.Error;
			}

			// and remove old app directory
			string sydenorAppDataPath = oldDataDir.Replace( oldAppDataPath, newAppDataPath );
			try
			{
				// Failing to delete the leftover root is only logged; the move already succeeded,
				// so the result is still JustUpdated.
				Directory.Delete( sydenorAppDataPath, true );
			}
			catch( Exception ex )
			{
				log.Error( ex, "Unable to remove dir {AppDataPath}: {Message}", sydenorAppDataPath, ex.Message );
			}

			return NameChangeStatus.JustUpdated;
		}

		public override void Configure( SimpleContainer container )
		{
			BuildConfig buildConfig = BuildConfig.GetInstance();

			log.Info( "AppBootstrapper.Configure, version: {Version}", AppConfig.Version );

			// The event aggregator is registered first because the storage error reporter is built
			// from it right below.
			container.Singleton<IEventAggregator, EventAggregator>();

			var deviceStorageErrorReporter = new PubSubDeviceStorageErrorReporter( container.GetInstance<IEventAggregator>() );
			container.Instance<IDeviceStorageErrorReporter>( deviceStorageErrorReporter );

			var loggingMetadataManager = new LoggingMetadataManager( buildConfig );
			// The logging manager reports storage errors through the same reporter instance that
			// is registered in the container.
			var loggingManager = new LoggingManager( buildConfig, loggingMetadataManager, deviceStorageErrorReporter );

			container.Instance<ILoggingMetadataManager>( loggingMetadataManager );
			container.Instance<ILoggingManager>( loggingManager );

			AddConfigurer( new ContainerConfigurer( buildConfig ) );

			base.Configure( container );
		}

		public override void Quitting( SimpleContainer container )
		{
			log.Info( "AppBootstrapper.Quitting" );

			// The singleton lock is released first so a new instance can start while shutdown
			// continues.
			WindowsAppSingleton.StopAsSingletonApp();

			container.GetInstance<ILoggingManager>().Close();

			base.Quitting( container );

			// Leaving fullscreen and hiding the window come after base.Quitting, as in the
			// secondary-instance exit path.
			Screen.fullScreen = false;
			WindowsSysCall.HideUnityMainWindow();
		}
	}
}
