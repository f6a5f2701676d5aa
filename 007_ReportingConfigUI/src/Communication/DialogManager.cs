using System;
using System.Windows;
using Gurock.SmartInspect;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.Communication
{
    /// <summary>
    /// Class for the communication 
    /// </summary>
    public class DialogManager
    {
        /// <param name="callback">executed after the messageBox was closed by (anything but Cancel or red X) pushing the OK or yes and etc. button!</param>
        public static void NotifyUser(string msg, string caption, MessageBoxButton buttons, MessageBoxImage icon,
                                      Action<MessageBoxResult> callback)
        {
            Main.EnterMethod(Level.Debug, nameof(NotifyUser));
            Main.LogString("message", msg);

            // The dialog is shown by whichever recipient is registered for DialogMessage on
            // Messenger.Default. If no recipient is registered, nothing is shown and the callback
            // never runs.
            var notification = new DialogMessage(msg, callback) { Caption = caption, Button = buttons, Icon = icon };

            Messenger.Default.Send(notification);
            Main.LeaveMethod(Level.Debug, nameof(NotifyUser));
        }
    }
}
