/*
 * Task settings: name, dates, range, templates, email targets, language, chart and legend options,
 * and interval and retention values; GetTask, GetAllTasks and DuplicateTask return it.
 */
using System;

namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class TaskDto
    {
        public int Task_ID { get; set; }

        public string Name { get; set; }

        public string CustomNamePrefix { get; set; }

        /// <summary>
        /// Non-nullable here, while AddTask and UpdateTask take the creation date as DateTime?.
        /// </summary>
        public DateTime CreationDate { get; set; }

        public int RangeCode { get; set; }

        public string Range { get; set; }

        public string NameInTaskPlanner { get; set; }

        /// <summary>
        /// Can be updated on its own through UpdateTaskXmlText.
        /// </summary>
        public string XmlText { get; set; }

        public string TaskEmails { get; set; }

        public string TaskEmailSubject { get; set; }

        public string PDFTemplate { get; set; }

        public string HTMLTemplate { get; set; }

        public int Language_ID { get; set; }

        /// <summary>
        /// A string, like the value GetLastExecutionDate returns.
        /// </summary>
        public string LastExecutionDate { get; set; }

        public bool WithCharts { get; set; }

        public int IntervalValue { get; set; }

        public bool WithLegend { get; set; }

        public bool JoinTransferredCalls { get; set; }

        public bool DataProtectionDelete { get; set; }

        public int RetentionPeriodTime { get; set; }

    }
}
