using System;
using System.Reflection;
using System.Windows.Input;

namespace System.Runtime.CompilerServices
{
    /// <summary>C# module initializers on .NET Framework 4.8, which does not declare the attribute.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace ReportingConfig.UI.Tests
{
    /// <summary>
    /// Lets Mono load the view models before any test touches them (a failed type load is not retried).
    /// </summary>
    internal static class MonoWpfLoading
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Prepare()
        {
            // Mono has no PresentationCore: MVVM Light's RelayCommand implements ICommand from there, which .NET
            // forwards to System.dll, so the load is answered with System.dll.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                new AssemblyName(args.Name).Name == "PresentationCore" ? typeof(ICommand).Assembly : null;
            MarkMessengerCleanupQueued();
        }

        /// <summary>
        /// Mono's Dispatcher.BeginInvoke is not implemented; the default messenger would queue its clean-up there
        /// on the first registration, so it is marked as queued.
        /// </summary>
        internal static void MarkMessengerCleanupQueued()
        {
            var messenger = Type.GetType("GalaSoft.MvvmLight.Messaging.Messenger, GalaSoft.MvvmLight");
            messenger.GetField("_isCleanupRegistered", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(messenger.GetProperty("Default").GetValue(null), true);
        }
    }
}
