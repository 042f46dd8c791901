using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Draridex.Commons.Extensions;

namespace MDownloader.Extensibility.Core.Helpers
{
    public static class ParallelHelper
    {
        /// <summary>
        /// Runs the action on every item, at most the given number at once, and returns when all
        /// are done.
        /// </summary>
        public static void ExecuteAll<T>(this IEnumerable<T> source, int concurrency, Action<T> action)
        {
            var queue = new Queue<T>(source);
            var workers = Enumerable.Range(0, Math.Min(concurrency, queue.Count))
                .Select(i => new Thread(() => EnumerableExtensions.Drain(queue, action)) { IsBackground = true })
                .ToArray();

            foreach (var worker in workers)
            {
                worker.Start();
            }

            foreach (var worker in workers)
            {
                worker.Join();
            }
        }
    }
}
