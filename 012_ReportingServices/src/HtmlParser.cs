/*
 * Declares a static class named HtmlParser that has no members.
 */
namespace ReportingServices
{
  public static class HtmlParser
  {
  }
}
