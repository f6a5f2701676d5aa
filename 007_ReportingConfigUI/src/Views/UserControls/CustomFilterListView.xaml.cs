/*
 * Binds the custom filter view to the locator's custom-filters view model and shows a progress
 * dialog over the hosting window while that view model reports work. WorkStarted stores the dialog
 * in ProgressDialog, and WorkEnded closes that stored instance.
 */
using System;
using System.Windows;
using ReportingConfig.UI.ViewModels;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    /// Interaction logic for CustomFilterListView.xaml
    /// </summary>
    public partial class CustomFilterListView
    {
        #region PROPERTIES
        public ProgressDialogvaldaNo ProgressDialog { get; set; }



        #endregion

        public CustomFilterListView()
        {
            InitializeComponent();
            // The application resources must hold a ViewModelLocator under "Locator" before this
            // control is constructed.
            ViewModel = ((ViewModelLocator)Application.Current.Resources["Locator"]).CustomFiltersVM;
            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;
        }

        public virtual void WorkEnded(object sender, EventArgs e)
        {
            Window win = Window.GetWindow(this);
            ViewService.CloseProgressDialog(win, ProgressDialog);
        }

        public virtual void WorkStarted(object sender, EventArgs e)
        {
            Window win = Window.GetWindow(this);
            ProgressDialog = ViewService.ShowProgressDialog(win, ViewModel.ProgressDialogVm, true);
        }
    }
}
