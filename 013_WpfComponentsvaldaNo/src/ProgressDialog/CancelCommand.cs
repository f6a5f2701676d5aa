/*
 * Cancels the operation behind a progress dialog view model by calling Cancel on its TokenSource.
 * Execution is always allowed. It does nothing once the view model reports IsCancelled.
 */
using System;
using System.Windows.Input;

namespace WpfComponentsvaldaNo.ProgressDialog
{
    public class CancelCommand : ICommand
    {
        private ProgressDialogViewModel m_ViewModel;

        public CancelCommand(ProgressDialogViewModel viewModel)
        {
            m_ViewModel = viewModel;
        }

        #region Commandinterface

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Forwards subscriptions to CommandManager.RequerySuggested, so WPF re-queries CanExecute
        /// on its own input events.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            if (m_ViewModel.IsCancelled)
                return;

            // A missing token source is treated as a setup error and raised as an
            // ApplicationException rather than being ignored.
            if (m_ViewModel.TokenSource == null)
                throw new ApplicationException("ProgressDialogViewModel.TokenSource property is null");

            m_ViewModel.TokenSource.Cancel();
        }
        #endregion
       
    }
}
