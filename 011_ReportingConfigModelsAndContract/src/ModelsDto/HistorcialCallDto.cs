using System;

namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    /// <summary>
    /// One historical report call (a session) of a task, with its first and last day.
    /// </summary>
    public class HistorcialCallDto
    {
        public int CallHistory_ID { get; set; }

        public int Task_ID { get; set; }

        public DateTime FirstDay { get; set; }

        public DateTime LastDay { get; set; }

        public string Range { get; set; }

        public string Language { get; set; }
    }
}
