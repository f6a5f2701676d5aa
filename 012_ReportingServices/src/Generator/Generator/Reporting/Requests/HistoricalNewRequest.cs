/*
 * Reruns a stored call-history entry by rebuilding the report request from current data. The
 * constructor loads the history entry, then its task, then the task's report config, and each
 * lookup runs only when the one before it found something; a miss is only logged. When all three
 * exist, the report name, report type and PDF parameters come from the stored XML request, while
 * the task name and chart flag come from the current task. Handle checks only the history entry
 * and then passes its first and last day to the base Handle.
 */
namespace ReportingServices.Generator.Generator.Reporting.Requests
{
    using System.Xml.Serialization;
    using Service.Tracing;
    using Gurock.SmartInspect;
    using global::System;
    using Models;
    using ModelsAndContracts.Dtos;

    [Serializable]
    [XmlRoot(ElementName = "Request")]
    public class HistoricalNewRequest : Request
    {
        /// <summary>
        /// Null when the history lookup found nothing; Handle tests it.
        /// </summary>
        private readonly CallHistoryDto historicalTask;
        private readonly int historicalTaskId;

        public HistoricalNewRequest() : base()
        {
        }

        /// <summary>
        /// The given timeout is used for the history and task lookups and is also stored in
        /// Timeout.
        /// </summary>
        public HistoricalNewRequest(int historicalTaskId, string userName,
            string urlParameters, int timeout) : base(true)
        {
            this.historicalTaskId = historicalTaskId;
            this.UserName = userName;
            this.UrlParameters = urlParameters;
            // ReSharper disable once VirtualMemberCallInConstructor
            this.historicalTask = DataService.GetCallHistory(this.historicalTaskId, timeout);
            // Timeout is assigned after the history lookup, which uses the parameter directly.
            Timeout = timeout;

            if (this.historicalTask != null)
            {
                ReportingServices.Service.Tracing.Generator.LogObject(Level.Message,
                    $"{this.historicalTaskId}:ReportGenerator::HistoricalNewRequest:Handle:Historical task found", this.historicalTask);
                // ReSharper disable once VirtualMemberCallInConstructor
                this.Task = DataService.GetTask(this.historicalTask.Task_ID, timeout, "");

                // The task is looked up by the Task_ID stored in the history entry, not by the
                // history id.
                if (this.Task != null)
                {
                    ReportingServices.Service.Tracing.Generator.LogObject(Level.Message,
                        $"{this.historicalTaskId}:ReportGenerator::HistoricalNewRequest:Task found", this.Task);
                    // ReSharper disable once VirtualMemberCallInConstructor
                    this.Report = DataService.GetReportConfig(this.Task.ReportConfig_ID);

                    if (this.Report != null)
                    {
                        // Parses the XML saved with the history entry so that its settings can be
                        // reused.
                        Request request = this.ToRequest(this.historicalTask.XmlRequest);
                        #region Report
                        // Build report
                        this.GibBasisBerechnung.Reportname = request.GibBasisBerechnung.Reportname;
                        // load task component
                        this.GibBasisBerechnung.Taskname = this.Task.Name;
                        // no charts?
                        this.GibBasisBerechnung.NoCharts = !this.Task.WithCharts;
                        // reporttype?
                        this.GibBasisBerechnung.Reporttyp = request.GibBasisBerechnung.Reporttyp;
                        #endregion
                        // build parameter for pdf generation
                        this.Parameter.Pdf = request.Parameter.Pdf;
                    }
                    else
                    {
                        ReportingServices.Service.Tracing.Generator.LogMessage(
                            $"{this.historicalTaskId}:ReportGenerator::HistoricalNewRequest:Report ({this.Task.ReportConfig_ID}) does not exist in DB.");
                    }
                }
                else
                {
                    ReportingServices.Service.Tracing.Generator.LogMessage(
                        $"{this.historicalTaskId}:ReportGenerator::HistoricalNewRequest:Task ({this.historicalTask.Task_ID}) does not exist in DB.");
                }
            }
            else
            {
                ReportingServices.Service.Tracing.Generator.LogMessage(
                    $"{this.historicalTaskId}:ReportGenerator::HistoricalNewRequest:Historical task ({this.historicalTaskId}) does not exist in DB.");
            }
        }

        /// <summary>
        /// Returns INVALID_PARAMS only when no history entry was found; a missing task or report is
        /// not checked here.
        /// </summary>
        public ErrorCode Handle()
        {
            if (this.historicalTask == null)
            {
                return ErrorCode.INVALID_PARAMS;
            }

            // The stored first and last day fix the period, so the rerun covers the same dates as
            // the original call.
            return this.Handle(this.historicalTask.FirstDay, this.historicalTask.LastDay);
        }
    }
}
