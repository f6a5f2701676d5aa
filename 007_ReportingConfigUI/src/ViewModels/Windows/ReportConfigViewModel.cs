/*
 * Drives a window that creates one new report configuration. The constructor subscribes to the
 * messenger. When a NewReportConfigAddArgs message arrives, the view model switches to Add mode
 * and reloads its lists and defaults through LoadData. Report types, subtypes and positions are
 * fetched on background workers and put into the bound collections. The name and both second
 * counts are reset to start values. CreateCommand builds a ReportConfigDto from the current
 * selections and saves it through the repository. It then announces the new id with
 * NewReportConfigAddedArgs, or logs the failure and shows an error box.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Gurock.SmartInspect;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.Enums;
using ReportingConfig.ModelsAndContracts.Properties;


namespace ReportingConfig.UI.ViewModels.Windows
{
    public class ReportConfigViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// These are the names passed to RaisePropertyChanging and RaisePropertyChanged, so each
        /// must match its property name exactly or bindings will not refresh.
        /// </summary>
        public const string ModusPropertyName = "Modus";
        public const string SelectedPositionPropertyName = "SelectedPosition";
        public const string SelectedTypePropertyName = "SelectedType";
        public const string SelectedSubTypePropertyName = "SelectedSubType";
        public const string ReportNamePropertyName = "ReportName";
        public const string ConnectedInXSecPropertyName = "ConnectedInXSec";
        public const string CanceledInXSecPropertyName = "CanceledInXSec";

        #endregion

        #region Fields

        /// <summary>
        /// Every read and write of report data goes through this injected repository, and it is
        /// never replaced after construction.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;
        private ReportPositionDto selectedPosition;
        private Mode modus;
        private ReportTypeDto selectedType;
        private ReportTypeDto selectedSubType;
        private string reportName;
        private int connectedInXSec;
        private int canceledInXSec;

        #endregion

        #region Constructor

        public ReportConfigViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            // The view model is registered as the recipient, so every NewReportConfigAddArgs sent
            // through the default messenger starts a fresh load of this form.
            Messenger.Default.Register<NewReportConfigAddArgs>(this,(addNewReportConfigArgs) => OnAddNewReportConfig(addNewReportConfigArgs));
        }
        #endregion

        #region Properties

        /// <summary>
        /// Modus
        /// </summary>
        public Mode Modus
        {
            get => modus;
            set
            {
                // Setting the same mode again returns early and raises no notifications; otherwise
                // Changing fires before the store and Changed after it.
                if (modus == value)
                    return;

                RaisePropertyChanging(ModusPropertyName);
                modus = value;
                RaisePropertyChanged(ModusPropertyName);
            }
        }

        private bool isValid = false;
        public bool IsValid
        {
            get => isValid;
            set
            {
                // No equality check here, so every assignment notifies listeners, even an
                // unchanged value.
                isValid = value;
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// ReportPositions
        /// </summary>
        private readonly ObservableCollection<ReportPositionDto> reportPositions = new ObservableCollection<ReportPositionDto>();

        public ObservableCollection<ReportPositionDto> ReportPositions
        {
            get => reportPositions;
        }

        /// <summary>
        /// SelectedPosition
        /// </summary>
        public ReportPositionDto SelectedPosition
        {
            get => selectedPosition;
            set
            {
                if (selectedPosition == value)
                    return;

                RaisePropertyChanging(SelectedPositionPropertyName);
                selectedPosition = value;
                RaisePropertyChanged(SelectedPositionPropertyName);
            }
        }

        /// <summary>
        /// ReportTypes
        /// </summary>
        private readonly ObservableCollection<ReportTypeDto> reportTypes = new ObservableCollection<ReportTypeDto>();

        public ObservableCollection<ReportTypeDto> ReportTypes
        {
            get => reportTypes;
        }

        /// <summary>
        /// ReportSubTypes
        /// </summary>
        private readonly ObservableCollection<ReportTypeDto> reportSubTypes = new ObservableCollection<ReportTypeDto>();

        public ObservableCollection<ReportTypeDto> ReportSubTypes
        {
            get => reportSubTypes;
        }

        public ReportTypeDto SelectedType
        {
            get => selectedType;
            set
            {
                if (selectedType == value)
                    return;

                RaisePropertyChanging(SelectedTypePropertyName);
                selectedType = value;
                RaisePropertyChanged(SelectedTypePropertyName);
            }
        }

        /// <summary>
        /// SelectedSubType
        /// </summary>
        public ReportTypeDto SelectedSubType
        {
            get => selectedSubType;
            set
            {
                if (selectedSubType == value)
                    return;

                RaisePropertyChanging(SelectedSubTypePropertyName);
                selectedSubType = value;
                RaisePropertyChanged(SelectedSubTypePropertyName);
            }
        }

        /// <summary>
        /// ReportName
        /// </summary>
        public string ReportName
        {
            get => reportName;
            set
            {
                // The check compares the raw incoming text with the stored, already stripped name,
                // so text that differs only in stripped characters still passes and is cleaned
                // again.
                if (reportName == value)
                    return;

                RaisePropertyChanging(ReportNamePropertyName);
                // Removes backslash, slash, colon, asterisk, question mark, double quote, angle
                // brackets and pipe; for example "Q1/Q2:Final" is stored as "Q1Q2Final". A null
                // value reaching this line makes Regex.Replace throw.
                reportName = Regex.Replace(value, "[\\\\/:*?\"<>|]", "");
                RaisePropertyChanged(ReportNamePropertyName);
                // IsValid is announced as changed so bound controls can re-read it after the name
                // changes; its stored value is not altered here.
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// ConnectedInXSec
        /// </summary>
        public int ConnectedInXSec
        {
            get => connectedInXSec;
            set
            {
                if (connectedInXSec == value)
                    return;

                RaisePropertyChanging(ConnectedInXSecPropertyName);
                connectedInXSec = value;
                RaisePropertyChanged(ConnectedInXSecPropertyName);
            }
        }

        /// <summary>
        /// CanceledInXSec
        /// </summary>
        public int CanceledInXSec
        {
            get => canceledInXSec;
            set
            {
                if (canceledInXSec == value)
                    return;

                RaisePropertyChanging(CanceledInXSecPropertyName);
                canceledInXSec = value;
                RaisePropertyChanged(CanceledInXSecPropertyName);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Create command.
        /// </summary>
        private RelayCommand createCommand;

        public RelayCommand CreateCommand
        {
            get
            {
                // The command is created on the first read and cached, so every binding shares one
                // instance; no can-execute predicate is given, so it is always enabled.
                return createCommand ?? (createCommand = new RelayCommand(OnCreateCommand));
            }
        }

        /// <summary>
        /// Executes the CreateCommand when it was invoked.
        /// </summary>
        private void OnCreateCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnCreateCommand");


            try
            {
                // This runs inside the try block. It needs a selected position, and either a selected
                // subtype or a selected type.
                var reportConfig = new ReportConfigDto
                {
                    ReportName = ReportName,
                    ConnectedInXSec = ConnectedInXSec,
                    CanceledInXSec = CanceledInXSec,
                    ReportType_ID = SelectedSubType == null ? SelectedType.ReportType_ID : SelectedSubType.ReportType_ID,
                    ReportPosition_ID = SelectedPosition.ReportPosition_ID
                };

                // The DTO is logged before saving, so its field values appear in the log even if
                // the repository call fails.
                SiAuto.Main.LogObject("reportConfig", reportConfig);

                // The id returned by the repository is used for the default language assignment
                // and for the outgoing message, so it must be the stored record's key.
                var reportConfigId = reportConfigRepository.AddReportConfig(reportConfig);
                SiAuto.Main.LogMessage("The new report has been created successfully.");

                // Runs only after the add succeeded; if it throws, the record already exists but
                // no NewReportConfigAddedArgs is sent.
                reportConfigRepository.AssignDefaultLanguage(reportConfigId);
                reportConfig.ReportConfig_ID = reportConfigId;

                // Other view models listen for this message to learn the id of the configuration
                // just created.
                Messenger.Default.Send(new NewReportConfigAddedArgs
                {
                    Id = reportConfigId
                });
            }
            catch (Exception ex)
            {
                // Any exception from building the DTO, saving, assigning the language or sending
                // lands here, so the user sees the same localized error for all of them.
                SiAuto.Main.LogException(ex);
                MessageBox.Show(RcLocalization.ReportConfig_Create_ErrorMessage_Text, RcLocalization.ReportConfig_Create_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs on every path so the log's Enter and Leave entries stay paired.
                SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCreateCommand");
            }
        }

        #endregion

        private void OnAddNewReportConfig(NewReportConfigAddArgs addNewReportConfigArgs)
        {
            // The mode is set before loading so bindings that depend on it update before the lists
            // refill.
            Modus = Mode.Add;
            LoadData();
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            // Both type lists are emptied on the calling thread before the worker starts, so stale
            // entries never mix with the new load.
            ReportTypes.Clear();
            ReportSubTypes.Clear();

            BackgroundWorker tmpWorker = new BackgroundWorker();
            tmpWorker.DoWork +=
                (sender, args) => { args.Result = reportConfigRepository.AllReportTypes(); };
            // RunWorkerCompleted is raised on the thread that called RunWorkerAsync when it has a
            // synchronization context, which lets this handler add to bound collections directly;
            // if the load failed, the lists are left empty.
            tmpWorker.RunWorkerCompleted += (sender, args) =>
            {
                if (args.Error != null)
                {
                    return;
                }

                // AllReportTypes must return a List of ReportTypeDto, because the result is cast
                // directly to that type.
                foreach (var reportTypeDto in (System.Collections.Generic.List<ReportTypeDto>)args.Result)
                {
                    ReportTypes.Add(reportTypeDto);
                }

                if (ReportTypes.Count > 0)
                {
                    var firstReport = ReportTypes.FirstOrDefault();
                    if (firstReport != null)
                    {
                        // Subtypes are fetched synchronously inside the completion handler and
                        // only for the first report type, so the subtype list matches
                        // ReportTypes[0] regardless of SelectedType.
                        var allSubReportTypes = reportConfigRepository.AllReportSubTypes(firstReport.ReportType_ID);

                        foreach (var reportTypeDto in allSubReportTypes)
                        {
                            ReportSubTypes.Add(reportTypeDto);
                        }
                    }
                }
            };
            tmpWorker.RunWorkerAsync();

            // The name is reset at once while both workers may still be running; the empty string
            // passes through the same character filter.
            ReportName = string.Empty;

            ReportPositions.Clear();

            // This second worker runs independently of the first, so positions and types may
            // arrive in either order.
            BackgroundWorker tmpWorker2 = new BackgroundWorker();
            tmpWorker2.DoWork +=
                (sender, args) => { args.Result = reportConfigRepository.AllReportPositions(); };
            tmpWorker2.RunWorkerCompleted += (sender, args) =>
            {
                if (args.Error != null)
                {
                    return;
                }

                foreach (var reportPositionDto in (System.Collections.Generic.List<ReportPositionDto>)args.Result)
                {
                    ReportPositions.Add(reportPositionDto);
                }
            };
            tmpWorker2.RunWorkerAsync();

            // Start values for a new configuration; they are applied through the properties, so
            // they only notify when they differ from the current values.
            ConnectedInXSec = 15;
            CanceledInXSec = 5;
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }
    }
}
