/*
 * Represents a database's retention period setting. Every real change to RetentionPeriod is pushed
 * out at once as a DatabaseRetentionPeriodSetArgs message keyed by
 * DataProtectionRetentionPeriod_ID.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ReportingConfig.UI.MessengerArgs;
using GalaSoft.MvvmLight.Messaging;

namespace ReportingConfig.UI.ViewModels.ItemTemplates {
	public class DatabaseEntryViewModel : ViewModelBase {
		public int DataProtectionRetentionPeriod_ID { get; set; }
		public string DatabaseName { get; set; }

		public const string RetentionPeriodPropertyName = "RetentionPeriod";
		private int retentionPeriod;

		public int RetentionPeriod {
			get {
				return retentionPeriod;
			}
			set {
				if (retentionPeriod == value) {
					return;
				}
				RaisePropertyChanging(RetentionPeriodPropertyName);
				retentionPeriod = value;
				// The message goes out between the Changing and Changed notifications. Going from
				// 0 to 30 sends once; assigning 30 again sends nothing. Setting the initial value
				// on a new entry also sends, because the field starts at 0.
				OnSetCommand();
				RaisePropertyChanged(RetentionPeriodPropertyName);
			}
		}

		private RelayCommand setCommand;
		private void OnSetCommand() {
			Messenger.Default.Send(new DatabaseRetentionPeriodSetArgs {
				Id = DataProtectionRetentionPeriod_ID,
				RetentionPeriod = retentionPeriod,
			});
		}
	}
}
