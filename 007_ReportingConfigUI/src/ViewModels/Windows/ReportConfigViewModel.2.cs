/*
 * Backs the form for creating a report configuration. An add-new message puts it in Add mode,
 * loads report types and positions on two background workers, and resets the name and timing
 * fields. Choosing a type fetches its subtypes synchronously and preselects the first one. Create
 * builds a DTO that prefers the subtype id over the type id. It stores the DTO, assigns the
 * default language, and broadcasts the new id; on failure it shows an error box.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Gurock.SmartInspect;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.MessengerArgs;
using System.Text.RegularExpressions;
using System.Linq;

namespace ReportingConfig.UI.ViewModels.Windows
{
  public class ReportConfigViewModel : ViewModelBase
  {
    public const string ModusPropertyName = "Modus";
    public const string SelectedPositionPropertyName = "SelectedPosition";
    public const string SelectedTypePropertyName = "SelectedType";
    private readonly IReportConfigRepository reportConfigRepository;
    public const string SelectedSubTypePropertyName = "SelectedSubType";
    public const string ReportNamePropertyName = "ReportName";
    public const string ConnectedInXSecPropertyName = "ConnectedInXSec";
    public const string CanceledInXSecPropertyName = "CanceledInXSec";
    private readonly ObservableCollection<ReportPositionDto> reportPositions = new ObservableCollection<ReportPositionDto>();
    private ReportPositionDto selectedPosition;
    private Mode modus;
    private readonly ObservableCollection<ReportTypeDto> reportTypes = new ObservableCollection<ReportTypeDto>();
    private readonly ObservableCollection<ReportTypeDto> reportSubTypes = new ObservableCollection<ReportTypeDto>();
    private ReportTypeDto selectedType;
    private ReportTypeDto selectedSubType;
    private string reportName;
    private int connectedInXSec;
    private int canceledInXSec;
    private RelayCommand createCommand;
    private bool isValid;
    /// <summary>
    /// Only the add-new message is subscribed; it starts every fill of the form.
    /// </summary>
    public ReportConfigViewModel(IReportConfigRepository reportConfigRepository)
    {
      this.reportConfigRepository = reportConfigRepository;

      // register messenger
      Messenger.Default.Register<NewReportConfigAddArgs>(this, OnAddNewReportConfig);
    }

    public Mode Modus
    {
      get { return modus; }

      set
      {
        if (modus == value)
        {
          return;
        }

        RaisePropertyChanging(ModusPropertyName);
        modus = value;
        RaisePropertyChanged(ModusPropertyName);
      }
    }

    /// <summary>
    /// The ReportName setter also raises change for IsValid, so bindings re-read this stored flag
    /// whenever the name changes.
    /// </summary>
    public bool IsValid
    {
      get { return isValid; }

      set
      {
        isValid = value;
        RaisePropertyChanged("IsValid");       
      }
    }

    public ObservableCollection<ReportPositionDto> ReportPositions
    {
      get
      {
        return reportPositions;
      }
    }

    public ReportPositionDto SelectedPosition
    {
      get
      {
        return selectedPosition;
      }

      set
      {
        if (ReferenceEquals(selectedPosition, value))
        {
          return;
        }

        RaisePropertyChanging(SelectedPositionPropertyName);
        selectedPosition = value;
        RaisePropertyChanged(SelectedPositionPropertyName);
      }
    }

    public ObservableCollection<ReportTypeDto> ReportTypes
    {
      get
      {
        return reportTypes;
      }
    }

    public ObservableCollection<ReportTypeDto> ReportSubTypes
    {
      get
      {
        return reportSubTypes;
      }
    }

    /// <summary>
    /// A non-null type replaces the subtype list from the repository on the calling thread and
    /// selects its first entry, or null when it has none. Setting null leaves the subtypes and
    /// SelectedSubType unchanged.
    /// </summary>
    public ReportTypeDto SelectedType
    {
      get
      {
        return selectedType;
      }

      set
      {
        if (ReferenceEquals(selectedType, value))
        {
          return;
        }

        RaisePropertyChanging(SelectedTypePropertyName);
        selectedType = value;
        RaisePropertyChanged(SelectedTypePropertyName);

        if (selectedType != null)
        {
          var subTypes = reportConfigRepository.AllReportTypes(selectedType.ReportType_ID);
          ReportSubTypes.Clear();
          foreach (var reportSubType in subTypes)
          {
            ReportSubTypes.Add(reportSubType);
          }

          SelectedSubType = ReportSubTypes.FirstOrDefault();
        }
      }
    }

    public ReportTypeDto SelectedSubType
    {
      get
      {
        return selectedSubType;
      }

      set
      {
        if (ReferenceEquals(selectedSubType, value))
        {
          return;
        }

        RaisePropertyChanging(SelectedSubTypePropertyName);
        selectedSubType = value;
        RaisePropertyChanged(SelectedSubTypePropertyName);
      }
    }

    public string ReportName
    {
      get
      {
        return reportName;
      }

      set
      {
        if (reportName == value)
        {
          return;
        }

        RaisePropertyChanging(ReportNamePropertyName);
        // Characters that are invalid in file names are stripped, so "Q1/Q2: calls?" becomes "Q1Q2
        // calls". The equality check uses the raw value. A null value makes Regex.Replace throw
        // ArgumentNullException.
        reportName = Regex.Replace(value, @"[\\/:*?""<>|]", "");
        RaisePropertyChanged(ReportNamePropertyName);
        RaisePropertyChanged("IsValid");
      }
    }

    public int ConnectedInXSec
    {
      get
      {
        return connectedInXSec;
      }

      set
      {
        if (connectedInXSec == value)
        {
          return;
        }

        RaisePropertyChanging(ConnectedInXSecPropertyName);
        connectedInXSec = value;
        RaisePropertyChanged(ConnectedInXSecPropertyName);
      }
    }

    public int CanceledInXSec
    {
      get
      {
        return canceledInXSec;
      }

      set
      {
        if (canceledInXSec == value)
        {
          return;
        }

        RaisePropertyChanging(CanceledInXSecPropertyName);
        canceledInXSec = value;
        RaisePropertyChanged(CanceledInXSecPropertyName);
      }
    }

    public RelayCommand CreateCommand
    {
      get
      {
        // Creation needs a type and a position; a subtype is optional.
        return this.createCommand ?? (this.createCommand = new RelayCommand(this.OnCreateCommand, () => SelectedType != null && SelectedPosition != null));
      }
    }

    /// <summary>
    /// Example: type 3 whose first subtype is 12 gives ReportType_ID 12. With no subtype, the id is
    /// 3.
    /// </summary>
    private void OnCreateCommand()
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "OnCreateCommand");

      var reportConfig = new ReportConfigDto
      {
        ReportName = ReportName,
        ConnectedInXSec = ConnectedInXSec,
        CanceledInXSec = CanceledInXSec,
        ReportType_ID = SelectedSubType != null ? SelectedSubType.ReportType_ID : SelectedType.ReportType_ID,
        ReportPosition_ID = SelectedPosition.ReportPosition_ID
      };

      SiAuto.Main.LogObject("reportConfig", reportConfig);

      try
      {
        // The add must come first, because it yields the id used for the language assignment and
        // the broadcast. If AssignDefaultLanguage throws, the report already exists, but no added
        // message is sent and the error box is shown.
        var reportId = reportConfigRepository.AddReportConfig(reportConfig);
        SiAuto.Main.LogMessage("The new report has been created successfully.");
        reportConfigRepository.AssignDefaultLanguage(reportId);

        reportConfig.ReportConfig_ID = reportId;
        Messenger.Default.Send(new NewReportConfigAddedArgs { Id = reportId });
      }
      catch (Exception ex)
      {
        SiAuto.Main.LogException(ex);
        MessageBox.Show(RcLocalization.ReportConfig_Create_ErrorMessage_Text, RcLocalization.ReportConfig_Create_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
      }
      finally
      {
        SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCreateCommand");
      }
    }

    private void OnAddNewReportConfig(NewReportConfigAddArgs addNewReportConfigArgs)
    {
      Modus = Mode.Add;
      LoadData();
    }

    /// <summary>
    /// Both lists are cleared before the workers start and are filled in their completed handlers.
    /// The name and the timing defaults are set at once, so they are in place before either list
    /// arrives.
    /// </summary>
    private void LoadData()
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");
      ReportTypes.Clear();
      ReportSubTypes.Clear();
      var bwReportTypes = new BackgroundWorker();
      bwReportTypes.DoWork += (sender, args) => args.Result = reportConfigRepository.AllReportTypes();
      bwReportTypes.RunWorkerCompleted += (sender, args) =>
      {
        foreach (var reportType in (System.Collections.Generic.List<ReportTypeDto>)args.Result)
        {
          // Types with code "DP" are not offered for creation.
          if(reportType.Code != "DP")
            ReportTypes.Add(reportType);
        }

        // Going through the SelectedType setter also loads the subtypes of the first type.
        SelectedType = ReportTypes.FirstOrDefault();
      };
      bwReportTypes.RunWorkerAsync();
      ReportName = string.Empty;

      ReportPositions.Clear();
      var bwReportPosition = new BackgroundWorker();
      bwReportPosition.DoWork += (sender, args) => args.Result = reportConfigRepository.AllReportPositions();
      bwReportPosition.RunWorkerCompleted += (sender, args) =>
      {
        var reportPositions = (System.Collections.Generic.List<ReportPositionDto>)args.Result;
        foreach (var reportPosition in reportPositions)
        {
          // The stored position text is replaced by a localized label: "Top" maps to the top
          // label, and any other value maps to the bottom label.
          reportPosition.Position = reportPosition.Position.Equals("Top") ? RcLocalization.ReportSummaryPosition_Top : RcLocalization.ReportSummaryPosition_Bottom;
          ReportPositions.Add(reportPosition);
        }

        SelectedPosition = reportPositions.FirstOrDefault();
      };
      bwReportPosition.RunWorkerAsync();

      // Fixed starting values, reapplied every time the form is opened for adding.
      ConnectedInXSec = 15;
      CanceledInXSec = 5;

      SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
    }
  }
}
