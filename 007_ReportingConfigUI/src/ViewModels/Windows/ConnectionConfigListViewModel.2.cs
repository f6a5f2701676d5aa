/*
 * Backs a connection configuration window. It holds a list of stored connection configurations and
 * a list of SQL Server languages, plus the current selection in each. Loading starts when
 * ConfigureConnectionArgs or ConfigureConnectionLoadDataArgs arrive through the default messenger.
 * Background workers fetch the data from the repository, and completion handlers refill the
 * observable collections. Choosing a language marks the view model dirty; the update command saves
 * that language and clears the flag. A separate command asks the repository to create a linked
 * server. Every change of the selected connection is broadcast as a
 * SelectedConnectionConfigChangedArgs message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;

using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class ConnectionConfigListViewModel : ViewModelBase
    {
        /// <summary>
        /// Injected by the container and used for all loads, the language update and linked-server
        /// creation.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// The collection object is never replaced, only cleared and refilled, so views bound to
        /// ConnectionConfigs keep their binding across reloads.
        /// </summary>
        private readonly ObservableCollection<ConnectionConfigEntryViewModel> connectionConfigs = new ObservableCollection<ConnectionConfigEntryViewModel>();
        private ConnectionConfigEntryViewModel selectedConnectionConfig;
        /// <summary>
        /// Backing field for Id, raising change notifications only when the value actually differs.
        /// </summary>
        private int id;
        private RelayCommand updateDBCommand;
        private RelayCommand createLinkedServerCommand;

        public const string IsDirtyPropertyName = "IsDirty";
        /// <summary>
        /// Set to true by any change of SelectedSqlServerLanguage. It goes back to false after the
        /// languages are loaded or after a successful database update.
        /// </summary>
        private bool isDirty = false;
        private readonly ObservableCollection<SqlServerLanguageDto> sqlServerLanguages = new ObservableCollection<SqlServerLanguageDto>();
        private SqlServerLanguageDto selectedSqlServerLanguage;
        /// <summary>
        /// The <see cref="SelectedConnectionConfig" /> property's name.
        /// </summary>
        public const string SelectedConnectionConfigPropertyName = "SelectedConnectionConfig";

        /// <summary>
        /// Initializes a new instance of the ConnectionConfigListViewModel class.
        /// </summary>
        public ConnectionConfigListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            // Subscribing in the constructor means messages sent before this view model exists are
            // not seen. The locator therefore creates it eagerly.
            Messenger.Default.Register<ConfigureConnectionArgs>(this, OnConfigureConnection);
            Messenger.Default.Register<ConfigureConnectionLoadDataArgs>(this, OnConfigureConnectionLoadData);
        }

        /// <summary>
        /// Refreshes only the connection list, while a ConfigureConnectionArgs message also reloads
        /// the SQL Server languages.
        /// </summary>
        private void OnConfigureConnectionLoadData(ConfigureConnectionLoadDataArgs obj)
        {
            LoadDBConnections();
        }

        /// <summary>
        /// All connection configurations from the database.
        /// </summary>
        public ObservableCollection<ConnectionConfigEntryViewModel> ConnectionConfigs
        {
            get { return connectionConfigs; }
        }

        
        public ConnectionConfigEntryViewModel SelectedConnectionConfig
        {
            [DebuggerStepThrough]
            get { return selectedConnectionConfig; }
            set
            {
                // Comparison is by reference, so assigning the same entry object again sends no
                // message and raises no notifications.
                if (selectedConnectionConfig == value) return; // no changes

                RaisePropertyChanging(SelectedConnectionConfigPropertyName);

                selectedConnectionConfig = value;

                // Sent after the field is updated but before PropertyChanged, with the new
                // selection's Id (0 when the selection is cleared).
                Messenger.Default.Send(new SelectedConnectionConfigChangedArgs { Id = value?.Id ?? 0 });

                RaisePropertyChanged(SelectedConnectionConfigPropertyName);
            }
        }

        public int Id
        {
            [DebuggerStepThrough]
            get { return id; }
            set
            {
                if (id == value) return; // no changes

                RaisePropertyChanging("Id");

                id = value;

                RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// Each command is created on first read and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public RelayCommand UpdateDBCommand => updateDBCommand ?? (updateDBCommand = new RelayCommand(OnUpdateDBCommand));
        public RelayCommand CreateLinkedServerCommand => createLinkedServerCommand ?? (createLinkedServerCommand = new RelayCommand(OnCreateLinkedServerCommand));

        private void OnCreateLinkedServerCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnCreateLinkedServerCommand");

            try
            {
                // Any exception from the repository is caught below and logged. The user then gets
                // a message box instead of the success message.
                reportConfigRepository.CreateLinkedServer();

                MessageBox.Show(RcLocalization.ConnectionConfig_CreateLinkedServer_SuccessMessage_Text,
                    RcLocalization.ConnectionConfig_Button_CreateLinkedServer);
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException(ex);
                MessageBox.Show(RcLocalization.Database_SaveChanges_ErrorMessage_Text,
                RcLocalization.Database_SaveChanges_ErrorMessage_Caption, MessageBoxButton.OK,
                MessageBoxImage.Information);
            }
            finally
            {
                SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCreateLinkedServerCommand");
            }

        }

        /// <summary>
        /// Sends the currently selected language to the repository. The dirty flag is cleared only
        /// if that call returns without throwing.
        /// </summary>
        private void OnUpdateDBCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnUpdateDBCommand");

            try
            {
           
                reportConfigRepository.UpdateSqlServerLanguage(selectedSqlServerLanguage);
                
                SiAuto.Main.LogMessage("Database has been updated successfully.");
                // Reached only on success. If the update fails, IsDirty stays true and the view
                // still shows unsaved changes.
                IsDirty = false;

            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException(ex);
                MessageBox.Show(RcLocalization.Database_SaveChanges_ErrorMessage_Text,
                    RcLocalization.Database_SaveChanges_ErrorMessage_Caption, MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            finally
            {
                SiAuto.Main.LeaveMethod(Level.Debug, this, "OnUpdateDBCommand");
            }
           
        }

        /// <summary>
        /// Starts two independent background loads. Their completion handlers can run in either
        /// order, and each one works on its own collection and selection.
        /// </summary>
        private void OnConfigureConnection(ConfigureConnectionArgs obj)
        {
            LoadDBConnections();
            LoadSqlLanguages();
          
        }

        /// <summary>
        /// Loads the connection configurations from the database.
        /// </summary>
        private void LoadDBConnections()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadDBConnections");

            // The worker is created on the UI thread, so RunWorkerCompleted is raised back on that
            // thread. That is why the handler below can change the bound ObservableCollection
            // directly.
            var bgw = new BackgroundWorker();

            bgw.DoWork += (sender, args) =>
            {
                // Runs on a thread-pool thread and touches only the repository, never the UI-bound
                // collections.
                args.Result = reportConfigRepository.GetAllConnectionConfigs();
            };

            bgw.RunWorkerCompleted += (sender, args) =>
            {
                // The cast requires the repository call to return exactly a List of
                // ConnectionConfigDto.
                var taskList = (List<ConnectionConfigDto>)args.Result;

                ConnectionConfigs.Clear();

                foreach (ConnectionConfigDto task in taskList)
                {
                    // Each entry resolves its own repository from SimpleIoc.Default instead of
                    // reusing the injected one. Initializer assignments run in order, so IsDirty =
                    // false comes last and the entry starts clean whatever the earlier assignments
                    // did.
                    ConnectionConfigs.Add(new ConnectionConfigEntryViewModel(SimpleIoc.Default.GetInstance<IReportConfigRepository>())
                    {
                        Id = task.ID,
                        TableName = task.TableName,
                        DatabaseName =  task.DatabaseName,
                        LinkServerName = task.LinkServerName,
                        IsDirty = false
                    });
                }

                // For an empty list, FirstOrDefault yields null. The setter then broadcasts Id 0;
                // otherwise the first entry's Id is sent.
                SelectedConnectionConfig = ConnectionConfigs.FirstOrDefault();

                // Logged in the completion handler so the Enter/Leave pair spans the whole
                // asynchronous load.
                SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadDBConnections");
            };

            bgw.RunWorkerAsync();
        }

        private void LoadSqlLanguages()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadSqlLanguages");

            var bgw = new BackgroundWorker();

            bgw.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllSqlServerLanguages();
            };

            bgw.RunWorkerCompleted += (sender, args) =>
            {
                // When task completed on the background thread, then move instances from the list on the worker thread
                // to the ObservableCollection on the UI thread

                var helpList = (List<SqlServerLanguageDto>)args.Result;

                SqlServerLanguages.Clear();

                foreach (SqlServerLanguageDto task in helpList)
                {
                    SqlServerLanguages.Add(task);
                }

                // First requires at least one loaded language with IsActive set; if none has it,
                // First throws. Setting the selection here runs its setter, which marks the view
                // model dirty.
                SelectedSqlServerLanguage = SqlServerLanguages.First(sl => sl.IsActive);
                // Undoes the dirty flag that the previous line's selection just raised, so a fresh
                // load does not count as an unsaved user change.
                IsDirty = false;

                SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadSqlLanguages");
            };

            bgw.RunWorkerAsync();
        }

        public bool IsDirty
        {
            [DebuggerStepThrough]
            get { return isDirty; }
            set
            {
                if (isDirty == value) return; // no changes

                RaisePropertyChanging(IsDirtyPropertyName);

                isDirty = value;

                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        /// <summary>
        /// Refilled in place by LoadSqlLanguages, like ConnectionConfigs.
        /// </summary>
        public ObservableCollection<SqlServerLanguageDto> SqlServerLanguages
        {
            get { return sqlServerLanguages; }
        }

        /// <summary>
        /// The <see cref="SelectedSqlServerLanguage" /> property's name.
        /// </summary>
        public const string SelectedSqlServerLanguagePropertyName = "SelectedSqlServerLanguage";

        public SqlServerLanguageDto SelectedSqlServerLanguage
        {
            [DebuggerStepThrough]
            get { return selectedSqlServerLanguage; }
            set
            {
                // Reference comparison again: choosing a different DTO instance counts as a change
                // even if it describes the same language.
                if (selectedSqlServerLanguage == value) return;
                RaisePropertyChanging(SelectedSqlServerLanguagePropertyName);
                selectedSqlServerLanguage = value;
                // Set before PropertyChanged is raised for the selection, so handlers of that
                // event already see IsDirty as true.
                IsDirty = true;
                RaisePropertyChanged(SelectedSqlServerLanguagePropertyName);
            }
        }
    }
}
