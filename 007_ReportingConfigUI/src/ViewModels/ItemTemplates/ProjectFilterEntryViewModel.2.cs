/*
 * Represents one project filter, identified by Code, in a selectable list. ClickCommand and
 * SetSelected both broadcast ProjectFilterSelectedChangedArgs carrying only ProjectFilterId. The
 * message does not include the new state. DeleteCommand asks the user for confirmation and, only
 * on Yes, broadcasts a delete request for this filter id. The entry itself is not removed here.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ReportingConfig.UI.MessengerArgs;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Properties;

namespace ReportingConfig.UI.ViewModels.ItemTemplates {
	public class ProjectFilterEntryViewModel : ViewModelBase {
		public string Code { get; set; }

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

		private RelayCommand deleteCommand;
		public RelayCommand DeleteCommand {
			get {
				return deleteCommand ?? (deleteCommand = new RelayCommand(OnDeleteCommand));
			}
		}

		public int ProjectFilterId { get; set; }

		/// <summary>
		/// The setter stays silent on an unchanged value, but the broadcast below still runs.
		/// </summary>
		public void SetSelected(bool value) {
			Selected = value;
			OnClickCommand();
		}

		private void OnClickCommand() {
			Messenger.Default.Send(new ProjectFilterSelectedChangedArgs {
				Id = ProjectFilterId
			});
		}

		/// <summary>
		/// The filter's Code is formatted into the confirmation text. No and closing the box both
		/// end without a message.
		/// </summary>
		private void OnDeleteCommand() {
			if (MessageBox.Show(
				string.Format(RcLocalization.ProjectFilter_DeleteMessage_Confirm_Text, Code),
				RcLocalization.ProjectFilter_DeleteMessage_Confirm_Caption,
				MessageBoxButton.YesNo,
				MessageBoxImage.Question) == MessageBoxResult.Yes) {
				Messenger.Default.Send(new ProjectFilterDeleteArgs {
					Id = ProjectFilterId,
				});
			}
		}
	}
}
