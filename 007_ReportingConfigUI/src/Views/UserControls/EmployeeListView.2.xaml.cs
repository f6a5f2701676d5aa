/*
 * Employee list code-behind that attaches EmployeesVM from the locator and mirrors its busy state
 * with a progress dialog. The dialog returned on WorkStarted is kept in ProgressDialog because
 * WorkEnded needs that exact instance to close it.
 */
using System;
using System.Windows;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.ViewModels;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.Views.UserControls
    {
        /// <summary>
        /// Interaction logic for EmployeeListView.xaml
        /// </summary>
        public partial class EmployeeListView : BaseListView
        {
            public ProgressDialogvaldaNo ProgressDialog { get; set; }

            public EmployeeListView()
            {
                InitializeComponent();

                ViewModel = ((ViewModelLocator)Application.Current.Resources["Locator"]).EmployeesVM;
                // WorkStarted and WorkEnded are virtual, so these delegates bind to a subclass's
                // overrides if there are any.
                ViewModel.WorkStarted += WorkStarted;
                ViewModel.WorkEnded += WorkEnded;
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
