/*
 * Reads and writes report configurations and their related records through an Entity Framework
 * context, mapping between database entities and DTOs with AutoMapper. Every method opens its own
 * ReportConfigContext2005 from the shared connectionString and disposes it before returning, so no
 * entity or change tracking carries over between calls. Lookups return mapped DTOs, and parent
 * report types are folded into the displayed type name. The assign and deassign pairs load a
 * report and one related record by id and add or remove the link between them in the report's
 * collection. A missing report or related record leaves the links unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using AutoMapper;
using ReportingConfig.DataAccess.EF6.DbModel2005;
using Gurock.SmartInspect;

namespace ReportingConfig.DataAccess
{
    public partial class DataAcces : IDataAccess
    {
        /// <summary>
        /// Maps the DTO to a new entity, inserts it and returns the key the database assigned.
        /// </summary>
        public int AddReportConfig(ReportConfigDto reportConfig)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var newReportConfig = Mapper.Map<ReportConfigDto, ReportConfig>(reportConfig);
                var mapping = db.ReportConfigs.Add(newReportConfig);
                db.SaveChanges();
                // The entity returned by Add is the tracked instance, so its ReportConfig_ID holds
                // the generated key only after SaveChanges has run.
                return mapping.ReportConfig_ID;
            }
        }

        /// <summary>
        /// Returns the mapped report configuration, or whatever the mapper yields for a null entity
        /// when no row has this id.
        /// </summary>
        public ReportConfigDto GetReportConfigById(int reportID)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var reportConfig = db.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == reportID);
                var mappedReportConfig = Mapper.Map<ReportConfig, ReportConfigDto>(reportConfig);
                // Guards the parent lookup, because a missing report has no ReportType to inspect.
                if (reportConfig != null)
                {
                    // Reads the ReportType navigation while the context is still open; after the
                    // using block ends it could not be loaded.
                    if (reportConfig.ReportType.Parent.HasValue)
                    {
                        // First throws if no report type row has the parent id, so a dangling
                        // Parent value surfaces as an exception instead of a missing name.
                        var parentReportType = db.ReportTypes.First(rt => rt.ReportType_ID == reportConfig.ReportType.Parent);
                        // The shown type becomes the parent name followed by the child name in
                        // parentheses: a parent "Inbound" and a child "Sales" give "Inbound
                        // (Sales)". Only one level of parent is added.
                        mappedReportConfig.Type = parentReportType.Type + " (" + mappedReportConfig.Type + ")";
                    }
                }
                return mappedReportConfig;
            }
        }

        /// <summary>
        /// Same parent-name composition as GetReportConfigById, but applied to a report type looked
        /// up directly by its own id.
        /// </summary>
        public ReportTypeDto GetReportTypeById(int reportTypeId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var reportType = db.ReportTypes.FirstOrDefault(t => t.ReportType_ID == reportTypeId);
                var mappedReportType = Mapper.Map<ReportType, ReportTypeDto>(reportType);
                if (reportType != null)
                {
                    if (reportType.Parent.HasValue)
                    {
                        var parentReportType = db.ReportTypes.First(rt => rt.ReportType_ID == reportType.Parent);
                        // Only the DTO is changed; the tracked entity keeps its plain name and
                        // nothing is saved.
                        mappedReportType.Type = parentReportType.Type + " (" + mappedReportType.Type + ")";
                    }
                }
                return mappedReportType;
            }
           
        }

        public ReportPositionDto GetReportPositionById(int reportPositionId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var reportPosition = db.ReportPositions.FirstOrDefault(t => t.ReportPosition_ID == reportPositionId);
                return Mapper.Map<ReportPosition, ReportPositionDto>(reportPosition);
            }
        }

        /// <summary>
        /// Loads every report position into memory and maps the whole list in one call.
        /// </summary>
        public List<ReportPositionDto> GetAllReportPositions()
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {

                return Mapper.Map<List<ReportPosition>, List<ReportPositionDto>>(db.ReportPositions.ToList());
            }
        }

        /// <summary>
        /// Overwrites eleven scalar fields of an existing report with the DTO's values and returns
        /// false when no report has the DTO's ReportConfig_ID. Linked groups, employees, filters
        /// and queue numbers are left as they are.
        /// </summary>
        public bool UpdateReportConfig(ReportConfigDto reportConfig)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == reportConfig.ReportConfig_ID);
                
                if (rConfig != null)
                {
                    rConfig.ReportName = reportConfig.ReportName;
                    rConfig.CustomQuery = reportConfig.CustomQuery;
                    rConfig.ReportType_ID = reportConfig.ReportType_ID;
                    rConfig.ConnectedInXSec = reportConfig.ConnectedInXSec;
                    rConfig.CanceledInXSec = reportConfig.CanceledInXSec;
                    rConfig.SLAPercent = reportConfig.SLAPercent;
                    rConfig.SLASecond = reportConfig.SLASecond;
                    rConfig.AllowSLAExceed = reportConfig.AllowSLAExceed;
                    rConfig.ReportPosition_ID = reportConfig.ReportPosition_ID;
                    rConfig.ObfuscatedAgentNames = reportConfig.ObfuscatedAgentNames;
                    rConfig.ZeroConfig = reportConfig.ZeroConfig;
                    // The entity was loaded by this context, so change tracking turns the
                    // assignments into an UPDATE here.
                    db.SaveChanges();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Links a group to a report through the report's VelvodexGroups collection; if either id
        /// is not found, no link is made.
        /// </summary>
        public void AssignVelvodexGroup(int reportId, int velvodexGroupId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var velvodexGroup = db.VelvodexGroups.FirstOrDefault(sg => sg.VelvodexGroup_ID == velvodexGroupId);
                if (rConfig != null && velvodexGroup != null)
                {
                    rConfig.VelvodexGroups.Add(velvodexGroup);   
                }
                // Runs even when nothing was added, in which case there are no pending changes to
                // write.
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Removing from the collection deletes only the link between report and group, not either
        /// record.
        /// </summary>
        public void DeassignVelvodexGroup(int reportId, int velvodexGroupId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var velvodexGroup = db.VelvodexGroups.FirstOrDefault(sg => sg.VelvodexGroup_ID == velvodexGroupId);
                if (rConfig != null && velvodexGroup != null)
                {
                    rConfig.VelvodexGroups.Remove(velvodexGroup);
                }
                
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Links a data protection employee to a report, writing the ids and both loaded objects to
        /// the SmartInspect log.
        /// </summary>
        public void AssignEmployee(int reportId, int dataProtectionEmployees_ID)
        {
            Gurock.SmartInspect.SiAuto.Main.LogMessage(string.Format("assigning employee with reportId {0} and dataprotemp.id {1}", reportId, dataProtectionEmployees_ID));
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var dataProtec = db.DataProtectionEmployees.FirstOrDefault(emp => emp.DataProtectionEmployees_ID == dataProtectionEmployees_ID);
                // Both objects are logged before the null check, so a failed lookup shows up in
                // the log as a null object.
                SiAuto.Main.LogObject("reportconfig",rConfig);
                SiAuto.Main.LogObject("DP.Employee",dataProtec);
                if (rConfig != null && dataProtec != null)
                {
                    rConfig.DataProtectionEmployees.Add(dataProtec);
                }
                db.SaveChanges();
            }
        }

        public void DeassignEmployee(int reportId, int dataProtectionEmployees_ID)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var dataProtec = db.DataProtectionEmployees.FirstOrDefault(emp => emp.DataProtectionEmployees_ID == dataProtectionEmployees_ID);
                if (rConfig != null && dataProtec != null)
                {
                    rConfig.DataProtectionEmployees.Remove(dataProtec);
                }

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Removes the link between the report and the caller filter; the filter record itself
        /// stays.
        /// </summary>
        public void DeassignCallerFilter(int reportId, int callerFilterId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var callerFil = db.CallerFilters.FirstOrDefault(lf => lf.CallerFilter_ID == callerFilterId);
                if (rConfig != null && callerFil != null)
                {
                    rConfig.CallerFilters.Remove(callerFil);
                }

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Adds the caller filter to the report's CallerFilters collection when both records exist.
        /// </summary>
        public void AssignCallerFilter(int reportId, int callerFilterId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var callerFil = db.CallerFilters.FirstOrDefault(lf => lf.CallerFilter_ID == callerFilterId);
                if (rConfig != null && callerFil != null)
                {
                    rConfig.CallerFilters.Add(callerFil);
                }

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Links a category filter to a report when both ids are found.
        /// </summary>
        public void AssignCategoryFilter(int reportId, int categoryFilterId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var categoryFil = db.CategoryFilters.FirstOrDefault(tf => tf.CategoryFilter_ID == categoryFilterId);
                if (rConfig != null && categoryFil != null)
                {
                    rConfig.CategoryFilters.Add(categoryFil);
                }

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Unlinks a category filter from a report; missing records leave the links unchanged.
        /// </summary>
        public void DeassignCategoryFilter(int reportId, int categoryFilterId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var categoryFil = db.CategoryFilters.FirstOrDefault(tf => tf.CategoryFilter_ID == categoryFilterId);
                if (rConfig != null && categoryFil != null)
                {
                    rConfig.CategoryFilters.Remove(categoryFil);
                }

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Links a project filter to a report when both ids are found.
        /// </summary>
        public void AssignProjectFilter(int reportId, int projectFilterId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var projectFilter = db.ProjectFilters.FirstOrDefault(pf => pf.ProjectFilter_ID == projectFilterId);
                if (rConfig != null && projectFilter != null)
                {
                    rConfig.ProjectFilters.Add(projectFilter);
                }

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Unlinks a project filter from a report; missing records leave the links unchanged.
        /// </summary>
        public void DeassignProjectFilter(int reportId, int projectFilterId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                var projectFilter = db.ProjectFilters.FirstOrDefault(pf => pf.ProjectFilter_ID == projectFilterId);
                if (rConfig != null && projectFilter != null)
                {
                    rConfig.ProjectFilters.Remove(projectFilter);
                }

                db.SaveChanges();
            }
        }

        /// <summary>
        /// A queue number is identified by the pair of call number id and queue id, not by its own
        /// key, so both must match one row for it to be linked.
        /// </summary>
        public void AssignQueueNumber(int reportId, int queueId, int callNumberId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);
                var qNumber = db.QNumbers.FirstOrDefault(qn => qn.CallNumber.CallNumber_ID == callNumberId && qn.Queue.Queue_ID == queueId);
                if (rConfig != null && qNumber != null)
                {
                    rConfig.QNumbers.Add(qNumber);
                    // Unlike the other assign methods, SaveChanges is called only when both
                    // records were found.
                    db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Removes the link between the report and the queue number matched by the call number and
        /// queue pair; nothing is saved if either lookup fails.
        /// </summary>
        public void DeassignQueueNumber(int reportId, int queueId, int callNumberId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var rConfig = db.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);
                var qNumber = db.QNumbers.FirstOrDefault(qn => qn.CallNumber.CallNumber_ID == callNumberId && qn.Queue.Queue_ID == queueId);
                if (rConfig != null && qNumber != null)
                {
                    rConfig.QNumbers.Remove(qNumber);
                    db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Returns the mapped queue for this id, or the mapper's result for null when none exists.
        /// </summary>
        public QueueDto GetQueueById(int queueId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                return Mapper.Map<Queue, QueueDto>(db.Queues.FirstOrDefault(q => q.Queue_ID == queueId));
            }
        }

        /// <summary>
        /// Returns the queue with its selection flag set for this report, or null when no queue
        /// with this id is found.
        /// </summary>
        public QueueDto GetQueueInReportById(int reportId, int queueId)
        {
            using (var db = new ReportConfigContext2005(this.connectionString))
            {
                var flatenQueue = Mapper.Map<Queue, QueueDto>(db.Queues.FirstOrDefault(q => q.Queue_ID == queueId));
                if (flatenQueue == null)
                {
                    return null;
                }
                // check if all queuenumbers are selected
                if (db.QNumbers.Where(qn => qn.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportId)).Select(qn => qn.Queue_ID).ToList().Contains(flatenQueue.Queue_ID))
                {
                    // Reached only when at least one queue number linked to this report belongs to
                    // this queue. The query above collects the queue ids of all the report's queue
                    // numbers into a list before testing for this one. Otherwise the DTO keeps the
                    // selection state it had from mapping.
                    flatenQueue.SetSelected(IsAllQueueNumbersSelectd(reportId, queueId));
                }
                return flatenQueue;
            }
        }       
    }
}
