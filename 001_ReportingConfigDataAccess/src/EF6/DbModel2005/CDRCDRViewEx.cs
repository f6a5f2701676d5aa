namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    /// <summary>
    /// Named only as a type by ReportConfigContext2005; nothing here reads its columns.
    /// </summary>
    public class CDRCDRViewEx
    {
    }
}
