/*
 * Represents one selectable field value of a custom filter. A selection change is announced as a
 * CustomFilterFieldSelectedChangedArgs message carrying the report, filter and field ids plus the
 * current state. Assigning Selected alone stays silent. SetSelected assigns and then broadcasts,
 * so code-driven changes reach listeners the same way as clicks.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ReportingConfig.UI.MessengerArgs;
using GalaSoft.MvvmLight.Messaging;

namespace ReportingConfig.UI.ViewModels.ItemTemplates {
	public class CustomFilterFieldEntryViewModel : ViewModelBase {
		public int CustomFilterFieldId { get; set; }

		public const string SelectedPropertyName = "Selected";
		private bool selected;

		private RelayCommand clickCommand;
		public RelayCommand ClickCommand {
			get {
				return clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));
			}
		}

		public int ReportId { get; set; }
		public int CustomFilterId { get; set; }
		public string Value { get; set; }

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

		/// <summary>
		/// The broadcast happens even when value equals the current state, because the setter's
		/// early return does not skip OnClickCommand.
		/// </summary>
		public void SetSelected(bool value) {
			Selected = value;
			OnClickCommand();
		}

		private void OnClickCommand() {
			Messenger.Default.Send(new CustomFilterFieldSelectedChangedArgs {
				ReportId = ReportId,
				CustomFilterId = CustomFilterId,
				Id = CustomFilterFieldId,
				Selected = selected,
			});
		}
	}
}
