using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Draridex.Commons.Extensions
{
	public static class EnumerableExtensions
	{
		private static readonly Random random = new Random();

		/// <summary>
		/// Orders the items by the place of their key in the given order; items whose key is not
		/// there follow, in their own order.
		/// </summary>
		public static IEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key, TKey[] order)
		{
			return source.OrderBy(x =>
			{
				int index = Array.IndexOf(order, key(x));
				return index < 0 ? int.MaxValue : index;
			});
		}

		/// <summary>
		/// A random item, or the default value when there is none.
		/// </summary>
		public static T RandomOrDefault<T>(this IEnumerable<T> source)
		{
			var items = source.ToArray();
			if (items.Length == 0)
				return default(T);

			lock (random)
				return items[random.Next(items.Length)];
		}

		/// <summary>
		/// Runs the action on every item on pool threads, at most the given number at once, and
		/// returns at once.
		/// </summary>
		public static void QueueAll<T>(this IEnumerable<T> source, int concurrency, Action<T> action)
		{
			var queue = new Queue<T>(source);
			for (int i = Math.Min(concurrency, queue.Count); i > 0; i--)
				ThreadPool.QueueUserWorkItem(state => Drain(queue, action));
		}

		/// <summary>
		/// Takes items off the shared queue and runs the action on each until the queue is empty.
		/// </summary>
		internal static void Drain<T>(Queue<T> queue, Action<T> action)
		{
			while (true)
			{
				T item;
				lock (queue)
				{
					if (queue.Count == 0)
						return;
					item = queue.Dequeue();
				}
				action(item);
			}
		}
	}
}
