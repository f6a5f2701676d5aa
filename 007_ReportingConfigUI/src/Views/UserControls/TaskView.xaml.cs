/*
 * Handles the task editor's view-side behaviour. The password box is cleared when the selected
 * task changes. The email list is cleaned when its text box loses focus, and text box edits are
 * pushed to their bindings as they are typed. A progress dialog is shown between the view model's
 * WorkStarted and WorkEnded events: WorkStarted stores the dialog in ProgressDialog so that
 * WorkEnded closes that same one.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels;
using WpfComponentsvaldaNo.ProgressDialog;
using static ReportingConfig.ModelsAndContracts.Properties.RcLocalization;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    /// Interaction logic for TaskView.xaml
    /// </summary>
    public partial class TaskView
    {

        private static int _lastPasswordLength;
        private const string _emailSeparator = ";";

        public ProgressDialogvaldaNo ProgressDialog { get; set; }

        public TaskView()
        {
            InitializeComponent();
            Unloaded += OnUnloaded;
            Messenger.Default.Register<SelectedTaskChangingArgs>(this, OnSelectedTaskChanging);
            TxtBoxEmails.LostFocus += Validate;
            // The "Locator" application resource must be a ViewModelLocator; a missing or
            // different resource makes this line throw.
            ViewModel = ((ViewModelLocator)Application.Current.Resources["Locator"]).TaskVM;
            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;
        }

        /// <summary>
        /// Detaching stops the view model from calling into this control after it unloads.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            ViewModel.WorkStarted -= WorkStarted;
            ViewModel.WorkEnded -= WorkEnded;
        }

        private void OnSelectedTaskChanging(SelectedTaskChangingArgs obj)
        {
            PasswordBox.Clear();
        }

        private void Validate(object sender, RoutedEventArgs e)
        {
            var emails = TxtBoxEmails.Text;
            var filteredEmailsText = string.Empty;

            if (!string.IsNullOrEmpty(emails))
            {
                var emailSeparatorChar = _emailSeparator.First();

                var emailsArray = emails.Split(emailSeparatorChar);

                // The domain part must end in a dot followed only by letters.
                var regex = new Regex("^[_a-zA-Z0-9-]+(\\.[_a-zA-Z0-9-]+)*@[a-zA-Z0-9-]+(\\.[a-zA-Z0-9-]+)*(\\.[a-zA-Z]*)$");

                var wrongEmails = emailsArray
                    .Select(email => email.Trim())
                    .Where(emailTrim => !string.IsNullOrEmpty(emailTrim))
                    .Where(emailTrim => !regex.IsMatch(emailTrim))
                    .Aggregate(string.Empty, (current, emailTrim) => current + emailTrim + ", ");

                if (!string.IsNullOrEmpty(wrongEmails))
                {
                    // Removes the trailing ", " left by the aggregate.
                    wrongEmails = wrongEmails.TrimEnd(',', ' ');

                    MessageBox.Show(string.Format(Emails_ErrorMessage_Text, wrongEmails));
                }

                foreach (var e1 in emailsArray)
                {
                    var trim = e1.Trim();

                    // Entries are kept only if they don't occur in the error text. An empty entry
                    // always occurs, so blanks between separators are dropped.
                    filteredEmailsText += !wrongEmails.Contains(trim) ? (trim + "; ") : string.Empty;
                }

                TxtBoxEmails.Text = filteredEmailsText.TrimEnd(_emailSeparator.First(), ' ');
            }
        }

        /// <summary>
        /// Pushes each change to the source immediately; boxes without a Text binding are skipped.
        /// </summary>
        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBindingExpression = ((TextBox)sender).GetBindingExpression(TextBox.TextProperty);

            textBindingExpression?.UpdateSource();
        }

        public virtual void WorkEnded(object sender, EventArgs e)
        {
            var window = Window.GetWindow(this);
            ViewService.CloseProgressDialog(window, ProgressDialog);
        }

        public virtual void WorkStarted(object sender, EventArgs e)
        {
            ProgressDialog = ViewService.ShowProgressDialog(Window.GetWindow(this), ViewModel.ProgressDialogVm, true);
        }

    }
}
