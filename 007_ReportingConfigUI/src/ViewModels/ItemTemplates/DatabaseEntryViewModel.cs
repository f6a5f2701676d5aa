/*
 * Holds the retention and anonymization periods for one database and reports each change through
 * the default MvvmLight messenger. When either period is set to a new value, the setter stores it
 * and sends a DatabaseRetentionPeriodSetArgs with the record id and both current periods. It then
 * raises PropertyChanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    using ReportingConfig.ModelsAndContracts.Properties;
    using System.Windows;

    public class DatabaseEntryViewModel : ViewModelBase
    {
        public const string RetentionPeriodPropertyName = "RetentionPeriod";
        private int retentionPeriod;
        public const string AnonymizationPeriodPropertyName = "AnonymizationPeriod";
        private int anonymizationPeriod;

        public int DataProtectionRetentionPeriod_ID { get; set; }
        public string DatabaseName { get; set; }
        public int RetentionPeriod
        {
            get
            {
                return retentionPeriod;
            }

            set
            {
                // An equal value returns here, so no notifications and no message are sent.
                // Setting the same period twice produces one message.
                if (retentionPeriod == value)
                {
                    return;
                }

                RaisePropertyChanging(RetentionPeriodPropertyName);
                retentionPeriod = value;
                // Runs after the field is stored, so the message carries the new value. It also
                // runs before PropertyChanged is raised.
                OnSetCommand();
                RaisePropertyChanged(RetentionPeriodPropertyName);
            }
        }
        public int AnonymizationPeriod
        {
            get
            {
                return anonymizationPeriod;
            }

            set
            {
                if (anonymizationPeriod == value)
                {
                    return;
                }

                RaisePropertyChanging(AnonymizationPeriodPropertyName);
                anonymizationPeriod = value;
                OnSetCommand();
                RaisePropertyChanged(AnonymizationPeriodPropertyName);
            }
        }

        private RelayCommand setCommand;

        private void OnSetCommand()
        {               
            // Both periods are always sent. With RetentionPeriod at 30, changing
            // AnonymizationPeriod from 0 to 7 sends RetentionPeriod 30 and AnonymizationPeriod 7.
            Messenger.Default.Send(new DatabaseRetentionPeriodSetArgs { Id = this.DataProtectionRetentionPeriod_ID, RetentionPeriod = this.retentionPeriod, AnonymizationPeriod = this.anonymizationPeriod });
        }
    }
}
