/*
 * Reads and changes report configuration rows through Entity Framework and maps them to and from
 * DTOs with AutoMapper. Each method opens its own ReportConfigContext2005 on the class's
 * connectionString, so no tracked entity or context survives between calls and no call order is
 * required. Readers find a row by key with FirstOrDefault and map it inside the using block.
 * Writers load the report and the related row, add or remove the link in the report's navigation
 * collection and persist it with SaveChanges. Missing rows produce no exception and no change.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using AutoMapper;
using ReportingConfig.DataAccess.DbModel2005;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;

namespace ReportingConfig.DataAccess
{
    public partial class DataAcces : IDataAccess
    {
        /// <summary>
        /// Looks up a report type and, when it has a parent, prefixes the parent's Type. A child
        /// "Sales" under parent "Inbound" comes back as "Inbound (Sales)". Only the direct parent
        /// is used, so a grandparent's Type never appears.
        /// </summary>
        public ReportTypeDto GetReportTypeById(int reportTypeId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var rt = rcc.ReportTypes.FirstOrDefault(t => t.ReportType_ID == reportTypeId);
                // Mapping happens before the null check, so a missing row reaches the caller as
                // whatever the map gives for null, with no parent lookup.
                ReportTypeDto resultDto = Mapper.Map<DbModel2005.ReportType, ReportTypeDto>(rt);

                if (rt != null)
                {
                    if (rt.Parent.HasValue)
                    {
                        // First, not FirstOrDefault, is used here, so a Parent value with no
                        // matching row throws instead of returning the unprefixed type.
                        var parentRT = rcc.ReportTypes.First(crt => crt.ReportType_ID == rt.Parent);
                        // Only the DTO's Type is changed; the tracked entity keeps its own Type
                        // and nothing is saved.
                        resultDto.Type = parentRT.Type + " (" + resultDto.Type + ")";
                    }
                }
                return resultDto;
            }
        }

        public ReportPositionDto GetReportPositionById(int reportPositionId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                // The mapping runs before the context is disposed, so any navigation property the
                // map reads can still be reached.
                return
                    Mapper.Map<DbModel2005.ReportPosition, ReportPositionDto>(
                    rcc.ReportPositions.FirstOrDefault(t => t.ReportPosition_ID == reportPositionId));
            }
        }

        /// <summary>
        /// Loads every ReportPosition row with no ordering, so the list comes back in whatever
        /// order the database returns.
        /// </summary>
        public List<ReportPositionDto> GetAllReportPositions()
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                return 
                    Mapper.Map <List<DbModel2005.ReportPosition>, List<ReportPositionDto>>(
                    rcc.ReportPositions.ToList());
            }
        }

        /// <summary>
        /// Overwrites exactly the ten scalar fields listed below from the DTO. Other columns and
        /// all linked collections keep their stored values.
        /// </summary>
        public bool UpdateReportConfig(ReportConfigDto reportConfig)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                // The row is matched only by ReportConfig_ID. An ID with no row returns false and
                // nothing is written.
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == reportConfig.ReportConfig_ID);

                if (reportConfigToUpdate != null)
                {
                    reportConfigToUpdate.ReportName = reportConfig.ReportName;
                    reportConfigToUpdate.CustomQuery = reportConfig.CustomQuery;
                    reportConfigToUpdate.ReportType_ID = reportConfig.ReportType_ID;
                    reportConfigToUpdate.ConnectedInXSec = reportConfig.ConnectedInXSec;
                    reportConfigToUpdate.CanceledInXSec = reportConfig.CanceledInXSec;
                    reportConfigToUpdate.SLAPercent = reportConfig.SLAPercent;
                    reportConfigToUpdate.SLASecond = reportConfig.SLASecond;
                    reportConfigToUpdate.AllowSLAExceed = reportConfig.AllowSLAExceed;
                    reportConfigToUpdate.ReportPosition_ID = reportConfig.ReportPosition_ID;
                    reportConfigToUpdate.ObfuscatedAgentNames = reportConfig.ObfuscatedAgentNames;
                    rcc.SaveChanges();

                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Links a VelvodexGroup to a report through the report's many-to-many collection. If
        /// either ID has no row, nothing is added.
        /// </summary>
        public void AssignVelvodexGroup(int reportId, int velvodexGroupId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var velvodexGroup = rcc.VelvodexGroups.FirstOrDefault(sg => sg.VelvodexGroup_ID == velvodexGroupId);
                if (reportConfigToUpdate != null && velvodexGroup != null)
                {
                    reportConfigToUpdate.VelvodexGroups.Add(velvodexGroup);
                }
                // SaveChanges runs even when nothing was added, and in that case writes nothing.
                // The caller gets no signal either way.
                rcc.SaveChanges();
            }
        }

        public void DeassignVelvodexGroup(int reportId, int velvodexGroupId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var velvodexGroup = rcc.VelvodexGroups.FirstOrDefault(sg => sg.VelvodexGroup_ID == velvodexGroupId);
                
                if (reportConfigToUpdate != null && velvodexGroup != null)
                {
                    // Remove drops only the link in the many-to-many relation. The VelvodexGroup row
                    // itself stays.
                    reportConfigToUpdate.VelvodexGroups.Remove(velvodexGroup
                        );
                }

                rcc.SaveChanges();
            }
        }

        /// <summary>
        /// Unlinks a caller filter from a report. The CallerFilter row itself stays, and unknown
        /// IDs leave everything unchanged.
        /// </summary>
        public void DeassignCallerFilter(int reportId, int callerFilterId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var callerFilter = rcc.CallerFilters.FirstOrDefault(lf => lf.CallerFilter_ID == callerFilterId);

                if (reportConfigToUpdate != null && callerFilter != null)
                {
                    reportConfigToUpdate.CallerFilters.Remove(callerFilter);
                }

                rcc.SaveChanges();
            }
        }

        /// <summary>
        /// Counterpart of DeassignCallerFilter. It adds the link when both rows exist.
        /// </summary>
        public void AssignCallerFilter(int reportId, int callerFilterId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var callerFilter = rcc.CallerFilters.FirstOrDefault(lf => lf.CallerFilter_ID == callerFilterId);

                if (reportConfigToUpdate != null && callerFilter != null)
                {
                    reportConfigToUpdate.CallerFilters.Add(callerFilter);
                }

                rcc.SaveChanges();
            }
        }

        /// <summary>
        /// Links a category filter to a report, following the same find-both-then-add pattern as
        /// the caller filter methods.
        /// </summary>
        public void AssignCategoryFilter(int reportId, int categoryFilterId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var categoryFilter = rcc.CategoryFilters.FirstOrDefault(tf => tf.CategoryFilter_ID == categoryFilterId);

                if (reportConfigToUpdate != null && categoryFilter != null)
                {
                    reportConfigToUpdate.CategoryFilters.Add(categoryFilter);
                }

                rcc.SaveChanges();
            }
        }

        /// <summary>
        /// Unlinks a category filter. Only the relation is removed; the filter row stays.
        /// </summary>
        public void DeassignCategoryFilter(int reportId, int categoryFilterId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var categoryFilter = rcc.CategoryFilters.FirstOrDefault(tf => tf.CategoryFilter_ID == categoryFilterId);

                if (reportConfigToUpdate != null && categoryFilter != null)
                {
                    reportConfigToUpdate.CategoryFilters.Remove(categoryFilter);
                }
                rcc.SaveChanges();
            }
        }

        /// <summary>
        /// Links a project filter to a report when both rows exist.
        /// </summary>
        public void AssignProjectFilter(int reportId, int projectFilterId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var projectFilter = rcc.ProjectFilters.FirstOrDefault(pf => pf.ProjectFilter_ID == projectFilterId);

                if (reportConfigToUpdate != null && projectFilter != null)
                {
                    reportConfigToUpdate.ProjectFilters.Add(projectFilter);
                }
                rcc.SaveChanges();
            }
        }

        /// <summary>
        /// Unlinks a project filter from a report and leaves the filter row in place.
        /// </summary>
        public void DeassignProjectFilter(int reportId, int projectFilterId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var projectFilter = rcc.ProjectFilters.FirstOrDefault(pf => pf.ProjectFilter_ID == projectFilterId);

                if (reportConfigToUpdate != null && projectFilter != null)
                {
                    reportConfigToUpdate.ProjectFilters.Remove(projectFilter);
                }
                rcc.SaveChanges();
            }
        }

        /// <summary>
        /// A QNumber is found by its pair of queue and call number rather than by its own key. If
        /// several rows share the pair, only the first one found is linked.
        /// </summary>
        public void AssignQueueNumber(int reportId, int queueId, int callNumberId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);
                var qNumberToAssign = rcc.QNumbers.FirstOrDefault(qn => qn.CallNumber.CallNumber_ID == callNumberId && qn.Queue.Queue_ID == queueId);

                if (reportConfigToUpdate != null && qNumberToAssign != null)
                {
                    reportConfigToUpdate.QNumbers.Add(qNumberToAssign);
                    // Unlike the filter methods, SaveChanges runs only when both lookups succeed.
                    rcc.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Removes the one QNumber matching the queue and call number pair from the report's links.
        /// </summary>
        public void DeassignQueueNumber(int reportId, int queueId, int callNumberId)
        {

            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);
                var qNumberToAssign = rcc.QNumbers.FirstOrDefault(qn => qn.CallNumber.CallNumber_ID == callNumberId && qn.Queue.Queue_ID == queueId);

                if (reportConfigToUpdate != null && qNumberToAssign != null)
                {
                    reportConfigToUpdate.QNumbers.Remove(qNumberToAssign);
                    rcc.SaveChanges();
                }
            }
        }

        public QueueDto GetQueueById(int queueId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                return
                    Mapper.Map<DbModel2005.Queue, QueueDto>(
                    rcc.Queues.FirstOrDefault(q => q.Queue_ID == queueId));
            }
        }

        /// <summary>
        /// Returns the queue's DTO. Its selected state is set only when the report links at least
        /// one QNumber of that queue.
        /// </summary>
        public QueueDto GetQueueInReportById(int reportId, int queueId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var queueDto =
                    Mapper.Map<DbModel2005.Queue, QueueDto>(
                    
                        rcc.Queues.FirstOrDefault(q => q.Queue_ID == queueId));

                // Collects the Queue_ID of every QNumber linked to the report. A queue with three
                // linked numbers appears three times, which Contains below tolerates.
                var queueIdsInReport = rcc.QNumbers.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportId)).Select(qn => qn.Queue_ID).ToList();
                
                if (queueDto != null && queueIdsInReport.Contains(queueDto.Queue_ID))
                {
                    // The selected state comes from IsAllQueueNumbersSelectd for this report and
                    // queue. For a queue with no linked numbers, SetSelected is not called and the
                    // DTO keeps its mapped value.
                    queueDto.SetSelected(IsAllQueueNumbersSelectd(reportId,queueId));
                }
                return queueDto;
            }
        }
        /// <summary>
        /// Links every QNumber of the queue to the report in one SaveChanges. A queue with no
        /// numbers links nothing.
        /// </summary>
        public void AssignAllQueueNumbers(int reportId, int queueId)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);
                if (reportConfigToUpdate != null)
                {
                    // Include loads each QNumber's ReportConfigs with it. ToList finishes the read
                    // before the loop changes the report's collection.
                    foreach (var qNumber in rcc.QNumbers.Include(qn => qn.ReportConfigs).Where(qn => qn.Queue_ID == queueId).ToList())
                    {
                        reportConfigToUpdate.QNumbers.Add(qNumber);
                    }
                    rcc.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Removes the report's link to every QNumber of the queue and saves them together. Links
        /// to other queues' numbers stay.
        /// </summary>
        public void DeassignAllQueueNumbers(int reportId, int queueId)
        {

            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var reportConfigToUpdate = rcc.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);
                if (reportConfigToUpdate != null)
                {
                    foreach (var qNumber in rcc.QNumbers.Include(qn => qn.ReportConfigs).Where(qn => qn.Queue_ID  == queueId).ToList())
                    {
                        reportConfigToUpdate.QNumbers.Remove(qNumber);
                    }
                    rcc.SaveChanges();
                }
            }

        }

        /// <summary>
        /// Inserts a new caller filter from the DTO and returns the key the database assigned.
        /// </summary>
        public int AddCallerFilter(CallerFilterDto callerFitler)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                var callerFilterModel = Mapper.Map<CallerFilterDto, CallerFilter>(callerFitler);
                var newAddedCollerFilter = rcc.CallerFilters.Add(callerFilterModel);
                // The new ID is read only after SaveChanges, because a store-generated key is
                // copied back into the entity by SaveChanges.
                rcc.SaveChanges();
                return newAddedCollerFilter.CallerFilter_ID;
            }
        }
        /// <summary>
        /// Returns the mapped caller filter for the ID, built from a missing row as the map handles
        /// null.
        /// </summary>
        public CallerFilterDto GetCallerFilterById(int id)
        {
            using (ReportConfigContext2005 rcc = new ReportConfigContext2005(connectionString))
            {
                return
                    Mapper.Map<CallerFilter, CallerFilterDto>(
                        rcc.CallerFilters.FirstOrDefault(lf => lf.CallerFilter_ID == id));
            }
        }
    }
}
