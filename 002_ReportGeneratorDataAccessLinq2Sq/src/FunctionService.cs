/*
 * Runs reporting functions and stored procedures through a LINQ to SQL data context and returns
 * their rows as ColumnDto lists. Each call opens its own RGModelDataContext on the static
 * ConnectionString, applies the caller's timeout, runs one database function, and disposes the
 * context before returning. Result rows are read into a list inside that scope and converted
 * through AutoMapper maps that the static constructor registers once. PreProcessing and
 * PostProcessing run stored procedures on parsed dates and return nothing, so they can bracket a
 * report call. ConnectionString must be assigned before the first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ReportGenerator.ModelsAndContracts.Dtos;

namespace ReportGenerator.DataAccess.Linq2Sql
{
    using System.Data.Linq;
    using System.Data.Common;

    public class FunctionService
    {
        /// <summary>
        /// Static and shared by every instance; each method reads it when it builds a context, so a
        /// change affects all later calls.
        /// </summary>
        public static string ConnectionString;
        #region Constructor
        /// <summary>
        /// Runs once, before the class is first used, so the maps exist before any Mapper.Map call
        /// below. Mapper is AutoMapper's static configuration, so these maps are global to the
        /// process.
        /// </summary>
        static FunctionService()
        {
            Mapper.CreateMap<CreateQueueReportResult, ColumnDto>();
            Mapper.CreateMap<ColumnDto, CreateQueueReportResult>();
            Mapper.CreateMap<CreateQueueAgentReportResult, ColumnDto>();
            Mapper.CreateMap<ColumnDto, CreateQueueAgentReportResult>();
            Mapper.CreateMap<CreateQueueAgentStateReportResult, ColumnDto>();
            Mapper.CreateMap<ColumnDto, CreateQueueAgentStateReportResult>();
            Mapper.CreateMap<CreateVelvodexHotlineReportResult, ColumnDto>();
            Mapper.CreateMap<ColumnDto, CreateVelvodexHotlineReportResult>();
            Mapper.CreateMap<CreateVelvodexAgentInboundReportResult, ColumnDto>();
            Mapper.CreateMap<ColumnDto, CreateVelvodexAgentInboundReportResult>();
            Mapper.CreateMap<CreateVelvodexAgentInOutboundReportResult, ColumnDto>();
            Mapper.CreateMap<ColumnDto, CreateVelvodexAgentInOutboundReportResult>();
            Mapper.CreateMap<CreateVelvodexAgentOutboundReportResult, ColumnDto>();
            Mapper.CreateMap<ColumnDto, CreateVelvodexAgentOutboundReportResult>();
            Mapper.CreateMap<CreateVelvodexAgentInternalReportResult, ColumnDto>();
            Mapper.CreateMap<ColumnDto, CreateVelvodexAgentInternalReportResult>();
            Mapper.CreateMap<CreateVelvodexItemisedBillReportResult, ColumnDto>();
            Mapper.CreateMap<ColumnDto, CreateVelvodexItemisedBillReportResult>();
            Mapper.CreateMap<DataProtectionResult, ColumnDto>();
            Mapper.CreateMap<ColumnDto, DataProtectionResult>();
        }
        #endregion

        /// <summary>
        /// The timeout is DataContext.CommandTimeout and is given in seconds. The three strings go
        /// to the function unparsed as NVarChar(50) values, so their format is whatever the
        /// database function accepts.
        /// </summary>
        public List<ColumnDto> CreateQueueReport(int reportId, string firstDay, string lastDay, string range, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                // The function is composable and returns an IQueryable, so the query only runs at
                // ToList. ToList must stay inside the using block, because enumerating after the
                // context is disposed fails. AutoMapper then copies each row into a new ColumnDto.
                // An empty result gives an empty list.
                return Mapper.Map<List<CreateQueueReportResult>, List<ColumnDto>>(dataContext.CreateQueueReport(reportId, firstDay, lastDay, range).ToList());
            }
        }

        /// <summary>
        /// Same open, set timeout, materialize and map sequence as CreateQueueReport. Only the
        /// database function and its result row type differ.
        /// </summary>
        public List<ColumnDto> CreateQueueAgentReport(int reportId, string firstDay, string lastDay, string range, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                return Mapper.Map<List<CreateQueueAgentReportResult>, List<ColumnDto>>(dataContext.CreateQueueAgentReport(reportId, firstDay, lastDay, range).ToList());
            }
        }

        /// <summary>
        /// Same pattern. The row type needs its own map in the static constructor, or Map fails at
        /// run time.
        /// </summary>
        public List<ColumnDto> CreateQueueAgentStateReport(int reportId, string firstDay, string lastDay, string range, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                return Mapper.Map<List<CreateQueueAgentStateReportResult>, List<ColumnDto>>(dataContext.CreateQueueAgentStateReport(reportId, firstDay, lastDay, range).ToList());
            }
        }

        /// <summary>
        /// Same pattern, calling the hotline function.
        /// </summary>
        public List<ColumnDto> CreateVelvodexHotlineReport(int reportId, string firstDay, string lastDay, string range, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                return Mapper.Map<List<CreateVelvodexHotlineReportResult>, List<ColumnDto>>(dataContext.CreateVelvodexHotlineReport(reportId, firstDay, lastDay, range).ToList());
            }
        }

        /// <summary>
        /// Same pattern. Any new report method added here also needs a CreateMap line for its
        /// result type.
        /// </summary>
        public List<ColumnDto> CreateVelvodexAgentInboundReport(int reportId, string firstDay, string lastDay, string range, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                return Mapper.Map<List<CreateVelvodexAgentInboundReportResult>, List<ColumnDto>>(dataContext.CreateVelvodexAgentInboundReport(reportId, firstDay, lastDay, range).ToList());
            }
        }

        /// <summary>
        /// Same pattern, calling the outbound function.
        /// </summary>
        public List<ColumnDto> CreateVelvodexAgentOutboundReport(int reportId, string firstDay, string lastDay, string range, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                return Mapper.Map<List<CreateVelvodexAgentOutboundReportResult>, List<ColumnDto>>(dataContext.CreateVelvodexAgentOutboundReport(reportId, firstDay, lastDay, range).ToList());
            }
        }

        /// <summary>
        /// Same pattern, calling the in/outbound function.
        /// </summary>
        public List<ColumnDto> CreateVelvodexAgentInOutboundReport(int reportId, string firstDay, string lastDay, string range, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                return Mapper.Map<List<CreateVelvodexAgentInOutboundReportResult>, List<ColumnDto>>(dataContext.CreateVelvodexAgentInOutboundReport(reportId, firstDay, lastDay, range).ToList());
            }
        }

        /// <summary>
        /// Same pattern, calling the internal function.
        /// </summary>
        public List<ColumnDto> CreateVelvodexAgentInternalReport(int reportId, string firstDay, string lastDay, string range, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                return Mapper.Map<List<CreateVelvodexAgentInternalReportResult>, List<ColumnDto>>(dataContext.CreateVelvodexAgentInternalReport(reportId, firstDay, lastDay, range).ToList());
            }
        }

        /// <summary>
        /// Same pattern, calling the itemised bill function.
        /// </summary>
        public List<ColumnDto> CreateVelvodexItemisedBillReport(int reportId, string firstDay, string lastDay, string range, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                return Mapper.Map<List<CreateVelvodexItemisedBillReportResult>, List<ColumnDto>>(dataContext.CreateVelvodexItemisedBillReport(reportId, firstDay, lastDay, range).ToList());
            }
        }

        /// <summary>
        /// Calls a stored procedure rather than a composable function. ISingleResult runs when
        /// called and can be enumerated only once, so ToList reads it immediately within the
        /// context's lifetime.
        /// </summary>
        public List<ColumnDto> DataProtection(int taskId, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                return Mapper.Map<List<DataProtectionResult>, List<ColumnDto>>(dataContext.DataProtection(taskId).ToList());
            }
        }

        /// <summary>
        /// The dates are parsed with DateTime.Parse under the current culture. Malformed text
        /// throws FormatException before any SQL runs. reportId is sent as the procedure's TaskID
        /// parameter, and the integer the procedure returns is discarded.
        /// </summary>
        public void PreProcessing(int reportId, string firstDay, string lastDay, string range, string urlParameters, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                dataContext.PreProcessing(reportId, DateTime.Parse(firstDay), DateTime.Parse(lastDay));
            }
        }

        /// <summary>
        /// Mirrors PreProcessing against the post-processing procedure. firstDay is parsed before
        /// lastDay, so a bad firstDay throws first and the procedure is never called.
        /// </summary>
        public void PostProcessing(int reportId, string firstDay, string lastDay, string range, string urlParameters, int timeout)
        {
            using (var dataContext = new RGModelDataContext(ConnectionString))
            {
                dataContext.CommandTimeout = timeout;
                dataContext.PostProcessing(reportId, DateTime.Parse(firstDay), DateTime.Parse(lastDay));
            }
        }
    }
}
