/*
 * Backs the main window with lazily built commands. Each command either broadcasts a request
 * message through the default messenger for other parts of the UI to handle, or runs work against
 * the reporting service or repository. The long-running commands share one pattern: on the calling
 * thread they raise the work-started event and set the progress dialog's title and message, then
 * run the job on a task. When the job ends, a continuation on the captured synchronization context
 * raises the work-ended event and shows the inner exception's message if the job faulted. The
 * zero-config command writes its setting to the config file and the registry first, and always
 * ends by starting a refresh, either directly or after the zero-config job.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Gurock.SmartInspect;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.ModelsAndContracts.Properties;
using WpfComponentsvaldaNo.ProgressDialog;
using Win32 = Microsoft.Win32;

namespace ReportingConfig.UI.ViewModels.Windows
{
	public class MainWindowViewModel : ViewModelBasevaldaNo
	{
		private readonly IReportConfigRepository reportConfigRepository;

		private RelayCommand configureColumnsCommand;
		private RelayCommand refreshCommand;
		private RelayCommand updateTemplateCommand;
		private RelayCommand zeroConfigCommand;
		private RelayCommand configureConnectionsCommand;
		private RelayCommand aboutCommand;
		private RelayCommand changeDBConnectionCommand;
		private RelayCommand changeMailServerCommand;

		/// <summary>
		/// Bound to the zero-config choice; OnZeroConfigCommand persists whatever value it holds at
		/// the moment the command runs.
		/// </summary>
		public bool ZeroConfigSelected { get; set; }

		public MainWindowViewModel(IReportConfigRepository reportConfigRepository)
		{
			this.reportConfigRepository = reportConfigRepository;

			// Only the exact string "true" turns this on; a missing key yields the default
			// "false", and any other text such as "True" leaves it off.
			ZeroConfigSelected = Configurator.Get("ZeroConfig", "false") == "true";
		}

		/// <summary>
		/// Gets the ConfigureColumnsCommand.
		/// </summary>
		public RelayCommand ConfigureColumnsCommand
		{
			get
			{
				// The command is built on first read and then cached; its can-execute lambda reads
				// IsConfigOrAdmin each time it is queried, so the mode is checked at that moment
				// rather than once.
				return configureColumnsCommand
					?? (configureColumnsCommand = new RelayCommand(OnConfigureColumns, () => IsConfigOrAdmin));
			}
		}

		/// <summary>
		/// Gets the RefreshCommand.
		/// </summary>
		public RelayCommand RefreshCommand
		{
			get
			{
				return refreshCommand
					?? (refreshCommand = new RelayCommand(OnRefreshCommand, () => IsConfigOrAdmin));
			}
		}

		/// <summary>
		/// Gets the UpdateTemplateCommand.
		/// </summary>
		public RelayCommand UpdateTemplateCommand
		{
			get
			{
				return updateTemplateCommand
					?? (updateTemplateCommand = new RelayCommand(OnUpdateTemplateCommand, () => IsConfigOrAdmin));
			}
		}

		/// <summary>
		/// Gets the ZeroConfigCommand.
		/// </summary>
		public RelayCommand ZeroConfigCommand
		{
			get
			{
				return zeroConfigCommand
					?? (zeroConfigCommand = new RelayCommand(OnZeroConfigCommand, () => IsConfigOrAdmin));
			}
		}

		/// <summary>
		/// Gets the ConfigureConnectionsCommand.
		/// </summary>
		public RelayCommand ConfigureConnectionsCommand
		{
			get
			{
				return configureConnectionsCommand
					?? (configureConnectionsCommand = new RelayCommand(OnConfigureConnections, () => IsConfigOrAdmin));
			}
		}

		/// <summary>
		/// Gets the AboutCommand.
		/// </summary>
		public RelayCommand AboutCommand
		{
			get
			{
				// Unlike the commands above, the about, database-connection and mail-server
				// commands have no can-execute check and are always enabled.
				return aboutCommand
					?? (aboutCommand = new RelayCommand(OnAbout));
			}
		}

		/// <summary>
		/// Gets the ChangeDBConnectionCommand.
		/// </summary>
		public RelayCommand ChangeDBConnectionCommand
		{
			get
			{
				return changeDBConnectionCommand
					?? (changeDBConnectionCommand = new RelayCommand(OnChangeDBConnection));
			}
		}

		/// <summary>
		/// Gets the ChangeMailServerCommand.
		/// </summary>
		public RelayCommand ChangeMailServerCommand
		{
			get
			{
				return changeMailServerCommand
					?? (changeMailServerCommand = new RelayCommand(OnChangeMailServer));
			}
		}

		public bool IsConfigOrAdmin
		{
			get
			{
				// Compares the numeric mode value: 2 or above passes here, while IsAdmin needs 3
				// or above, so every mode that passes IsAdmin also passes this check.
				return (int)ExecutionModusSpecifier.ExecModus >= 2;
			}
		}

		public bool IsAdmin
		{
			get
			{
				return (int)ExecutionModusSpecifier.ExecModus >= 3;
			}
		}

		private void OnChangeMailServer()
		{
			Messenger.Default.Send(new ChangeMailServerArgs());
		}

		private void OnAbout()
		{
			// The message carries the version values read from ProductInfo at the moment of the
			// click.
			Messenger.Default.Send(new AboutArgs
			                       	{
										Version = ProductInfo.ReportingConfigVersion,
										ReportingEngineVersion = ProductInfo.ReportingEngineVersion,
										ReportingGeneratorVersion = ProductInfo.ReportingGeneratorVersion,
			                       		ReportingServicesVersion = ProductInfo.ReportingServicesFileVersionInfo
			                       	});
		}

		private void OnChangeDBConnection()
		{
			Messenger.Default.Send(new ChangeDBConnectionArgs());
		}

		private void OnConfigureColumns()
		{
			Messenger.Default.Send(new ConfigureColumnsArgs());
		}

		private void OnRefreshCommand()
		{
			Gurock.SmartInspect.SiAuto.Main.EnterMethod(this, "ReportConfig::MainWindowViewModel:OnRefreshCommand");

			// Raised before the task starts and matched by RaiseWorkEndedEvent in the
			// continuation, which runs whether the task completed or faulted.
			RaiseWorkStartedEvent();

			ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_DBRefresh;
			ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_DBRefresh;

			// OnRefresh runs off the UI thread; the continuation is scheduled on the
			// synchronization context captured here, so it can touch the UI and show the message
			// box. This method returns right after scheduling.
			Task.Factory.StartNew(OnRefresh)
				.ContinueWith(t =>
				              	{
				              		RaiseWorkEndedEvent();

				              		// UIRefreshArgs is sent even when the refresh failed, so
				              		// listeners reload after either outcome.
				              		Messenger.Default.Send(new UIRefreshArgs());

				              		if (t.Exception != null)
				              		{
										// Task.Exception is an AggregateException, and its
										// InnerException holds what OnRefresh threw. Unlike the
										// other two continuations, this one shows the error
										// without logging it.
										MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.Database_Update_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
									}
				              	},
				              TaskScheduler.FromCurrentSynchronizationContext());

			Gurock.SmartInspect.SiAuto.Main.LeaveMethod(this, "ReportConfig::MainWindowViewModel:OnRefreshCommand");
		}

		private void OnUpdateTemplateCommand()
		{
			Gurock.SmartInspect.SiAuto.Main.EnterMethod(this, "ReportConfig::MainWindowViewModel:OnUpdateTemplateCommand");

			RaiseWorkStartedEvent();

			ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_UpdateTemplate;
			ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_UpdateTemplate;

			Task.Factory.StartNew(OnUpdateTemplate)
				.ContinueWith(t =>
				{
					RaiseWorkEndedEvent();
					
					if (t.Exception != null)
					{
						Gurock.SmartInspect.SiAuto.Main.LogException(t.Exception.InnerException);
						MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.Database_Update_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
					}
				},
				TaskScheduler.FromCurrentSynchronizationContext());

			Gurock.SmartInspect.SiAuto.Main.LeaveMethod(this, "ReportConfig::MainWindowViewModel:OnUpdateTemplateCommand");
		}

		private void OnZeroConfigCommand()
		{
			Gurock.SmartInspect.SiAuto.Main.EnterMethod(this, "ReportConfig::MainWindowViewModel:OnZeroConfigCommand");
			// The bound flag becomes the string "true" or "false", which is used for the config
			// file, the registry and the branch below.
			var zc = (ZeroConfigSelected) ? "true" : "false";

			Gurock.SmartInspect.SiAuto.Main.LogValue("ReportConfig::MainWindowViewModel:OnZeroConfigCommand::ZeroConfig", zc);

			// Both stores are written before any job starts, so turning zero config off is also
			// recorded there even though no job runs for it.
			Configurator.UpdateConfigFile("ZeroConfig", zc);
			var res = ReportingService.ConfigureRegistry(new Dictionary<string, string>
			                                             	{
			                                             		{ "ZeroConfig", zc }
			                                             	});
			// The registry call's result is only logged, not checked.
			Gurock.SmartInspect.SiAuto.Main.LogMessage("ReportConfig::MainWindowViewModel:Set registry keys result", res);

			if (zc == "true")
			{
				RaiseWorkStartedEvent();

				ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_ZeroConfig;
				ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_ZeroConfig;

				Task.Factory.StartNew(OnZeroConfig)
					.ContinueWith(t =>
					              	{
										RaiseWorkEndedEvent();
										// The refresh starts here on the UI thread, before the
										// error check, so when the zero-config job faulted, the
										// refresh's own work-started event and task begin before
										// the message box is shown.
										OnRefreshCommand();

										if (t.Exception != null)
					              		{
											Gurock.SmartInspect.SiAuto.Main.LogException(t.Exception.InnerException);
											MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.Database_Update_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
										}
					              	},
					              TaskScheduler.FromCurrentSynchronizationContext());
			}
			else
			{
				// With zero config off, only the refresh runs.
				OnRefreshCommand();
			}

			Gurock.SmartInspect.SiAuto.Main.LeaveMethod(this, "ReportConfig::MainWindowViewModel:OnZeroConfigCommand");
		}

		private void OnRefresh()
		{
			Gurock.SmartInspect.SiAuto.Main.EnterMethod(this, "ReportConfig::MainWindowViewModel:OnRefresh");
			Gurock.SmartInspect.SiAuto.Main.LogMessage("ReportConfig::MainWindowViewModel:OnRefresh:Loading data from Velvodex database & updating ReportConfig database...");

			// Runs on a task thread; an exception here faults the task and surfaces in
			// OnRefreshCommand's continuation.
			reportConfigRepository.LoadDataFromVelvodexDatabase();

			Gurock.SmartInspect.SiAuto.Main.LogMessage("ReportConfig::MainWindowViewModel:OnRefresh:Update from Database has been successful.");
			Gurock.SmartInspect.SiAuto.Main.LeaveMethod(this, "ReportConfig::MainWindowViewModel:OnRefresh");
		}

		private void OnZeroConfig()
		{
			Gurock.SmartInspect.SiAuto.Main.EnterMethod(this, "ReportConfig::MainWindowViewModel:OnZeroConfig");

			Gurock.SmartInspect.SiAuto.Main.LogMessage("ReportConfig::MainWindowViewModel:OnZeroConfig:Updating ZeroConfig in database...");
			// Sends a fixed request string with 0 as the second argument; any exception faults the
			// task started in OnZeroConfigCommand.
			ReportingService.SendRequestToReportGenerator("&zero-config=&full=", 0);
			Gurock.SmartInspect.SiAuto.Main.LogMessage("ReportConfig::MainWindowViewModel:OnZeroConfigUpdate:Update from Database has been successful.");

			Gurock.SmartInspect.SiAuto.Main.LeaveMethod(this, "ReportConfig::MainWindowViewModel:OnZeroConfig");
		}

		private void OnUpdateTemplate()
		{
			Gurock.SmartInspect.SiAuto.Main.EnterMethod(this, "ReportConfig::MainWindowViewModel:OnUpdateTemplate");

			// Same call as in OnZeroConfig with a different fixed request string; errors surface
			// in OnUpdateTemplateCommand's continuation.
			ReportingService.SendRequestToReportGenerator("&templates=", 0);

			Gurock.SmartInspect.SiAuto.Main.LeaveMethod(this, "ReportConfig::MainWindowViewModel:OnUpdateTemplate");
		}

		private void OnConfigureConnections()
		{
			Messenger.Default.Send(new ConfigureConnectionArgs());
		}
	}
}
