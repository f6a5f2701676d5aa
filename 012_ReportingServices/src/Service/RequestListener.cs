using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading;
using Gurock.SmartInspect;
using Microsoft.Win32;
using Trace;

namespace ReportingServices.Service
{
	/// <summary>
	/// Answers the configurator's requests on http://*:Port/:
	/// ?Action=GenerateReport&amp;Type=6&amp;&lt;ReportGenerator options&gt; and
	/// ?Action=SetRegistryKeys&amp;configure=&amp;Key=Value... The reply is the status text.
	/// </summary>
	public class RequestListener
	{
		internal const string ServiceKey = @"SOFTWARE\valdaNo\Reporting Services";

		private readonly HttpListener Listener = new HttpListener();
		private readonly Dictionary<ReportType, ReportParameters> Workers = new Dictionary<ReportType, ReportParameters>();

		public void Start(int Port)
		{
			Listener.Prefixes.Add("http://*:" + Port + "/");
			Listener.Start();
			new Thread(Listen) { IsBackground = true, Name = "Request listener" }.Start();
			Tracing.Default.LogInt(Level.Message, "ReportingServices::RequestListener:Listening on port", Port);
		}

		public void Stop()
		{
			Listener.Close();
		}

		private void Listen()
		{
			while (Listener.IsListening)
			{
				HttpListenerContext Context;
				try { Context = Listener.GetContext(); }
				catch (Exception) { return; }

				ThreadPool.QueueUserWorkItem(State => Handle(Context));
			}
		}

		private void Handle(HttpListenerContext Context)
		{
			string Reply;
			try
			{
				Tracing.Default.LogString(Level.Message, "ReportingServices::RequestListener:Request", Context.Request.RawUrl);
				Reply = Answer(Context.Request.QueryString);
			}
			catch (Exception Ex)
			{
				Tracing.Default.TryLogException("ReportingServices::RequestListener:" + Context.Request.RawUrl, Ex);
				Reply = RESULT.Error.ToString();
			}

			Tracing.Default.LogString(Level.Message, "ReportingServices::RequestListener:Reply", Reply);
			byte[] Bytes = Encoding.UTF8.GetBytes(Reply ?? String.Empty);
			Context.Response.ContentType = "text/html";
			Context.Response.ContentLength64 = Bytes.Length;
			Context.Response.OutputStream.Write(Bytes, 0, Bytes.Length);
			Context.Response.Close();
		}

		internal string Answer(NameValueCollection Query)
		{
			switch (Query["Action"])
			{
				case "GenerateReport":
					return GenerateReport(Query);
				case "SetRegistryKeys":
					return SetRegistryKeys(Query);
				default:
					return RESULT.WrongParameter.ToString();
			}
		}

		/// <summary>
		/// The query stands for a ReportGenerator command line: every name but Action and Type
		/// becomes an option, "-name" when its value is empty and "-name=value" otherwise.
		/// </summary>
		internal static List<string> ToArguments(NameValueCollection Query)
		{
			List<string> Arguments = new List<string>();

			foreach (string Name in Query.AllKeys)
			{
				if (Name == "Action" || Name == "Type") continue;
				// A part without "=" is a flag.
				if (Name == null) { foreach (string Flag in Query.GetValues(null)) Arguments.Add("-" + Flag); continue; }
				Arguments.Add(String.IsNullOrEmpty(Query[Name]) ? "-" + Name : "-" + Name + "=" + Query[Name]);
			}

			return Arguments;
		}

		/// <summary>
		/// Queues the request on the worker of its report type and waits up to its Timeout for the
		/// status.
		/// </summary>
		private string GenerateReport(NameValueCollection Query)
		{
			ReportType ReportType;
			if (!Enum.TryParse(Query["Type"], out ReportType)) return RESULT.WrongParameter.ToString();

			ReportEventArgs ReportEventArgs = new ReportEventArgs { Type = Query["Type"], Arguments = ToArguments(Query) };

			ReportParameters Worker;
			lock (Workers)
			{
				if (!Workers.TryGetValue(ReportType, out Worker))
				{
					Worker = new ReportParameters(ReportType);
					Worker.ExecutionThread.Start(Worker);
					Workers.Add(ReportType, Worker);
				}
			}

			Worker.ExecutionQueue.Enqueue(ReportEventArgs);
			Worker.ExecutionThreadEvent.Set();

			int Timeout = Convert.ToInt32(Query["Timeout"] ?? "3600");
			return ReportEventArgs.Completed.WaitOne(Timeout * 1000) ? ReportEventArgs.Result : RESULT.Timeout.ToString();
		}

		/// <summary>
		/// Writes each Key=Value under the service's key, in the 32-bit view the ReportGenerator
		/// reads its settings from.
		/// </summary>
		private string SetRegistryKeys(NameValueCollection Query)
		{
			// The base key is left open: under Mono it is the process-wide HKLM key.
			using (RegistryKey Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(ServiceKey))
			{
				foreach (string Name in Query.AllKeys)
				{
					if (Name == null || Name == "Action" || Name == "configure" || Name == "Timeout") continue;
					Key.SetValue(Name, Query[Name] ?? String.Empty);
					Tracing.Default.LogString(Level.Message, "ReportingServices::RequestListener:SetRegistryKeys:" + Name, Query[Name]);
				}
			}

			return RESULT.OK.ToString();
		}
	}
}
