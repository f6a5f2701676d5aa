/*
 * Represents one historical task session row: it holds the session and task ids, the date range,
 * the language and range texts, and the selection and focus flags, each raising MvvmLight change
 * notifications. Setting TaskId to a positive value looks the task up through the repository and,
 * when one is found, starts a background load of the session's runs into Runs. TaskName is read
 * from the looked-up task. Changing IsSelected broadcasts the session id on the default messenger
 * so that a listener can react to the new selection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AutoMapper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.Windows;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class HistoricalTaskEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// The <see cref="SessionId" /> property's name.
        /// </summary>
        public const string SessionIdPropertyName = "SessionId";

        /// <summary>
        /// The <see cref="TaskId" /> property's name.
        /// </summary>
        public const string TaskIdPropertyName = "TaskId";

        /// <summary>
        /// The <see cref="TaskName" /> property's name.
        /// </summary>
        public const string TaskNamePropertyName = "TaskName";

        /// <summary>
        /// The <see cref="FirstDay" /> property's name.
        /// </summary>
        public const string FirstDayPropertyName = "FirstDay";

        /// <summary>
        /// The <see cref="LastDay" /> property's name.
        /// </summary>
        public const string LastDayPropertyName = "LastDay";

        /// <summary>
        /// The <see cref="Language" /> property's name.
        /// </summary>
        public const string LanguagePropertyName = "Language";

        /// <summary>
        /// The <see cref="Range" /> property's name.
        /// </summary>
        public const string RangePropertyName = "Range";

        /// <summary>
        /// The <see cref="IsSelected" /> property's name.
        /// </summary>
        public const string IsSelectedPropertyName = "IsSelected";

        /// <summary>
        /// The <see cref="IsFocused" /> property's name.
        /// </summary>
        public const string IsFocusedPropertyName = "IsFocused";

        /// <summary>
        /// Supplied by the constructor; used both for the synchronous task lookup and for the
        /// background run query.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;

        private int sessionId;

        private int taskId;

        private DateTime firstDay;

        private DateTime lastDay;

        private string language;

        private string range;

        private bool isSelected;

        private bool isFocused;

        /// <summary>
        /// Assigned only by the TaskId setter: null until a positive TaskId is looked up, and null
        /// again if the repository returns nothing for that id.
        /// </summary>
        private TaskDto originalTask;

        /// <summary>
        /// Readonly and exposed as Runs, so bound views keep one collection whose contents LoadRuns
        /// replaces.
        /// </summary>
        private readonly ObservableCollection<RunDto> runs = new ObservableCollection<RunDto>();

        public HistoricalTaskEntryViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
        }

        /// <summary>
        /// Gets or sets the sessionId
        /// </summary>
        public int SessionId
        {
            get => sessionId;
            set
            {
                // Every setter in this class returns early on an equal value, so no notifications
                // are raised for it.
                if (sessionId == value)
                {
                    return;
                }

                RaisePropertyChanging(SessionIdPropertyName);
                sessionId = value;
                RaisePropertyChanged(SessionIdPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets the taskId
        /// </summary>
        public int TaskId
        {
            get => taskId;
            set
            {
                if (taskId == value)
                {
                    return;
                }

                RaisePropertyChanging(TaskIdPropertyName);
                taskId = value;
                // A zero or negative id skips the lookup and leaves originalTask and Runs as they
                // were. The run query reads sessionId, so SessionId has to be assigned before
                // TaskId for the runs of the right session to load.
                if (taskId > 0)
                {
                    // The lookup runs synchronously inside the setter, so the assignment waits for
                    // the repository.
                    originalTask = reportConfigRepository.GetTask(taskId);
                    // When no task is found, Runs is left unchanged.
                    if (originalTask != null)
                    {
                        LoadRuns();
                    }
                }
                // PropertyChanged for TaskId fires once the load has been started, while the runs
                // themselves arrive later.
                RaisePropertyChanged(TaskIdPropertyName);
            }
        }

        /// <summary>
        /// Gets the taskName
        /// </summary>
        public string TaskName => originalTask == null
            ? string.Empty
            : originalTask.Name;

        /// <summary>
        /// Gets or sets the firstDay
        /// </summary>
        public DateTime FirstDay
        {
            get => firstDay;
            set
            {
                if (firstDay == value)
                {
                    return;
                }

                RaisePropertyChanging(FirstDayPropertyName);
                firstDay = value;
                RaisePropertyChanged(FirstDayPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets the lastDay
        /// </summary>
        public DateTime LastDay
        {
            get => lastDay;
            set
            {
                if (lastDay == value)
                {
                    return;
                }

                RaisePropertyChanging(LastDayPropertyName);
                lastDay = value;
                RaisePropertyChanged(LastDayPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets the language
        /// </summary>
        public string Language
        {
            get => language;
            set
            {
                if (language == value)
                {
                    return;
                }

                RaisePropertyChanging(LanguagePropertyName);
                language = value;
                RaisePropertyChanged(LanguagePropertyName);
            }
        }

        /// <summary>
        /// Gets or sets the range
        /// </summary>
        public string Range
        {
            get => range;
            set
            {
                if (range == value)
                {
                    return;
                }

                RaisePropertyChanging(RangePropertyName);
                range = value;
                RaisePropertyChanged(RangePropertyName);
            }
        }

        /// <summary>
        /// Gets or sets the isSelected
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                {
                    return;
                }

                RaisePropertyChanging(IsSelectedPropertyName);
                isSelected = value;
                // Sent after the field is updated, so a receiver that finds this entry by
                // SessionId reads the new IsSelected value; the message itself carries no flag.
                Messenger.Default.Send(new HistoricalTaskSelectedChangedArgs { SessionId = sessionId });
                RaisePropertyChanged(IsSelectedPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets the isFocused
        /// </summary>
        public bool IsFocused
        {
            get => isFocused;
            set
            {
                if (isFocused == value)
                {
                    return;
                }

                RaisePropertyChanging(IsFocusedPropertyName);
                isFocused = value;
                RaisePropertyChanged(IsFocusedPropertyName);
            }
        }

        public ObservableCollection<RunDto> Runs => runs;

        /// <summary>
        /// Public, so it can also be called again to refresh Runs for the current sessionId.
        /// </summary>
        public void LoadRuns()
        {
            // The logging brackets only the scheduling: LeaveMethod runs as soon as the worker has
            // started, not when the runs arrive.
            SiAuto.Main.EnterMethod(Level.Debug, this, nameof(LoadRuns));
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (sender, args) =>
            {
                // This runs on a worker thread, so it only calls the repository and hands the list
                // back through args.Result.
                args.Result = reportConfigRepository.GetAllRuns(sessionId);
            };
            // BackgroundWorker raises this event on the synchronization context that started it,
            // so when LoadRuns is called from the UI thread the ObservableCollection is changed
            // there.
            backgroundWorker.RunWorkerCompleted += (sender, args) =>
            {
                // Clearing first makes each load replace the previous contents instead of adding
                // to them.
                Runs.Clear();
                // The cast matches the list that DoWork stored in args.Result.
                var runsDto = (System.Collections.Generic.List<RunDto>) args.Result;
                foreach (var runDto in runsDto)
                {
                    // Each run is copied into a new RunDto that carries over only CallDate,
                    // CallType, Username, Status and Notes; any other property keeps its default
                    // value in the copy.
                    Runs.Add(new RunDto
                    {
                        CallDate = runDto.CallDate,
                        CallType = runDto.CallType,
                        Username = runDto.Username,
                        Status = runDto.Status,
                        Notes = runDto.Notes
                    });
                }
            };
            backgroundWorker.RunWorkerAsync();

            SiAuto.Main.LeaveMethod(Level.Debug, this, nameof(LoadRuns));
        }
    }
}
