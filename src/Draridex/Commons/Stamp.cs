using System;
using System.Linq;

namespace Draridex.Commons {
    public static class Stamp {
        /// <summary>
        /// Returns the first item with the greatest Stamp; an empty array makes First throw
        /// InvalidOperationException.
        /// </summary>
        public static T Best<T, U>(params T[] stamped) where T : IStamped<U> where U : IComparable {
            return stamped.First(x => {
                U value = x.Stamp;
                return value.Equals(stamped.Max(i => i.Stamp));
            });
        }
    }
}
