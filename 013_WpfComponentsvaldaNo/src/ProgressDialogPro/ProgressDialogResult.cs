using System;
using System.ComponentModel;

namespace WpfComponentsvaldaNo.ProgressDialogPro
{
    /// <summary>
    /// Outcome of ProgressDialogProvaldaNo.Execute.
    /// </summary>
    public class ProgressDialogResult
    {
        public ProgressDialogResult(RunWorkerCompletedEventArgs e)
        {
            Cancelled = e.Cancelled;
            Error = e.Error;
            if (!Cancelled && Error == null) Result = e.Result;
        }

        public bool Cancelled { get; private set; }

        public Exception Error { get; private set; }

        public bool OperationFailed
        {
            get { return Error != null; }
        }

        public object Result { get; private set; }
    }
}
