/*
 * Code-behind for the task editor. A progress dialog follows the view model's WorkStarted and
 * WorkEnded events, and the e-mail box is checked and rewritten when it loses focus. The default
 * Messenger links the editor to the rest of the UI: a selected-task change clears the password,
 * and a trigger row's delete button sends a DeleteTriggerArgs message. Unloading detaches the work
 * handlers that the constructor attached.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels;
using ReportingConfig.UI.ViewModels.UserControls;
using WpfComponentsvaldaNo.ProgressDialog;
using ProgressDialog = WpfComponentsvaldaNo.ProgressDialog.ProgressDialogvaldaNo;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    /// Interaction logic for TaskView.xaml
    /// </summary>
    public partial class TaskView
    {
        public ProgressDialog ProgressDialog { get; set; }

        private static int _lastPasswordLength;
        /// <summary>
        /// Only the semicolon splits addresses; the rebuilt text joins them with a semicolon and a
        /// space.
        /// </summary>
        private const string _emailSeparator = @";";

        public TaskView()
        {
            InitializeComponent();
            Unloaded += OnUnloaded;
            // Registered with this control as recipient, so each SelectedTaskChangingArgs sent on
            // the default Messenger clears the password box.
            Messenger.Default.Register<SelectedTaskChangingArgs>(this, OnSelectedTaskChanging);
            TxtBoxEmails.LostFocus += Validate;
            ViewModel = ((ViewModelLocator) Application.Current.Resources[@"Locator"]).TaskVM;
            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;
            
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            ViewModel.WorkStarted -= WorkStarted;
            ViewModel.WorkEnded -= WorkEnded;
        }

        public void Connect(int connectionId, object target)
        {
        }

        private void OnSelectedTaskChanging(SelectedTaskChangingArgs obj)
        {
            PasswordBox.Clear();
        }

        private void Validate(object sender, RoutedEventArgs e)
        {
            var mailtext = TxtBoxEmails.Text;
            var tmpMailtext = string.Empty;

                if (!string.IsNullOrEmpty(mailtext))
                {
                    var emailList = mailtext.Split(_emailSeparator.ToCharArray());
                    //Check Invalid emails
                    var emailregex = new Regex("^[_a-zA-Z0-9-]+(\\.[_a-zA-Z0-9-]+)*@[a-zA-Z0-9-]+(\\.[a-zA-Z0-9-]+)*(\\.[a-zA-Z]{2,4})$");
                    // Builds one string from every trimmed, non-empty entry that the pattern
                    // rejects, each followed by ", ". The pattern wants dot-separated word parts,
                    // an @, dot-separated domain labels and a final label of two to four letters.
                    var emailInvalidFormatList = emailList.Select((
                        email) => email.Trim())
                        .Where((emailTrim) => !string.IsNullOrEmpty(emailTrim))
                        .Where((emailTrim) => !emailregex.IsMatch(emailTrim))
                        .Aggregate(string.Empty, (current, emailTrim) => current + emailTrim + @", ");

                    //Show a messagebox containing invalid emails
                    if (!string.IsNullOrEmpty(emailInvalidFormatList))
                    {
                        emailInvalidFormatList = emailInvalidFormatList.TrimEnd(',', ' ');
                        MessageBox.Show(string.Format(RcLocalization.Emails_ErrorMessage_Text, emailInvalidFormatList));
                    }

                    foreach (var email in emailList)
                    {
                        var emailtrim = email.Trim();
                        tmpMailtext += !emailInvalidFormatList.Contains(emailtrim) ? emailtrim + @"; " : string.Empty;
                    }
                    TxtBoxEmails.Text = tmpMailtext.TrimEnd(@";".First(), ' ');
                }
        }

        /// <summary>
        /// The password never goes through a binding: the box hands its SecureString to the view
        /// model, which passes it on as the report's PDF password when the task is saved.
        /// </summary>
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((TaskViewModel)ViewModel).PasswordSecured = ((System.Windows.Controls.PasswordBox)e.OriginalSource).SecurePassword;
        }

        /// <summary>
        /// The row's delete button removes its trigger from the task's trigger list.
        /// </summary>
        private void BtnDeleteTrigger_OnClick(object sender, RoutedEventArgs e)
        {
            // The cast expects the button's DataContext to be the row's Wrappers.Trigger; the
            // removal itself is left to whichever Messenger recipient handles DeleteTriggerArgs.
            Messenger.Default.Send(new DeleteTriggerArgs { Trigger = (Wrappers.Trigger)((Button)sender).DataContext });
        }

        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Pushes the text to its binding source on every change instead of waiting for the
            // binding's own update trigger; the expression is null when Text has no binding.
            var exp = ((TextBox)sender).GetBindingExpression(TextBox.TextProperty);
            exp?.UpdateSource();
        }

        public virtual void WorkEnded(object sender, EventArgs e)
        {
            ViewService.CloseProgressDialog(Window.GetWindow(this), ProgressDialog);
        }

        public virtual void WorkStarted(object sender, EventArgs e)
        {
            ProgressDialog = ViewService.ShowProgressDialog(Window.GetWindow(this), ViewModel.ProgressDialogVm, true);
        }
    }
}
