/*
 * Reads and writes report settings through ReportConfigContext2005, opening a new context from the
 * shared connectionString field for every call and disposing it before returning. Read methods
 * load entities, convert them to DTOs with the AutoMapper maps registered in the class
 * constructor, and flag the DTOs linked to a given report through SetSelected. A custom filter's
 * selection is three-valued: it comes from IsAllCustomFilterFieldsSelectd, which calls
 * GetAllCustomFilterFields and so opens one more context per linked filter. Mail server settings
 * are stored as key/value rows grouped by category, and the password passes through Cryptography
 * on write and on read. The connection string field starts empty, so SetConnectionString has to
 * run before any database method.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using AutoMapper;
using ReportingConfig.DataAccess.DbModel2005;
using ReportingConfig.ModelsAndContracts.Security;
using System.Security;
using System.Runtime.InteropServices;

namespace ReportingConfig.DataAccess
{
    public partial class DataAcces : IDataAccess
    {
        #region Velvodex Group Methodes

        /// <summary>
        /// Returns every group with no selection flags applied; the overload taking a report ID is
        /// the one that marks groups.
        /// </summary>
        public List<VelvodexGroupDto> GetAllVelvodexGroups()
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(connectionString))
            {
                List<VelvodexGroup> dbModel = dbContext.VelvodexGroups.ToList();
                List<VelvodexGroupDto> modelDto = Mapper.Map<List<VelvodexGroup>, List<VelvodexGroupDto>>(dbModel);
                return modelDto;
            }
        }

        /// <summary>
        /// Runs two queries: all groups, then the IDs of the groups whose ReportConfigs include
        /// reportID. Only DTOs whose ID is in that list get SetSelected(true), and the rest are
        /// left untouched. Example: groups 1, 2 and 3, with report 7 linked only to group 2, gives
        /// one marked DTO, group 2.
        /// </summary>
        public List<VelvodexGroupDto> GetAllVelvodexGroups(int reportID)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(this.connectionString))
            {
                List<VelvodexGroupDto> allGroups = Mapper.Map<List<VelvodexGroup>, List<VelvodexGroupDto>>(dbContext.VelvodexGroups.ToList());
                List<int> groups = dbContext.VelvodexGroups.Where(sg => sg.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID))
                                                       .Select(sg => sg.VelvodexGroup_ID).ToList();

                foreach (VelvodexGroupDto sgDto in allGroups)
                {
                    if (groups.Contains(sgDto.VelvodexGroup_ID))
                        sgDto.SetSelected(true);
                }

                return allGroups;
            }
        }

        #endregion

        #region SetttingsDatabase Methodes

        /// <summary>
        /// Copies the secure string into an unmanaged BSTR, reads it back as a managed string, then
        /// Base64-encodes its UTF-8 bytes. A null password gives an empty string. Example: "ab" is
        /// the bytes 0x61 0x62, which encode to "YWI=".
        /// </summary>
        private String SecurePasswodToBase64(SecureString password)
        {
            if (password == null)
                return String.Empty;
            String encodedPassword =
                Convert.ToBase64String(Encoding.UTF8.GetBytes(Marshal.PtrToStringBSTR(Marshal.SecureStringToBSTR(password))));
            return encodedPassword;
        }
        #endregion

        #region ReportTemplates methodes

        /// <summary>
        /// The filter runs in the database before mapping, so only active templates matching both
        /// the report type and the template type are loaded.
        /// </summary>
        public List<ReportTemplateDto> GetAllReportTemplates(int reportTypeId, int templateType)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(connectionString))
            {
                List<ReportTemplateDto> templates =
                    Mapper.Map<List<ReportTemplate>, List<ReportTemplateDto>>
                        (dbContext.ReportTemplates.Where(t => t.ReportType_ID == reportTypeId && t.Active && t.Type == templateType).ToList());
                return templates;
            }
        }

        /// <summary>
        /// New templates are always stored as active. ReportType_ID is not assigned here, so the
        /// row keeps whatever value the entity defaults to.
        /// </summary>
        public void AddReportTemplate(string template, int type)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(connectionString))
            {
                dbContext.ReportTemplates.Add(new ReportTemplate
                    { Name = template, Type = type, Active = true });
                dbContext.SaveChanges();
            }
        }

        #endregion
        #region Connection String

        /// <summary>
        /// Every context created afterwards by this instance uses this value. It is stored as
        /// given, without any check.
        /// </summary>
        public void SetConnectionString(string connStr)
        {
            connectionString = connStr;
        }

        public string GetConnectionString()
        {
            return connectionString;
        }
        #endregion

        #region SqlServerLanguage
        public List<SqlServerLanguageDto> GetAllSqlServerLanguages()
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(connectionString))
            {
                List<SqlServerLanguageDto> sqlServerLanguages =
                   Mapper.Map<List<SqlServerLanguage>, List<SqlServerLanguageDto>>(dbContext.SqlServerLanguages.ToList());
                return sqlServerLanguages;
            }
        }

        /// <summary>
        /// Moves the single active flag from the current language to the requested one. Both
        /// lookups use First, which throws InvalidOperationException if no row is active or the ID
        /// is unknown, and it does so before anything is changed or saved.
        /// </summary>
        public void UpdateSqlServerLanguage(SqlServerLanguageDto newSqlServerLanguage)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(connectionString))
            {
                SqlServerLanguage current = dbContext.SqlServerLanguages.First(sl => sl.IsActive == true);
                SqlServerLanguage newOne = dbContext.SqlServerLanguages.First(sl => sl.SqlServerLanguage_ID ==
                                                                             newSqlServerLanguage.SqlServerLanguage_ID);
                // The order of these two steps matters. If the requested language is already
                // active, current and newOne are the same tracked entity, and setting false before
                // true leaves it active.
                current.IsActive = false;
                newOne.IsActive = true;
                dbContext.SaveChanges();
            }
        }
        #endregion

        #region MailServer
        /// <summary>
        /// Builds the DTO from two categories of key/value rows. The "Mail" category holds the
        /// server, sender, username and password, and the "SSL" category holds the SSL flag and the
        /// port. Every lookup uses First, so a missing category or key throws
        /// InvalidOperationException.
        /// </summary>
        public MailServerDataDto GetMailServerData()
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(connectionString))
            {
                MailServerCategory MailCategory = dbContext.MailServerCategories.First(c => c.CategoryName.Equals("Mail"));
                MailServerCategory SSLCategory = dbContext.MailServerCategories.First(c => c.CategoryName.Equals("SSL"));
                // UseSSL is true only when the stored text is exactly "True", which is what
                // bool.ToString writes in SetMailServerData. int.Parse throws FormatException if
                // the stored port is not an integer.
                MailServerDataDto mailServerDataDto = new MailServerDataDto()
                {
                    Server = MailCategory.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("Server")).MailServerValue,
                    SenderAddress = MailCategory.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("FromAdress")).MailServerValue,
                    Username = MailCategory.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("Username")).MailServerValue,
                    Password = Cryptography.DecryptDES(MailCategory.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("Password")).MailServerValue),
                    UseSSL = SSLCategory.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("UseSSL")).MailServerValue.Equals("True"),
                    Port = int.Parse(SSLCategory.MailServerKeyValues.First(kv => kv.MailServerKey.Equals("Port")).MailServerValue)
                };
                // SMTP authentication counts as enabled when either the username or the decrypted
                // password is non-empty.
                mailServerDataDto.HasSmtpAuth = !String.IsNullOrEmpty(mailServerDataDto.Username) || !String.IsNullOrEmpty(mailServerDataDto.Password);
                return mailServerDataDto;
            }
        }

        /// <summary>
        /// Looks up each of the six rows by key name across all MailServerKeyValues, regardless of
        /// category, and overwrites its value. Numbers and flags are stored as text: port 587
        /// becomes "587", and useSsl true becomes "True", which matches the check in
        /// GetMailServerData. The password is encrypted before it is stored.
        /// </summary>
        public void SetMailServerData(string server, int port, string senderAddress, bool useSsl, string username, string password)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(this.connectionString))
            {
                var MailServer = dbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("Server"));
                if (MailServer != null) MailServer.MailServerValue = server;
                var Port = dbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("Port"));
                if (Port != null) Port.MailServerValue = port.ToString();
                var FromAdress = dbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("FromAdress"));
                if (FromAdress != null) FromAdress.MailServerValue = senderAddress;
                var UseSSL = dbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("UseSSL"));
                if (UseSSL != null) UseSSL.MailServerValue = useSsl.ToString();
                var Username = dbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("Username"));
                if (Username != null) Username.MailServerValue = username;
                var Password = dbContext.MailServerKeyValues.First(mskv => mskv.MailServerKey.Equals("Password"));
                if (Password != null) Password.MailServerValue = Cryptography.EncryptDES(password);
                // A single SaveChanges writes all six values in one call.
                dbContext.SaveChanges();
            }
        }

        #endregion

        #region CustomFilter methodes
       
        /// <summary>
        /// Flags each filter true, false or null (partly selected) according to how many of its
        /// fields are linked to the report. Filters with no option linked to the report are not
        /// flagged. Each linked filter causes more queries through IsAllCustomFilterFieldsSelectd.
        /// </summary>
        public List<CustomFilterDto> GetAllCustomFilters(int reportId)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(this.connectionString))
            {
                List<CustomFilterDto> allCustomFilters = Mapper.Map<List<CustomFilter>, List<CustomFilterDto>>(dbContext.CustomFilters.ToList());
                // The list holds one filter ID per linked option, so the same ID can appear
                // several times. Duplicates do not change the Contains check below.
                List<int> cf = dbContext.CustomFilterOptions.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportId))
                                                            .Select(qn => qn.CustomFilter_ID).ToList();

                foreach (CustomFilterDto cfdDto in allCustomFilters)
                {
                    if (cf.Contains(cfdDto.CustomFilter_ID))
                        cfdDto.SetSelected(this.IsAllCustomFilterFieldsSelectd(reportId, cfdDto.CustomFilter_ID));
                }

                return allCustomFilters;
            }
        }

        /// <summary>
        /// Adds the filter together with one CustomFilterOption for every field that exists, so
        /// each new filter starts out offering all fields. The ID is returned after SaveChanges,
        /// once the database has assigned it.
        /// </summary>
        public int AddCustomFilter(CustomFilterDto customFilter)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(this.connectionString))
            {
                CustomFilter customFilterDb = Mapper.Map<CustomFilterDto, CustomFilter>(customFilter);
                CustomFilter newCustomFilter = dbContext.CustomFilters.Add(customFilterDb);
                List<CustomFilterField> allFilterFieldsDb = dbContext.CustomFilterFields.ToList();
                foreach (CustomFilterField field in allFilterFieldsDb)
                {
                    dbContext.CustomFilterOptions.Add(new CustomFilterOption() { CustomFilter_ID = newCustomFilter.CustomFilter_ID, CustomFilterField_ID = field.CustomFilterField_ID });
                }

                dbContext.SaveChanges();
                return newCustomFilter.CustomFilter_ID;
            }
        }

        /// <summary>
        /// FirstOrDefault returns null for an unknown ID, and that null is what gets passed to
        /// Mapper.Map.
        /// </summary>
        public CustomFilterDto GetCustomFilterById(int id)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(this.connectionString))
            {
                return Mapper.Map<CustomFilter, CustomFilterDto>(dbContext.CustomFilters.FirstOrDefault(lf => lf.CustomFilter_ID == id));
            }
        }

        #endregion

        #region CustomFilterFieldMethodes

        /// <summary>
        /// Lists the fields that have an option for customFilterId, then marks those whose option
        /// for this filter is linked to reportId. Example: filter 5 has fields A, B and C, and
        /// report 9 is linked to the options for A and C; the result flags A and C and leaves B
        /// unflagged.
        /// </summary>
        public List<CustomFilterFieldDto> GetAllCustomFilterFields(int reportId, int customFilterId)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(this.connectionString))
            {
                // Include loads each field's options in the same query, and the Any condition
                // keeps only the fields that belong to this filter.
                List<CustomFilterFieldDto> allCustomFilterFields = Mapper.Map<List<CustomFilterField>, List<CustomFilterFieldDto>>(
                                                                   dbContext.CustomFilterFields.Include(n => n.CustomFilterOptions)
                                                                                                .Where(n => n.CustomFilterOptions.Any(qn => qn.CustomFilter_ID == customFilterId))
                                                                                                .ToList());
                // The match needs both the report and this filter, so a field linked to the report
                // through a different filter is not counted here.
                List<int> filedIds = dbContext.CustomFilterOptions.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportId) && 
                                                                                                                                 qn.CustomFilter_ID == customFilterId)
                                                                                                                                 .Select(qn => qn.CustomFilterField_ID).ToList();

                foreach (CustomFilterFieldDto cfdDto in allCustomFilterFields)
                {
                    if (filedIds.Contains(cfdDto.CustomFilterField_ID))
                        cfdDto.SetSelected(true);
                }
                return allCustomFilterFields;
            }
        }

        /// <summary>
        /// Links the report to the option that joins the given filter and field. If either the
        /// report or the option is not found, nothing changes and no error is raised.
        /// </summary>
        public void AssignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(this.connectionString))
            {
                ReportConfig currentReport =
                    dbContext.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);

                CustomFilterOption filterOption =
                    dbContext.CustomFilterOptions.FirstOrDefault(
                        qn => qn.CustomFilterField.CustomFilterField_ID == customFilterFieldId && qn.CustomFilter.CustomFilter_ID == customFilterId);

                if (currentReport != null && filterOption != null)
                {
                    currentReport.CustomFilterOptions.Add(filterOption);
                    dbContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Works like AssignCustomFilterField in reverse: it removes the report's link to the
        /// option from the report's collection. A missing report or option is silently ignored.
        /// </summary>
        public void DeassignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(this.connectionString))
            {
                ReportConfig currentReport =
                    dbContext.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);

                CustomFilterOption filterOption =
                    dbContext.CustomFilterOptions.FirstOrDefault(
                        qn => qn.CustomFilterField.CustomFilterField_ID == customFilterFieldId && qn.CustomFilter.CustomFilter_ID == customFilterId);

                if (currentReport != null && filterOption != null)
                {
                    currentReport.CustomFilterOptions.Remove(filterOption);
                    dbContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Gives a single filter the same three-valued selection as GetAllCustomFilters. A filter
        /// with no option linked to the report keeps its mapped state.
        /// </summary>
        public CustomFilterDto GetCustomFilterInReportById(int reportId, int customFilterId)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(this.connectionString))
            {
                CustomFilterDto currentCustomFilterDto = Mapper.Map<CustomFilter, CustomFilterDto>(dbContext.CustomFilters.FirstOrDefault(q => q.CustomFilter_ID == customFilterId));
                List<int> customFilterIdList = dbContext.CustomFilterOptions.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportId))
                                                                          .Select(qn => qn.CustomFilter_ID).ToList();

                if (customFilterIdList.Contains(currentCustomFilterDto.CustomFilter_ID))
                    currentCustomFilterDto.SetSelected(this.IsAllCustomFilterFieldsSelectd(reportId, customFilterId));
                
                return currentCustomFilterDto;
            }
        }

        /// <summary>
        /// Only Name is copied onto the stored entity, and the other DTO properties are ignored. An
        /// ID with no matching row is skipped without saving.
        /// </summary>
        public void SaveCustomFilter(CustomFilterDto customFilter)
        {
            using (ReportConfigContext2005 dbContext = new ReportConfigContext2005(this.connectionString))
            {
                CustomFilter customFilterDb = dbContext.CustomFilters.FirstOrDefault(cf => cf.CustomFilter_ID == customFilter.CustomFilter_ID);

                if (customFilterDb != null)
                {
                    customFilterDb.Name = customFilter.Name;
                    dbContext.SaveChanges();
                }
            }
        }

        #endregion
    }
}
