/*
 * Determines the application's licence state and publishes it through public static fields that
 * other code reads. The static constructor records environment and version details in
 * ReportingVersion and starts watching the startup folder for .dat files; it does not run a check
 * itself. Init, called directly or by any watcher event, runs CheckLicense and writes an event-log
 * entry that matches the resulting Mode. CheckLicense gathers machine identifiers, then either
 * honours a registry override or works through the native licence library: initialise it, load the
 * licence file, and check registration, volume and version, or else fall back to a 30-day
 * evaluation measured from the library's install date.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using Gurock.SmartInspect;
using Microsoft.Win32;
using ReportingConfig.UI;

namespace ReportingConfig.UI.License
{
  #region Licensing

  /// <summary>
  /// All state is static and shared, and CheckLicense never resets it before a run. If a run throws
  /// before a field is assigned, the field keeps whatever the previous run left there.
  /// </summary>
  public static class LicenseInfo
  {
    /// <summary>
    /// Kept in a static field so the watcher lives as long as the class and keeps raising events.
    /// </summary>
    private static readonly FileSystemWatcher LicenseFileWatcher = new FileSystemWatcher();

    /// <summary>
    /// Starts as Invalid, the enum's zero value, until a check assigns it. Readers should treat it
    /// as meaningful only after Init or CheckLicense has run.
    /// </summary>
    public static LicenseType Mode = LicenseType.Invalid;
    /// <summary>
    /// Overwritten by a licensed check with the parsed "Version:" value, and by an evaluation check
    /// with the product version. The registry override leaves it untouched.
    /// </summary>
    public static Version LicensedVersion = new Version("1.00");
    public static string LicensedKey = string.Empty;
    /// <summary>
    /// Upper-cased report names taken from the licence, or the single entry "All" when the licence
    /// lists none.
    /// </summary>
    public static List<string> LicensedReports = new List<string>();

    /// <summary>
    /// Uppercase hex serial with a hyphen after four digits; stays at its previous value if
    /// retrieval or formatting fails.
    /// </summary>
    public static string InstalledVolumeID = string.Empty;
    public static string InstalledDNSServerName = string.Empty;
    /// <summary>
    /// Set by DateTime.TryParseExact in CheckLicense. A failed parse leaves it at
    /// DateTime.MinValue, which makes the evaluation path report Expired.
    /// </summary>
    public static DateTime InstalledDate;
    /// <summary>
    /// Only assigned when the install date parses, as install date plus 30 days; CheckLicense
    /// itself never reads it.
    /// </summary>
    public static DateTime ExpirationDate;

    /// <summary>
    /// Native licence-library entry points. Functions returning IntPtr yield ANSI strings that are
    /// read with Marshal.PtrToStringAnsi. Init is an overload of the public parameterless Init, and
    /// the three-argument call in CheckLicense resolves to this one.
    /// </summary>
    [DllImport("sevlock.dll")]
    private static extern int Init(string UserName, string Organization, string LicenseKey);

    [DllImport("sevlock.dll")]
    private static extern IntPtr VerifyDLL();

    [DllImport("sevlock.dll")]
    private static extern int SetDataFile(string Filename);

    [DllImport("sevlock.dll")]
    private static extern int StartUp(string AppID);

    [DllImport("sevlock.dll")]
    private static extern IntPtr AppID();

    [DllImport("sevlock.dll")]
    private static extern IntPtr InstallDate();

    [DllImport("sevlock.dll")]
    private static extern int IsRegistered();

    [DllImport("sevlock.dll")]
    private static extern int SetExpired(int Expired);

    [DllImport("sevlock.dll")]
    private static extern IntPtr GetUserData(int Data);

    [DllImport("sevlock.dll")]
    private static extern int LastErrorCode();

    /// <summary>
    /// CheckLicense passes 0 for DeleteFile and treats a return of 0 as failure, then queries
    /// LastErrorCode for the reason.
    /// </summary>
    [DllImport("sevlock.dll")]
    private static extern int ReadKeyFile(string File, int DeleteFile);

    [DllImport("sevlock.dll")]
    private static extern IntPtr VolumeSerialNumber(string sDriveLetter);

    [DllImport("sevlock.dll")]
    private static extern int RemoveData(int Option);

    static LicenseInfo()
    {
      #region Startup

      SiAuto.Main.EnterMethod(Level.Message, "ReportingServices::License:Constructor");
      SiAuto.Main.LogObject(Level.Message, "ReportingServices::OnStart:System OS information", Environment.OSVersion);
      SiAuto.Main.LogString(Level.Message, "ReportingServices::OnStart:System OS version", Environment.OSVersion.VersionString);
      SiAuto.Main.LogAppDomain(Level.Message, "ReportingServices::OnStart:Application domain", AppDomain.CurrentDomain);
      SiAuto.Main.LogArray(Level.Message, "ReportingServices::OnStart:Application domain assemblies", AppDomain.CurrentDomain.GetAssemblies());
      ReportingVersion.AssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
      SiAuto.Main.LogString(Level.Message, "ReportingServices::OnStart:Assembly version", ReportingVersion.AssemblyVersion.ToString());
      ReportingVersion.FileVersion = FileVersionInfo.GetVersionInfo(System.Windows.Forms.Application.ExecutablePath).FileVersion;
      SiAuto.Main.LogString(Level.Message, "ReportingServices::OnStart:File version", ReportingVersion.FileVersion);
      ReportingVersion.Version = new Version(System.Windows.Forms.Application.ProductVersion);
      SiAuto.Main.LogString(Level.Message, "ReportingServices::OnStart:Product version", ReportingVersion.Version.ToString());

      #endregion

      #region License file checks

      try
      {
        // Watches the executable's own folder, which is also where CheckLicense looks for the
        // licence file.
        LicenseFileWatcher.Path = System.Windows.Forms.Application.StartupPath;
        LicenseFileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
        // Any .dat file in the folder triggers a recheck, not only the licence file itself.
        LicenseFileWatcher.Filter = "*.dat";

        LicenseFileWatcher.Renamed += OnLicenseFileChanged;
        LicenseFileWatcher.Created += OnLicenseFileChanged;
        LicenseFileWatcher.Changed += OnLicenseFileChanged;
        LicenseFileWatcher.Deleted += OnLicenseFileChanged;

        // From here on, events arrive on thread-pool threads, so Init can run concurrently with
        // the application and with other event-triggered checks.
        LicenseFileWatcher.EnableRaisingEvents = true;
      }
      catch (Exception e)
      {
        SiAuto.Main.LogException("ReportingServices::License:Constructor", e);
      }

      #endregion

      SiAuto.Main.LeaveMethod(Level.Message, "ReportingServices::License:Constructor");
    }


    /// <summary>
    /// Renamed, created, changed and deleted events all lead to a full licence recheck. A single
    /// save can raise several events, and each one causes a separate check.
    /// </summary>
    private static void OnLicenseFileChanged(object source, FileSystemEventArgs e)
    {
      SiAuto.Main.LogString(Level.Message, "ReportingServices::License:OnLicenseFileChanged:License file changed", e.FullPath);
      Init();
    }


    /// <summary>
    /// Runs the check, then reports the outcome. Invalid has no case of its own and is logged
    /// through the default branch as a general licence error.
    /// </summary>
    public static void Init()
    {
      SiAuto.Main.EnterThread(Level.Message, "ReportingServices::License:Init");

      try
      {
        CheckLicense();

        switch (Mode)
        {
          case LicenseType.Standard:
            SiAuto.Main.LogMessage("ReportingServices::License:Init:Standard license");
            EventLog.WriteEntry(System.Windows.Forms.Application.ProductName, "Standard license", EventLogEntryType.Information, 0);
            break;
          case LicenseType.Evaluation:
            SiAuto.Main.LogMessage("ReportingServices::License:Init:Evaluation license");
            EventLog.WriteEntry(System.Windows.Forms.Application.ProductName, "Evaluation license", EventLogEntryType.Information, 0);
            break;
          case LicenseType.InvalidVolumeId:
            SiAuto.Main.LogMessage("ReportingServices::License:Init:Invalid volume id");
            EventLog.WriteEntry(System.Windows.Forms.Application.ProductName, "Information in license file does not fit to machine information", EventLogEntryType.Error, 0);
            break;
          case LicenseType.Expired:
            SiAuto.Main.LogMessage("ReportingServices::License:Init:Evaluation period expired");
            EventLog.WriteEntry(System.Windows.Forms.Application.ProductName, "Evaluation period has expired", EventLogEntryType.Error, 0);
            break;
          case LicenseType.WrongVersion:
            SiAuto.Main.LogMessage("ReportingServices::License:Init:Wrong product version found");
            EventLog.WriteEntry(System.Windows.Forms.Application.ProductName,
                                "Wrong product version found. Please purchase an update. Contact license@vendor.example or your reseller",
                                EventLogEntryType.Error, 0);
            break;
          default:
            SiAuto.Main.LogMessage("ReportingServices::License:Init:General license error");
            EventLog.WriteEntry(System.Windows.Forms.Application.ProductName, "General license error", EventLogEntryType.Error, 0);
            break;
        }
      }
      catch (Exception e)
      {
        // Catches anything CheckLicense lets escape, such as failures in the native calls that it
        // does not wrap, and exceptions from the event-log writes above. Mode then keeps whatever
        // value it held before the failure.
        SiAuto.Main.LogException("ReportingServices::License:Init:Error checking license", e);
        EventLog.WriteEntry(System.Windows.Forms.Application.ProductName, "Error checking license. Invalid license or evaluation period expired", EventLogEntryType.Error, 0);
      }
      SiAuto.Main.LeaveThread(Level.Message, "ReportingServices::License:Init");
    }


    /// <summary>
    /// The order matters. The native library must be initialised before StartUp, and StartUp must
    /// run before the install date, key file and registration queries. Each early exit sets Mode
    /// before returning.
    /// </summary>
    public static void CheckLicense()
    {
      bool LicenseFileFound = false;

      #region Check machine information

      SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Get volume id for drive", Path.GetPathRoot(System.Windows.Forms.Application.StartupPath));
      try
      {
        // The drive root loses its separator, so "C:\" becomes "C:". The native call returns a
        // decimal serial, which is then formatted as uppercase hex with a hyphen. For example,
        // "305419896" becomes 12345678 in hex and ends up as "1234-5678". A null string or a hex
        // value shorter than four digits throws, and the exception is caught below.
        InstalledVolumeID =
          long.Parse(
            Marshal.PtrToStringAnsi(VolumeSerialNumber(Path.GetPathRoot(System.Windows.Forms.Application.StartupPath).Replace(Path.DirectorySeparatorChar.ToString(), string.Empty))))
            .ToString("x").ToUpper().Insert(4, "-");
        SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Volume id", InstalledVolumeID);
      }
      catch (Exception e)
      {
        SiAuto.Main.LogException("ReportingServices::License:Init:Error getting volume id", e);
      }

      SiAuto.Main.LogMessage("ReportingServices::License:Init:Get server DNS name");
      try
      {
        string nameDNS = "." + System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
        // Host name plus "." and the domain when one exists, e.g. "srv01" and "corp.local" give
        // "srv01.corp.local"; with no domain, just "srv01".
        InstalledDNSServerName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().HostName + (nameDNS != "." ? nameDNS : string.Empty);
        SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:DNS server name", InstalledDNSServerName);
      }
      catch (Exception e)
      {
        SiAuto.Main.LogException("ReportingServices::License:Init:Error getting server DNS name", e);
      }

      #endregion

      SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Constructor:Application name", "valdaNo Reporting Services");
      SiAuto.Main.LogInt(Level.Message, "ReportingServices::License:Constructor:Evaluation period", 30);

      // Any value at this key, whatever its content, sets Standard and skips the native library
      // entirely. LicensedVersion, LicensedReports and LicensedKey keep their current values.
      if (Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\valdaNo\Reporting Services", "OverrideLicenseRequest", null) != null)
      {
        SiAuto.Main.LogMessage("ReportingServices::License:OnLicenseFileChanged:License request skipped");
        Mode = LicenseType.Standard;
        SiAuto.Main.LeaveThread(Level.Message, "ReportingServices::License:Init");
        return;
      }

      SiAuto.Main.LogMessage("ReportingServices::License:Init:Initialize license dll");
      try
      {
        // Both conditions must hold to continue: a non-zero result from the native Init and the
        // expected string from VerifyDLL. A missing or incompatible DLL throws instead and is
        // handled by the catch below.
        if (Init("valdaNo GmbH", "", "LICENSE-KEY-PLACEHOLDER") == 0 || Marshal.PtrToStringAnsi(VerifyDLL()) != "VERIFY-CODE-PLACEHOLDER")
        {
          SiAuto.Main.LogMessage("ReportingServices::License:Init:License dll could not be initialized");
          Mode = LicenseType.Invalid;
          SiAuto.Main.LeaveThread(Level.Message, "ReportingServices::License:Init");
          return;
        }
      }
      catch (Exception e)
      {
        SiAuto.Main.LogMessage("ReportingServices::License:Init:License dll could not be initialized");
        Mode = LicenseType.Invalid;
        SiAuto.Main.LogException("ReportingServices::License:Init", e);
        EventLog.WriteEntry(System.Windows.Forms.Application.ProductName, e.ToString(), EventLogEntryType.Error, 0);
        return;
      }
      SiAuto.Main.LogMessage("ReportingServices::License:Init:License dll has been initialized");

      SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Setting application id", "valdaNo Reporting Services");
      StartUp("valdaNo Reporting Services");

      // The install date must use German format "dd.MM.yyyy HH:mm" exactly; on failure
      // ExpirationDate keeps its earlier value.
      if (DateTime.TryParseExact(Marshal.PtrToStringAnsi(InstallDate()), "dd.MM.yyyy HH:mm", new CultureInfo("de-DE"), DateTimeStyles.None, out InstalledDate))
      {
        ExpirationDate = InstalledDate.AddDays(30);
      }

      // The licence file name is fixed and lives next to the executable, inside the folder the
      // watcher observes.
      string licenseFile = Path.Combine(System.Windows.Forms.Application.StartupPath, "valdaNo Reporting Services.dat");

      SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:License file", licenseFile);

      if (File.Exists(licenseFile))
      {
        SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:License file found", licenseFile);
        if (ReadKeyFile(licenseFile, 0) == 0)
        {
          SiAuto.Main.LogMessage("ReportingServices::License:Init:Error reading license file");
          // Codes 1, 5 and 6 log the same text. The code is only logged and does not change Mode:
          // execution falls through to the evaluation check.
          switch (LastErrorCode())
          {
            case 1:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: invalid data on init call");
              break;
            case 2:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: invalid init call");
              break;
            case 3:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: no application id set");
              break;
            case 4:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: no or invalid user data");
              break;
            case 5:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: invalid data on init call");
              break;
            case 6:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: invalid data on init call");
              break;
            case 7:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: system date has been changed");
              break;
            case 8:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: cannot call reset because maxstart already reached");
              break;
            case 9:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: license file not found");
              break;
            case 10:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: license file contains invalid data");
              break;
            default:
              SiAuto.Main.LogMessage("ReportingServices::License:Init:Additional information: unknown error");
              break;
          }
        }
        else
        {
          SiAuto.Main.LogMessage("ReportingServices::License:Init:License file has been loaded, checking license file");
          LicenseFileFound = true;
        }
      }
      else
      {
        SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:License file not found", licenseFile);
      }

      // Both a successfully loaded file and the library's registration flag are required;
      // otherwise the code drops to the evaluation path.
      if (LicenseFileFound && IsRegistered() == 1)
      {
        SiAuto.Main.LogMessage("ReportingServices::License:Init:All information are correct, license is valid");
        SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Username", Marshal.PtrToStringAnsi(GetUserData(0)));
        SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:License key", "(hidden)");
        SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Primary license information", Marshal.PtrToStringAnsi(GetUserData(4)));
        SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Supplementary license information", Marshal.PtrToStringAnsi(GetUserData(1)));
        SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Volume information", Marshal.PtrToStringAnsi(GetUserData(5)));
        // This passes the full licence file path (Substring(0) returns the same string), unlike
        // the bare drive letter used for InstalledVolumeID.
        SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Volume id", Marshal.PtrToStringAnsi(VolumeSerialNumber(licenseFile.Substring(0))));

        try
        {
          SiAuto.Main.LogMessage("ReportingServices::License:Init:Application registered, checking server hdd number");
          // A substring match: the volume serial only has to appear somewhere inside user-data
          // field 5. If either string is null, the call throws and the catch sets Invalid.
          if (!Marshal.PtrToStringAnsi(GetUserData(5)).Contains(Marshal.PtrToStringAnsi(VolumeSerialNumber(licenseFile.Substring(0)))))
          {
            SiAuto.Main.LogMessage("ReportingServices::License:Init:License information do not fit hardware information");
            Mode = LicenseType.InvalidVolumeId;
            SiAuto.Main.LeaveThread(Level.Message, "ReportingServices::License:Init");
            return;
          }
        }
        catch (Exception e)
        {
          // This exit sets Invalid without logging LeaveThread, unlike the other returns.
          Mode = LicenseType.Invalid;
          SiAuto.Main.LogException("ReportingServices::License:Init", e);
          EventLog.WriteEntry(System.Windows.Forms.Application.ProductName, e.ToString(), EventLogEntryType.Error, 0);
          return;
        }

        try
        {
          SiAuto.Main.LogMessage("ReportingServices::License:Init:Application registered, checking version");
          string tVersion = Marshal.PtrToStringAnsi(GetUserData(4));
          string tReports = Marshal.PtrToStringAnsi(GetUserData(1));
          // Mode becomes Standard whether or not a version string is present. It stays Standard
          // unless the version comparison below changes it to WrongVersion.
          LicensedKey = Marshal.PtrToStringAnsi(GetUserData(9));

          if (string.IsNullOrEmpty(tVersion))
          {
            tVersion = string.Empty;
            Mode = LicenseType.Standard;
            LicensedVersion = new Version("1.00");
          }
          else
          {
            Mode = LicenseType.Standard;
          }
          SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Licensed mode", Mode.ToString());

          if (string.IsNullOrEmpty(tReports))
          {
            LicensedReports = new List<string> { "All" };
          }
          else
          {
            // Splits on "|" and drops empty entries, so "sales|stock||" gives SALES and STOCK. The
            // "All" fallback above is not upper-cased.
            LicensedReports = new List<string>(tReports.ToUpper().Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries));
          }
          SiAuto.Main.LogCollection(Level.Message, "ReportingServices::License:Init:Licensed reports", LicensedReports);
          SiAuto.Main.LogMessage("ReportingServices::License:Init:Application registered, checking installed version");
          // Takes exactly four characters after "Version:", e.g. "Pro Version:2.10" gives 2.10.
          // Fewer than four remaining characters, or text that Version cannot parse, throws, and
          // the catch sets Invalid.
          LicensedVersion = new Version(tVersion.Contains("Version:") ? tVersion.Substring(tVersion.IndexOf("Version:") + 8, 4) : "1.00");
          SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Licensed version", LicensedVersion.ToString());
          SiAuto.Main.LogString(Level.Message, "ReportingServices::License:Init:Installed version", ReportingVersion.Version.ToString());

          // Compares major*10 plus minor/10 with integer division. Licensed 2.10 scores 21,
          // installed 2.15 also scores 21 and passes, while installed 2.20 scores 22 and gets
          // WrongVersion. Minors 0 to 9 all count the same as 0.
          if (ReportingVersion.Version.Major * 10 + ReportingVersion.Version.Minor / 10 > LicensedVersion.Major * 10 + LicensedVersion.Minor / 10)
          {
            SiAuto.Main.LogMessage("ReportingServices::License:Init:Installed license does not match licensed license, setting application to expired");
            Mode = LicenseType.WrongVersion;
            SiAuto.Main.LeaveThread(Level.Message, "ReportingServices::License:Init");
            return;
          }
        }
        catch (Exception e)
        {
          // There is no return here, so execution continues to SetExpired(0) with Mode left as
          // Invalid.
          Mode = LicenseType.Invalid;
          SiAuto.Main.LogException("ReportingServices::License:Init", e);
          EventLog.WriteEntry(System.Windows.Forms.Application.ProductName, e.ToString(), EventLogEntryType.Error, 0);
        }

        // Reached by every licensed run that did not exit early, including one that ended in the
        // catch above.
        SetExpired(0);
        SiAuto.Main.LeaveThread(Level.Message, "ReportingServices::License:Init");
        return;
      }

      try
      {
        // Whole days since install, truncated: 30.9 days counts as 30 and still passes, while 31.2
        // counts as 31 and expires. If the date failed to parse, the count is measured from
        // DateTime.MinValue and is far above 30.
        int InstallDayCount = (int)(DateTime.Now.Subtract(InstalledDate)).TotalDays;
        SiAuto.Main.LogDateTime(Level.Message, "ReportingServices::License:Init:License evaluation period, now", DateTime.Now);
        SiAuto.Main.LogDateTime(Level.Message, "ReportingServices::License:Init:License evaluation period, install date", InstalledDate);
        SiAuto.Main.LogInt(Level.Message, "ReportingServices::License:Init:License evaluation period, days from install", InstallDayCount);
        SiAuto.Main.LogInt(Level.Message, "ReportingServices::License:Init:License evaluation period, days remaining", 30 - InstallDayCount);

        if (InstallDayCount > 30)
        {
          SiAuto.Main.LogMessage("ReportingServices::License:Init:License evaluation period is over, setting application to expired");
          // On expiry, RemoveData and SetExpired are called before Mode is set to Expired.
          RemoveData(0);
          SetExpired(1);
          Mode = LicenseType.Expired;
          SiAuto.Main.LeaveThread(Level.Message, "ReportingServices::License:Init");
          return;
        }
      }
      catch (Exception e)
      {
        Mode = LicenseType.Invalid;
        SiAuto.Main.LogException("ReportingServices::License:Init", e);
        EventLog.WriteEntry(System.Windows.Forms.Application.ProductName, e.ToString(), EventLogEntryType.Error, 0);
        SiAuto.Main.LeaveThread(Level.Message, "ReportingServices::License:Init");
        return;
      }
      // Reached only without a valid registered licence and within the 30 days. The evaluation
      // then runs as whatever version is installed.
      Mode = LicenseType.Evaluation;
      LicensedVersion = new Version(System.Windows.Forms.Application.ProductVersion);
    }


    /// <summary>
    /// Explicit numeric values. The zero value, Invalid, is also the initial value of Mode.
    /// </summary>
    public enum LicenseType
    {
      Invalid = 0, WrongVersion = 1, InvalidVolumeId = 2, Expired = 3, Standard = 4, Evaluation = 5
    }
  }


  /// <summary>
  /// Filled in by the LicenseInfo static constructor. Version is the installed version that
  /// CheckLicense compares against the licensed one.
  /// </summary>
  public static class ReportingVersion
  {
    public static Version AssemblyVersion;
    public static string FileVersion;
    public static Version Version;

    /// <summary>
    /// Nothing in this code assigns it, so it holds QuickFixVersion.None, the enum's default.
    /// </summary>
    public static QuickFixVersion QFVersion;

    public enum QuickFixVersion { None, QF1, QF2, QF3, QF4, QF5 }
  }

  #endregion
}
