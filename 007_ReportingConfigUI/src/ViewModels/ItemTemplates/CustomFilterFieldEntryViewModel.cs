/*
 * Represents one selectable custom filter field in a list and broadcasts its selection state
 * through the default MvvmLight messenger. The Selected property only raises change notifications.
 * A message goes out only when ClickCommand runs or SetSelected is called, and it carries the
 * report, custom filter and field ids with the current selection.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.DatabaseEntities;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class CustomFilterFieldEntryViewModel : ViewModelBase
    {
        private bool selected;

        public int CustomFilterFieldId { get; set; }

        /// <summary>
        /// Created on first access and then reused, so every binding gets the same command
        /// instance.
        /// </summary>
        public RelayCommand ClickCommand => this.clickCommand ?? (this.clickCommand = new RelayCommand(OnClickCommand));

        private RelayCommand clickCommand;         
        public int ReportId { get; set; }
        public int CustomFilterId { get; set; }
        public string Value { get; set; }

        public const string SelectedPropertyName = "Selected";        
        public new bool Selected
        {
            get
            {
                return selected;
            }

            set
            {
                // Assigning the current value again raises no change notifications.
                if (selected == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedPropertyName);
                selected = value;
                RaisePropertyChanged(SelectedPropertyName);
            }
        }

     
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        private void OnClickCommand()
        {
            Messenger.Default.Send(new CustomFilterFieldSelectedChangedArgs { ReportId = ReportId, CustomFilterId = CustomFilterId, Id = CustomFilterFieldId, Selected = this.selected });
        }
    }
}
