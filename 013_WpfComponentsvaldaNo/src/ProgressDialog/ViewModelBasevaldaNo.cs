using System;
using GalaSoft.MvvmLight;

namespace WpfComponentsvaldaNo.ProgressDialog
{
    /// <summary>
    /// View model base for work that shows the progress dialog: RaiseWorkStartedEvent asks the view
    /// to show it (with ProgressDialogVm's title and message), RaiseWorkEndedEvent to close it.
    /// </summary>
    public class ViewModelBasevaldaNo : ViewModelBase
    {
        private ProgressDialogViewModel progressDialogVm = new ProgressDialogViewModel();

        public event EventHandler WorkStarted;

        public event EventHandler WorkEnded;

        public ProgressDialogViewModel ProgressDialogVm
        {
            get { return progressDialogVm; }
            set { progressDialogVm = value; }
        }

        protected void RaiseWorkStartedEvent()
        {
            var handler = WorkStarted;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected void RaiseWorkEndedEvent()
        {
            var handler = WorkEnded;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
