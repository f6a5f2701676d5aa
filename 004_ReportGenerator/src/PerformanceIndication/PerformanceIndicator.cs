/*
 * Gates report generation on machine load and database reachability. A static initializer reads
 * retry and timeout settings, then builds and logs the two ReportConfig connection strings used by
 * DataService and FunctionService. CheckSystemResources is the only public entry. When enabled by
 * configuration, it repeatedly samples CPU and memory through CanRun, pausing between tries. It
 * then probes the database, re-running the resource check before each further database try, and
 * returns false once either budget is spent.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Gurock.SmartInspect;
using ReportGenerator.Configuration;
using ReportGenerator.Configuration.Registry;
using ReportGenerator.DataAccess.EntityFramework;
using ReportGenerator.DataAccess.Linq2Sql;

namespace ReportGenerator.PerformanceIndication
{
    public class PerformanceIndicator
    {
        /// <summary>
        /// Retry budgets; a configured -1 is replaced by Int32.MaxValue, so the tries are
        /// effectively unlimited.
        /// </summary>
        private static readonly int MaxNumOfCPUTries;
        /// <summary>
        /// Seconds between resource checks; CheckSystemResources multiplies it by 1000 for
        /// Thread.Sleep.
        /// </summary>
        private static readonly int WaitBetweenCPUTries;
        /// <summary>
        /// Counts database connection checks. Zero skips the resource loop and makes
        /// CheckSystemResources return false at once.
        /// </summary>
        private static readonly int MaxNumOfDBTries;
        private static readonly int WaitBetweenDBTries;
        /// <summary>
        /// Passed to DataService.CheckDBConnection on each database try.
        /// </summary>
        private static readonly int CommandTimeout;
        /// <summary>
        /// Written into both connection strings as SqlClient's Connection Timeout, in seconds.
        /// </summary>
        private static readonly int ConnectionTimeout;
        /// <summary>
        /// Shared counter objects that are reconfigured on every check, so concurrent callers would
        /// share their state.
        /// </summary>
        private static readonly PerformanceCounter CpuUsage = new PerformanceCounter();
        private static readonly PerformanceCounter MemoryUsage = new PerformanceCounter();
        static PerformanceIndicator()
        {
            // A missing or non-numeric setting makes int.Parse throw, so the type fails to
            // initialize.
            MaxNumOfCPUTries = int.Parse(Configurator.Get("MAX_NUM_OF_CPU_TRIES", ""));
            WaitBetweenCPUTries = int.Parse(Configurator.Get("WAIT_BETWEEN_CPU_TRIES", ""));
            MaxNumOfDBTries = int.Parse(Configurator.Get("MAX_NUM_OF_DB_TRIES", ""));
            WaitBetweenDBTries = int.Parse(Configurator.Get("WAIT_BETWEEN_DB_TRIES", ""));
            CommandTimeout = int.Parse(Configurator.Get("CommandTimeout", ""));
            ConnectionTimeout = int.Parse(Configurator.Get("ConnectionTimeout", ""));

            if (MaxNumOfCPUTries == -1)
                MaxNumOfCPUTries = Int32.MaxValue;
            if (MaxNumOfDBTries == -1)
                MaxNumOfDBTries = Int32.MaxValue;

            // Leading and trailing backslashes are stripped. An empty result falls back to the
            // registry, then to a local SQLExpress instance.
            string dbServer = Configurator.Get("DbServer", "").Trim(new[] { '\\' });
            if (String.IsNullOrEmpty(dbServer))
            {
                dbServer = RegistryManager.Get("SQLServer");
                if (String.IsNullOrEmpty(dbServer))
                    dbServer = "(local)\\SQLExpress";
            }

            string trustedConnection = Configurator.Get("SQLTrustedConnection", "");

            string dbLoginString;
            string logLoginString;
            // An empty or "True" setting (case-insensitive) selects Windows authentication; any
            // other value selects a SQL login.
            if (String.IsNullOrEmpty(trustedConnection) || trustedConnection.Equals("True", StringComparison.InvariantCultureIgnoreCase))
            {
                dbLoginString = "integrated security=True";
                logLoginString = dbLoginString;
            }
            else
            {
                string dbUsername = String.Format(@"{0}\{1}", Configurator.Get("DbAccountDomain", ""), Configurator.Get("DbUsername", ""));
                if (String.IsNullOrEmpty(dbUsername.TrimStart(new[] { '\\' })))
                    dbUsername = "reportuser";
                if (dbUsername.StartsWith("\\"))
                    dbUsername = dbUsername.TrimStart(new[] { '\\' });
                string dbPassword = Configurator.Get("DbPassword", "");
                if (String.IsNullOrEmpty(dbPassword))
                    dbPassword = "<db-password>";
                
                dbLoginString = "user id=" + dbUsername + ";password=" + dbPassword;
                // The same login with the password masked, used only for logging.
                logLoginString = "user id=" + dbUsername + ";password=*****";
            }

            // Entity Framework form: model metadata plus an inner SqlClient string for the same
            // server, catalog and credentials.
            DataService.ConnectionString = "metadata=res://*/RepGenModel.csdl|res://*/RepGenModel.ssdl|res://*/RepGenModel.msl;provider=System.Data.SqlClient;provider connection string=\"data source=" + dbServer + ";initial catalog=ReportConfig;" + dbLoginString + ";Connection Timeout=" + ConnectionTimeout + ";MultipleActiveResultSets=True;App=EntityFramework&quot;\"";
            FunctionService.ConnectionString = "Data Source=" + dbServer + ";Initial Catalog=ReportConfig;" + dbLoginString + ";Connection Timeout=" + ConnectionTimeout + ";MultipleActiveResultSets=True;Application Name=EntityFramework";
            // Replace swaps the real login fragment for the masked one, so the password is not
            // written to the log.
            SiAuto.Main.LogString(Level.Message, "DataService.ConnectionString", DataService.ConnectionString.Replace(dbLoginString, logLoginString));
            SiAuto.Main.LogString(Level.Message, "functionalityService.ConnectionString", FunctionService.ConnectionString.Replace(dbLoginString, logLoginString));
        }

        private static bool CheckCPU(float threshold)
        {
            SiAuto.Main.EnterMethod("CheckCPU");
            CpuUsage.CategoryName = "Processor";
            CpuUsage.CounterName = "% Processor Time";
            CpuUsage.InstanceName = "_Total";
            // The first NextValue of a rate counter has no earlier sample; the second read one
            // second later gives the real load. Each call therefore blocks about one second.
            CpuUsage.NextValue();
            Thread.Sleep(1000);
            var currentValue = CpuUsage.NextValue();
            SiAuto.Main.LogFloat("CPU Load (%)", currentValue);
            SiAuto.Main.LogFloat("CPU Usage Threshold (%)", threshold);
            // Load equal to the threshold already counts as overloaded.
            if (currentValue >= threshold)
            {
                SiAuto.Main.LogMessage("CPU is overloaded");
                SiAuto.Main.LeaveMethod("CheckCPU");
                return false;
            }

            SiAuto.Main.LogMessage("CPU is available");
            SiAuto.Main.LeaveMethod("CheckCPU");
            return true;
        }

        private static bool CheckMemory(float threshold)
        {
            SiAuto.Main.EnterMethod("CheckMemory");
            MemoryUsage.CategoryName = "Memory";
            MemoryUsage.CounterName = "Available Bytes";
            var currentValue = MemoryUsage.NextValue();
            // Bytes to megabytes, e.g. 2147483648 bytes gives 2048 MB.
            var currentValueMB = (float)(currentValue / 1048576);
            SiAuto.Main.LogFloat("RAM Load (MB)", currentValueMB);
            SiAuto.Main.LogFloat("RAM Availability Threshold (MB)", threshold);
            if (currentValueMB < threshold)
            {
                SiAuto.Main.LogMessage("RAM is not available");
                SiAuto.Main.LeaveMethod("CheckMemory");
                return false;
            }

            SiAuto.Main.LogMessage("RAM is available");
            SiAuto.Main.LeaveMethod("CheckMemory");
            return true;
        }

        private static bool CanRun()
        {
            // Thresholds are re-read from configuration on every call. Because && short-circuits,
            // memory is only sampled when the CPU passes.
            float cpuThreshold = float.Parse(Configurator.Get("CPU_USAGE_THRESHOLD", ""));
            float memoryThreshold = float.Parse(Configurator.Get("RAM_AVAILABILITY_THRESHOLD", ""));
            if (CheckCPU(cpuThreshold) && CheckMemory(memoryThreshold))
            {
                return true;
            }

            return false;
        }

        public static bool CheckSystemResources()
        {
            string check = Configurator.Get("CheckSystemResources", "").ToLower();
            // Only "j", "y" or "true", in any case, enable the checks; any other value reports
            // success without checking.
            if (!check.Equals("j") && !check.Equals("y") && !check.Equals("true"))
                return true;
            SiAuto.Main.EnterMethod("CheckSystemResources");
            int tryNum = 0;
            do
            {
                if (tryNum > 0)
                {
                    SiAuto.Main.LogMessage("Database is not available. Try #{0}.", (object) tryNum);

                    if (tryNum != MaxNumOfDBTries)
                    {
                        SiAuto.Main.LogMessage("Next try in {0} seconds...", (object) WaitBetweenDBTries);
                        Thread.Sleep(WaitBetweenDBTries*1000);
                    }
                    else
                    {
                        SiAuto.Main.LogMessage("No more DB tries!");
                    }
                }
                
                // On the last database try (tryNum equal to MaxNumOfDBTries), the resource check
                // is skipped.
                if (tryNum < MaxNumOfDBTries)
                {
                    int i;
                    // Ends early when CanRun succeeds. If it never does, i ends at
                    // MaxNumOfCPUTries + 1; e.g. with 3 tries: fail, sleep, fail, sleep, fail,
                    // then i = 4.
                    for (i = 1; i <= MaxNumOfCPUTries && !(CanRun()); i++)
                    {
                        SiAuto.Main.LogMessage("System overloaded. Try #{0}.", (object) i);

                        if (i != MaxNumOfCPUTries)
                        {
                            SiAuto.Main.LogMessage("Next try in {0} seconds", (object) WaitBetweenCPUTries);
                            Thread.Sleep(WaitBetweenCPUTries*1000);
                        }
                        else
                        {
                            SiAuto.Main.LogMessage("No more CPU tries!");
                        }
                    }
                
                    if (i > MaxNumOfCPUTries)
                    {
                        SiAuto.Main.LogMessage("System overloaded. Cannot generate the report.");
                        SiAuto.Main.LeaveMethod("CheckSystemResources");
                        return false;
                    }
                }

                tryNum++;
            } while (tryNum <= MaxNumOfDBTries && !(DataService.CheckDBConnection(CommandTimeout)));

            // Only reached past the budget when every database probe failed; otherwise the loop
            // ended on a successful probe.
            if (tryNum > MaxNumOfDBTries)
            {
                SiAuto.Main.LogMessage("DB Connection cannot be established. Cannot generate the report.");
                SiAuto.Main.LeaveMethod("CheckSystemResources");
                return false;
            }

            SiAuto.Main.LeaveMethod("CheckSystemResources");
            return true;
        }
    }
}
