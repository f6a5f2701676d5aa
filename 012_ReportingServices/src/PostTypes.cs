namespace ReportingServices {
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Data.Common;

    /// <summary>
    /// List of post types
    /// </summary>
    public enum PostTypes {
        /// <summary>
        /// Numeric values follow declaration order, so new members belong at the end.
        /// </summary>
        Plain,
        String,
        Dictionary,
        DataTable,
        KeyValue
    }
}
