/*
 * Adds a new project filter from the code entered by the user. The create command stores the code
 * through the repository, then broadcasts the new id through the Messenger. Any failure is logged
 * and reported in a message box. The entered code is cleared in both cases, and the cancel command
 * reuses the same reset.
 */
using System;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;

using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class ProjectFilterViewModel : ViewModelBase
    {
        private readonly IReportConfigRepository reportConfigRepository;

        public ProjectFilterViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
        }
        
     
        /// <summary>
        /// The <see cref="Code" /> property's name.
        /// </summary>
        public const string CodePropertyName = "Code";

        private string code;

        /// <summary>
        /// Sets and gets the Code property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string Code
        {
            get
            {
                return code;
            }


            set
            {
                if (code == value)
                {
                    return;
                }

                
                RaisePropertyChanging(CodePropertyName);
                code = value;
                RaisePropertyChanged(CodePropertyName);
            }
        }

        /// <summary>
        /// Created lazily and reused for every binding.
        /// </summary>
        private RelayCommand createCommand;

        public RelayCommand CreateCommand
        {
            get
            {
                return createCommand
                    ?? (createCommand = new RelayCommand(
                                          OnCreateCommand));
            }
        }

        private RelayCommand cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                // Cancel only clears the entered code; it performs no other undo.
                return cancelCommand
                    ?? (cancelCommand = new RelayCommand(
                                          Reset));
            }
        }

        /// <summary>
        /// The DTO carries only the code. The repository call returns the new id, which is written
        /// back onto the DTO and then used in the log line and the message.
        /// </summary>
        private void OnCreateCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnCreateCommand");
            try
            {
                var projectFilter = new ProjectFilterDto()
                                        {
                                            Code = Code,
                                        };
                projectFilter.ProjectFilter_ID = reportConfigRepository.AddProjectFilter(projectFilter);
                SiAuto.Main.LogMessage("The new project filter (Id: " + projectFilter.ProjectFilter_ID + ") has been created successfully.");
                // The message is sent only after the repository call returns, so receivers get an
                // id that has already been stored.
                Messenger.Default.Send(new NewProjectFilterAddedArgs() { Id = projectFilter.ProjectFilter_ID });
            }
            catch (Exception ex)
            {
                // Any exception from the add, logging or send ends here. It is logged and then
                // shown to the user as a localized error box, and it is not rethrown.
                SiAuto.Main.LogException(ex);
                MessageBox.Show(RcLocalization.ProjectFilter_Create_ErrorMessage_Text, RcLocalization.ProjectFilter_Create_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs whether the add succeeded or failed, so the field is always cleared after
                // an attempt.
                Reset();
                SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCreateCommand");
            }

        }

        private void Reset()
        {
            Code = string.Empty;
        }        
    }
}
