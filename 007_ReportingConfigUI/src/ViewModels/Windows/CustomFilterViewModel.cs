/*
 * Backs a form that either creates a new custom filter or saves an existing one under a new name,
 * writing through IReportConfigRepository. Id acts as the mode switch: after a reset it is -1 and
 * IsEdit is false, and any other id turns IsEdit on. The create command adds a filter and
 * broadcasts the id the repository returns; the save command saves Id and Name and broadcasts that
 * id. Both show an error box on failure and reset the form afterwards whether or not they succeed,
 * and cancel performs the same reset.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using System;
using System.Windows;
using Gurock.SmartInspect;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class CustomFilterViewModel : ViewModelBase
    {
        #region Fields

        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// Never set directly here; the Id setter recomputes it from the new id.
        /// </summary>
        private bool isEdit = false;

        private string name;

        private RelayCommand createCommand;

        private RelayCommand cancelCommand;

        /// <summary>
        /// Only changed through the IsValid setter; Name changes raise IsValid's notification
        /// without recomputing this value.
        /// </summary>
        private bool isValid = false;

        /// <summary>
        /// Starts at 0 with IsEdit false; because the setter skips equal values, assigning 0 first
        /// leaves IsEdit false.
        /// </summary>
        private int id;

        private RelayCommand saveCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CustomFilterViewModel class.
        /// </summary>
        public CustomFilterViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
        }

        #endregion

        #region Properties

        public const string IsEditPropertyName = "IsEdit";

        public bool IsEdit
        {
            get { return isEdit; }
            set
            {
                if (isEdit == value) { return; }

                RaisePropertyChanging(IsEditPropertyName);

                isEdit = value;

                // ReSharper disable once ExplicitCallerInfoArgument
                RaisePropertyChanged(IsEditPropertyName);
            }
        }

        public const string IdPropertyName = "Id";

        public int Id
        {
            get { return id; }
            
            set
            {
                if (id == value) return;

                RaisePropertyChanging(IdPropertyName);

                id = value;
                // Id = 5 gives IsEdit true and Id = -1 gives false; IsEdit's notifications fire
                // before Id's PropertyChanged.
                IsEdit = id != -1;

                // ReSharper disable once ExplicitCallerInfoArgument
                RaisePropertyChanged(IdPropertyName);
            }
        }

        public const string NamePropertyName = "Name";

        public string Name
        {
            get { return name; }

            set
            {
                // String equality compares text, so retyping the same name raises nothing.
                if (name == value) return;

                RaisePropertyChanging(NamePropertyName);

                name = value;

                // ReSharper disable once ExplicitCallerInfoArgument
                RaisePropertyChanged(NamePropertyName);
                // Lets bindings on IsValid re-read it whenever the name changes.
                RaisePropertyChanged(nameof(IsValid));
            }
        }

        public bool IsValid
        {
            get { return isValid; }

            // No equality check, so every assignment raises PropertyChanged.
            set
            {
                isValid = value;

                // ReSharper disable once ExplicitCallerInfoArgument
                RaisePropertyChanged(nameof(IsValid));
            }
        }

        #endregion

        #region Commands

        public RelayCommand CreateCommand => createCommand ?? (createCommand = new RelayCommand(OnCreateCommand));

        /// <summary>
        /// Cancel writes nothing and only clears the form.
        /// </summary>
        public RelayCommand CancelCommand => cancelCommand ?? (cancelCommand = new RelayCommand(Reset));

        public RelayCommand SaveCommand => saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));

        private void OnCreateCommand()
        {
            Main.EnterMethod(Level.Debug, this, nameof(OnCreateCommand));

            try
            {
                var customFilter = new CustomFilterDto
                {
                    Name = Name
                };

                // The id the repository returns is what the log line and NewCustomFilterAddedArgs
                // report.
                customFilter.CustomFilter_ID = reportConfigRepository.AddCustomFilter(customFilter);

                Main.LogMessage($"The new custom filter (Id: {customFilter.CustomFilter_ID}) has been created successfully.");

                Messenger.Default.Send(new NewCustomFilterAddedArgs
                {
                    Id = customFilter.CustomFilter_ID
                });
            }
            catch (Exception ex)
            {
                Main.LogException(ex);

                MessageBox.Show(
                    RcLocalization.CustomFilter_Create_ErrorMessage_Text,
                    RcLocalization.CustomFilter_Create_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // In finally, so the form is cleared after failures too and the entered name is
                // discarded either way.
                Reset();

                Main.LeaveMethod(Level.Debug, this, nameof(OnCreateCommand));
            }
        }

        private void OnSaveCommand()
        {
            Main.EnterMethod(Level.Debug, this, nameof(OnSaveCommand));

            try
            {
                var customFilter = new CustomFilterDto
                {
                    CustomFilter_ID = Id,
                    Name = Name
                };

                // Uses the current Id, so the form must have been given an existing filter's id
                // before saving.
                reportConfigRepository.SaveCustomFilter(customFilter);

                Main.LogMessage($"The custom filter (Id: {customFilter.CustomFilter_ID}) has been saved successfully.");

                Messenger.Default.Send(new CustomFilterSavedArgs
                {
                    Id = customFilter.CustomFilter_ID
                });
            }
            catch (Exception ex)
            {
                Main.LogException(ex);

                MessageBox.Show(
                    RcLocalization.CustomFilter_Create_ErrorMessage_Text,
                    RcLocalization.CustomFilter_Create_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Resetting here sets Id to -1, so after a save the form is back in create mode.
                Reset();

                Main.LeaveMethod(Level.Debug, this, nameof(OnSaveCommand));
            }
        }

        /// <summary>
        /// Name is cleared first, raising Name and IsValid notifications, then Id = -1 switches
        /// IsEdit off; after editing filter 7 this leaves Name empty, Id -1 and IsEdit false.
        /// </summary>
        private void Reset()
        {
            Name = string.Empty;
            Id = -1;
        } 

        #endregion
    }
}
