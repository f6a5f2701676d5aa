/*
 * Lets a progress dialog's cancel action stop the view model's running work by cancelling its
 * token source. Execute is always enabled, a click after cancellation is ignored, and a missing
 * token source throws.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.ViewModels.Models;
using ReportingConfig.UI.Views.Windows;
using Microsoft.Win32;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class CancelCommand : ICommand
    {
        private ProgressDialogViewModel m_ViewModel;

        public CancelCommand(ProgressDialogViewModel viewModel)
        {
            m_ViewModel = viewModel;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            // Once IsCancelled is true there is nothing to do, so repeated clicks are harmless; a
            // null TokenSource is raised as an error rather than silently ignored.
            if (m_ViewModel.IsCancelled) return;
            else if (m_ViewModel.TokenSource == null)
            {
                throw new ApplicationException("ProgressDialogViewModel.TokenSource property is null");
            }
            else
            {
                m_ViewModel.TokenSource.Cancel();
            }
        }
    }
}
