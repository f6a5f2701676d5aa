/*
 * View model for a dialog that creates a caller filter from a typed number. The bound Number feeds
 * CreateCommand, which builds a dto, stores it through the repository and sends the new id over
 * the default messenger to any registered recipient. Failures are logged and shown in an error
 * box. After creation, whether it succeeds or fails, and on cancel, Number is cleared for the next
 * entry.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.ViewModels.Windows {
    public class CallerFilterViewModel : ViewModelBase {
        #region fields

        public const string NumberPropertyName = "Number";

        private readonly IReportConfigRepository reportConfigRepository;
        private string number;

        private RelayCommand createCommand;
        private RelayCommand cancelCommand;
        private bool isValid = false;

        #endregion

        #region constructor

        public CallerFilterViewModel(IReportConfigRepository reportConfigRepository) {
            this.reportConfigRepository = reportConfigRepository;
        }

        #endregion

        #region properties

        public string Number {
            get { return number; }
            set {
                // An equal value returns early, so no change notifications fire when the number is
                // unchanged.
                if (number == value) {
                    return;
                }

                RaisePropertyChanging(NumberPropertyName);
                number = value;
                RaisePropertyChanged(NumberPropertyName);
                // IsValid is notified as well so bindings re-read it; the stored flag itself
                // changes only through the IsValid setter.
                RaisePropertyChanged("IsValid");
            }
        }

        public bool IsValid {
            get { return isValid; }
            set {
                isValid = value;
                RaisePropertyChanged("IsValid");
            }
        }

        #endregion

        #region commands

        public RelayCommand CreateCommand {
            // Each command is created on first access and then reused; with no CanExecute
            // predicate, it stays enabled.
            get { return createCommand ?? (createCommand = new RelayCommand(OnCreateCommand)); }
        }

        public RelayCommand CancelCommand {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(Reset)); }
        }

        private void OnCreateCommand() {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnCreateCommand");

            try {
                CallerFilterDto callerFilterDto = new CallerFilterDto {
                    Number = Number
                };

                // The repository returns the new id, which is written back into the dto before it
                // is logged and sent.
                callerFilterDto.CallerFilter_ID = reportConfigRepository.AddCallerFilter(callerFilterDto);
                SiAuto.Main.LogMessage(string.Format("The new caller filter (Id: {0}) has been created successfully.", callerFilterDto.CallerFilter_ID));

                Messenger.Default.Send(new NewCallerFilterAddedArgs { Id = callerFilterDto.CallerFilter_ID });
            } catch (Exception e) {
                SiAuto.Main.LogException(e);
                MessageBox.Show(RcLocalization.CallerFilter_Create_ErrorMessage_Text, RcLocalization.CallerFilter_Create_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            } finally {
                // Runs after success or failure, clearing Number for the next entry.
                Reset();
                SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCreateCommand");
            }
        }

        private void Reset() {
            Number = string.Empty;
        }

        #endregion
    }
}
