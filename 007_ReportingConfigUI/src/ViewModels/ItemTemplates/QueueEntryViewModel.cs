/*
 * Backs one queue row of a report: it tracks a three-state selection, creates its commands on
 * first use, and reports clicks and number editing as messages carrying QueueId and ReportId. It
 * also answers the report-wide ignore-changes broadcast with a message for its own queue. Its
 * active-from and active-to dates are stored as DateTime values behind string properties that
 * parse a fixed day.month.year time layout. Equality and hashing use QueueId alone.
 */
using System;
using System.Globalization;
using System.Windows;
using AutoMapper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class QueueEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// The <see cref="Selected" /> property's name.
        /// </summary>
        public const string SelectedPropertyName = "Selected";

        private bool? selected;

        private RelayCommand editQueueNumbersCommand;

        private RelayCommand clickCommand;

        public QueueEntryViewModel()
        {
            // Registering in the constructor makes every created row answer each ignore-changes
            // broadcast.
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
        }

        public int ReportId { get; set; }

        public int QueueId { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Holds the parsed value behind ActiveFrom; setting it directly skips the string parsing.
        /// </summary>
        public DateTime activeFrom { get; set; }

        public string ActiveFrom
        {
            // Formats with DateTime.ToString under the current culture.
            get => activeFrom.ToString();

            set
            {
                // The parse result is ignored: text with a two-digit day and month, a four-digit
                // year and a 24-hour time with seconds parses to that moment, while null, empty or
                // any other layout leaves date at default(DateTime), so activeFrom becomes
                // DateTime.MinValue.
                DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.CurrentUICulture, DateTimeStyles.None,
                    out var date);
                activeFrom = date;
            }
        }

        public DateTime activeTo { get; set; }

        public string ActiveTo
        {
            get => activeTo.ToString();

            set 
            {
                // Same parsing as ActiveFrom: text that fails to parse sets activeTo to
                // DateTime.MinValue.
                DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.CurrentUICulture, DateTimeStyles.None,
                    out var date);
                activeTo = date;
            }
        }

        /// <summary>
        /// Gets or sets the Selected
        /// </summary>
        public bool? Selected
        {
            get => selected;
            set
            {
                if (selected == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedPropertyName);
                selected = value;
                RaisePropertyChanged(SelectedPropertyName);
            }
        }

        /// <summary>
        /// Created on first access and reused, so bindings always get the same command instance.
        /// </summary>
        public RelayCommand EditQueueNumbersCommand => editQueueNumbersCommand ??
                                                             (editQueueNumbersCommand =
                                                                 new RelayCommand(OnEditQueueNumbersCommand));

        public RelayCommand ClickCommand => clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));

        public override int GetHashCode()
        {
            return QueueId;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((QueueEntryViewModel) obj);
        }

        protected bool Equals(QueueEntryViewModel other)
        {
            // Only QueueId decides equality, which matches GetHashCode.
            return QueueId == other.QueueId;
        }

        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            // Each registered row answers the broadcast with its own QueueId.
            Messenger.Default.Send(new QueueIgnoreChangesArgs { Id = QueueId });
        }

        private void OnEditQueueNumbersCommand()
        {
            Messenger.Default.Send(new QueueNumbersEditArgs { ReportId = ReportId, QueueId = QueueId });
        }

        private void OnClickCommand()
        {
            // Example: null is reported as false after raising its change notifications; true and
            // false pass through unchanged.
            if (Selected == null)
            {
                Selected = false;
            }

            Messenger.Default.Send(new QueueSelectedChangedArgs{ReportId = ReportId, Id = QueueId, Selected = selected});
        }
    }
}
