/*
 * Resends the XML of a stored call-history entry unchanged and records the outcome. The
 * constructor only loads the history entry by id. Handle returns INVALID_PARAMS when the entry is
 * missing. Otherwise it sends the stored XML through Send, maps an OK reply to Success and
 * anything else to Fail with BACKEND_FAILED, and always registers a "Manual" run entry holding the
 * user, the outcome and the raw response. Send picks one of two SendRequest overloads based on the
 * "CallConsole" config item and turns any exception into its message text.
 */
namespace ReportingServices.Generator.Generator.Reporting.Requests
{
    using System.Xml.Serialization;
    using global::System;

    using Service.Tracing;
    using Gurock.SmartInspect;
    using ModelsAndContracts.Dtos;

    [Serializable]
    [XmlRoot(ElementName = "Request")]
    public class HistoricalOldRequest : Request
    {
        /// <summary>
        /// Log lines and the registered run entry are keyed by this id.
        /// </summary>
        [XmlIgnore]
        private readonly int historicalTaskId;
        private readonly CallHistoryDto historicalTask;

        public HistoricalOldRequest() : base()
        {
        }

        public HistoricalOldRequest(int historicalTaskId, string userName,
            string urlParameters, int timeout) : base(true)
        {
            this.historicalTaskId = historicalTaskId;
            this.UserName = userName;
            this.UrlParameters = urlParameters;
            // ReSharper disable once VirtualMemberCallInConstructor
            this.historicalTask = DataService.GetCallHistory(this.historicalTaskId, timeout);
            Timeout = timeout;

            if (this.historicalTask != null)
            {
                ReportingServices.Service.Tracing.Generator.LogObject(Level.Message,
                    $"{this.historicalTaskId}:ReportGenerator::HistoricalOldRequest:Historical task found", this.historicalTask);
            }
            else
            {
                ReportingServices.Service.Tracing.Generator.LogMessage(
                    $"{this.historicalTaskId}:ReportGenerator::HistoricalOldRequest:Historical task ({this.historicalTaskId}) does not exist in DB.");
            }
        }

        /// <summary>
        /// Only the history entry is needed, because the request is sent unchanged and not rebuilt.
        /// </summary>
        public ErrorCode Handle()
        {
            ErrorCode errorCode = ErrorCode.OK;
            if (this.historicalTask == null)
            {
                return ErrorCode.INVALID_PARAMS;
            }

            ReportingServices.Service.Tracing.Generator.LogObject(Level.Message,
                $"{this.historicalTaskId}:ReportGenerator::HistoricalOldRequest:Handle:Handle request", this);
            // The time is taken before sending, so the run entry records when the run started.
            string now = DateTime.Now.ToString(this.Culture);
            string logMessage;

            string response = this.Send(this.historicalTask.XmlRequest);

            // An exception message from Send never equals "OK", so a thrown error also ends as
            // BACKEND_FAILED.
            if (response.Equals(ErrorCode.OK.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                ReportingServices.Service.Tracing.Generator.LogMessage(
                    $"{this.historicalTaskId}:ReportGenerator::HistoricalOldRequest:Handle:Request has been sent to backend successfully. Response: {response}");
                logMessage = "Success";
            }
            else
            {
                ReportingServices.Service.Tracing.Generator.LogMessage(
                    $"{this.historicalTaskId}:ReportGenerator::HistoricalOldRequest:Handle:Something went wrong while sending request to backend. Response: {response}");
                logMessage = "Fail";
                errorCode = ErrorCode.BACKEND_FAILED;
            }

            // Runs for both success and failure, and stores the backend response or the error text
            // with the outcome.
            DataService.RegisterRunEntry(this.historicalTaskId, now, "Manual",
                this.UserName, logMessage, response, this.Timeout);
            return errorCode;
        }

        /// <summary>
        /// Returns the backend response, or the exception message if sending throws.
        /// </summary>
        public string Send(string xmlRequest)
        {
            string response;
            // Defaults to "J" when the item is not set, which selects the second branch.
            string callConsoleParameter = ReportingServices.Generator.Configuration.Configurator.GetConfigItem("CallConsole", "J");

            try
            {
                // The match is exact and case-sensitive, so only "N" picks this branch; "n" or any
                // other value goes to the else branch.
                if (callConsoleParameter.Equals("N"))
                {
                    // This overload takes the set id, client id and encoding from the request's
                    // own parameters, not the history id.
                    response = ReportGenerator.SendRequest(xmlRequest, this.Parameter.Pdf.SetId,
                        this.Parameter.Pdf.MandantId, this.Encoding);
                }
                else
                {
                    ReportingServices.Service.Tracing.Generator.LogSource(Level.Message,
                        $"{this.historicalTaskId}:ReportGenerator::Request:Send:Request", xmlRequest, SourceId.Xml);
                    // The history id is passed along, and the XML is traced only on this path.
                    response = ReportGenerator.SendRequest(xmlRequest, this.historicalTaskId);
                }
            }
            catch (Exception ex)
            {
                ReportingServices.Service.Tracing.Generator.LogException($"{this.historicalTaskId}:ReportGenerator::HistoricalOldRequest:Send", ex);
                // Turning the exception into the response lets Handle still register the failed
                // run and not propagate the error.
                response = ex.Message;
            }

            return response;
        }
    }
}
