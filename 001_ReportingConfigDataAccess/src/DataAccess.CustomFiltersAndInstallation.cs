/*
 * Gives the data-access class its custom-filter operations plus the SQL Server checks and setup
 * steps used when installing the ReportConfig database. Every method opens its own
 * ReportConfigContext2005 and disposes it before returning, so no tracked entities or state carry
 * over between calls. The filter methods change the many-to-many link between report configs and
 * custom filter options and commit with one SaveChanges. The installation methods run raw SQL and
 * return numeric or boolean codes. DoesUserHaveRights, CreateLogin and CheckLogin take a
 * caller-supplied connection string, while the rest use the class's stored connectionString.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using AutoMapper;
using Gurock.SmartInspect;
using ReportingConfig.DataAccess.EF6.DbModel2005;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using Infralution.Localization.Wpf;
using ReportingConfig.ModelsAndContracts.Properties;
using Mapper = AutoMapper.Mapper;

namespace ReportingConfig.DataAccess
{
    /// <summary>
    /// Manipulates data in database.
    /// </summary>
    public partial class DataAcces : IDataAccess
    {
        #region Custom filter methods

        /// <summary>
        /// Gets the CustomFilter from report.
        /// </summary>
        /// <param name="reportId">The reportId id.</param>
        /// <param name="customFilterId">Id of the custom filter.</param>
        /// <returns>Custom filter in report</returns>
        public CustomFilterDto GetCustomFilterInReportById(int reportId, int customFilterId)
        {
            using (var ctx = new ReportConfigContext2005(connectionString))
            {
                // The filter is mapped to its DTO first; the link check below only decides whether
                // its selection state is set.
                var customFilter = Mapper.Map<CustomFilter, CustomFilterDto>(ctx.CustomFilters.FirstOrDefault(q => q.CustomFilter_ID == customFilterId));

                // Collects the CustomFilter_ID of every option linked to the report and checks it
                // against this filter. Example: if report 7 links options of filters 3 and 5,
                // asking for filter 5 sets the selection, but filter 4 returns the DTO exactly as
                // mapped.
                if (ctx.CustomFilterOptions.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportId)).Select(qn => qn.CustomFilter_ID).ToList().Contains(customFilter.CustomFilter_ID))
                {
                    // The selected flag comes from IsAllCustomFilterFieldsSelectd, which opens its
                    // own query with the same two ids.
                    customFilter.SetSelected(IsAllCustomFilterFieldsSelectd(reportId, customFilterId));
                }

                return customFilter;
            }
        }

        /// <summary>
        /// Saves the custom filter.
        /// </summary>
        /// <param name="customFilter">The custom filter.</param>
        public void SaveCustomFilter(CustomFilterDto customFilter)
        {
            using (var ctx = new ReportConfigContext2005(connectionString))
            {
                var customFilterEnt = ctx.CustomFilters.FirstOrDefault(cf => cf.CustomFilter_ID == customFilter.CustomFilter_ID);

                // An unknown id changes nothing and saves nothing; only the name is copied from
                // the DTO.
                if (customFilterEnt != null)
                {
                    customFilterEnt.Name = customFilter.Name;
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Deletes a custom filter.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public void DeleteCustomFilter(int id)
        {
            using (var ctx = new ReportConfigContext2005(connectionString))
            {
                var customFilter = ctx.CustomFilters.FirstOrDefault(cf => cf.CustomFilter_ID == id);
                // ToList materialises the options first, so the loops below do not modify
                // collections while the query is still enumerating.
                foreach (var cFO in ctx.CustomFilterOptions.Where(cf => cf.CustomFilter_ID == id).ToList())
                {
                    // The inner ToList copies the report list because each Remove call also
                    // changes cFO.ReportConfigs through the many-to-many relationship.
                    foreach (var rc in cFO.ReportConfigs.ToList())
                    {
                        // Removing the option from each report's collection deletes the join rows
                        // on SaveChanges. The option entities themselves are not removed here.
                        rc.CustomFilterOptions.Remove(cFO);
                    }
                }
                // The filter is removed in the same SaveChanges as the unlinking, so both changes
                // are committed together.
                ctx.CustomFilters.Remove(customFilter);
                ctx.SaveChanges();
            }
        }

        /// <summary>
        /// Links every option of the given filter to the report. If the report does not exist,
        /// nothing is changed or saved.
        /// </summary>
        public void AssignAllCustomFilterFields(int reportId, int customFilterId)
        {
            using (ReportConfigContext2005 ctx = new ReportConfigContext2005(connectionString))
            {
                ReportConfig report = ctx.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);

                if(report != null)
                {
                    // Include loads each option's ReportConfigs so EF tracks the existing links
                    // when the report is added to them.
                    foreach (var cFO in ctx.CustomFilterOptions.Where(qn => qn.CustomFilter_ID == customFilterId).Include(qn => qn.ReportConfigs).ToList())
                    {
                        report.CustomFilterOptions.Add(cFO); 
                    }

                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Reverses AssignAllCustomFilterFields by unlinking every option of the filter from the
        /// report. The options and the filter stay in the database.
        /// </summary>
        public void DeassignAllCustomFilterFields(int reportId, int customFilterId)
        {
            using (ReportConfigContext2005 ctx = new ReportConfigContext2005(connectionString))
            {
                ReportConfig report = ctx.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);

                if (report != null)
                {
                    foreach (var cFO in ctx.CustomFilterOptions.Where(qn => qn.CustomFilter_ID == customFilterId).Include(qn => qn.ReportConfigs).ToList())
                    {
                        report.CustomFilterOptions.Remove(cFO);
                    }

                    ctx.SaveChanges();
                }
            }
        }

        #endregion

        /// <summary>
        /// Executes the SQL query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Execute an arbitrary SQL query.</returns>
        private List<ColumnDto> SqlQuery(string query)
        {
            using (ReportConfigContext2005 ctx = new ReportConfigContext2005(connectionString))
            {
                // In ADO.NET a CommandTimeout of 0 means the command waits with no time limit.
                ctx.Database.CommandTimeout = 0;
                return ctx.Database
                          .SqlQuery<ColumnDto>(query)
                          .ToList();
            }
        }

        /// <summary>
        /// Returns true only when the login behind connString is a sysadmin. The SQL yields the
        /// text 'True' or 'False', which Convert.ToBoolean parses.
        /// </summary>
        public bool DoesUserHaveRights(string connString)
        {
            using (ReportConfigContext2005 ctx = new ReportConfigContext2005(connString))
            {
                try
                {
                    return Convert.ToBoolean(ctx.Database
                                                .SqlQuery<StringQueryDto>("IF (SELECT COUNT(*) FROM sys.syslogins WHERE Name = SYSTEM_USER AND sysadmin = 1) = 1 " +
                                                                          "BEGIN " +
                                                                          "SELECT 'True' AS ReturnValue " +
                                                                          "END " +
                                                                          "ELSE " +
                                                                          "BEGIN " +
                                                                          "SELECT 'False' AS ReturnValue " +
                                                                          "END").ToList()
                                                .First().ReturnValue);
                }
                catch (Exception)
                {
                    // Any failure, such as no connection or missing rights to read sys.syslogins,
                    // is reported as false rather than thrown.
                    return false;
                }
            }
        }

        /// <summary>
        /// Creates the named login and gives it the sysadmin role only if it does not exist yet. It
        /// returns ExecuteSqlCommand's result, or -2 after logging an exception.
        /// </summary>
        public int CreateLogin(string connString)
        {
            using (ReportConfigContext2005 ctx = new ReportConfigContext2005(connString))
            {
                try
                {
                    // DoNotEnsureTransaction keeps EF from wrapping the batch in its own
                    // transaction.
                    return ctx.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction,
                                                          @"IF NOT EXISTS (SELECT * FROM sys.syslogins WHERE Name = 'valdaNo') " +
                                                          "BEGIN " +
                                                          "CREATE LOGIN [valdaNo] WITH PASSWORD=N'<password>', DEFAULT_DATABASE=[master], CHECK_EXPIRATION=OFF, CHECK_POLICY=OFF " +
                                                          "EXEC master..sp_addsrvrolemember @loginame = N'valdaNo', @rolename = N'sysadmin' " +
                                                          "END ");
                }
                catch (Exception ex)
                {
                    SiAuto.Main.LogException(ex);
                    return -2;
                }
            }
        }

        /// <summary>
        /// Reads the installation progress value from ReportConfig.dbo.ConfigurationProgress and
        /// returns the value from the last row the query yields.
        /// </summary>
        public int GetDbInstallationStatus()
        {
            using (ReportConfigContext2005 ctx = new ReportConfigContext2005(connectionString))
            {
                try
                {
                    return ctx.Database
                              .SqlQuery<IntQueryDto>("SELECT Progress AS ReturnValue FROM ReportConfig.dbo.ConfigurationProgress").ToList()
                              .Last().ReturnValue;
                }
                catch (Exception ex)
                {
                    // The log text shows this is expected while the database is still missing, so
                    // the error is logged and 0 is returned.
                    SiAuto.Main.LogException("GetDbInstallationStatus Exception, ignore if we were just too fast (aka ReportConfig not created yet)", ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns a status code. 0 means the ReportConfig database already exists. -1 means it is
        /// missing and the caller is not a sysadmin. For a sysadmin, -2 means the server allows
        /// mixed authentication (IsIntegratedSecurityOnly = 0) and -3 means Windows authentication
        /// only.
        /// </summary>
        public int CheckLogin(string connString)
        {
            using (ReportConfigContext2005 ctx = new ReportConfigContext2005(connString))
            {
                // Unlike DoesUserHaveRights, this method has no catch, so connection or query
                // errors reach the caller. Last takes the final row of the result.
                return
                    Convert.ToInt32(ctx.Database
                         .SqlQuery<StringQueryDto>("IF EXISTS (SELECT * FROM sys.databases  WHERE Name = 'ReportConfig') " +
                                                   "BEGIN " +
                                                   "SELECT '0' AS ReturnValue " +
                                                   "END " +
                                                   "ELSE " +
                                                   "BEGIN " +
                                                   "IF (SELECT COUNT(*) FROM sys.syslogins WHERE Name = SYSTEM_USER AND sysadmin = 1) = 1 " +
                                                   "BEGIN " +
                                                   "DECLARE @LoginMode int  " +
                                                   "SET @LoginMode = (SELECT CAST(SERVERPROPERTY('IsIntegratedSecurityOnly') AS int)) " +
                                                   "IF @LoginMode = 0 SELECT '-2' AS ReturnValue " +
                                                   "IF @LoginMode = 1 SELECT '-3' AS ReturnValue" +
                                                   "\tEND " +
                                                   "ELSE " +
                                                   "BEGIN " +
                                                   "SELECT '-1' AS ReturnValue " +
                                                   "END " +
                                                   "END").ToList()
                         .Last().ReturnValue);
            }
        }
       
        public int UpdateZeroConfig()
        {
            using (ReportConfigContext2005 ctx = new ReportConfigContext2005(connectionString))
            {
                // Passes true to the context's UpdateZeroConfig and returns the integer that
                // method produces.
                return ctx.UpdateZeroConfig(true);
            }
        }
 
        public void CreateLinkedServer()
        {
            using (ReportConfigContext2005 ctx = new ReportConfigContext2005(connectionString))
            {
                // Runs the CreateLinkedServer stored procedure in the ReportConfig database
                // without an EF-managed transaction, and ignores its result.
                ctx.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC ReportConfig.dbo.CreateLinkedServer");
            }
        }
    }
}
