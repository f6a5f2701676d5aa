using System;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.Communication
{
    /// <summary>
    /// Shows prompts by broadcasting a DialogMessage instead of opening a MessageBox itself.
    /// </summary>
    public class DialogManager
    {
        public static void NotifyUser(String msg, string caption, MessageBoxButton buttons, MessageBoxImage icon,
            Action<MessageBoxResult> callback)
        {
            SiAuto.Main.EnterMethod(Level.Debug, "NotifyUser");
            SiAuto.Main.LogString("message", msg);
            var te = new DialogMessage(msg, callback)
            {
                Caption = caption,
                Button = buttons,
                Icon = icon
            };
            // Nothing is shown unless some view has registered for DialogMessage; the callback
            // receives the user's choice.
            Messenger.Default.Send(te); //Send this message to ALL listeners
            SiAuto.Main.LeaveMethod(Level.Debug, "NotifyUser");
        }
    }
}
