/*
 * Backs a window for creating or renaming a custom report filter by holding the filter's Name and
 * Id and writing them through the injected repository. Setting Id to any value other than -1
 * switches the model into edit mode, so the view can choose between CreateCommand (add a new
 * filter) and SaveCommand (update the existing one). Both handlers send a Messenger notification
 * carrying the filter id when the repository call succeeds. Whether the call succeeds or fails,
 * they then call Reset, which empties Name and returns Id to -1, ready for the next use.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class CustomFilterViewModel : ViewModelBase
    {
        /// <summary>
        /// Repository supplied through the constructor and used by both command handlers to add or
        /// save filters.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// The <see cref="Name" /> property's name.
        /// </summary>
        public const string NamePropertyName = "Name";

        private string name;

        private RelayCommand createCommand;
        private RelayCommand cancelCommand;
        /// <summary>
        /// The <see cref="IsEdit" /> property's name.
        /// </summary>
        public const string IsEditPropertyName = "IsEdit";

        private bool isEdit;

        /// <summary>
        /// The <see cref="Id" /> property's name.
        /// </summary>
        public const string IdPropertyName = "Id";

        /// <summary>
        /// The sentinel -1 means "no existing filter". Reset sets it, and the Id setter turns it
        /// into IsEdit being false.
        /// </summary>
        private int id;

        private bool isValid;

        private RelayCommand saveCommand;
        
        
        public CustomFilterViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
        }


        #region Properties

        /// <summary>
        /// Sets and gets the IsEdit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsEdit
        {
            get
            {
                return isEdit;
            }

            set
            {
                // Returns early when the value is unchanged, so no PropertyChanging or
                // PropertyChanged events are raised for a same-value assignment.
                if (isEdit == value)
                {
                    return;
                }

                RaisePropertyChanging(IsEditPropertyName);
                isEdit = value;
                RaisePropertyChanged(IsEditPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the Id property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                if (id == value)
                {
                    return;
                }

                RaisePropertyChanging(IdPropertyName);
                id = value;
                // Derives edit mode from the id. For example, setting Id to 5 makes IsEdit true,
                // and setting it back to -1 makes IsEdit false. IsEdit's own setter raises its
                // change events before the Id PropertyChanged event fires.
                IsEdit = id != -1;
                RaisePropertyChanged(IdPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the Name property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                if (name == value)
                {
                    return;
                }

                RaisePropertyChanging(NamePropertyName);
                name = value;                
                RaisePropertyChanged(NamePropertyName);
                // Also notifies bindings for IsValid, so anything bound to it re-reads the value
                // after every name change.
                RaisePropertyChanged("IsValid");
            }
        }


        /// <summary>
        /// Sets and gets the IsValid property.
        /// </summary>
        public bool IsValid {
            get {
                return isValid;
            }

            // Unlike the other setters, this one has no equality check and raises PropertyChanged
            // even when the value does not change.
            set {
                isValid = value;
                RaisePropertyChanged("IsValid");
            }
        }

        #endregion //Properties
        
        #region Commands

        /// <summary>
        /// Gets the CreateCommand.
        /// </summary>
        public RelayCommand CreateCommand
        {
            get
            {
                // The command is created on first access and then cached, so every later read
                // returns the same instance. With no can-execute predicate, it is always
                // executable.
                return createCommand
                    ?? (createCommand = new RelayCommand(OnCreateCommand));
            }
        }

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                // Cancelling just calls Reset, which clears the entered name and leaves edit mode
                // without touching the repository.
                return cancelCommand
                    ?? (cancelCommand = new RelayCommand(Reset));
            }
        }

        /// <summary>
        /// Gets the SaveCommand.
        /// </summary>
        public RelayCommand SaveCommand {
            get {
                return saveCommand
                    ?? (saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        #region Command Handlers

        private void OnCreateCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnCreateCommand");
            try {
                // Only the name is set here. The id is filled in from the repository's return
                // value on the next line.
                var customFilterDto = new CustomFilterDto {
                    Name = Name
                };
                // The value returned by AddCustomFilter is stored on the DTO, so the log line and
                // the message that follow carry the new filter's id.
                customFilterDto.CustomFilter_ID = reportConfigRepository.AddCustomFilter(customFilterDto);
                SiAuto.Main.LogMessage(string.Format("The new custom filter (Id: {0}) has been created successfully.", customFilterDto.CustomFilter_ID));
                // Tells other view models that a filter was added. It is only reached when the add
                // call did not throw.
                Messenger.Default.Send(new NewCustomFilterAddedArgs {Id = customFilterDto.CustomFilter_ID});
            } catch (Exception ex) {
                SiAuto.Main.LogException(ex);
                System.Windows.MessageBox.Show(
                    RcLocalization.CustomFilter_Create_ErrorMessage_Text,
                    RcLocalization.CustomFilter_Create_ErrorMessage_Caption,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            } finally {
                // Runs after both success and failure, so the form is always cleared and set back
                // to create mode once an attempt finishes.
                Reset();
                SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCreateCommand");
            }
        }

        private void OnSaveCommand() {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnSaveCommand");
            try {
                // Uses the current Id, which is not -1 while IsEdit is true, to identify which
                // filter the repository should update.
                var customFilterDto = new CustomFilterDto {
                    CustomFilter_ID = Id,
                    Name = Name,
                };
                reportConfigRepository.SaveCustomFilter(customFilterDto);
                SiAuto.Main.LogMessage(string.Format("The custom filter (Id: {0}) has been saved successfully.", customFilterDto.CustomFilter_ID));
                // Sent only after SaveCustomFilter returns without throwing. The failure path
                // shows the error box instead.
                Messenger.Default.Send(new CustomFilterSavedArgs {Id = customFilterDto.CustomFilter_ID});
            } catch (Exception ex) {
                SiAuto.Main.LogException(ex);
                System.Windows.MessageBox.Show(RcLocalization.CustomFilter_Create_ErrorMessage_Text,
                                               RcLocalization.CustomFilter_Create_ErrorMessage_Caption,
                                               System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            } finally {
                // Clears the form after saving as well, so a later create starts from an empty
                // name with Id set to -1.
                Reset();
                SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveCommand");
            }
        }
        #endregion //Command Handlers

        #endregion //Commands

        private void Reset()
        {
            Name = string.Empty;
            // Assigning -1 goes through the Id setter, which sets IsEdit to false.
            Id = -1;
        }


    }
}
