/*
 * Represents one project filter, identified by Code and ProjectFilterId, in a selectable list with
 * select and delete actions. Selecting sends a ProjectFilterSelectedChangedArgs through the
 * default MvvmLight messenger, and that message carries only the id. Deleting first asks the user
 * to confirm in a message box and only then sends a ProjectFilterDeleteArgs. This class removes
 * nothing itself.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class ProjectFilterEntryViewModel : ViewModelBase
    {
        public string Code { get; set; }

        public const string SelectedPropertyName = "Selected";

        private bool selected;

        public new bool Selected
        {
            get
            {
                return selected;
            }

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
        /// Lazily created and cached. DeleteCommand below follows the same pattern.
        /// </summary>
        public RelayCommand ClickCommand => this.clickCommand ?? (this.clickCommand = new RelayCommand(OnClickCommand));

        private RelayCommand clickCommand;

        public int ProjectFilterId { get; set; }

        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        private void OnClickCommand()
        {
            Messenger.Default.Send(new ProjectFilterSelectedChangedArgs { Id = ProjectFilterId });
        }

        public RelayCommand DeleteCommand => this.deleteCommand ?? (this.deleteCommand = new RelayCommand(OnDeleteCommand));

        private RelayCommand deleteCommand;

        private void OnDeleteCommand()
        {
            // Code is inserted into the localized confirmation text through string.Format.
            var answer = MessageBox.Show(string.Format(RcLocalization.ProjectFilter_DeleteMessage_Confirm_Text, Code), RcLocalization.ProjectFilter_DeleteMessage_Confirm_Caption, MessageBoxButton.YesNo, MessageBoxImage.Question);

            // Any answer but Yes leaves the filter untouched and sends nothing.
            if (answer != MessageBoxResult.Yes)
                return;

            Messenger.Default.Send(new ProjectFilterDeleteArgs { Id = this.ProjectFilterId });
        }    
    }
}
