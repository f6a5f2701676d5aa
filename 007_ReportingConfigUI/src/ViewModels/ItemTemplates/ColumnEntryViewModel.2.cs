using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.Enums;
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
    public class ColumnEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// The <see cref="Position" /> property's name.
        /// </summary>
        public const string PositionPropertyName = "Position";

        /// <summary>
        /// The <see cref="Alias" /> property's name.
        /// </summary>
        public const string AliasPropertyName = "Alias";

        /// <summary>
        /// The <see cref="Selected" /> property's name.
        /// </summary>
        public const string SelectedPropertyName = "Selected";

        private int position;

        private string alias;

        private bool selected;

        #region Template/Helper
        private RelayCommand clickCommand;
        #endregion // #region Template/Helper

        /// <summary>
        /// Sets and gets the ColumnId property.
        /// </summary>
        public int ColumnId { get; set; }

        /// <summary>
        /// Sets and gets the ColumnName property.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Sets and gets the ColumnCode property.
        /// </summary>
        public string ColumnCode { get; set; }

        /// <summary>
        /// Position and Alias edits are broadcast only while this is Mode.Edit, so values set while
        /// loading in other modes send no messages.
        /// </summary>
        public Mode Modus { get; set; }

        public bool IsPositionDirty { get; set; }

        /// <summary>
        /// Sets and gets the Position property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int Position
        {
            get
            {
                return position;
            }

            set
            {
                if (position == value)
                {
                    return;
                }

                // The new value is stored before the message is sent, so a listener reading
                // Position back sees the changed value.
                RaisePropertyChanging(PositionPropertyName);
                position = value;
                if (Modus == Mode.Edit)
                {
                    // Stays set once raised; nothing here clears it.
                    IsPositionDirty = true;
                    Messenger.Default.Send(new ColumnPositionChangedArgs { Id = ColumnId, Position = position });
                }
                RaisePropertyChanged(PositionPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the Alias property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string Alias
        {
            get
            {
                return alias;
            }

            set
            {
                if (alias == value)
                {
                    return;
                }

                RaisePropertyChanging(AliasPropertyName);
                alias = value;
                // The column name is sent with the alias so listeners can tell which column was
                // renamed without looking it up.
                if (Modus == Mode.Edit)
                {
                    Messenger.Default.Send(new ColumnAliasChangedArgs() { Id = ColumnId, Name = ColumnName, Alias = alias });
                }
                RaisePropertyChanged(AliasPropertyName);
            }
        }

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
        /// Sets the flag and then sends the click message, so listeners are notified even when the
        /// value did not change.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        private void OnClickCommand()
        {
            Messenger.Default.Send(new ColumnSelectedChangedArgs() { Id = ColumnId });
        }
    }
}
