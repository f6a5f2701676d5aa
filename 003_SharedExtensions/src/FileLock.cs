using System;
using System.Collections.Concurrent;
using System.Threading;

namespace SharedExtensions
{
  /// <summary>
  /// Locks are keyed by file name with case ignored, so "A.txt" and "a.txt" share one lock.
  /// </summary>
  internal static class FileLocks
  {
    public static readonly ConcurrentDictionary<string, ReaderWriterLockSlim> Identifier = new ConcurrentDictionary<string, ReaderWriterLockSlim>(StringComparer.OrdinalIgnoreCase);
  }

  public class FileLock : IDisposable
  {
    private ReaderWriterLockSlim m_ReaderWriterLockSlim;
    private readonly string m_FileName;
    private readonly bool m_Lock;

    /// <summary>
    /// With Lock false, both the constructor and Dispose do nothing.
    /// </summary>
    public FileLock(string FileName, bool Lock = true)
    {
      m_Lock = Lock;
      if (!m_Lock) return;

      m_FileName = FileName;

      // Only one write lock per file is allowed
      if (!FileLocks.Identifier.TryGetValue(m_FileName, out m_ReaderWriterLockSlim)) m_ReaderWriterLockSlim = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

      FileLocks.Identifier[m_FileName] = m_ReaderWriterLockSlim;

      // NoRecursion means the same thread taking this lock a second time gets a
      // LockRecursionException.
      m_ReaderWriterLockSlim.EnterWriteLock();
    }

    public void Dispose()
    {
      if (!m_Lock) return;

      m_ReaderWriterLockSlim.ExitWriteLock();

      FileLocks.Identifier.TryRemove(m_FileName, out m_ReaderWriterLockSlim);
    }
  }
}
