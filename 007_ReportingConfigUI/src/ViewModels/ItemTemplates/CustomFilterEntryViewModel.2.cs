/*
 * Represents one custom filter in a list and turns user actions into Messenger broadcasts:
 * selection clicks, opening the filter's field editor, renaming and a confirmed delete. Each
 * instance subscribes to ReportConfigIgnoreChangesArgs when it is built. It answers that message
 * with its own CustomFilterId, so one broadcast fans out into one message per live entry. Equality
 * and hashing use only CustomFilterId.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ReportingConfig.UI.MessengerArgs;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Properties;

namespace ReportingConfig.UI.ViewModels.ItemTemplates {
	public class CustomFilterEntryViewModel : ViewModelBase {
		public CustomFilterEntryViewModel() {
			Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
		}

		public const string SelectedPropertyName = "Selected";
		/// <summary>
		/// Nullable, so a list can show a third, undetermined check state.
		/// </summary>
		private bool? selected;

		public int ReportId { get; set; }
		public int CustomFilterId { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string ActiveFrom { get; set; }
		public string ActiveTo { get; set; }

		public bool? Selected {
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

		private RelayCommand editCustomFilterFieldsCommand;
		public RelayCommand EditCustomFilterFieldsCommand {
			get {
				return editCustomFilterFieldsCommand ?? (editCustomFilterFieldsCommand = new RelayCommand(OnEditCustomFilterFieldsCommand));
			}
		}

		private RelayCommand clickCommand;
		public RelayCommand ClickCommand {
			get {
				return clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));
			}
		}

		/// <summary>
		/// CustomFilterId is the hash. It must not change while the entry sits in a hash-based
		/// collection.
		/// </summary>
		public override int GetHashCode() {
			return CustomFilterId;
		}
		/// <summary>
		/// Two entries count as equal whenever their CustomFilterId matches, even if Name or dates
		/// differ, so collection lookups such as Contains or Remove match by id. The exact-type
		/// check means an instance of a derived type never equals a base instance.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			if (obj.GetType() != GetType()) {
				return false;
			}
			return Equals((CustomFilterEntryViewModel)obj);
		}

		protected bool Equals(CustomFilterEntryViewModel other) {
			return CustomFilterId == other.CustomFilterId;
		}

		private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj) {
			Messenger.Default.Send(new CustomFilterIgnoreChangesArgs {
				Id = CustomFilterId
			});
		}

		private void OnEditCustomFilterFieldsCommand() {
			Messenger.Default.Send(new CustomFilterFieldsEditArgs {
				ReportId = ReportId,
				CustomFilterId = CustomFilterId
			});
		}

		/// <summary>
		/// An undetermined (null) state is turned into false before sending, so the message never
		/// carries null. The command does not flip the value itself. It reports whatever Selected
		/// holds when it runs.
		/// </summary>
		private void OnClickCommand() {
			if (!Selected.HasValue) {
				Selected = false;
			}
			Messenger.Default.Send(new CustomFilterSelectedChangedArgs {
				ReportId = ReportId,
				Id = CustomFilterId,
				Selected = selected
			});
		}

		private RelayCommand deleteCommand;
		public RelayCommand DeleteCommand {
			get {
				return deleteCommand ?? (deleteCommand = new RelayCommand(OnDeleteCommand));
			}
		}

		/// <summary>
		/// Only a Yes answer sends the delete message. The entry does not remove itself; the
		/// recipient does. The filter Name is formatted into the confirmation text.
		/// </summary>
		private void OnDeleteCommand() {
			if (MessageBox.Show(
				string.Format(RcLocalization.CustomFilter_DeleteMessage_Confirm_Text, Name),
				RcLocalization.CustomFilter_DeleteMessage_Confirm_Caption,
				MessageBoxButton.YesNo,
				MessageBoxImage.Question) == MessageBoxResult.Yes) {
					Messenger.Default.Send(new CustomFilterDeleteArgs {
						Id = CustomFilterId,
					});
			}
		}

		private RelayCommand editCommand;
		public RelayCommand EditCommand {
			get {
				return editCommand ?? (editCommand = new RelayCommand(OnEditCommand));
			}
		}

		private void OnEditCommand() {
			Messenger.Default.Send(new CustomFilterEditArgs {
				Id = CustomFilterId,
				Name = Name
			});
		}
	}
}
