/*
 * Helps threads shut down together through a shared flag and registered wait handles. Threads
 * sleep with SleepOrExit or wait on their own events with WaitOrExit, and both register the handle
 * while waiting. SignalAllThreads sets every registered handle so waiters wake early.
 * ProcessFinished should be set before signaling, so the returned value tells each woken thread to
 * exit.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;

namespace SharedExtensions
{
  public static class WaitHandlesExtensionMethods
  {
    /// <summary>
    /// Keeps the locks currently held, keyed by method, lock name, mode and thread id, with the
    /// acquisition time as value; Lock adds and removes entries.
    /// </summary>
    public static readonly ConcurrentDictionary<Tuple<MethodBase, string, string, int>, string> LocksTable = new ConcurrentDictionary<Tuple<MethodBase, string, string, int>, string>();
    private static readonly ConcurrentDictionary<Thread, AutoResetEvent> WaitHandles = new ConcurrentDictionary<Thread, AutoResetEvent>();
    /// <summary>
    /// Serves as a set of the events being waited on; the string values are never read.
    /// </summary>
    private static readonly ConcurrentDictionary<AutoResetEvent, string> WaitHandlesList = new ConcurrentDictionary<AutoResetEvent, string>();

    public static bool ProcessFinished = false;

    /// <summary>
    /// Waits until the timeout ends or SignalAllThreads fires; the default of -1 waits
    /// indefinitely. The return value is the shutdown flag.
    /// </summary>
    public static bool SleepOrExit(this Thread thread, int millisecondsTimeout = -1)
    {
      try
      {
        AutoResetEvent Handle = new AutoResetEvent(false);
        WaitHandles[thread] = Handle;

        // If shutdown is already flagged, waiting is skipped and the thread returns right away.
        if (!Volatile.Read(ref ProcessFinished))
          Handle.WaitOne(millisecondsTimeout);

        WaitHandles.TryRemove(thread, out AutoResetEvent Result);
      }
      catch (Exception)
      {
        // On an exception it falls back to a plain sleep for the full timeout, which cannot be cut
        // short.
        Thread.Sleep(millisecondsTimeout);
      }

      return ProcessFinished;
    }

    public static bool WaitOrExit(this AutoResetEvent autoResetEvent, out bool Triggered, int millisecondsTimeout = -1)
    {
      Triggered = false;

      try
      {
        WaitHandlesList[autoResetEvent] = string.Empty;

        // Triggered is also true when SignalAllThreads set the event during shutdown, not only
        // when the event's own producer did.
        Triggered = autoResetEvent.WaitOne(millisecondsTimeout);

        WaitHandlesList.TryRemove(autoResetEvent, out string Result);
      }
      catch (Exception)
      {
        Thread.Sleep(millisecondsTimeout);
      }

      return ProcessFinished;
    }

    public static bool WaitOrExit(this AutoResetEvent autoResetEvent, int millisecondsTimeout = -1)
    {
      return WaitOrExit(autoResetEvent, out bool Triggered, millisecondsTimeout);
    }

    public static void SignalAllThreads()
    {
      foreach (var Thread in WaitHandles)
      {
        Thread.Value.Set();
      }

      foreach (var Thread in WaitHandlesList)
      {
        Thread.Key.Set();
      }
    }
  }
}
