/*
 * Backs one custom filter row of a report: it holds the filter's ids and display texts, tracks a
 * three-state selection, and turns each row action into a message on the default MvvmLight
 * messenger instead of doing the work itself. Selecting, editing fields, editing, and deleting
 * after a Yes answer each send a message carrying CustomFilterId; selecting and field editing also
 * carry ReportId. Each instance also listens for ReportConfigIgnoreChangesArgs and answers with a
 * CustomFilterIgnoreChangesArgs for its own filter. Equality and hashing use CustomFilterId alone,
 * so two rows with the same id count as the same filter in collections.
 */
using System.Windows;
using AutoMapper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.Windows;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class CustomFilterEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// The <see cref="Selected" /> property's name.
        /// </summary>
        public const string SelectedPropertyName = "Selected";

        /// <summary>
        /// Nullable so the row can show an undetermined state; OnClickCommand turns null into false
        /// before reporting.
        /// </summary>
        private bool? selected;

        private RelayCommand editCustomFilterFieldsCommand;

        private RelayCommand clickCommand;

        private RelayCommand deleteCommand;
        private RelayCommand editCommand;
        
        public CustomFilterEntryViewModel()
        {
            // Registration happens in the constructor, so every row that is created answers each
            // report-wide ignore-changes broadcast with its own id.
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
        }

        public int ReportId { get; set; }

        public int CustomFilterId { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string ActiveFrom { get; set; }
        public string ActiveTo { get; set; }

        /// <summary>
        /// Gets or sets the selected
        /// </summary>
        public bool? Selected
        {
            get => selected;
            set
            {
                // Equal values return early, so bindings writing back the same value raise no
                // change notifications.
                if (selected == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedPropertyName);
                selected = value;
                RaisePropertyChanged(SelectedPropertyName);
            }
        }

        /// <summary>
        /// Each command is created on first access and then reused, so bindings always receive the
        /// same instance.
        /// </summary>
        public RelayCommand EditCustomFilterFieldsCommand => editCustomFilterFieldsCommand ??
                                                             (editCustomFilterFieldsCommand =
                                                                 new RelayCommand(OnEditCustomFilterFieldsCommand));

        public RelayCommand ClickCommand => clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));

        public override int GetHashCode()
        {
            // The hash is the id itself, matching Equals, so CustomFilterId has to stay unchanged
            // while the row sits in a hashed collection.
            return CustomFilterId;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type match is required, so an instance of a derived type with the same id
            // is not equal.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((CustomFilterEntryViewModel) obj);
        }

        protected bool Equals(CustomFilterEntryViewModel other)
        {
            return CustomFilterId == other.CustomFilterId;
        }

        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            Messenger.Default.Send(new CustomFilterIgnoreChangesArgs { Id = CustomFilterId });
        }

        private void OnEditCustomFilterFieldsCommand()
        {
            Messenger.Default.Send(new CustomFilterFieldsEditArgs { ReportId = ReportId, CustomFilterId = CustomFilterId });
        }

        private void OnClickCommand()
        {
            // Example: null becomes false and the message carries false, while true or false is
            // sent unchanged; the null-to-false change raises its notifications before the message
            // goes out.
            if (Selected == null)
            {
                Selected = false;
            }

            Messenger.Default.Send(new CustomFilterSelectedChangedArgs{ReportId = ReportId, Id = CustomFilterId, Selected = selected});
        }

        public RelayCommand DeleteCommand => deleteCommand ??
                                             (deleteCommand = new RelayCommand(OnDeleteCommand));
        
        private void OnDeleteCommand()
        {
            // Blocks until the user answers; the filter name is inserted into the localized
            // confirmation text.
            var result = MessageBox.Show(
                string.Format(RcLocalization.CustomFilter_DeleteMessage_Confirm_Text,
                    Name),
                RcLocalization.CustomFilter_DeleteMessage_Confirm_Caption,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            // Any result other than Yes, including closing the box, cancels without sending the
            // delete message.
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            Messenger.Default.Send(new CustomFilterDeleteArgs { Id = CustomFilterId });

        }

        public RelayCommand EditCommand => editCommand ?? (editCommand = new RelayCommand(OnEditCommand));

        private void OnEditCommand()
        {
            Messenger.Default.Send(new CustomFilterEditArgs { Id = CustomFilterId, Name = Name});
        }
    }
}
