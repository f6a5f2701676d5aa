/*
 * Holds the shared state of the data-access class: the connection string field and the AutoMapper
 * entity/DTO maps that the constructor registers. Each query method opens its own
 * ReportConfigContext2005 from connectionString, maps entities to DTOs, and for report-specific
 * lists flags the items linked to the report through SetSelected. Queue selection is three-valued,
 * built by IsAllQueueNumbersSelectd on top of GetAllQueueNumbers, and
 * IsAllCustomFilterFieldsSelectd applies the same pattern to custom filters. Report types form a
 * parent/child tree through the nullable Parent column, which GetReportConfigById uses to build a
 * combined type label.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Contracts;
using AutoMapper;
using ReportingConfig.DataAccess.DbModel2005;

namespace ReportingConfig.DataAccess
{
    public partial class DataAcces : IDataAccess
    {

        private readonly string emailSeparator = ";";

        /// <summary>
        /// Starts empty. SetConnectionString must supply a value before any method creates a
        /// context.
        /// </summary>
        private string connectionString = string.Empty;

        /// <summary>
        /// Constructor, makes all map of Entity to Dto and static config for Automaper
        /// </summary>
        public DataAcces()
        {
            // The maps are registered on AutoMapper's static Mapper, so they apply to the whole
            // process. Every Map call in this class depends on a DataAcces having been constructed
            // first. The DTO's Type is taken from the related ReportType rather than from a column
            // on ReportConfig.
            Mapper.CreateMap<ReportConfig, ReportConfigDto>()
                .ForMember(dst => dst.Type, opt => opt.MapFrom(src => src.ReportType.Type));
            Mapper.CreateMap<ReportConfigDto, ReportConfig>();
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
            Mapper.CreateMap<CategoryFilterDto, CategoryFilter>();
            Mapper.CreateMap<CategoryFilter, CategoryFilterDto>();
            Mapper.CreateMap<ProjectFilterDto, ProjectFilter>();
            Mapper.CreateMap<ProjectFilter, ProjectFilterDto>();
            Mapper.CreateMap<ReportTypeDto, ReportType>();
            Mapper.CreateMap<ReportType, ReportTypeDto>();
            Mapper.CreateMap<ReportPositionDto, ReportPosition>();
            Mapper.CreateMap<ReportPosition, ReportPositionDto>();
            Mapper.CreateMap<ConnectionConfigDto, ConnectionConfig>();
            Mapper.CreateMap<ConnectionConfig, ConnectionConfigDto>();
            Mapper.CreateMap<TaskDto, Task>();
            Mapper.CreateMap<Task, TaskDto>();
            Mapper.CreateMap<ColumnDto, ColumnName>();
            // ColumnCode is read from the Column entity that the ColumnName row refers to.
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


        /// <summary>
        /// Gets the list of new report types from the entire report configuration
        /// </summary>
        /// <returns></returns>
        public List<ReportTypeDto> GetAllReportTypes()
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                // Returns only top-level types (Parent is null), ordered by Type in descending
                // order.
                return Mapper.Map<List<ReportType>, List<ReportTypeDto>>(context.ReportTypes
                    .Where(t => t.Parent == null).OrderByDescending(rt => rt.Type).ToList());
            }
        }

        /// <summary>
        /// Returns only the direct children of parentId, using the same descending order by Type as
        /// the top-level overload.
        /// </summary>
        public List<ReportTypeDto> GetAllReportTypes(int parentId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                return Mapper.Map<List<ReportType>, List<ReportTypeDto>>(context.ReportTypes
                    .Where(t => t.Parent == parentId).OrderByDescending(rt => rt.Type).ToList());
            }
        }

        /// <summary>
        /// Gets the filters and marks the ones which were used
        /// </summary>
        /// <param name="reportID"></param>
        /// <returns></returns>
        public List<CallerFilterDto> GetAllCallerFilters(int reportID)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var callerFilters = Mapper.Map<List<CallerFilter>, List<CallerFilterDto>>(context.CallerFilters.ToList());
                // The second query returns the IDs of filters linked to the report. Matching DTOs
                // are flagged true, and the others are left untouched.
                var selectedCallerFiltersIds = context.CallerFilters.Where(lf => lf.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID)).Select(lf => lf.CallerFilter_ID).ToList();
                foreach (var cf in callerFilters)
                    if (selectedCallerFiltersIds.Contains(cf.CallerFilter_ID))
                        cf.SetSelected(true);
                return callerFilters;
            }
        }

        /// <summary>
        /// Gets the filters and marks the ones which were used
        /// </summary>
        /// <param name="reportID"></param>
        /// <returns></returns>
        public List<CategoryFilterDto> GetAllCategoryFilters(int reportID)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var categoryFilters = Mapper.Map<List<CategoryFilter>, List<CategoryFilterDto>>(context.CategoryFilters.ToList());
                // Uses the same two-query pattern as the caller filters: load everything, then
                // flag the IDs linked to reportID.
                var selectedCategoryFiltersIds = context.CategoryFilters.Where(tf => tf.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID)).
                                                                        Select(tf => tf.CategoryFilter_ID).ToList();

                foreach (var cf in categoryFilters)
                    if (selectedCategoryFiltersIds.Contains(cf.CategoryFilter_ID))
                        cf.SetSelected(true);

                return categoryFilters;
            }
        }

        /// <summary>
        /// Gets the filters and marks the ones which were used
        /// </summary>
        /// <param name="reportID"></param>
        /// <returns></returns>
        public List<ProjectFilterDto> GetAllProjectFilters(int reportID)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {

                var projectFilters = Mapper.Map<List<ProjectFilter>, List<ProjectFilterDto>>(context.ProjectFilters.ToList());
                // Uses the same pattern again for project filters; an empty ID list leaves every
                // DTO unflagged.
                var selectedProjectFiltersIds = context.ProjectFilters.Where(pf => pf.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID)).
                                                                        Select(pf => pf.ProjectFilter_ID).ToList();
                foreach (var pf in projectFilters)
                    if (selectedProjectFiltersIds.Contains(pf.ProjectFilter_ID))
                        pf.SetSelected(true);
                return projectFilters;
            }
        }


        /// <summary>
        /// Gets the queues and marks the ones which were used
        /// </summary>
        /// <param name="reportID"></param>
        /// <returns></returns>
        public List<QueueDto> GetAllQueues(int reportID)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var qeues = Mapper.Map<List<Queue>, List<QueueDto>>(context.Queues.ToList());
                // A queue counts as used when any of its QNumbers rows is linked to the report.
                // Its flag then becomes true, false or null through IsAllQueueNumbersSelectd,
                // which runs further queries for each such queue.
                var selectedQueues = context.QNumbers.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID)).Select(qn => qn.Queue_ID).ToList();
                foreach (var q in qeues)
                    if (selectedQueues.Contains(q.Queue_ID))
                        q.SetSelected(IsAllQueueNumbersSelectd(reportID, q.Queue_ID));
                return qeues;
            }
        }

        /// <summary>
        /// Returns true when every number of the queue is selected for the report, false when none
        /// is, and null for a mix. Example: numbers 1, 2 and 3 with 1 and 3 selected gives null.
        /// For a queue with no numbers, All is true over an empty list, so the result is true.
        /// </summary>
        public bool? IsAllQueueNumbersSelectd(int reportId, int queueId)
        {
            var queueNumbers = GetAllQueueNumbers(reportId, queueId);
            if (queueNumbers.All(qn => qn.Selected == true))
                return true;
            if (queueNumbers.All(qn => qn.Selected == false))
                return false;

            return null;

        }

        /// <summary>
        /// Uses the same three-valued rule over the filter's fields. A filter with no fields
        /// returns true, because All over an empty list is true.
        /// </summary>
        public bool? IsAllCustomFilterFieldsSelectd(int reportId, int customFilterId)
        {
            var customFilterFields = GetAllCustomFilterFields(reportId, customFilterId);
            if (customFilterFields.All(qn => qn.Selected == true))
                return true;
            if (customFilterFields.All(qn => qn.Selected == false))
                return false;

            return null;

        }


        /// <summary>
        /// Lists the numbers that have a QNumbers row for queueID. A number is marked only when a
        /// QNumbers row matches both this queue and the report, so a number linked to the report
        /// through a different queue stays unmarked here.
        /// </summary>
        public List<QueueNumberDto> GetAllQueueNumbers(int reportID, int queueID)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var queueNumbers = Mapper.Map<List<CallNumber>, List<QueueNumberDto>>(context.CallNumbers.Include(n => n.QNumbers).Where(n => n.QNumbers.Any(qn => qn.Queue_ID == queueID)).ToList());
                var selectedQueueNumbers = context.QNumbers.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID) && qn.Queue_ID == queueID).Select(qn => qn.CallNumber_ID).ToList();
                foreach (var qn in queueNumbers)
                    if (selectedQueueNumbers.Contains(qn.CallNumber_ID))
                        qn.SetSelected(true);

                return queueNumbers;
            }
        }



        /// <summary>
        /// Create new ReportConfig
        /// </summary>
        /// <param name="reportConfig"></param>
        /// <returns>ReportConfig_ID of new report</returns>
        public int AddReportConfig(ReportConfigDto reportConfig)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                // The ID is read after SaveChanges, once the database has assigned it to the added
                // entity.
                var added = Mapper.Map<ReportConfigDto, ReportConfig>(reportConfig);

                var addedReportConfig = context.ReportConfigs.Add(added);
                context.SaveChanges();
                return addedReportConfig.ReportConfig_ID;
            }
        }



        /// <summary>
        /// Gets report based on ID
        /// </summary>
        /// <param name="reportID">the id of the report to return</param>
        /// <returns>A single report</returns>
        public ReportConfigDto GetReportConfigById(int reportID)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                // FirstOrDefault returns null for an unknown ID. That null goes to Mapper.Map, and
                // the parent lookup below is skipped.
                var reportConfig = context.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == reportID);

                var mapped = Mapper.Map<ReportConfig, ReportConfigDto>(reportConfig);

                // For a child type, the label combines the parent and the child. Example: a parent
                // type "Calls" with a child "Daily" gives "Calls (Daily)". First throws if no row
                // exists with the parent's ID.
                if (reportConfig != null && reportConfig.ReportType.Parent != null)
                {
                    var parent = context.ReportTypes.First(rt => rt.ReportType_ID == reportConfig.ReportType.Parent);
                    mapped.Type = parent.Type + " (" + mapped.Type + ")";
                }

                return mapped;
            }
        }

    }
}
