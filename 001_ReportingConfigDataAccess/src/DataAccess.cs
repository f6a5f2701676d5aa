/*
 * Converts between Entity Framework entities and DTOs with AutoMapper and reads
 * report-configuration lookup data. The constructor registers every entity/DTO map on AutoMapper's
 * static Mapper, and each read method relies on those maps. Each read method opens its own
 * ReportConfigContext2005 with connectionString, loads all rows of one table, and maps them to
 * DTOs. It then queries which rows are linked to the given report config and marks those DTOs
 * selected. For queues the mark is tri-state: GetAllQueues calls IsAllQueueNumbersSelectd, which
 * calls GetAllQueueNumbers and opens a second context for each linked queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ReportingConfig.DataAccess.EF6.DbModel2005;
using ReportingConfig.ModelsAndContracts;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using DbModel2005 = ReportingConfig.DataAccess.EF6.DbModel2005;
using System.Data.Entity;

namespace ReportingConfig.DataAccess
{
    public partial class DataAcces : IDataAccess
    {
        private readonly string emailSeparator = ";";

        /// <summary>
        /// Passed to every context this class creates; each method disposes its context before
        /// returning, so no context or tracked entity is shared between calls.
        /// </summary>
        private string connectionString = string.Empty;

        #region Constructors
        public DataAcces()
        {
            // CreateMap works on AutoMapper's static configuration, so these maps are process-wide
            // and are registered again each time an instance is constructed.
            Mapper.CreateMap<ReportConfigDto, DbModel2005.ReportConfig>();
            // The DTO's Type is flattened from the related ReportType entity, so mapping a
            // ReportConfig reads that navigation property.
            Mapper.CreateMap<DbModel2005.ReportConfig, ReportConfigDto>()
                .ForMember(dst => dst.Type, opt => opt.MapFrom(src => src.ReportType.Type));
            // Registers the same source/destination pair again, this time filling
            // TypeWithLocalization from the same ReportType.Type value.
            Mapper.CreateMap<DbModel2005.ReportConfig, ReportConfigDto>()
                .ForMember(dst => dst.TypeWithLocalization, opt => opt.MapFrom(src => src.ReportType.Type));

            Mapper.CreateMap<QueueDto, Queue>();
            Mapper.CreateMap<Queue, QueueDto>();

            Mapper.CreateMap<QueueNumberDto, CallNumber>();
            Mapper.CreateMap<CallNumber, QueueNumberDto>();

            Mapper.CreateMap<CustomFilterDto, CustomFilter>();
            Mapper.CreateMap<CustomFilter, CustomFilterDto>();

            Mapper.CreateMap<CustomFilterFieldDto, CustomFilterField>();
            Mapper.CreateMap<CustomFilterField, CustomFilterFieldDto>();

            Mapper.CreateMap<NumberDto, SCallNumber>();
            Mapper.CreateMap<SCallNumber, NumberDto>();

            Mapper.CreateMap<VelvodexGroupDto, VelvodexGroup>();
            Mapper.CreateMap<VelvodexGroup, VelvodexGroupDto>();

            Mapper.CreateMap<CallerFilterDto, CallerFilter>();
            Mapper.CreateMap<CallerFilter, CallerFilterDto>();

            Mapper.CreateMap<EmployeeDto, DataProtectionEmployee>();
            Mapper.CreateMap<DataProtectionEmployee, EmployeeDto>();

            Mapper.CreateMap<DatabaseDto, DataProtectionRetentionPeriod>();
            Mapper.CreateMap<DataProtectionRetentionPeriod, DatabaseDto>();

            Mapper.CreateMap<CategoryFilterDto, CategoryFilter>();
            Mapper.CreateMap<CategoryFilter, CategoryFilterDto>();
            
            Mapper.CreateMap<ProjectFilterDto, ProjectFilter>();
            Mapper.CreateMap<ProjectFilter, ProjectFilterDto>();

            Mapper.CreateMap<ReportTypeDto, ReportType>();
            // The DTO has Name where the entity has Type, so the member is mapped explicitly; the
            // reverse map above has no such rule.
            Mapper.CreateMap<ReportType, ReportTypeDto>()
                .ForMember(dst => dst.Name,
                    opt => opt.MapFrom(src => src.Type));

            Mapper.CreateMap<ReportPositionDto, ReportPosition>();
            Mapper.CreateMap<ReportPosition, ReportPositionDto>();

            Mapper.CreateMap<ConnectionConfigDto, ConnectionConfig>();
            Mapper.CreateMap<ConnectionConfig, ConnectionConfigDto>();

            Mapper.CreateMap<TaskDto, DbModel2005.Task>();
            Mapper.CreateMap<DbModel2005.Task, TaskDto>(); 

            Mapper.CreateMap<ColumnDto, ColumnName>();      
            // ColumnCode is taken from the related Column entity rather than from ColumnName
            // itself.
            Mapper.CreateMap<ColumnName, ColumnDto>()
                .ForMember(dst => dst.ColumnCode, opt => opt.MapFrom(src => src.Column.ColumnCode));

            Mapper.CreateMap<ColumnDto, Column>();
            Mapper.CreateMap<Column, ColumnDto>();

            Mapper.CreateMap<LanguageDto, Language>();
            Mapper.CreateMap<Language, LanguageDto>();       
            
            Mapper.CreateMap<HistorcialCallDto, CallHistory>();
            Mapper.CreateMap<CallHistory, HistorcialCallDto>();

            Mapper.CreateMap<RunDto, Run>();
            Mapper.CreateMap<Run, RunDto>();

            Mapper.CreateMap<ReportTemplateDto, ReportTemplate>();
            Mapper.CreateMap<ReportTemplate, ReportTemplateDto>();

            Mapper.CreateMap<SqlServerLanguageDto, SqlServerLanguage>();
            Mapper.CreateMap<SqlServerLanguage, SqlServerLanguageDto>();
        }

        #endregion

        #region ReportType Table Methods

        /// <summary>
        /// Returns only top-level report types (Parent is null), sorted by Type in descending
        /// order. ToList runs the query inside the using block, so the context is still open when
        /// the entities are mapped.
        /// </summary>
        public List<ReportTypeDto> GetAllReportTypes()
        {
            using (var ctx = new ReportConfigContext2005(connectionString))
            {
                return
                    Mapper.Map<List<DbModel2005.ReportType>, List<ReportTypeDto>>(
                        ctx.ReportTypes.Where(t => t.Parent == null).OrderByDescending(rt => rt.Type).ToList());
            }
        }

        /// <summary>
        /// Returns the direct children of parentId, sorted the same way; rows whose Parent is null
        /// never match.
        /// </summary>
        public List<ReportTypeDto> GetAllReportTypes(int parentId)
        {
            using (var ctx = new ReportConfigContext2005(connectionString))
            {
                return
                    Mapper.Map<List<DbModel2005.ReportType>, List<ReportTypeDto>>(
                        ctx.ReportTypes.Where(t => t.Parent == parentId).OrderByDescending(rt => rt.Type).ToList());
            }
        }

        #endregion

        #region CallerFilter Table Methods

        /// <summary>
        /// Returns every caller filter, not just the linked ones, and marks those linked to
        /// reportID as selected. For example, with filters 1, 2 and 3 and only 2 linked to the
        /// report, only DTO 2 is set selected. The others keep whatever Selected value mapping gave
        /// them. An unknown reportID selects none.
        /// </summary>
        public List<CallerFilterDto> GetAllCallerFilters(int reportID)
        {
            using (var ctx = new ReportConfigContext2005(connectionString))
            {
                var callerFilterDtoList =
                    Mapper.Map<List<DbModel2005.CallerFilter>, List<CallerFilterDto>>(ctx.CallerFilters.ToList());

                // Runs in the database through the many-to-many ReportConfigs relation. The
                // resulting ID list is then searched once per DTO with List.Contains.
                var selectedCallerFilIDList = ctx.CallerFilters
                    .Where(lf => lf.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID))
                    .Select(lf => lf.CallerFilter_ID)
                    .ToList();

                foreach (var filter in callerFilterDtoList)
                {
                    if (selectedCallerFilIDList.Contains(filter.CallerFilter_ID))
                        filter.SetSelected(true);
                }


                return callerFilterDtoList;
            }
        }

        #endregion

        #region CategoryFilter Table Methods

        /// <summary>
        /// Follows the same pattern as GetAllCallerFilters: all category filters are returned, and
        /// those linked to reportID are marked selected.
        /// </summary>
        public List<CategoryFilterDto> GetAllCategoryFilters(int reportID)
        {
            using (var ctx = new ReportConfigContext2005(connectionString))
            {
                var catFilterDtoList =
                    Mapper.Map<List<DbModel2005.CategoryFilter>, List<CategoryFilterDto>>(
                        ctx.CategoryFilters.ToList());

                var selectedCatFilIDList = ctx.CategoryFilters.Where(
                    tf => tf.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID)).Select(
                        tf => tf.CategoryFilter_ID).ToList();

                foreach (var filter in catFilterDtoList)
                {
                    if (selectedCatFilIDList.Contains(filter.CategoryFilter_ID))
                        filter.SetSelected(true);
                }

                return catFilterDtoList;
            }
        }
        #endregion

        #region ProjectFilter Table Methods

        /// <summary>
        /// Follows the same pattern for project filters: the full list is returned, and those
        /// linked to reportID are marked selected.
        /// </summary>
        public List<ProjectFilterDto> GetAllProjectFilters(int reportID)
        {
            using (var ctx = new ReportConfigContext2005(connectionString))
            {
                var projectFilterDtoList =
                    Mapper.Map<List<DbModel2005.ProjectFilter>, List<ProjectFilterDto>>(
                        ctx.ProjectFilters.ToList());

                var selectedProjectFilIDList = ctx.ProjectFilters
                    .Where(pf => pf.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID))
                    .Select(pf => pf.ProjectFilter_ID)
                    .ToList();

                foreach (var filter in projectFilterDtoList)
                {
                    if (selectedProjectFilIDList.Contains(filter.ProjectFilter_ID))
                        filter.SetSelected(true);
                }

                return projectFilterDtoList;
            }
        }
        #endregion

        #region Queue Table Methods

        public List<QueueDto> GetAllQueues(int reportID)
        {
            using (var ctx = new ReportConfigContext2005(connectionString))
            {
                var queueDtoList = Mapper.Map<List<DbModel2005.Queue>, List<QueueDto>>(ctx.Queues.ToList());

                // Queue IDs come from the QNumbers link rows attached to the report, so a queue
                // appears here if any of its numbers is linked. A queue can appear more than once,
                // which Contains tolerates.
                var selectedQueueIDList = ctx.QNumbers.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID)).Select(qn => qn.Queue_ID).ToList();

                foreach (var queue in queueDtoList)
                {
                    // Only linked queues receive a value, and it is tri-state. Each call opens
                    // another context while this one is still open, so the cost grows with the
                    // number of linked queues.
                    if (selectedQueueIDList.Contains(queue.Queue_ID))
                        queue.SetSelected(IsAllQueueNumbersSelectd(reportID, queue.Queue_ID));
                }

                return queueDtoList;
            }
        }

        /// <summary>
        /// Returns true if every number of the queue is selected for the report, false if none is,
        /// and null if the selection is mixed. For example, numbers A and B with only A linked
        /// gives null. An empty list makes the first All true, so a queue with no numbers reports
        /// true.
        /// </summary>
        public bool? IsAllQueueNumbersSelectd(int reportId, int queueId)
        {
            List<QueueNumberDto> queueNumberDtoList = GetAllQueueNumbers(reportId, queueId);
            if (queueNumberDtoList.All(qn => qn.Selected))
            {
                return true;
            }
            if (queueNumberDtoList.All(qn => !qn.Selected))
            {
                return false;
            }
            return null;
        }

        /// <summary>
        /// Same tri-state rule applied to the Selected flags from GetAllCustomFilterFields: all
        /// selected gives true, none gives false, a mix gives null, and an empty list gives true.
        /// </summary>
        public bool? IsAllCustomFilterFieldsSelectd(int reportId, int customFilterId)
        {
            List<CustomFilterFieldDto> customFilterFieldDtoList = GetAllCustomFilterFields(reportId, customFilterId);
            if (customFilterFieldDtoList.All(qn => qn.Selected))
            {
                return true;
            }
            if (customFilterFieldDtoList.All(qn => !qn.Selected))
            {
                return false;
            }
            return null;
        }

        /// <summary>
        /// Loads the call numbers that belong to queueID through the QNumbers link entities;
        /// Include brings those links in with the same query.
        /// </summary>
        public List<QueueNumberDto> GetAllQueueNumbers(int reportID, int queueID)
        {
            using (var ctx = new ReportConfigContext2005(connectionString))
            {
                var queueNumberDtoList = Mapper.Map<List<DbModel2005.CallNumber>, List<QueueNumberDto>>(ctx.CallNumbers.Include(n => n.QNumbers).Where(n => n.QNumbers.Any(qn => qn.Queue_ID == queueID)).ToList());

                // The filter is on both the report and the queue because one call number can
                // belong to several queues. Without the queue condition, a number linked to the
                // report under another queue would wrongly appear selected here.
                var selectedCallNrIDList = ctx.QNumbers.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID) && qn.Queue_ID == queueID).Select(qn => qn.CallNumber_ID).ToList();

                foreach (var queueNumber in queueNumberDtoList)
                {
                    if (selectedCallNrIDList.Contains(queueNumber.CallNumber_ID))
                        queueNumber.SetSelected(true);
                }
                return queueNumberDtoList;
            }
        }
        #endregion

    }
}
