using System;
using System.Collections.Generic;
using System.Linq;

namespace Draridex.Commons.Extensions
{
	public static class EnumerableExtensions
	{
		private static readonly Random random = new Random();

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
	}
}
