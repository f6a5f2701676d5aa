/*
 * Represents one selectable call number in a list, with its active range held as strings, and
 * signals clicks through the default MvvmLight messenger. The message carries only CallNumberId,
 * not ReportId or the selection state. Receivers learn which number was clicked but not whether it
 * is now selected.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class NumberEntryViewModel : ViewModelBase
    {
        public int ReportId { get; set; }
        public int CallNumberId { get; set; }
        public string Number { get; set; }
        public string ActiveFrom { get; set; }
        public string ActiveTo { get; set; }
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

        public RelayCommand ClickCommand => this.clickCommand ?? (this.clickCommand = new RelayCommand(OnClickCommand));

        private RelayCommand clickCommand;

        /// <summary>
        /// Sets the property and then sends the message. The message goes out even when the value
        /// was already equal and no change notification was raised.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        private void OnClickCommand()
        {                     
            Messenger.Default.Send(new NumberSelectedChangedArgs { Id = CallNumberId });
        }
    }
}
