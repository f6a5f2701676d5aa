/*
 * Backs a form that creates a project filter from a single code the user types. CreateCommand
 * builds a DTO from Code, stores it through the repository, and broadcasts the new id over the
 * MVVM Light messenger so other view models can react. CancelCommand clears Code through Reset,
 * and so does every finished create, successful or failed, so the form starts empty again.
 */
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Helpers;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.MessengerArgs;
using System;
using System.Windows;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.ViewModels.Windows
{

    public class ProjectFilterViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public const string CodePropertyName = "Code";
        private readonly ReportingConfig.ModelsAndContracts.Contracts.IReportConfigRepository reportConfigRepository;

        private GalaSoft.MvvmLight.Command.RelayCommand createCommand;

        private GalaSoft.MvvmLight.Command.RelayCommand cancelCommand;

        /// <summary>
        /// Text bound to the code input; null until first set, then an empty string after any
        /// Reset.
        /// </summary>
        private string code;


        /// <summary>
        /// Initializes a new instance of the ProjectFilterViewModel class.
        /// </summary>
        public ProjectFilterViewModel(ReportingConfig.ModelsAndContracts.Contracts.IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
        }

        /// <summary>
        /// Gets or sets the Code.
        /// <para>
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </para>
        /// </summary>
        public string Code
        {
            get
            {
                return code;
            }

            set
            {
                // Skipping equal values keeps PropertyChanging and PropertyChanged from firing
                // when the same text is written again, such as Reset on an already empty form.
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
        /// Gets the CreateCommand.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand CreateCommand
        {
            get
            {
                return createCommand ?? (createCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnCreateCommand));
            }
        }

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand(Reset));
            }
        }


        /// <summary>
        /// Method to invoke when the CreateCommand command is executed.
        /// </summary>
        private void OnCreateCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, nameof(OnCreateCommand));

            try
            {
                var dto = new ProjectFilterDto
                { 
                    Code = Code
                };

                // The repository returns the id of the stored filter; it is written back into the
                // DTO so the log line and the message below carry it.
                dto.ProjectFilter_ID = reportConfigRepository.AddProjectFilter(dto);
                SiAuto.Main.LogMessage($"The new project filter (Id: {dto.ProjectFilter_ID}) has been created successfully.");

                // Sent only after AddProjectFilter returns without throwing; on failure the catch
                // shows the error box and nothing is announced.
                Messenger.Default.Send(new NewProjectFilterAddedArgs
                {
                    Id = dto.ProjectFilter_ID
                });
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException(ex);
                MessageBox.Show(
                    RcLocalization.ProjectFilter_Create_ErrorMessage_Text,
                    RcLocalization.ProjectFilter_Create_ErrorMessage_Caption,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs on both paths, so the typed code is cleared even when creation failed and
                // the user must type it again.
                Reset();

                SiAuto.Main.LeaveMethod(Level.Debug, this, nameof(OnCreateCommand));
            }
        }

        private void Reset()
        {
            Code = string.Empty;
        }
    }
}
