/*
 * Represents one call queue in a report's list. Active dates are kept as DateTime values and
 * exposed as text. The type turns list actions into Messenger broadcasts: tri-state selection
 * clicks and opening the queue's number editor. Like the custom filter entry, it subscribes to
 * ReportConfigIgnoreChangesArgs at construction and answers with its own QueueId. Equality and
 * hashing use only QueueId.
 */
using System;
using System.Globalization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ReportingConfig.UI.MessengerArgs;
using GalaSoft.MvvmLight.Messaging;

namespace ReportingConfig.UI.ViewModels.ItemTemplates {
	public class QueueEntryViewModel : ViewModelBase {
		public QueueEntryViewModel() {
			Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
		}

		public int ReportId { get; set; }
		public int QueueId { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Backing value for ActiveFrom. It is public, so callers may set the DateTime directly and
		/// skip parsing.
		/// </summary>
		public DateTime activeFrom { get; set; }

		/// <summary>
		/// The setter accepts only the exact pattern day.month.year hour:minute:second with
		/// two-digit parts and a four-digit year. Any other text leaves DateTime.MinValue, because
		/// TryParseExact's result is assigned without checking. The getter uses DateTime's default
		/// ToString for the current culture, which need not match that pattern, so text read back
		/// may not parse again.
		/// </summary>
		public string ActiveFrom {
			get {
				return activeFrom.ToString();
			}
			set {
				DateTime result = default(DateTime);
				DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.CurrentUICulture, DateTimeStyles.None,
					out result);
				activeFrom = result;
			}
		}
		
		public DateTime activeTo { get; set; }

		/// <summary>
		/// Same parsing and formatting rules as ActiveFrom, applied to activeTo.
		/// </summary>
		public string ActiveTo {
			get {
				return activeTo.ToString();
			}
			set {
				DateTime result = default(DateTime);
				DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.CurrentUICulture, DateTimeStyles.None,
					out result);
				activeTo = result;
			}
		}
		
		
		
		public const string SelectedPropertyName = "Selected";
		private bool? selected;

		public bool? Selected {
			get {
				return selected;
			}
			set {
				if (selected == value) {
					return;
				}
				RaisePropertyChanging(SelectedPropertyName);
				selected = value;
				RaisePropertyChanged(SelectedPropertyName);
			}
		}

		private RelayCommand editQueueNumbersCommand;
		public RelayCommand EditQueueNumbersCommand {
			get {
				return editQueueNumbersCommand ?? (editQueueNumbersCommand = new RelayCommand(OnEditQueueNumbersCommand));
			}
		}

		private RelayCommand clickCommand;
		public RelayCommand ClickCommand {
			get {
				return clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));
			}
		}

		/// <summary>
		/// Hash and equality depend only on QueueId. QueueId must stay fixed while the entry is in
		/// a hash-based collection.
		/// </summary>
		public override int GetHashCode() {
			return QueueId;
		}
		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			if (obj.GetType() != GetType()) {
				return false;
			}
			return Equals((QueueEntryViewModel)obj);
		}

		protected bool Equals(QueueEntryViewModel other) {
			return QueueId == other.QueueId;
		}

		private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj) {
			Messenger.Default.Send(new QueueIgnoreChangesArgs {
				Id = QueueId
			});
		}

		private void OnEditQueueNumbersCommand() {
			Messenger.Default.Send(new QueueNumbersEditArgs {
				ReportId = ReportId,
				QueueId = QueueId
			});
		}

		/// <summary>
		/// A null state becomes false before sending, so listeners never receive null. The current
		/// value is reported without being toggled here.
		/// </summary>
		private void OnClickCommand() {
			if (!Selected.HasValue) {
				Selected = false;
			}
			Messenger.Default.Send(new QueueSelectedChangedArgs {
				ReportId = ReportId,
				Id = QueueId,
				Selected = selected
			});
		}
	}
}
