/*
 * Runs a database connection window. Messenger messages drive it to hide or show itself, clear the
 * password after a failed login, show install progress, open a first-configuration dialog, or hand
 * over to the main window. The constructor subscribes the view model's WorkStarted and WorkEnded
 * events and registers for all messages. OnClosing undoes both. The static main window reference
 * is shared by all instances.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.Windows;

namespace ReportingConfig.UI.Views.Windows
{
     /// <summary>
     /// Interaction logic for DbConnectionView.xaml
     /// </summary>
     public partial class DbConnectionView
     {
          /// <summary>
          /// Static, so every instance sees the value set by the last parent constructor; stays
          /// null when only the parameterless constructor is used.
          /// </summary>
          private static MainWindow mainWindow;

          public DbConnectionView()
          {
               this.InitializeComponent();
               // These registrations last until OnClosing unregisters this instance.
               Messenger.Default.Register<MainWindowShowArgs>(this, OnMainWindowShow);
               Messenger.Default.Register<WrongLogInDataArgs>(this, OnWrongLogInData);
               Messenger.Default.Register<AskForDbBasicConfiguration>(this, OnAskForDbBasicConfiguration);
               Messenger.Default.Register<StringQueryDto>(this, OnStringQuery);
               Messenger.Default.Register<HideDbConnectionViewArgs>(this, this.hideWindow);
               Messenger.Default.Register<ShowDbConnectionViewArgs>(this, this.showWindow);

			var viewModel = this.DataContext;
			// The cast throws if DataContext holds another type, and a null DataContext fails on
			// the next line.
			this.ViewModel = (DbConnectionViewModel)viewModel;
               ViewModel.WorkStarted += this.WorkStarted;
               ViewModel.WorkEnded += this.WorkEnded;
               this.TxtBoxServerName.Focus();
          }
          private void OnStringQuery(StringQueryDto obj)
          {
               // Marshalled to the UI thread because the message may be sent from a worker thread;
               // a ReturnValue of 40 ends the label with " (40%)".
               Application.Current.Dispatcher.Invoke(new Action(() => lblDbInstallationProgress.Content = RcLocalization.DbConnection_Label_Info + " (" + obj.ReturnValue + "%)"));
          }

          private void OnAskForDbBasicConfiguration(AskForDbBasicConfiguration obj)
          {
               SiAuto.Main.EnterMethod(Level.Debug, this, "OnAskForDbBasicConfiguration");
               // Sent through the messenger rather than calling Hide directly, so every registered
               // instance hides before the modal dialog opens.
               Messenger.Default.Send(new HideDbConnectionViewArgs());
               ShowFirstConfigDialog();
               SiAuto.Main.LeaveMethod(Level.Debug, this, "OnAskForDbBasicConfiguration");
          }

          public DbConnectionView(MainWindow parent)
          : this()
          {
               mainWindow = parent;
          }

          void OnWrongLogInData(WrongLogInDataArgs args)
          {
               TxtPassword.Clear();
          }

          public void Connect(int connectionId, object target)
          {
          }

          private void OnMainWindowShow(MainWindowShowArgs obj)
          {
               // Without a parent a new main window is created and shown; with one, it is told the
               // connection changed. This window closes in both cases.
               if (mainWindow == null)
               {
                    mainWindow = new MainWindow();
                    mainWindow.Show();
               }
               else
               {
                    Messenger.Default.Send(new DbConnectionChangedArgs());
               }
               this.Close();
          }

          /// <summary>
          /// The password never goes through a binding: the box hands its SecureString to the view
          /// model, which reads it on Connect.
          /// </summary>
          private void TxtPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
          {
               ((DbConnectionViewModel)DataContext).PasswordSecured = ((PasswordBox)e.OriginalSource).SecurePassword;
          }

          private void BtnCancel_Click(object sender, RoutedEventArgs e)
          {
               this.Close();
          }

          private void DbConnectionView_OnLoaded(object sender, RoutedEventArgs e)
          {
          }

          private void CmbReportTypes_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
          {
               // Skips the update when TxtUsername is not yet assigned, as can happen if selection
               // changes while the window is still being built.
               if (TxtUsername != null)
               {
                    AuthenticationType authenticationType;
                    // Assumes at least one added item; anything that is not an AuthenticationType
                    // falls to the Windows-user branch.
                    authenticationType = e.AddedItems[0] as AuthenticationType;

                    if (authenticationType != null && authenticationType.Code == AuthenticationCode.SQL_SERVER_AUTHENTICATION)
                    {
                         TxtUsername.Text = string.Empty;
                    }
                    else
                    {
                         // Fills in the current Windows account, for example "CORP\jsmith",
                         // because non-SQL authentication uses it.
                         TxtUsername.Text = System.Environment.UserDomainName + "\\" +
                                            System.Environment.UserName;
                    }
               }
          }

          protected override void OnClosing(CancelEventArgs e)
          {
               var viewModel = this.DataContext;
			this.ViewModel = (DbConnectionViewModel)viewModel;
               // Re-reads DataContext so the same view model the constructor subscribed to is
               // unsubscribed.
               ViewModel.WorkStarted -= this.WorkStarted;
               ViewModel.WorkEnded -= this.WorkEnded;
               base.OnClosing(e);
               // Messenger registrations stay if a handler cancelled the close, but the work
               // events above are already detached.
               if (!e.Cancel)
               {
                    Messenger.Default.Unregister(this);
               }
          }

          private void showWindow(ShowDbConnectionViewArgs args)
          {
               Show();
          }

          private void hideWindow(HideDbConnectionViewArgs args)
          {
               Hide();
          }
          private void ShowFirstConfigDialog()
          {
               SiAuto.Main.EnterMethod(Level.Debug, this, "ShowFirstConfigDialog");
               var firstConfigDialog = new FirstConfigDialogView();
               firstConfigDialog.Owner = this;
               SiAuto.Main.LogMessage("Show FirstConfigDialog window.");
               // Blocks until the dialog closes while this window stays hidden.
               firstConfigDialog.ShowDialog();
               SiAuto.Main.LeaveMethod(Level.Debug, this, "ShowFirstConfigDialog");
          }
     }
}
