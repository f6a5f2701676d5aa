using System.Linq;
using System.Threading;
using SharedExtensions;
using Xunit;

namespace ReportingServices.Tests
{
    public class FileLockTests
    {
        [Fact]
        public void ThreadsLockingTheSameFile_NeverHoldItTogether()
        {
            int inside = 0, overlaps = 0;
            var threads = Enumerable.Range(0, 8).Select(_ => new Thread(() =>
            {
                for (int i = 0; i < 2000; i++)
                    using (new FileLock("Calls Sales.csv"))
                    {
                        if (Interlocked.Increment(ref inside) > 1) Interlocked.Increment(ref overlaps);
                        Thread.SpinWait(50);
                        Interlocked.Decrement(ref inside);
                    }
            })).ToList();

            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());

            Assert.Equal(0, overlaps);
        }
    }
}
