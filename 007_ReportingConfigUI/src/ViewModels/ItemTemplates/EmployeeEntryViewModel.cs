/*
 * Item view model for one row of an employee list: it holds the row's id, name and number, keeps a
 * selection flag that raises change notifications, and sends the row's id on the default MVVM
 * Light messenger when the row is clicked or selected from code. The message carries only the id,
 * not the new selection state.
 */
namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
	using GalaSoft.MvvmLight;
	using GalaSoft.MvvmLight.Command;
	using GalaSoft.MvvmLight.Messaging;

	using ReportingConfig.UI.MessengerArgs;

	/// <summary>
	///   Display an entry of the employee list.
	/// </summary>
	public class EmployeeEntryViewModel : ViewModelBase
	{
		#region Public Fields

		/// <summary>The "Selected" property name.</summary>
		public const string SelectedPropertyName = "Selected";

		#endregion

		#region Private Fields

		/// <summary>
		/// The selected.
		/// </summary>
		private bool selected;

		/// <summary>
		///   The click command.
		/// </summary>
		private RelayCommand clickCommand;

		#endregion

		#region Public Properties

		public int DataProtectionEmployees_ID { get; set; }

		public string EmployeeName { get; set; }

		public string EmployeeNumber { get; set; }

		/// <summary>
		/// The Selected.
		/// </summary>
		public bool Selected
		{
			get
			{
				return this.selected;
			}

			set
			{
				// Assigning the current value returns early, so no change notifications are
				// raised.
				if (this.selected == value)
				{
					return;
				}

				this.RaisePropertyChanging(SelectedPropertyName);
				this.selected = value;
				this.RaisePropertyChanged(SelectedPropertyName);
			}
		}

		public RelayCommand ClickCommand
		{
			get
			{
				// Created on first read, then reused, so every binding gets the same instance.
				return this.clickCommand
					   ?? (this.clickCommand = new RelayCommand(this.OnClickCommand));
			}
		}

		#endregion

		#region Public Methods

		public void SetSelected(bool value)
		{
			this.Selected = value;
			// Unlike setting Selected, this always sends the message, even when the value was
			// unchanged.
			this.OnClickCommand();
		}

		#endregion

		#region Methods

		private void OnClickCommand()
		{
			Messenger.Default.Send(new EmployeeSelectedChangedArgs { Id = this.DataProtectionEmployees_ID });
		}

		#endregion
	}
}
