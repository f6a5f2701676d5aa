/*
 * Takes a caller number from a bound view, saves it as a new caller filter through the repository
 * and broadcasts the new filter's id. CreateCommand runs the save. Both commands end by clearing
 * Number, so the form is emptied whether the save succeeds, fails or is cancelled.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using System.Windows;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.ViewModels.Windows
{
  public class CallerFilterViewModel : ViewModelBase
  {
    #region Fields
    private readonly IReportConfigRepository reportConfigRepository;
    private String number;
    private RelayCommand createCommand;
    private RelayCommand cancelCommand;
    private bool isValid;

    #endregion

    #region PropertyNames
    public const String NumberPropertyName = "Number";

    #endregion

    public CallerFilterViewModel(IReportConfigRepository reportConfigRepository)
    {
      this.reportConfigRepository = reportConfigRepository;
    }

    #region Properties
    public String Number
    {
      get { return number; }
      set
      {
        // Equal values return early with no notifications. A real change also raises IsValid, so
        // bindings to it are re-read.
        if (number == value)
        {
          return;
        }
        RaisePropertyChanging(NumberPropertyName);
        number = value;
        RaisePropertyChanged(NumberPropertyName);
        RaisePropertyChanged("IsValid");
      }
    }

    public bool IsValid
    {
      get { return isValid; }
      set
      {
        isValid = value;
        RaisePropertyChanged("IsValid");
      }
    }

    #endregion

    public RelayCommand CreateCommand
    {
      get { return createCommand ?? (createCommand = new RelayCommand(OnCreateCommand)); }
    }

    public RelayCommand CancelCommand
    {
      get { return cancelCommand ?? (cancelCommand = new RelayCommand(Reset)); }
    }

    private void OnCreateCommand()
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "OnCreateCommand");
      try
      {
        // The repository returns the new id, which is copied onto the DTO so that the log line and
        // the message both carry it.
        var callerFilter = new CallerFilterDto {Number = Number};
        callerFilter.CallerFilter_ID = reportConfigRepository.AddCallerFilter(callerFilter);
        SiAuto.Main.LogMessage(String.Format("The new caller filter (Id: {0}) has been created successfully.", callerFilter.CallerFilter_ID));

        // Listeners receive only the id, not the DTO.
        Messenger.Default.Send<NewCallerFilterAddedArgs>(new NewCallerFilterAddedArgs { Id = callerFilter.CallerFilter_ID });
      }
      catch (Exception exception)
      {
        // A failure in adding, logging or sending is logged and shown in a localized error box.
        // The finally block still clears the form afterwards.
        SiAuto.Main.LogException(exception);
        MessageBox.Show(RcLocalization.CallerFilter_Create_ErrorMessage_Text, RcLocalization.CallerFilter_Create_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      finally
      {
        Reset();
        SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCreateCommand");
      }
    }

    private void Reset()
    {
      // This goes through the setter, so change notifications fire unless Number is already empty.
      Number = String.Empty;
    }
  }
}
