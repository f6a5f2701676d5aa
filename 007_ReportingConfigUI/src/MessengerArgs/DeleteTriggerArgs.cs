/*
 * Wraps one Trigger from the Wrappers namespace in its Trigger property.
 */
using ReportingConfig.UI.Wrappers;

namespace ReportingConfig.UI.MessengerArgs
{
    public class DeleteTriggerArgs
    {
        public Trigger Trigger { get; set; }
    }
}
