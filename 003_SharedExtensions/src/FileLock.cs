using System;
using System.Collections.Concurrent;
using System.Threading;

namespace SharedExtensions
{
  internal static class FileLocks
  {
    public static readonly ConcurrentDictionary<string, ReaderWriterLockSlim> Identifier = new ConcurrentDictionary<string, ReaderWriterLockSlim>(StringComparer.OrdinalIgnoreCase);
  }

  public class FileLock : IDisposable
  {
    private ReaderWriterLockSlim m_ReaderWriterLockSlim;
    private readonly string m_FileName;
    private readonly bool m_Lock;

    public FileLock(string FileName, bool Lock = true)
    {
      m_Lock = Lock;
      if (!m_Lock) return;

      m_FileName = FileName;

      // Only one write lock per file is allowed. A lock that was removed from the table while
      // this thread waited on it is left, and the one now in the table is taken instead.
      while (true)
      {
        m_ReaderWriterLockSlim = FileLocks.Identifier.GetOrAdd(m_FileName, Name => new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion));

        m_ReaderWriterLockSlim.EnterWriteLock();

        if (FileLocks.Identifier.TryGetValue(m_FileName, out ReaderWriterLockSlim Current) && Current == m_ReaderWriterLockSlim) break;
        m_ReaderWriterLockSlim.ExitWriteLock();
      }
    }

    public void Dispose()
    {
      if (!m_Lock) return;

      // Removed while still held (the entry is this lock), so a thread that then gets this lock
      // sees that it is gone.
      FileLocks.Identifier.TryRemove(m_FileName, out m_ReaderWriterLockSlim);

      m_ReaderWriterLockSlim.ExitWriteLock();
    }
  }
}
