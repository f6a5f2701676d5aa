using System;
using System.Collections.Generic;

namespace ReportGenerator.Reporting
{
    /// <summary>
    /// A custom report's SQL with its name, description and type. Equality compares only SQL, Type
    /// and Timeout, so queries that differ only in name or description count as duplicates.
    /// </summary>
    public class Query : IEqualityComparer<Query>, IEquatable<Query>
    {
        public bool Equals(Query x, Query y)
        {
            return (x.SQL == y.SQL) && (x.Type == y.Type) && (x.Timeout == y.Timeout);
        }

        public int GetHashCode(Query obj)
        {
            int hash = (obj.SQL == null) ? 0 : obj.SQL.GetHashCode();
            hash = (hash * 397) ^ ((obj.Type == null) ? 0 : obj.Type.GetHashCode());
            return (hash * 397) ^ obj.Timeout;
        }

        public bool Equals(Query other)
        {
            return (SQL == other.SQL) && (Type == other.Type) && (Timeout == other.Timeout);
        }

        public string Name = string.Empty;
        public string OriginalName = string.Empty;
        public string SQL = string.Empty;
        public string Description = string.Empty;
        public string Type = string.Empty;
        public int Timeout = 600;

        public override string ToString()
        {
            return string.Format("Name: {0}, Type: {1}, Timeout: {2}, Sql: {3}", Name, Type, Timeout, SQL);
        }
    }
}
