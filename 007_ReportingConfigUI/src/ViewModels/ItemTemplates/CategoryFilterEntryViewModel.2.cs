using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class CategoryFilterEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// The <see cref="Selected" /> property's name.
        /// </summary>
        public const string SelectedPropertyName = "Selected";


        #region Template/Helper
        private RelayCommand clickCommand;
        #endregion // #region Template/Helper

		private bool selected;


        /// <summary>
        /// Sets and gets the CategroyFilterId property.
        /// </summary>
        public int CategroyFilterId { get; set; }

        /// <summary>
        /// Sets and gets the Name property.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Sets and gets the Selected property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool Selected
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
        /// Gets the ClickCommand.
        /// </summary>
        public RelayCommand ClickCommand
        {
            get
            {
                return clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));
            }
        }

        /// <summary>
        /// Sets the flag and then sends the same message as a click, so listeners are notified even
        /// when the value was already set.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        private void OnClickCommand()
        {
            // Only the filter id is sent; listeners look up the selected state on the entry.
            Messenger.Default.Send(new CategoryFilterSelectedChangedArgs() { Id = CategroyFilterId });
        }
    }
}
