/*
 * Empty class with no members, so only its type can carry meaning.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using ReportingConfig.ModelsAndContracts;
using ReportingConfig.Business;

namespace ReportingConfig.UI.MessengerArgs
{
    public class ChangeDBConnectionArgs
    {
    }
}
