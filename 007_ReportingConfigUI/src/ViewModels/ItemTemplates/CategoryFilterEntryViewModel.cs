/*
 * Backs one category filter row with an id, a name and a Selected flag, and announces selection
 * through a messenger message that carries only the id.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class CategoryFilterEntryViewModel : ViewModelBase
    {
        public int CategroyFilterId { get; set; }

        public string Name{ get; set; }
                
        #region Selected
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
                // Returns early on an unchanged value, so bindings get no notification for a no-op
                // set.
                if (selected == value)
                    return;

                RaisePropertyChanging(SelectedPropertyName);
                selected = value;
                RaisePropertyChanged(SelectedPropertyName);
            }
        }
        #endregion

        #region ClickCommand

        private RelayCommand clickCommand;

        public RelayCommand ClickCommand
        {
            get
            {
                return clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));
            }
        }
        #endregion

        /// <summary>
        /// Sets the flag and always sends the selection message afterwards, whether or not the flag
        /// changed. A click on the row sends the same message without touching Selected.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        private void OnClickCommand()
        {
            Messenger.Default.Send(new CategoryFilterSelectedChangedArgs{Id = CategroyFilterId});
        }

    }
}
