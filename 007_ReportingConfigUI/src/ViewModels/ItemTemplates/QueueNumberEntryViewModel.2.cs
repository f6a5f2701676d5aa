/*
 * Represents one call number assigned to a queue. ClickCommand and SetSelected broadcast
 * QueueNumberSelectedChangedArgs carrying the report, queue and number ids together with the
 * current selection state. SetSelected assigns the value before sending, so the message always
 * holds the newly set state.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ReportingConfig.UI.MessengerArgs;
using GalaSoft.MvvmLight.Messaging;

namespace ReportingConfig.UI.ViewModels.ItemTemplates {
	public class QueueNumberEntryViewModel : ViewModelBase {
		public int CallNumberId { get; set; }

		private RelayCommand clickCommand;
		public RelayCommand ClickCommand {
			get {
				return clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));
			}
		}

		public int ReportId { get; set; }
		public int QueueId { get; set; }
		public string Number { get; set; }

		public const string SelectedPropertyName = "Selected";
		private bool selected;

		public bool Selected {
			get {
				return selected;
			}
			set {
				if (selected == value) {
					return;
				}
				RaisePropertyChanging(SelectedPropertyName);
				selected = value;
				RaisePropertyChanged(SelectedPropertyName);
			}
		}

		public void SetSelected(bool value) {
			Selected = value;
			OnClickCommand();
		}

		/// <summary>
		/// Reads the Selected property rather than the field, which here gives the same value.
		/// </summary>
		private void OnClickCommand() {
			Messenger.Default.Send(new QueueNumberSelectedChangedArgs {
				ReportId = ReportId,
				QueueId = QueueId,
				Id = CallNumberId,
				Selected = Selected
			});
		}
	}
}
