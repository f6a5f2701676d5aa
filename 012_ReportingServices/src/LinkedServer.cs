/*
 * Holds an alias and a provider string as two public fields, both starting empty, and ToString
 * formats them into one readable line.
 */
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
  internal class LinkedServer
  {
    public string Alias = "";
    public string ProviderString = "";

    public override string ToString()
    {
      return string.Format("Alias: {0}, ProviderString: {1}", Alias, ProviderString);
    }
  }
}
