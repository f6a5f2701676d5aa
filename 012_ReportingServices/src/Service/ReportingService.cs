using System;
using System.Configuration;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using Gurock.SmartInspect;
using Microsoft.Win32;
using ReportingConfig.UI.License;
using Trace;

namespace ReportingServices.Service
{
	/// <summary>
	/// The Windows service: checks the licence on start and, with a valid one, runs the registry
	/// reports whose RunNow asks for it.
	/// </summary>
	public class ReportingService : ServiceBase
	{
		private DatabaseParameters DatabaseParameters;
		private Timer ReportTimer;
		private RequestListener RequestListener;
		private int ReportsRunning;

		/// <summary>
		/// Loads ReportingServices.sic beside the assembly, when there is one, before the first
		/// trace call; the service host may be another executable.
		/// </summary>
		static ReportingService()
		{
			string ConfigFile = Path.Combine(Path.GetDirectoryName(typeof(ReportingService).Assembly.Location), "ReportingServices.sic");

			if (File.Exists(ConfigFile)) SiAuto.Si.LoadConfiguration(ConfigFile);
		}

		public ReportingService()
		{
			ServiceName = "valdaNo Reporting Services";
		}

		protected override void OnStart(string[] args)
		{
			Tracing.Default.LogMessage("ReportingServices::OnStart");

			LicenseInfo.Init();
			Tracing.Default.LogString(Level.Message, "ReportingServices::OnStart:License", LicenseInfo.Mode.ToString());
			Console.WriteLine("valdaNo Reporting Services: license " + LicenseInfo.Mode);

			if (LicenseInfo.Mode != LicenseInfo.LicenseType.Standard && LicenseInfo.Mode != LicenseInfo.LicenseType.Evaluation)
			{
				Tracing.Default.LogMessage("ReportingServices::OnStart:No valid license, reports are not run");
				return;
			}

			StartReporting();
			StartListener();
		}

		protected override void OnStop()
		{
			RequestListener?.Stop();
			ReportTimer?.Dispose();
			Database.Stop();
			Tracing.Default.LogMessage("ReportingServices::OnStop");
		}

		/// <summary>
		/// Opens the Master database and looks at the reports now and every ReportCheckInterval
		/// seconds.
		/// </summary>
		internal void StartReporting()
		{
			DatabaseParameters = new DatabaseParameters(ConfigurationManager.ConnectionStrings[DatabaseConnectionType.Master.ToString()].ConnectionString);
			Database.Start(DatabaseParameters);

			int Interval = Convert.ToInt32(ConfigurationManager.AppSettings["ReportCheckInterval"] ?? "60");
			ReportTimer = new Timer(RunReports, null, 0, Interval * 1000);
		}

		/// <summary>
		/// Answers the configurator's requests on the configured Port (5083 by default).
		/// </summary>
		internal void StartListener()
		{
			RequestListener = new RequestListener();
			RequestListener.Start(Convert.ToInt32(ConfigurationManager.AppSettings["Port"] ?? "5083"));
		}

		/// <summary>
		/// Runs each report the schedule check lets through and writes its RunNow back, so a
		/// manual run happens once.
		/// </summary>
		internal void RunReports(object State)
		{
			if (Interlocked.Exchange(ref ReportsRunning, 1) == 1) return;

			try
			{
				using (RegistryKey ReportsKey = Registry.LocalMachine.OpenSubKey(Report.ReportsKey, true))
				{
					if (ReportsKey == null) return;

					foreach (string Key in ReportsKey.GetSubKeyNames())
					{
						try
						{
							Report Report = new Report(Key, ReportsKey.Name);
							if (Report.RunNow == 0) continue;

							Report.Run(DatabaseParameters);

							using (RegistryKey ReportKey = ReportsKey.OpenSubKey(Key, true))
								ReportKey?.SetValue("RunNow", Report.RunNow, RegistryValueKind.DWord);
						}
						catch (Exception Ex) { Tracing.Default.TryLogException("ReportingServices::RunReports:" + Key, Ex); }
					}
				}
			}
			finally
			{
				Interlocked.Exchange(ref ReportsRunning, 0);
			}
		}
	}
}
