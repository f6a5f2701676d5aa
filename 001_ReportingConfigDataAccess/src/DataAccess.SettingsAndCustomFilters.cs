/*
 * Reads and writes reporting settings through short-lived Entity Framework contexts built from the
 * stored connection string, and maps entities to DTOs with AutoMapper. The settings covered are
 * database retention periods, report templates, the active SQL Server language and mail server
 * values. It also manages custom filters, whose options pair one filter with one filter field, and
 * the links between those options and a report configuration. Each public method opens and
 * disposes its own context, so no entity state survives between calls. Writes become visible only
 * at the single SaveChanges call at the end of each method.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using AutoMapper;
using Gurock.SmartInspect;
using ReportingConfig.DataAccess.EF6.DbModel2005;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Security;

namespace ReportingConfig.DataAccess
{
    public partial class DataAcces : IDataAccess
    {
        #region interface methods

        /// <summary>
        /// Returns the retention-period rows linked to the given report through their ReportConfigs
        /// collection; a report with no links yields an empty list.
        /// </summary>
        public List<DatabaseDto> GetAllDatabases (int reportID)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(connectionString))
            {
                List<DataProtectionRetentionPeriod> EFDbs = reportDbContext.DataProtectionRetentionPeriods
                    .Where(rp => rp.ReportConfigs.Any(rc => rc.ReportConfig_ID == reportID)).ToList();
                List <DatabaseDto> onlyNecessaryProps = Mapper.Map<List<DataProtectionRetentionPeriod>, List<DatabaseDto>>(EFDbs);
                return onlyNecessaryProps;
            }
        }

        /// <summary>
        /// Requires an existing ID: FirstOrDefault returns null for an unknown ID, and the
        /// assignment below then throws before anything is saved.
        /// </summary>
        public void SetDatabaseRetentionPeriod (int dataProtectionRetentionPeriod_ID, int retentionPeriod)
        {
            SiAuto.Main.LogMessage(string.Format("setting retention period for DPRP ID {0} and retention period {1}",
                dataProtectionRetentionPeriod_ID, retentionPeriod));
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(connectionString))
            {
                DataProtectionRetentionPeriod foundItem =
                    reportDbContext.DataProtectionRetentionPeriods.FirstOrDefault(
                        rp => rp.DataProtectionRetentionPeriod_ID == dataProtectionRetentionPeriod_ID);

                foundItem.RetentionPeriod = retentionPeriod;
                reportDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// All pairs are applied to tracked entities in one context and stored by one SaveChanges.
        /// An unknown ID therefore throws before any pair is written. If the same ID appears twice,
        /// for example (7, 30) and then (7, 90), both lookups return the same tracked entity, so
        /// the stored value is 90.
        /// </summary>
        public void SetDatabaseRetentionPeriods(List<KeyValuePair<int, int>> idPeriodPairs)
        {
            SiAuto.Main.LogMessage(string.Format("setting {0} retention periods",
                idPeriodPairs.Count));
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(connectionString))
            {
                idPeriodPairs.ForEach((idAndPeriod) =>
                {
                    DataProtectionRetentionPeriod foundItem =
                        reportDbContext.DataProtectionRetentionPeriods.FirstOrDefault(
                            rp => rp.DataProtectionRetentionPeriod_ID == idAndPeriod.Key);

                    foundItem.RetentionPeriod = idAndPeriod.Value;
                });

                reportDbContext.SaveChanges();
            }

        }

        /// <summary>
        /// Copies the SecureString into a BSTR and then into a managed string, encodes it as UTF-8
        /// and returns Base64. A null password gives an empty string instead of an exception.
        /// </summary>
        private string SecurePasswodToBase64 (SecureString password)
        {
            if (password == null)
                return string.Empty;

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(Marshal.PtrToStringBSTR(Marshal.SecureStringToBSTR(password))));
        }

        /// <summary>
        /// Only active templates match, and they must belong to the given report type and have
        /// exactly the given type value.
        /// </summary>
        public List<ReportTemplateDto> GetAllReportTemplates(int reportTypeId, int templateType)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(connectionString))
            {
                // Caution! removed the predicate t.Type != ((int)enumReportTemplateType.layout),
                // so we can use this method to load all kinds of parts of the template

                List<ReportTemplateDto> reportTemplatesInActualReporttype =
                    Mapper.Map<List<ReportTemplate>, List<ReportTemplateDto>>(
                    reportDbContext.ReportTemplates.Where(t => t.ReportType_ID == reportTypeId && t.Active && t.Type == templateType).ToList());
                return reportTemplatesInActualReporttype;
            }
        }

        /// <summary>
        /// The new template is stored as active with only its name and type set.
        /// </summary>
        public void AddReportTemplate(string template, int type)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(connectionString))
            {
                reportDbContext.ReportTemplates.Add(new ReportTemplate
                {
                    Name = template,
                    Type = type,
                    Active = true
                });
                reportDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Every method reads this field when it creates its context, so a new value applies to all
        /// later calls.
        /// </summary>
        public void SetConnectionString(string connStr)
        {
            this.connectionString = connStr;
        }

        public string GetConnectionString()
        {
            return this.connectionString;
        }

        public List<SqlServerLanguageDto> GetAllSqlServerLanguages()
        {
            using(ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(this.connectionString))
            {
                return Mapper.Map<List<SqlServerLanguage>,List<SqlServerLanguageDto>>(reportDbContext.SqlServerLanguages.ToList());
            }
        }

        /// <summary>
        /// Moves the active flag from the current language to the requested one. First throws if no
        /// language is active or the ID is unknown. If the requested language is already active,
        /// both queries return the same tracked entity: it is set to false and then true, so it
        /// stays active.
        /// </summary>
        public void UpdateSqlServerLanguage(SqlServerLanguageDto newSqlServerLanguage)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(this.connectionString))
            {
                SqlServerLanguage firstActive = reportDbContext.SqlServerLanguages.First(
                    sl => sl.IsActive == true);
                SqlServerLanguage newlyActive = reportDbContext.SqlServerLanguages.First(
                    sl => sl.SqlServerLanguage_ID == newSqlServerLanguage.SqlServerLanguage_ID);

                firstActive.IsActive = false;
                newlyActive.IsActive = true;

                reportDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Every value is taken from the "Mail" or "SSL" category by a fixed key. First throws if a
        /// category or key is missing, and int.Parse throws if Port is not numeric. The password is
        /// stored DES-encrypted and is decrypted here.
        /// </summary>
        public MailServerDataDto GetMailServerData()
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(this.connectionString))
            {
                MailServerCategory mailCat = reportDbContext.MailServerCategories.First(c => c.CategoryName.Equals("Mail"));
                MailServerCategory sslCat = reportDbContext.MailServerCategories.First(c => c.CategoryName.Equals("SSL"));
                MailServerDataDto msdd = new MailServerDataDto()
                {
                    Server = mailCat.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("Server")).MailServerValue,
                    SenderAddress = mailCat.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("FromAdress")).MailServerValue,
                    Username = mailCat.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("Username")).MailServerValue,
                    Password =
                        Cryptography.DecryptDES(
                            mailCat.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("Password")).MailServerValue),
                    UseSSL = sslCat.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("UseSSL")).MailServerValue.Equals("True"),
                    Port = int.Parse(sslCat.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("Port")).MailServerValue)
                };
                // Authentication is flagged when either credential is set, for example an empty
                // username with a non-empty password still gives true.
                msdd.HasSmtpAuth = (!String.IsNullOrEmpty(msdd.Username)) || (!String.IsNullOrEmpty(msdd.Password));

                return msdd;
            }
        }

        /// <summary>
        /// Each key is looked up across all mail server entries, whatever their category. Port and
        /// UseSSL are stored as text so that GetMailServerData can parse them back.
        /// </summary>
        public void SetMailServerData(string server, int port, string senderAddress, bool useSsl, string username, string password)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(this.connectionString))
            {
                reportDbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("Server")).MailServerValue
                    = server;
                reportDbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("Port")).MailServerValue
                    = port.ToString();
                reportDbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("FromAdress")).MailServerValue
                    = senderAddress;
                reportDbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("UseSSL")).MailServerValue
                    = useSsl.ToString();
                reportDbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("Username")).MailServerValue
                    = username;
                // The password is encrypted before storing, mirroring DecryptDES on read.
                reportDbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("Password")).MailServerValue
                    = Cryptography.EncryptDES(password);

                reportDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Returns every custom filter, not only those of the report. A filter is marked only when
        /// at least one of its options is linked to the report. For those filters the flag is the
        /// result of IsAllCustomFilterFieldsSelectd, and filters with no linked option keep the
        /// DTO's default state.
        /// </summary>
        public List<CustomFilterDto> GetAllCustomFilters(int reportId)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(this.connectionString))
            {
                List<CustomFilterDto> customFilters = Mapper.Map<List<CustomFilter>, List<CustomFilterDto>>(reportDbContext.CustomFilters.ToList());
                // Yields one filter ID per option linked to the report, so an ID can repeat;
                // Contains below is unaffected by that.
                List<int> selectedCustomFilters = reportDbContext.CustomFilterOptions.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportId)).Select(qn => qn.CustomFilter_ID).ToList();
                customFilters.ForEach((qn) => {
                    if (selectedCustomFilters.Contains(qn.CustomFilter_ID))
                    {
                        qn.SetSelected(IsAllCustomFilterFieldsSelectd(reportId, qn.CustomFilter_ID));
                    }
                });

                return customFilters;
            }
        }

        /// <summary>
        /// Besides the filter itself, one option is created for every existing filter field, so
        /// that each field can later be assigned to a report for this filter.
        /// </summary>
        public int AddCustomFilter(CustomFilterDto customFilter)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(this.connectionString))
            {
                CustomFilter customFilterToAdd = Mapper.Map<CustomFilterDto, CustomFilter>(customFilter);
                CustomFilter addedCustomFilter = reportDbContext.CustomFilters.Add(customFilterToAdd);
                // add new filter to each customFilterField
                foreach (CustomFilterField field in reportDbContext.CustomFilterFields.ToList())
                {
                    reportDbContext.CustomFilterOptions.Add(new CustomFilterOption
                    {
                        CustomFilter_ID = addedCustomFilter.CustomFilter_ID,
                        CustomFilterField_ID = field.CustomFilterField_ID,
                    });
                }
                reportDbContext.SaveChanges();
                // The ID is read after SaveChanges so that a key generated by the database on
                // insert is included.
                return addedCustomFilter.CustomFilter_ID;
            }

        }

        /// <summary>
        /// When no filter has the given ID, FirstOrDefault passes null to the mapper.
        /// </summary>
        public CustomFilterDto GetCustomFilterById (int id)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(this.connectionString))
            {
                return Mapper.Map<CustomFilter, CustomFilterDto>(reportDbContext.CustomFilters.FirstOrDefault(lf => lf.CustomFilter_ID == id));
            }

        }

        /// <summary>
        /// Lists only the fields that have an option for this filter. A field is marked selected
        /// when its option for this filter is linked to the report; the others are left unmarked.
        /// </summary>
        public List<CustomFilterFieldDto> GetAllCustomFilterFields(int reportId, int customFilterId)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(this.connectionString))
            {
                List<CustomFilterFieldDto> filterFields = Mapper.Map<List<CustomFilterField>, List<CustomFilterFieldDto>>(reportDbContext.CustomFilterFields.Include(n => n.CustomFilterOptions).Where(n => n.CustomFilterOptions.Any(qn => qn.CustomFilter_ID == customFilterId)).ToList()); // only the ones of this kind of filter
                List<int> selectedCustomFiltersAndFields = reportDbContext.CustomFilterOptions.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportId) && qn.CustomFilter_ID == customFilterId).Select(qn => qn.CustomFilterField_ID).ToList();
                filterFields.ForEach((qn) => {
                    if (selectedCustomFiltersAndFields.Contains(qn.CustomFilterField_ID))
                    {
                        qn.SetSelected(true);
                    }
                });

                return filterFields;
            }
        }

        /// <summary>
        /// Links the option for this filter and field to the report. It does nothing when the
        /// report or the option is not found, so callers get no error for unknown IDs.
        /// </summary>
        public void AssignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(this.connectionString))
            {
                ReportConfig reportConfig = reportDbContext.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);
                CustomFilterOption customFilterOption =
                    reportDbContext.CustomFilterOptions.FirstOrDefault(
                        qn =>
                            qn.CustomFilterField.CustomFilterField_ID == customFilterFieldId &&
                            qn.CustomFilter.CustomFilter_ID == customFilterId);
                if (reportConfig != null && customFilterOption != null)
                {
                    reportConfig.CustomFilterOptions.Add(customFilterOption);
                    reportDbContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Mirror of AssignCustomFilterField that removes the link instead. Unknown IDs are again
        /// ignored without an error.
        /// </summary>
        public void DeassignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId)
        {
            using (ReportConfigContext2005 reportDbContext = new ReportConfigContext2005(this.connectionString))
            {
                ReportConfig reportConfig = reportDbContext.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);
                CustomFilterOption customFilterOption =
                    reportDbContext.CustomFilterOptions.FirstOrDefault(
                        qn =>
                            qn.CustomFilterField.CustomFilterField_ID == customFilterFieldId &&
                            qn.CustomFilter.CustomFilter_ID == customFilterId);
                if (reportConfig != null && customFilterOption != null)
                {
                    // Removing the option from the report's collection affects only the link
                    // between them; the option row itself is kept.
                    reportConfig.CustomFilterOptions.Remove(customFilterOption);
                    reportDbContext.SaveChanges();
                }
            }
        }
        #endregion interface methods
    }
}
