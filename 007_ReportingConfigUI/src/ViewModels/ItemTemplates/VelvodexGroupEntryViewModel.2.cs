/*
 * Holds one Velvodex group row for a list: its id, name and a bindable Selected flag. Clicking the
 * row or calling SetSelected sends a VelvodexGroupSelectedChangedArgs message on the default
 * messenger. The click itself leaves Selected unchanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    /// <summary>
    /// List-item view model for one phone-system group; selection is broadcast by VelvodexGroupId.
    /// </summary>
    public class VelvodexGroupEntryViewModel : ViewModelBase
    {
        public int VelvodexGroupId { get; set; }
        public string Name { get; set; }

        public const string SelectedPropertyName = "Selected";
        private bool selected;
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // Equal values return early, so change notifications fire only on a real change.
                if (selected == value)
                {
                    return;
                }
                RaisePropertyChanging(SelectedPropertyName);
                selected = value;

                RaisePropertyChanged(SelectedPropertyName);
            }
        }

        private RelayCommand clickCommand;
        public RelayCommand ClickCommand
        {
            get
            {
                return clickCommand ??
                (clickCommand = new RelayCommand(OnClickCommand));
            }
        }

        /// <summary>
        /// Sets the flag and then sends the same message a click would, even when Selected already
        /// equals value.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        void OnClickCommand()
        {
            Messenger.Default.Send(new VelvodexGroupSelectedChangedArgs { Id = VelvodexGroupId });
        }
    }
}
