namespace Extensions
{
    using System.Collections.Concurrent;


    public class ConcurrentQueueEx<T> : ConcurrentQueue<T>
    {
    }
}
