/*
 * Item view model for one row of a group list, built like the employee entry: an id, a name and a
 * selection flag with change notifications. Clicking the row or calling SetSelected sends the
 * group id in a VelvodexGroupSelectedChangedArgs message on the default messenger.
 */
namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
	using GalaSoft.MvvmLight;
	using GalaSoft.MvvmLight.Command;
	using GalaSoft.MvvmLight.Messaging;

	using ReportingConfig.UI.MessengerArgs;

	/// <summary>
	///   Display an entry of a list of groups.
	/// </summary>
	public class VelvodexGroupEntryViewModel : ViewModelBase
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

		public int VelvodexGroupId { get; set; }

		public string Name { get; set; }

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
				// Same-value assignments return here, raising neither PropertyChanging nor
				// PropertyChanged.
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
				// Lazily built once and cached in the field.
				return this.clickCommand
					   ?? (this.clickCommand = new RelayCommand(this.OnClickCommand));
			}
		}

		#endregion

		#region Public Methods

		public void SetSelected(bool value)
		{
			this.Selected = value;
			// This always sends the message, even when Selected was already equal to value.
			this.OnClickCommand();
		}

		#endregion

		#region Methods

		private void OnClickCommand()
		{
			Messenger.Default.Send(new VelvodexGroupSelectedChangedArgs { Id = this.VelvodexGroupId });
		}

		#endregion
	}
}
