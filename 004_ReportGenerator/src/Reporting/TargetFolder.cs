/*
 * Kinds of output folder: regular reports, live output and Json output.
 */
namespace ReportGenerator.Reporting
{
    public enum TargetFolder
    {
        Reports = 0,
        Live    = 1,
        Json    = 2,
    }
}
