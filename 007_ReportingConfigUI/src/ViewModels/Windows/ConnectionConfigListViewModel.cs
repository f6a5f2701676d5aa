/*
 * Holds the list of connection configurations and the SQL Server language choice for a
 * connection-settings window, filling both from IReportConfigRepository on background workers when
 * messenger messages arrive. A ConfigureConnectionArgs message reloads both connections and
 * languages, while a ConfigureConnectionLoadDataArgs message reloads only the connections.
 * Choosing a language marks the view model dirty, and the update command writes that language
 * through the repository and clears the flag on success. Changing the selected connection
 * broadcasts its Id so other view models can follow the selection. A separate command asks the
 * repository to create a linked server and reports the outcome in a message box.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Gurock.SmartInspect;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public partial class ConnectionConfigListViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Injected once and used for every read and write here; the two fetch calls run on worker
        /// threads, the update and linked-server calls on the calling thread.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// Readonly and created once, so ConnectionConfigs always hands bindings the same instance;
        /// loads change its contents rather than replacing it.
        /// </summary>
        private readonly ObservableCollection<ConnectionConfigEntryViewModel>
            connectionConfigs = new ObservableCollection<ConnectionConfigEntryViewModel>();

        private ConnectionConfigEntryViewModel selectedConnectionConfig;

        private int id;

        private RelayCommand updateDBCommand;

        private RelayCommand createLinkedServerCommand;

        /// <summary>
        /// Starts false, becomes true whenever SelectedSqlServerLanguage changes, and returns to
        /// false only after a successful update.
        /// </summary>
        private bool isDirty = false;

        private readonly ObservableCollection<SqlServerLanguageDto> sqlServerLanguages =
            new ObservableCollection<SqlServerLanguageDto>();

        /// <summary>
        /// The value OnUpdateDBCommand passes to the repository; it stays null until a language has
        /// been chosen.
        /// </summary>
        private SqlServerLanguageDto selectedSqlServerLanguage; 

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ConnectionConfigListViewModel class.
        /// </summary>
        public ConnectionConfigListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            // The first message reloads connections and languages, the second only connections;
            // both handlers run on this instance.
            Messenger.Default.Register<ConfigureConnectionArgs>(this, OnConfigureConnection);
            Messenger.Default.Register<ConfigureConnectionLoadDataArgs>(this, OnConfigureConnectionLoadData);
        }

        private void OnConfigureConnectionLoadData(ConfigureConnectionLoadDataArgs obj)
        {
            LoadDBConnections();
        }

        #endregion

        #region Properties

        public const string SelectedConnectionConfigPropertyName = "SelectedConnectionConfig";

        public ObservableCollection<ConnectionConfigEntryViewModel> ConnectionConfigs => connectionConfigs;

        public ConnectionConfigEntryViewModel SelectedConnectionConfig
        {
            get { return selectedConnectionConfig; }

            set
            {
                // Reassigning the current instance returns here, so no selection message or change
                // notification is sent.
                if (selectedConnectionConfig == value) return;

                RaisePropertyChanging(SelectedConnectionConfigPropertyName);

                selectedConnectionConfig = value;

                // This is sent after the field is updated and before PropertyChanged, so receivers
                // run before bindings refresh. The message carries the new selection's Id (0 when
                // the selection is cleared).
                Messenger.Default.Send(new SelectedConnectionConfigChangedArgs
                {
                    Id = value?.Id ?? 0
                });

                // ReSharper disable once ExplicitCallerInfoArgument
                RaisePropertyChanged(SelectedConnectionConfigPropertyName);
            }
        }

        public int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;

                RaisePropertyChanging(nameof(Id));
                id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        #endregion

        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance.
        /// </summary>
        public RelayCommand UpdateDBCommand => updateDBCommand ?? (updateDBCommand = new RelayCommand(OnUpdateDBCommand));

        public RelayCommand CreateLinkedServerCommand => createLinkedServerCommand ??
                                                      (createLinkedServerCommand = new RelayCommand(OnCreateLinkedServerCommand));

        private void OnCreateLinkedServerCommand()
        {
            Main.EnterMethod(Level.Debug, this, nameof(OnCreateLinkedServerCommand));

            // Any failure is logged and shown in an information box and is not rethrown, so the
            // command never lets an exception escape to the UI.
            try
            {
                reportConfigRepository.CreateLinkedServer();

                MessageBox.Show(RcLocalization.ConnectionConfig_CreateLinkedServer_SuccessMessage_Text,
                    RcLocalization.ConnectionConfig_Button_CreateLinkedServer);
            }
            catch (Exception ex)
            {
                Main.LogException(ex);

                MessageBox.Show(
                    RcLocalization.Database_SaveChanges_ErrorMessage_Text,
                    RcLocalization.Database_SaveChanges_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            finally
            {
                Main.LeaveMethod(Level.Debug, this, nameof(OnCreateLinkedServerCommand));
            }
        }

        private void OnUpdateDBCommand()
        {
            Main.EnterMethod(Level.Debug, this, nameof(OnUpdateDBCommand));

            try
            {
                // IsDirty is cleared only when this call returns without throwing; after a failure
                // it stays true and the update can be run again.
                reportConfigRepository.UpdateSqlServerLanguage(selectedSqlServerLanguage);
                Main.LogMessage("Database has been updated successfully.");

                IsDirty = false;
            }
            catch (Exception ex)
            {
                Main.LogException(ex);

                MessageBox.Show(
                    RcLocalization.Database_SaveChanges_ErrorMessage_Text,
                    RcLocalization.Database_SaveChanges_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            finally
            {
                Main.LeaveMethod(Level.Debug, this, nameof(OnUpdateDBCommand));
            }
        }

        private void OnConfigureConnection(ConfigureConnectionArgs obj)
        {
            // Two independent workers start here, so the order in which connections and languages
            // finish loading is not fixed.
            LoadDBConnections();
            LoadSqlLanguages();
        }

        private void LoadDBConnections()
        {
            Main.EnterMethod(Level.Debug, this, nameof(LoadDBConnections));

            // BackgroundWorker runs DoWork on a thread-pool thread and raises RunWorkerCompleted
            // through the synchronization context of the starting thread, so the completion
            // handler runs on the UI thread when this is called from there.
            var bw = new BackgroundWorker();
            bw.DoWork += (sender, args) => { args.Result = reportConfigRepository.GetAllConnectionConfigs(); };
            bw.RunWorkerCompleted += OnConnectionConfigsLoaded;
            bw.RunWorkerAsync();
        }

        private void LoadSqlLanguages()
        {
            Main.EnterMethod(Level.Debug, this, nameof(LoadSqlLanguages));

            // Same worker pattern as LoadDBConnections, with the language list as the result.
            var bw = new BackgroundWorker();
            bw.DoWork += (sender, args) => { args.Result = reportConfigRepository.GetAllSqlServerLanguages(); };
            bw.RunWorkerCompleted += OnSqlServerLanguagesLoaded;
            bw.RunWorkerAsync();
        }

        public const string IsDirtyPropertyName = "IsDirty";

        public bool IsDirty
        {
            get => isDirty;

            set
            {
                // Repeated assignments of the same value, such as several language changes in a
                // row, raise only one notification pair.
                if (isDirty == value) return;

                RaisePropertyChanging(IsDirtyPropertyName);

                isDirty = value;

                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        public ObservableCollection<SqlServerLanguageDto> SqlServerLanguages => sqlServerLanguages;

        public const string SelectedSqlServerLanguagePropertyName = "SelectedSqlServerLanguage";

        public SqlServerLanguageDto SelectedSqlServerLanguage
        {
            get { return selectedSqlServerLanguage; }

            set
            {
                if (selectedSqlServerLanguage == value) return;

                RaisePropertyChanging(SelectedSqlServerLanguagePropertyName);

                selectedSqlServerLanguage = value;
                // Any change, including back to null, marks the view model dirty; the IsDirty
                // notification is raised before this property's own PropertyChanged.
                IsDirty = true;

                // ReSharper disable once ExplicitCallerInfoArgument
                RaisePropertyChanged(SelectedSqlServerLanguagePropertyName);
            }
        }
    }
}
