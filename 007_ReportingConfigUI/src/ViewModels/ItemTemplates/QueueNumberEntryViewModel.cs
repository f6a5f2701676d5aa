/*
 * Represents one selectable call number within a queue and broadcasts its selection through the
 * default MvvmLight messenger. Setting Selected alone only raises change notifications.
 * ClickCommand and SetSelected send a QueueNumberSelectedChangedArgs with the report id, the queue
 * id, CallNumberId as Id, and the current selection.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class QueueNumberEntryViewModel : ViewModelBase
    {
        public int CallNumberId { get; set; }


        public RelayCommand ClickCommand => this.clickCommand ?? (this.clickCommand = new RelayCommand(OnClickCommand));

        private RelayCommand clickCommand;
        public int ReportId { get; set; }
        public int QueueId { get; set; }
        public string Number { get; set; }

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
        /// Sends the message after assigning, even when the value was already equal and the setter
        /// returned early.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        private void OnClickCommand()
        {
            // Reads the backing field, so the message reports whatever Selected holds when the
            // command runs.
            Messenger.Default.Send(new QueueNumberSelectedChangedArgs { ReportId = ReportId, QueueId = QueueId, Id = CallNumberId, Selected = this.selected });
        }
    }
}
