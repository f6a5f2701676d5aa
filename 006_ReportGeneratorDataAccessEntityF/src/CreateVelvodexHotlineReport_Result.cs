namespace ReportGenerator.DataAccess.EntityFramework
{
    /// <summary>
    /// Named only as a type by ReportConfigContext; nothing reads its columns.
    /// </summary>
    public partial class CreateVelvodexHotlineReport_Result
    {
    }
}
