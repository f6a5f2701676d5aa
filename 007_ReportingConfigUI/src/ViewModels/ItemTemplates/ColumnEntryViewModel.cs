/*
 * Holds one column's position, alias and selection for a list entry and reports changes to other
 * view models through the default MvvmLight messenger. In Edit mode, a changed Position or Alias
 * sends a message tagged with ColumnId, and a Position change also sets IsPositionDirty. In any
 * other mode these values are stored and bound without any message. A change to Selected only
 * updates bindings; the selection message comes from the click command or SetSelected. Modus must
 * therefore be set before the values are changed if those changes are to be reported.
 */
namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
	using GalaSoft.MvvmLight;
	using GalaSoft.MvvmLight.Command;
	using GalaSoft.MvvmLight.Messaging;
	using UI;
	using Enums;
	using MessengerArgs;

	public class ColumnEntryViewModel : ViewModelBase
	{
		#region Properties

		#region Position

		public const string PositionPropertyName = "Position";
		private int position;

		#endregion

		#region Alias

		public const string AliasPropertyName = "Alias";
		private string alias;

		#endregion

		#region Selected

		public const string SelectedPropertyName = "Selected";
		private bool selected;

		#endregion

		public int ColumnId { get; set; }
		public string ColumnName { get; set; }

        public string ColumnCode { get; set; }
		public Mode Modus { get; set; }
		public bool IsPositionDirty { get; set; }

		public int Position
		{
			get
			{
				return position;
			}

			set
			{
				// An equal value returns here, before any event or message, so re-assigning the
				// current position neither marks it dirty nor notifies receivers.
				if (position == value)
				{
					return;
				}

				RaisePropertyChanging(PositionPropertyName);
				position = value;

				if (Modus == Mode.Edit)
				{
					// Nothing in this class resets this flag once it is set.
					IsPositionDirty = true;
					Messenger.Default.Send(new ColumnPositionChangedArgs { Id = ColumnId, Position = position });
				}

				// Update bindings, no broadcast
				RaisePropertyChanged(PositionPropertyName);
			}
		}

		public string Alias
		{
			get
			{
				return alias;
			}

			set
			{
				if (alias == value)
				{
					return;
				}

				RaisePropertyChanging(AliasPropertyName);
				alias = value;

				if (Modus == Mode.Edit)
				{
					// The message carries ColumnName as well as the new alias, and is sent before
					// bindings are updated.
					Messenger.Default.Send(new ColumnAliasChangedArgs() { Id = ColumnId, Name = ColumnName, Alias = alias });
				}

				// Update bindings, no broadcast
				RaisePropertyChanged(AliasPropertyName);
			}
		}

		public bool Selected
		{
			get
			{
				return selected;
			}

			set
			{
				if (selected == value)
				{
					return;
				}

				RaisePropertyChanging(SelectedPropertyName);
				selected = value;

				// Update bindings, no broadcast
				RaisePropertyChanged(SelectedPropertyName);
			}
		}

		#endregion

		/// <summary>
		/// The ClickCommand.
		/// </summary>
		private RelayCommand clickCommand;

		/// <summary>
		/// Gets the ClickCommand.
		/// </summary>
		public RelayCommand ClickCommand
		{
			get
			{
				// The command is created on first access and the same instance is reused
				// afterwards.
				return clickCommand
					   ?? (clickCommand = new RelayCommand(OnClickCommand));
			}
		}

		/// <summary>
		/// Sets the value and then sends the same message a click would; the message carries only
		/// ColumnId, not the new selection state.
		/// </summary>
		public void SetSelected(bool value)
		{
			Selected = value;
			OnClickCommand();
		}

		private void OnClickCommand()
		{
			Messenger.Default.Send(new ColumnSelectedChangedArgs() { Id = ColumnId });
		}
	}
}
