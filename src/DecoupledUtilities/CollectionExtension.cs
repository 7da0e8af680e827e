using System;
using System.Collections.Generic;
using System.Linq;

namespace DecoupledUtilities
{
    /// <summary>
    /// Helpers for sequences and lists that accept null where the other helpers do.
    /// </summary>
    public static class CollectionExtension
    {
        /// <summary>
        /// Default cap used by Truncate when no size is given.
        /// </summary>
        public const int DEFAULT_TRUNCATED_SIZE = 10;

        /// <summary>
        /// Checks if the enumerable is null or empty
        /// </summary>
        /// <param name="enumerable"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns>If enumerable NOT null or empty, return True.</returns>
        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            // Any() stops at the first element, so a lazy sequence is only started, not fully
            // enumerated.
            return enumerable != null && enumerable.Any();
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            return enumerable == null || !enumerable.Any();
        }

        public static IEnumerable<T> OrEmpty<T>(this IEnumerable<T> enumerable)
        {
            return enumerable ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Builds a new list in the same order, with each item replaced by its own Clone result
        /// cast back to T.
        /// </summary>
        public static List<T> Clone<T>(this List<T> listToClone) where T : ICloneable
            => listToClone.ConvertAll(input => (T)input.Clone());

        /// <summary>
        /// Always returns a list. A null input gives a new empty list, and any other sequence is
        /// enumerated in full into a new one.
        /// </summary>
        public static List<T> OrEmptyList<T>(this IEnumerable<T> enumerable)
        {
            if (enumerable != null)
            {
                return enumerable.ToList();
            }

            return new List<T>();
        }

        /// <summary>
        /// Truncate the list.
        /// If the list is not empty and contains more than [size] elements, the result will also truncated to [size] elements
        /// </summary>
        /// <param name="list">The list to be truncated</param>
        /// <param name="truncatedSize">The number of elements to truncate</param>
        public static List<T> Truncate<T>(this List<T> list, int truncatedSize = DEFAULT_TRUNCATED_SIZE)
        {
            // Returns the same instance, or null, when nothing needs cutting. For example, 12
            // items with the default size give a new list of the first 10.
            if (list == null || list.Count <= truncatedSize)
            {
                return list;
            }

            return list.GetRange(0, truncatedSize);
        }
    }
}
