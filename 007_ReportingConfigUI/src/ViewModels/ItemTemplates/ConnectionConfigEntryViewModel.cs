/*
 * Edits one connection configuration (table, linked server and database names) and saves it
 * through the repository or asks for the data to be reloaded. A change to any of the three names
 * sets IsDirty, while a change to Id does not. Saving builds a ConnectionConfigDto from the
 * current values, passes it to UpdateConnectionConfig and then passes the table name to
 * UpdateViews. IsDirty is cleared only when both calls return. Any exception is logged and shown
 * in a message box, and IsDirty stays set. Cancel only sends ConfigureConnectionLoadDataArgs and
 * leaves the repository and the fields untouched.
 */
namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
	using GalaSoft.MvvmLight;
	using GalaSoft.MvvmLight.Command;
	using GalaSoft.MvvmLight.Messaging;
	using ReportingConfig.ModelsAndContracts.Contracts;
	using ReportingConfig.ModelsAndContracts.ModelsDto;
	using ReportingConfig.ModelsAndContracts.Properties;
	using ReportingConfig.UI.MessengerArgs;
	using Gurock.SmartInspect;
	using System.Windows;

	public class ConnectionConfigEntryViewModel : ViewModelBase
	{

        private readonly IReportConfigRepository reportConfigRepository;
		/// <summary>
		/// The repository is held only for the save path.
		/// </summary>
		public ConnectionConfigEntryViewModel(IReportConfigRepository reportConfigRepository)
		{
			this.reportConfigRepository = reportConfigRepository;
		}

		#region Properties
		#region Id

		public const string IdPropertyName = "Id";
		private int id;

		public int Id
		{
			get
			{
				return this.id;
			}

			set
			{
				// Unlike the name properties, setting Id never marks the entry dirty.
				if (this.id == value)
				{
					return;
				}

				this.RaisePropertyChanging(IdPropertyName);
				this.id = value;
				this.RaisePropertyChanged(IdPropertyName);
			}
		}
		#endregion Id

		#region TableName

		public const string TableNamePropertyName = "TableName";

		private string tableName;

		public string TableName
		{
			get
			{
				return this.tableName;
			}
			set
			{
				if (this.tableName == value)
				{
					return;
				}

				this.RaisePropertyChanging(TableNamePropertyName);
				this.tableName = value;
				// Any change sets the flag, even one that restores an earlier value; only a
				// successful save clears it.
				this.IsDirty = true;
				this.RaisePropertyChanged(TableNamePropertyName);
			}
		}

		#endregion

		#region LinkServerName

		public const string LinkServerNamePropertyName = "LinkServerName";

		private string linkServerName;

		public string LinkServerName
		{
			get
			{
				return this.linkServerName;
			}

			set
			{
				if (this.linkServerName == value)
				{
					return;
				}

				this.RaisePropertyChanging(LinkServerNamePropertyName);
				this.linkServerName = value;
				this.IsDirty = true;
				this.RaisePropertyChanged(LinkServerNamePropertyName);
			}
		}

		#endregion

		#region DatabaseName

		public const string DatabaseNamePropertyName = "DatabaseName";

		private string databaseName;

		public string DatabaseName
		{
			get
			{
				return this.databaseName;
			}

			set
			{
				if (this.databaseName == value)
				{
					return;
				}

				this.RaisePropertyChanging(DatabaseNamePropertyName);
				this.databaseName = value;
				this.IsDirty = true;
				this.RaisePropertyChanged(DatabaseNamePropertyName);
			}
		}

		#endregion

        #region IsDirty

		/// <summary>
		/// The <see cref="IsDirty" /> property's name.
		/// </summary>
		public const string IsDirtyPropertyName = "IsDirty";

		private bool isDirty;

		public bool IsDirty
		{
			get
			{
				return isDirty;
			}

			set
			{
				if (isDirty == value)
				{
					return;
				}

				RaisePropertyChanging(IsDirtyPropertyName);
				isDirty = value;
				RaisePropertyChanged(IsDirtyPropertyName);
			}
		}

		#endregion
		#endregion

		/// <summary>
		/// Both commands are created on first access and then reused.
		/// </summary>
		private RelayCommand saveCommand;
		private RelayCommand cancelCommand;

		public RelayCommand SaveCommand
		{
			get
			{
				return this.saveCommand
					   ?? (this.saveCommand = new RelayCommand(this.OnSaveCommand));
			}
		}

		public RelayCommand CancelCommand
		{
			get
			{
				return this.cancelCommand
					   ?? (this.cancelCommand = new RelayCommand(this.OnCancel));
			}
		}


		private void OnCancel()
		{
			// No field or IsDirty is reset here; restoring the stored values depends on whoever
			// receives this message.
			Messenger.Default.Send(new ConfigureConnectionLoadDataArgs());
		}

		private void OnSaveCommand()
		{
			// The matching LeaveMethod sits in the outer finally, so it runs even if showing the
			// error box throws.
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnSaveCommand");
			try
			{
				try
				{
				  this.reportConfigRepository.UpdateConnectionConfig(new ConnectionConfigDto
					                                                     { ID = this.Id, TableName = this.TableName, DatabaseName = this.DatabaseName, LinkServerName = this.LinkServerName });
				  // This call runs only if the connection update returned normally; if it throws,
				  // that update has already been made and IsDirty remains true.
				  this.reportConfigRepository.UpdateViews(this.TableName);

				  // This line is reached only when both repository calls succeed.
				  IsDirty = false;

				  SiAuto.Main.LogMessage("Database has been updated successfully.");
				}
				catch (System.Exception ex)
				{
					SiAuto.Main.LogException(ex);
					// The user sees only the localized text with an Information icon; the
					// exception details go to the log alone.
					MessageBox.Show(RcLocalization.Database_SaveChanges_ErrorMessage_Text, RcLocalization.Database_SaveChanges_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Information);
				}
			}
			finally
			{
				SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveCommand");
			}
		}

	}
}
