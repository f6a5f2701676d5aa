/*
 * Turns one command line into one report-generator action and returns the outcome as text.
 * GenerateReport declares local flags and values and lets a Mono.Options OptionSet fill them
 * through callbacks. It then tests the flags in turn and hands the values to the matching handler:
 * the configurator, mail or template requests, NorderiaHandler, DataService, or one of the report
 * request classes. DataService and FunctionService receive their connection strings only after the
 * Configure branch, so every later branch depends on that step. Each branch maps its own failures
 * to an ErrorCode name, and SmartInspect thread logging frames the whole call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Gurock.SmartInspect;

using Mono.Options;
using ReportGenerator.Configuration;
using ReportGenerator.DataAccess.EntityFramework;
using ReportGenerator.DataAccess.Linq2Sql;
using ReportGenerator.Reporting.Requests;
using ReportGenerator.NorderiaHandling;
using ReportingConfig.Calendar;

namespace ReportGenerator.ParametersConfiguration
{
    /// <summary>
    /// Holds no fields: each call parses its own arguments into locals, though it does set the
    /// static connection strings on DataService and FunctionService.
    /// </summary>
    public static class Toolbox
    {
        /// <summary>
        /// The program's entry: runs the action the command line names and returns its status text.
        /// </summary>
        public static string PerformActions(string[] args)
        {
            // Copies the arguments into a new list, the form GenerateReport takes.
            return GenerateReport(new List<string>(args));
        }

        /// <summary>
        /// Parses the command line, runs exactly one action and returns its status as text: either
        /// an ErrorCode name such as "OK" or the ToString of a request result. Actions are checked
        /// in a fixed order: Configure, MailServer, Templates, Norderia, ZeroConfig, then the report
        /// requests from HistoricalOld to RetentionPeriod. The first flag that is set wins and the
        /// rest are ignored, so giving two exclusive options is not reported as an error.
        /// </summary>
        public static string GenerateReport(List<string> Parameters)
        {
            try
            {
                // EnterThread opens a SmartInspect thread block that the finally at the end
                // closes, so every return, including the early error returns, logs the matching
                // LeaveThread.
                SiAuto.Main.EnterThread(Level.Message, "ReportGenerator::Toolbox:GenerateReport");
                // Logs the SmartInspect session, the SmartInspect object and its connection string
                // at Verbose level before any argument is read.
                SiAuto.Main.LogObject(Level.Verbose, "ReportGenerator::Toolbox:GenerateReport:Main object", SiAuto.Main);
                SiAuto.Main.LogObject(Level.Verbose, "ReportGenerator::Toolbox:GenerateReport:SmartInspect object", SiAuto.Si);
                SiAuto.Main.LogText(Level.Verbose, "ReportGenerator::Toolbox:GenerateReport:Connections", SiAuto.Si.Connections);

                // One flag per action, false until its option appears. A flag option's callback
                // gets a non-null value when the flag is present and null for the minus-suffixed
                // form, so "--sn" sets StandardNormal and a later "--sn-" clears it again.
                bool Configure = false;
                bool MailServer = false;
                bool Norderia = false;
                bool ZeroConfig = false;
                bool Templates = false;
                bool HistoricalOld = false;
                bool HistoricalNew = false;
                bool StandardLive = false;
                bool StandardNormal = false;
                bool CustomLive = false;
                bool CustomNormal = false;
                bool DataProtectionEmployee = false;
                bool DataProtectionCustomer = false;
                bool RetentionPeriod = false;

                // Values shared by the actions. Each keeps the default shown here when its option
                // is absent; an option given twice keeps its last value, since each callback
                // simply assigns.
                int TaskId = 0;
                // TaskName is read only by the NORDERIA delete action.
                string TaskName = string.Empty;
                // CallHistoryId is read only by the two historical branches. TaskId serves the
                // standard, custom and data protection requests and the NORDERIA create and update
                // actions.
                int CallHistoryId = 0;
                string FileName = string.Empty;
                // Requests and their log lines name "System" as the user unless UserName= is
                // given.
                string UserName = "System";
                // UrlParameters is passed unchanged to every report request.
                string UrlParameters = string.Empty;
                // Seed defaults to the current local time. Seed= replaces it with DateTime.Parse
                // of the text under the current culture, so "2013-05-01T00:00" parses anywhere,
                // but an ambiguous day/month order depends on the machine's settings.
                DateTime Seed = DateTime.Now;
                string FirstDay = string.Empty;
                string LastDay = string.Empty;
                string MailServerUpdateDirection = string.Empty;
                string NorderiaAction = string.Empty;
                // Full is read by NORDERIA synchronize and by ZeroConfig.
                bool Full = false;
                // Json is read only by the custom live branch.
                bool Json = false;
                // Default passed to the report requests, DataService.UpdateZeroConfig and the
                // NORDERIA create, update and synchronize calls when neither timeout= nor Timeout=
                // is given.
                int Timeout = 3600;
                

                // In each prototype, '|' separates aliases and a trailing '=' marks an option that
                // requires a value, given either as "--TaskId=12" or as "--TaskId 12". The fourth
                // argument true is the hidden parameter of OptionSet.Add, which keeps those
                // entries out of the generated help; the exclusive report options and Json are the
                // visible ones.
                var p = new OptionSet
                    {
                        //exclusive options
                        {
                            "o|ho|historical-old",
                            "re-send a historical report request with old data. VALUE1=CallHistoryId, VALUE2=Username",
                            v => HistoricalOld = v != null
                        },
                        {
                            "n|hn|historical-new",
                            "re-send a historical report request with new data. VALUE1=CallHistoryId, VALUE2=Username, [VALUE3=FirstDay (e.g., 2013-05-01T00:00), VALUE4=LastDay (e.g., 2013-05-01T23:59)]",
                            v => HistoricalNew = v != null
                        },
                        {
                            "s|sn|standard-normal",
                            "send a new standard normal (pdf) report request. {VALUE1}=TaskId, {VALUE2=Seed}, [VALUE3=Username]",
                            v => StandardNormal = v != null
                        },
                        {
                            "l|sl|standard-live",
                            "send a new standard live (html) report request. {VALUE1}=TaskId, {VALUE2}=FileName, {VALUE3=Seed}, [VALUE4=Username]",
                            v => StandardLive = v != null
                        },
                        {
                            "r|cn|custom-normal",
                            "send a new custom (user-defined) normal report request. {VALUE1}=TaskId, [VALUE2=Username]",
                            v => CustomNormal = v != null
                        },
                        {
                            "u|cl|custom-live",
                            "send a new custom (user-defined) live report request. {VALUE1}=TaskId, {VALUE2}=FileName, {VALUE3=Seed}, [VALUE4=Username]",
                            v => CustomLive = v != null
                        },
                        {
                            "dpe|dataprotection-employee",
                            "send a new dataprotection: employee data request. {VALUE1}=TaskId",
                            v => DataProtectionEmployee = v != null
                        },
                        {
                            "dpc|dataprotection-customer",
                            "send a new dataprotection: customer data request. {VALUE1}=TaskId",
                            v => DataProtectionCustomer = v != null
                        },
                        {
                            "dprp|retention-period",
                            "send a new dataprotection: retention period request. {VALUE1}=TaskId",
                            v => RetentionPeriod = v != null
                        },
                        //administrative options
                        {
                            "c|configure|Configure",
                            "passes the ReportGenerator some configuration key/value pairs, e.g. DbServer...",
                            v => Configure = v != null, true
                        },
                        {
                            "m|mail-server|Mail-Server",
                            "updates mail server settings. {VALUE1}=Direction, D2F (DB to File) or F2D (File to DB). File=mail.ini",
                            v => MailServer = v != null, true
                        },
                        {
                            "t|templates|Templates",
                            "updates PDF or/and HTML templates for a specific report type. If ReportTypeId is not given, it updates the specified templates for all report types. VALUE1=ReportTypeId, VALUE2=PDF or HTML Templates (P=PDF-Templates, H=HTML-Templates)",
                            v => Templates = v != null, true
                        },
                        {
                            "norderia|NORDERIA",
                            "creates or updates NORDERIA tasks",
                            v => Norderia = v != null, true
                        },
                        {
                            "ZeroConfig|zero-config",
                            "runs the DB updatezeroconfig function if Full is set, then generates NORDERIA-Triggers for all ZeroConfig = true tasks",
                            v => ZeroConfig = v != null, true
                        },
                        {
                            "UserName=",
                            string.Empty,
                            v => UserName = v ?? "System", true
                        },
                        //other stuff
                        {
                            "TaskId=",
                            string.Empty,
                            v => TaskId = int.Parse(v), true
                        },
                        {
                            "TaskName=",
                            string.Empty,
                            v => TaskName = v, true
                        },
                        {
                            "Seed=",
                            string.Empty,
                            v => Seed = DateTime.Parse(v ?? DateTime.MinValue.ToString(CultureInfo.InvariantCulture)), true
                        },
                        {
                            "FileName=",
                            string.Empty,
                            v => FileName = v ?? string.Empty, true
                        },
                        {
                            "Direction=",
                            string.Empty,
                            v => MailServerUpdateDirection = v ?? "D2F", true
                        },
                        {
                            "FirstDay=",
                            string.Empty,
                            v => FirstDay = v ?? string.Empty, true
                        },
                        {
                            "LastDay=",
                            string.Empty,
                            v => LastDay = v ?? string.Empty, true
                        },
                        {
                            "CallHistoryId=",
                            string.Empty,
                            v => CallHistoryId = int.Parse(v), true
                        },
                        {
                            "UrlParameters=",
                            string.Empty,
                            v => UrlParameters = v ?? string.Empty, true
                        },
                        {
                            "timeout=|Timeout=",
                            string.Empty,
                            v => Timeout = int.Parse(v), true
                        },
                        {
                            "norderia-action=|NORDERIA-Action",
                            string.Empty,
                            v => NorderiaAction = v ?? string.Empty, true
                        },
                        {
                            "Full|full",
                            string.Empty,
                            v => Full = v != null, true
                        },
                        {
                            "Json|JSON|json",
                            @"Output only as Json. No HTML or PDF are created (csv may still be output if not called by wallboard).",
                            v => Json = v != null
                        },
                    };


                // Parse returns the arguments that match no option. Configure passes exactly these
                // on, so its key/value pairs must be given as plain arguments, not as options.
                List<string> unParsedCommandLineArgs;
                try
                {
                    // Parse runs each callback as it meets the option, so a non-numeric TaskId,
                    // CallHistoryId or timeout, or an unparsable Seed, throws from inside this
                    // call.
                    unParsedCommandLineArgs = p.Parse(Parameters);

                    // Both the full and the unparsed argument lists are logged, so a mistyped
                    // option shows up in the log as an unparsed argument.
                    SiAuto.Main.LogCollection(Level.Message,"ReportGenerator::Toolbox:GenerateReport:Command line arguments", Parameters);
                    SiAuto.Main.LogCollection(Level.Message, "ReportGenerator::Toolbox:GenerateReport:Unparsed command line arguments", unParsedCommandLineArgs);
                }
                catch (OptionException e)
                {
                    // OptionException comes from Mono.Options itself, for instance when a value
                    // option ends the line without its value. It and the FormatException from the
                    // callbacks both end as INVALID_PARAMS before any action runs.
                    SiAuto.Main.LogException("ReportGenerator::Toolbox:GenerateReport",e);
                    return ErrorCode.INVALID_PARAMS.ToString();
                }
                catch (FormatException e)
                {
                    // Only these two types are caught here. An OverflowException from int.Parse,
                    // for a value such as 3000000000, leaves GenerateReport as an exception after
                    // the finally has run.
                    SiAuto.Main.LogException("ReportGenerator::Toolbox:GenerateReport", e);
                    return ErrorCode.INVALID_PARAMS.ToString();
                }

                // Configure runs and returns before GetConnectionStrings is called below, so it
                // does not depend on the connection settings being readable.
                if (Configure)
                {
                    try
                    {
                        Configurator.UpdateConfigFile(unParsedCommandLineArgs);
                    }
                    catch (Exception e)
                    {
                        SiAuto.Main.LogException("ReportGenerator::Toolbox:GenerateReport", e);
                        return ErrorCode.CONFIG_ERROR.ToString();
                    }
                    // Returns right after writing the configuration, so Configure never combines
                    // with another action in one call.
                    return ErrorCode.OK.ToString();
                }

                // Configfile needs to be earlier to thell the program where the databse is

                Configurator.GetConnectionStrings(out DataService.ConnectionString, out FunctionService.ConnectionString);

                // Mail server failures, including those raised by the request handlers, are
                // reported as CONFIG_ERROR.
                if (MailServer)
                {
                    try
                    {
                        SiAuto.Main.LogString(Level.Message, "ReportGenerator::Toolbox:GenerateReport:Mailserver configuration request:Direction", MailServerUpdateDirection);

                        // The match is exact and case-sensitive. Without Direction= the value
                        // stays empty, no case matches, nothing is done and OK is still returned;
                        // the "D2F" fallback in the callback applies only to a null value.
                        switch (MailServerUpdateDirection)
                        {
                            case "F2D":
                                var excludedata = new GetMailIniDataRequest("mail.ini");
                                excludedata.Handle();
                                break;
                            case "D2F":
                                var createfile = new UebernehmeIniDatenRequest("mail.ini");
                                createfile.Handle();
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        SiAuto.Main.LogException("ReportGenerator::Toolbox:GenerateReport", e);
                        return ErrorCode.CONFIG_ERROR.ToString();
                    }
                    return ErrorCode.OK.ToString();
                }
                if (Templates)
                {
                    try
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:Template update request");
                        // Every report type id from the database gets a PDF template request
                        // followed by an HTML one. An exception from any request ends the loop, so
                        // later report types are not updated, and returns INVALID_PARAMS rather
                        // than CONFIG_ERROR.
                        foreach (int reporttypeId in DataService.GetAllReportTypesIds())
                        {
                            var pdf = new GetAlleReportTemplateRequest(reporttypeId);
                            pdf.Handle();

                            var html = new GetAlleHTMLTemplateRequest(reporttypeId);
                            html.Handle();
                        }
                    }
                    catch (Exception e)
                    {
                        SiAuto.Main.LogException("ReportGenerator::Toolbox:GenerateReport", e);
                        return ErrorCode.INVALID_PARAMS.ToString();
                    }
                    return ErrorCode.OK.ToString();
                }
                if (Norderia)
                {
                    try
                    {
                        // Create and update make the same call. Delete identifies the task by
                        // TaskName, while the others use TaskId. Synchronize uses Full and
                        // Timeout. An empty or unknown action throws and is reported as NORDERIA_ERROR.
                        switch (NorderiaAction.ToLower())
                        {
                            // The action is lower-cased before matching, so "Create", "CREATE" and
                            // "create" all select this case.
                            case "create":
                                NorderiaHandler.CreateUpdateNorderiaTask(TaskId, Timeout);
                                break;
                            case "update":
                                NorderiaHandler.CreateUpdateNorderiaTask(TaskId, Timeout);
                                break;
                            case "delete":
                                // Without TaskName= the delete receives an empty string.
                                NorderiaHandler.DeleteTask(TaskName);
                                break;
                            case "synchronize":
                                NorderiaHandler.SynchronizeTasks(Full, Timeout);
                                break;
                            default:
                                throw new ArgumentException("no matching action for NorderiaHandler to perform");
                        }
                    }
                    catch (Exception e)
                    {
                        SiAuto.Main.LogException("ReportGenerator::Toolbox:GenerateReport", e);
                        return ErrorCode.NORDERIA_ERROR.ToString();
                    }
                    return ErrorCode.OK.ToString();
                }
                // The log line is written before the try, so it appears even if the update fails.
                if (ZeroConfig)
                {
                    SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:ZeroConfig request");
                    try
                    {
                        // With Full, the database update runs first, bounded by Timeout, and the
                        // NORDERIA task refresh follows; without Full only the refresh runs. A
                        // failure in either step returns ZERO_CONFIG_ERROR and skips anything
                        // after it.
                        if (Full)
                            DataService.UpdateZeroConfig(Timeout);

                        NorderiaHandler.UpdateZeroConfigTasks();
                    }
                    catch (Exception e)
                    {
                        SiAuto.Main.LogException("ReportGenerator::Toolbox:GenerateReport", e);
                        return ErrorCode.ZERO_CONFIG_ERROR.ToString();
                    }
                    return ErrorCode.OK.ToString();
                }
                // Any exception from building or handling one of the report requests below,
                // including calendar loading, is logged and becomes UNKNOWN_ERROR.
                try
                {
                    // Only CallHistoryId, UserName, UrlParameters and Timeout reach this request;
                    // TaskId, Seed and the day range are not used.
                    if (HistoricalOld)
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:Historical old request CallHistoryId={0} UserName={1} UrlParameters={2} Timeout={3}", CallHistoryId, UserName, UrlParameters, Timeout);
                        var hrrequest = new HistoricalOldRequest(CallHistoryId, UserName, UrlParameters, Timeout);
                        var result = hrrequest.Handle();
                        return result.ToString();
                    }

                    if (HistoricalNew)
                    {
                        // Dates are passed only when both FirstDay and LastDay are non-empty; with
                        // just one of them, the parameterless Handle runs. Both paths build the
                        // request from CallHistoryId.
                        if (!string.IsNullOrEmpty(FirstDay) && !string.IsNullOrEmpty(LastDay))
                        {
                            SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:Historical new request TaskId={0} Username={1} FirstDay={2} LastDay={3} UrlParameters={4} Timeout={5}", TaskId, UserName, FirstDay, LastDay, UrlParameters, Timeout);
                            var hnrequest = new HistoricalNewRequest(CallHistoryId, UserName, UrlParameters, Timeout);
                            var result = hnrequest.Handle(FirstDay, LastDay);
                            return result.ToString();
                        }
                        SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:Historical new request TaskId={0} Username={1} UrlParameters={2} Timeout={3}", TaskId, UserName, UrlParameters, Timeout);
                        var hnyrequest = new HistoricalNewRequest(CallHistoryId, UserName, UrlParameters, Timeout);
                        var result2 = hnyrequest.Handle();
                        return result2.ToString();
                    }

                    if (StandardLive)
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:Standard live request TaskId={0} Username={1} FileName={2} Seed={3} UrlParameters={4} Timeout={5}", TaskId, UserName, FileName, Seed, UrlParameters, Timeout);
                        // The calendar is loaded from Seed before the request is created, and
                        // FirstDay and LastDay go to Handle even when they are empty.
                        CalendarParser.LoadCalendar(Seed);
                        var drrequest = new StandardLiveRequest(TaskId, FileName, UserName, UrlParameters, Timeout);
                        var result = drrequest.Handle(FirstDay, LastDay);
                        return result.ToString();
                    }

                    if (StandardNormal)
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:Standard normal request TaskId={0} Username={1} Seed={2} UrlParameters={3} Timeout={4}", TaskId, UserName, Seed, UrlParameters, Timeout);
                        // Same calendar step as the live branch; this request takes no FileName.
                        CalendarParser.LoadCalendar(Seed);
                        var storerequest = new StandardNormalRequest(TaskId, UserName, UrlParameters, Timeout);
                        var result = storerequest.Handle(FirstDay, LastDay);
                        return result.ToString();
                    }

                    if (CustomLive)
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:Custom live request TaskId={0} Username={1} FileName={2} Seed={3} UrlParameters={4} Json={5} Timeout={6}", TaskId, UserName, FileName, Seed, UrlParameters, Json,Timeout);
                        // Custom requests take Seed as an argument rather than through a preloaded
                        // calendar, and only this branch passes the Json flag on.
                        var request = new CustomLiveRequest(TaskId, FileName, Seed, UserName, UrlParameters, Json,Timeout);
                        var result = request.Handle();
                        return result.ToString();
                    }

                    if (CustomNormal)
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:Custom normal request TaskId={0} Username={1} Seed={2} UrlParameters={3} Timeout={4}", TaskId, UserName, Seed, UrlParameters, Timeout);
                        var request = new CustomNormalRequest(TaskId, Seed, UserName, UrlParameters, Timeout);
                        var result = request.Handle();
                        return result.ToString();
                    }

                    if (DataProtectionEmployee)
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::Toolbox:PerformActions:Data protection employee request TaskId={0} Username={1} Seed={2} UrlParameters={3} Timeout={4}", TaskId, UserName, Seed, UrlParameters,Timeout);
                        // The three data protection branches pass the same five values and differ
                        // only in the request class; FileName and the day range are not used.
                        var request = new EmployeeDataRequest(TaskId, Seed, UserName, UrlParameters, Timeout);
                        var result = request.Handle()
                            ;
                        return result.ToString();
                    }

                    if (DataProtectionCustomer)
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:Data protection customer request TaskId={0} Username={1} Seed={2} UrlParameters={3} Timeout={4}", TaskId, UserName, Seed, UrlParameters, Timeout);
                        var request = new CustomerDataRequest(TaskId, Seed, UserName, UrlParameters, Timeout);
                        var result = request.Handle();
                        return result.ToString();
                    }

                    if (RetentionPeriod)
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::Toolbox:GenerateReport:Data protection retention period request TaskId={0} Username={1} Seed={2} UrlParameters={3} Timeout={4}", TaskId, UserName, Seed, UrlParameters, Timeout);
                        var request = new RetentionPeriodRequest(TaskId, Seed, UserName, UrlParameters, Timeout);
                        var result = request.Handle();
                        return result.ToString();
                    }
                    // Reached when no action option was given, for example with only --TaskId=5:
                    // nothing runs and OK is returned.
                    return ErrorCode.OK.ToString();
                }
                catch (Exception e)
                {
                    SiAuto.Main.LogException("ReportGenerator::Toolbox:GenerateReport", e);
                    return ErrorCode.UNKNOWN_ERROR.ToString();
                }
            }
            finally
            {
                SiAuto.Main.LeaveThread(Level.Message, "ReportGenerator::Toolbox:GenerateReport");
            }
        }
        

     
    }
}
