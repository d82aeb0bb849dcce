/*
 * Small helpers over sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Utils
{
    public static class CollectionUtils
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// One 0/1 entry per bit, least significant bit of the first byte first: { 0x05 } gives
        /// 1, 0, 1, 0, 0, 0, 0, 0.
        /// </summary>
        public static IEnumerable<int> ConvertToBitMap(this IEnumerable<byte> bytes)
        {
            var bits = new List<int>();
            foreach (var value in bytes)
            {
                for (var bit = 0; bit < 8; bit++)
                {
                    bits.Add((value >> bit) & 1);
                }
            }

            return bits;
        }

        /// <summary>
        /// Consecutive chunks of the given size, the last one shorter when the items do not fill
        /// it: 11 items in chunks of 9 give 9 and 2.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Partition<T>(this IEnumerable<T> items, int size)
        {
            var chunk = new List<T>(size);
            foreach (var item in items)
            {
                chunk.Add(item);
                if (chunk.Count == size)
                {
                    yield return chunk;
                    chunk = new List<T>(size);
                }
            }

            if (chunk.Count > 0)
                yield return chunk;
        }

        /// <summary>
        /// Stores the value under the key, replacing the value the key had.
        /// </summary>
        public static void AddOrReplace<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        /// <summary>
        /// Removes every item the predicate matches and returns how many were removed.
        /// </summary>
        public static int Remove<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            var matches = collection.Where(predicate).ToList();
            foreach (var item in matches)
                collection.Remove(item);
            return matches.Count;
        }
    }
}
