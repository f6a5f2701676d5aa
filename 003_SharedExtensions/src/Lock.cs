/*
 * Wraps one acquisition of a ReaderWriterLockSlim in a disposable scope for use in using blocks.
 * The constructor takes the read, write or upgradeable lock and Dispose releases the same mode.
 * Constructed with Lock false, both ends do nothing. When a logging session is given, the lock
 * also logs before and after acquiring and releasing and measures how long it was held. It records
 * the calling method, name, mode and thread id in WaitHandlesExtensionMethods.LocksTable and
 * removes the entry on release, so the table lists the locks held at that moment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

#pragma warning disable HAA0101 // Array allocation for params parameter
#pragma warning disable HAA0502 // Explicit new reference type allocation
#pragma warning disable HAA0601 // Value type to reference type conversion causing boxing allocation

namespace SharedExtensions
{
  /// <summary>
  /// Selects which lock mode the constructor takes and Dispose releases.
  /// </summary>
  public enum LockType
  {
    Reader,
    Writer,
    UpgradableReader
  }

  public class Lock : IDisposable
  {
    private readonly ReaderWriterLockSlim m_ReaderWriterLockSlim;
    private readonly Gurock.SmartInspect.Session m_Session;
    private readonly LockType m_LockType;
    private readonly bool m_Lock;
    private readonly string m_Name;
    private readonly Stopwatch m_Watch;
    private readonly MethodBase m_Method;
    /// <summary>
    /// Key into the shared LocksTable; it is set only when a session was given and the lock was
    /// acquired.
    /// </summary>
    private readonly Tuple<MethodBase, string, string, int> Identifier;

    public Lock(KeyValuePair<ReaderWriterLockSlim, string> LockSlim, LockType Type, bool Lock = true, Gurock.SmartInspect.Session Session = null) : this(LockSlim.Key, Type, Lock, LockSlim.Value, Session) { }

    /// <summary>
    /// The overloads without a timeout use 10000 ms, which applies to the reader and upgradeable
    /// modes.
    /// </summary>
    public Lock(ReaderWriterLockSlim LockSlim, LockType Type, bool Lock = true, string Name = "unknown", Gurock.SmartInspect.Session Session = null) : this(LockSlim, Type, 10000, Lock, Name, Session) { }

    public Lock(KeyValuePair<ReaderWriterLockSlim, string> LockSlim, LockType Type, int Timeout, bool Lock = true, Gurock.SmartInspect.Session Session = null) : this(LockSlim.Key, Type, Timeout, Lock, LockSlim.Value, Session) { }

    public Lock(ReaderWriterLockSlim LockSlim, LockType Type, int Timeout, bool Lock = true, string Name = "unknown", Gurock.SmartInspect.Session Session = null)
    {
      m_Lock = Lock;
      if (!m_Lock) return;

      m_ReaderWriterLockSlim = LockSlim;
      m_LockType = Type;
      m_Name = Name;

      if (Session != null)
      {
        Session.LogDictionary(Gurock.SmartInspect.Level.Message, $"Acquiring {m_LockType} lock {m_Name}, acquired locks {WaitHandlesExtensionMethods.LocksTable.Count}", WaitHandlesExtensionMethods.LocksTable);

        m_Session = Session;
        m_Watch = new Stopwatch();
        m_Watch.Start();
      }

      // A read or upgradeable timeout throws out of the constructor, so no Dispose runs and
      // nothing is recorded. The writer mode waits with no timeout.
      if (m_LockType == LockType.Reader && !m_ReaderWriterLockSlim.TryEnterReadLock(Timeout)) throw new TimeoutException("Timeout acquiring read lock");
      if (m_LockType == LockType.Writer) m_ReaderWriterLockSlim.EnterWriteLock();
      else if (m_LockType == LockType.UpgradableReader && !m_ReaderWriterLockSlim.TryEnterUpgradeableReadLock(Timeout)) throw new TimeoutException("Timeout acquiring upgradeable read lock");

      if (Session == null) return;

      // Frame 0 is this constructor, and chained overloads are constructors too, so the first
      // non-constructor frame is the method that created the Lock; if that method is itself a
      // constructor it is skipped as well.
      StackTrace StackTrace = new StackTrace();
      foreach (StackFrame StackFrame in StackTrace.GetFrames())
      {
        m_Method = StackFrame.GetMethod();
        if (!m_Method.IsConstructor)
        {
          break;
        }
      }

      Identifier = new Tuple<MethodBase, string, string, int>(m_Method, m_Name, m_LockType.ToString(), Thread.CurrentThread.ManagedThreadId);
      // The value is the acquisition time in local time with milliseconds, shown next to each held
      // lock in the logged table.
      WaitHandlesExtensionMethods.LocksTable[Identifier] = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.fff");

      Session.LogDictionary(Gurock.SmartInspect.Level.Message, $"Acquired {m_LockType} lock {m_Name}, acquired locks {WaitHandlesExtensionMethods.LocksTable.Count}", WaitHandlesExtensionMethods.LocksTable);
    }

    public void Dispose()
    {
      if (!m_Lock) return;

      if (m_Session != null)
      {
        m_Session.LogDictionary(Gurock.SmartInspect.Level.Verbose, $"Releasing {m_LockType} lock {m_Name}, held {m_Watch.ElapsedMilliseconds} ms, acquired locks {WaitHandlesExtensionMethods.LocksTable.Count}", WaitHandlesExtensionMethods.LocksTable);
        m_Watch.Stop();
      }

      // Releases the same mode taken in the constructor; it must run on the acquiring thread, as
      // ReaderWriterLockSlim requires.
      if (m_LockType == LockType.Reader) m_ReaderWriterLockSlim.ExitReadLock();
      else if (m_LockType == LockType.Writer) m_ReaderWriterLockSlim.ExitWriteLock();
      else if (m_LockType == LockType.UpgradableReader) m_ReaderWriterLockSlim.ExitUpgradeableReadLock();

      if (m_Session == null) return;

      if (Identifier != null)
      {
        WaitHandlesExtensionMethods.LocksTable.TryRemove(Identifier, out string Result);
      }

      m_Session.LogDictionary(Gurock.SmartInspect.Level.Message, $"Released {m_LockType} lock {m_Name}, acquired locks {WaitHandlesExtensionMethods.LocksTable.Count}", WaitHandlesExtensionMethods.LocksTable);
    }
  }
}
