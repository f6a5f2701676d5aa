/*
 * Holds one editable connection configuration row: a table name, a linked server name and a
 * database name. It reports unsaved edits through IsDirty. The three name setters raise IsDirty.
 * SaveCommand writes the row through the repository, rebuilds views for the table and clears the
 * flag. CancelCommand only broadcasts a reload request and leaves this instance's fields as they
 * are.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Gurock.SmartInspect;
using ReportingConfig.UI.MessengerArgs;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;

namespace ReportingConfig.UI.ViewModels.ItemTemplates {
	/// <summary>
	/// Assigning TableName, LinkServerName or DatabaseName after construction sets IsDirty to true.
	/// A loader that fills a fresh entry must reset IsDirty afterwards if the entry should start
	/// clean.
	/// </summary>
	public class ConnectionConfigEntryViewModel : ViewModelBase {
		private readonly IReportConfigRepository reportConfigRepository;
		private int id;
		private string tableName;
		private string linkServerName;
		private string databaseName;

		public ConnectionConfigEntryViewModel(IReportConfigRepository reportConfigRepository) {
			this.reportConfigRepository = reportConfigRepository;
		}

		public const string IdPropertyName = "Id";
		/// <summary>
		/// Id does not touch IsDirty. Changing only the Id is therefore not shown as an unsaved
		/// edit.
		/// </summary>
		public int Id {
			get {
				return id;
			}
			set {
				if (id == value) {
					return;
				}
				RaisePropertyChanging(IdPropertyName);
				id = value;
				RaisePropertyChanged(IdPropertyName);
			}
		}

		public const string TableNamePropertyName = "TableName";
		public string TableName {
			get {
				return tableName;
			}
			set {
				if (tableName == value) {
					return;
				}
				RaisePropertyChanging(TableNamePropertyName);
				tableName = value;
				// IsDirty is set between the Changing and Changed notifications. A listener on
				// TableName's PropertyChanged already sees the dirty flag.
				IsDirty = true;
				RaisePropertyChanged(TableNamePropertyName);
			}
		}

		public const string LinkServerNamePropertyName = "LinkServerName";
		public string LinkServerName {
			get {
				return linkServerName;
			}
			set {
				if (linkServerName == value) {
					return;
				}
				RaisePropertyChanging(LinkServerNamePropertyName);
				linkServerName = value;
				IsDirty = true;
				RaisePropertyChanged(LinkServerNamePropertyName);
			}
		}

		public const string DatabaseNamePropertyName = "DatabaseName";
		public string DatabaseName {
			get {
				return databaseName;
			}
			set {
				if (databaseName == value) {
					return;
				}
				RaisePropertyChanging(DatabaseNamePropertyName);
				databaseName = value;
				IsDirty = true;
				RaisePropertyChanged(DatabaseNamePropertyName);
			}
		}

		private RelayCommand saveCommand;
		public RelayCommand SaveCommand {
			get {
				// The command is created on first read and cached, so every binding gets the same
				// instance.
				return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));
			}
		}

		/// <summary>
		/// The repository calls run in order: the config row is written first, then the views are
		/// updated for the current TableName. IsDirty is cleared only if both succeed. If
		/// UpdateViews throws after UpdateConnectionConfig succeeded, the row is already written
		/// but IsDirty stays true and the error box is shown.
		/// </summary>
		private void OnSaveCommand() {
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnSaveCommand");
			try {
				reportConfigRepository.UpdateConnectionConfig(new ConnectionConfigDto {
					ID = Id,
					TableName = TableName,
					DatabaseName = DatabaseName,
					LinkServerName = LinkServerName
				});
				reportConfigRepository.UpdateViews(TableName);
				IsDirty = false;
				SiAuto.Main.LogMessage("Database has been updated successfully.");
			}
			catch (Exception exception) {
				SiAuto.Main.LogException(exception);
				MessageBox.Show(
					RcLocalization.Database_SaveChanges_ErrorMessage_Text,
					RcLocalization.Database_SaveChanges_ErrorMessage_Caption,
					MessageBoxButton.OK,
					MessageBoxImage.Asterisk
					);
			}
			finally {
				// The finally block closes the debug trace on both the success path and the error
				// path.
				SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveCommand");
			}
		}

		private RelayCommand cancelCommand;
		public RelayCommand CancelCommand {
			get {
				return cancelCommand ?? (cancelCommand = new RelayCommand((OnCancel)));
			}
		}

		/// <summary>
		/// Nothing here resets the fields or IsDirty. Any reload of the data is left to whoever
		/// receives ConfigureConnectionLoadDataArgs.
		/// </summary>
		private void OnCancel() {
			Messenger.Default.Send(new ConfigureConnectionLoadDataArgs());
		}

		public const string IsDirtyPropertyName = "IsDirty";
		private bool isDirty;
		public bool IsDirty {
			get {
				return isDirty;
			}
			set {
				if (isDirty == value) {
					return;
				}
				RaisePropertyChanging(IsDirtyPropertyName);
				isDirty = value;
				RaisePropertyChanged(IsDirtyPropertyName);
			}
		}
	}
}
