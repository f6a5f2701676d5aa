using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Windows.Forms;

namespace ReportingServices
{
	internal static class Program
	{
		/// <summary>
		/// Without arguments the service runs (under the service host); "-settings" opens the
		/// settings dialog; any other arguments go to the ReportGenerator.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			if (args.Length != 0 && args[0].Equals("-settings", StringComparison.OrdinalIgnoreCase))
			{
				Application.EnableVisualStyles();
				Application.Run(new ReportingSettings());
				return;
			}

			// ReportGenerator options (-s|-r|-dpe|-dpc|-dprp -TaskId= -Timeout=), as the scheduled
			// tasks pass them: handed to the ReportGenerator, its status printed.
			if (args.Length != 0)
			{
				Console.WriteLine(ReportGenerator.ParametersConfiguration.Toolbox.GenerateReport(new List<string>(args)));
				return;
			}

			ServiceBase.Run(new Service.ReportingService());
		}
	}
}
