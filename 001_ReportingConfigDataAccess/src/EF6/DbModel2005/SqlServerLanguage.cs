namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    
    public partial class SqlServerLanguage
    {
        public int SqlServerLanguage_ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Value is nullable, so readers must handle a language with no value set.
        /// </summary>
        public Nullable<int> Value { get; set; }
        public bool IsActive { get; set; }
    }
}
