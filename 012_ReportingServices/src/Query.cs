/*
 * Describes one SQL unit of work. Equality covers only its SQL text, type and timeout, so two
 * queries that differ just in name or description count as the same.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Forms;
using System.ServiceProcess;
using ICSharpCode.SharpZipLib.Zip;
using Gurock.SmartInspect;
using Microsoft.Win32;
using System.Data.SqlClient;
using System.Data.Odbc;

namespace ReportingServices
{
  internal class Query : IEqualityComparer<Query>, IEquatable<Query>
  {
    public bool Equals(Query x, Query y)
    {
      return (x.SQL == y.SQL) && (x.Type == y.Type) && (x.Timeout == y.Timeout);
    }

    public int GetHashCode(Query obj)
    {
      int hash = (obj.SQL == null) ? 0 : obj.SQL.GetHashCode();
      // Multiply-then-xor by the odd constant 397 combines the three compared fields, and a null
      // string hashes as 0.
      hash = (hash * 397) ^ ((obj.Type == null) ? 0 : obj.Type.GetHashCode());
      return (hash * 397) ^ obj.Timeout;
    }

    public bool Equals(Query other)
    {
      return (SQL == other.SQL) && (Type == other.Type) && (Timeout == other.Timeout);
    }

    public string Name = string.Empty;
    /// <summary>
    /// Report sets this to the source query's name, before any numeric suffix, and uses it in the
    /// cache key.
    /// </summary>
    public string OriginalName = string.Empty;
    public string SQL = string.Empty;
    public string Description = string.Empty;
    public string Type = string.Empty;
    /// <summary>
    /// Seconds: Report multiplies it by 1000 for its wait, so 600 gives 600000 ms.
    /// </summary>
    public int Timeout = 600;

    public override string ToString()
    {
      return string.Format("Name: {0}, Type: {1}, Timeout: {2}, Sql: {3}", Name, Type, Timeout, SQL);
    }
  }
}
