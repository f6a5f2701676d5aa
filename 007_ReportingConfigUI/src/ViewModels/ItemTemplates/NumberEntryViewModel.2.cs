/*
 * Represents one call number in a selectable list. A selection change is announced by sending
 * NumberSelectedChangedArgs with only CallNumberId, so receivers must look up or track the state
 * themselves. SetSelected assigns Selected and then broadcasts, even if the value did not change.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ReportingConfig.UI.MessengerArgs;
using GalaSoft.MvvmLight.Messaging;

namespace ReportingConfig.UI.ViewModels.ItemTemplates {
	public class NumberEntryViewModel : ViewModelBase {
		public int ReportId { get; set; }
		public int CallNumberId { get; set; }
		public string Number { get; set; }
		public string ActiveFrom { get; set; }
		public string ActiveTo { get; set; }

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

		private RelayCommand clickCommand;
		public RelayCommand ClickCommand {
			get {
				return clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));
			}
		}

		public void SetSelected(bool value) {
			Selected = value;
			OnClickCommand();
		}

		private void OnClickCommand() {
			// ReportId and the Selected state are not part of this message.
			Messenger.Default.Send(new NumberSelectedChangedArgs { Id = CallNumberId });
		}
	}
}
