/*
 * Holds a custom filter id as its single property, nothing else.
 */
namespace ReportingConfig.UI.MessengerArgs
{
  public class CustomFilterFieldsSaveArgs
  {
    public int CustomFilterId { get; set; }
  }
}
