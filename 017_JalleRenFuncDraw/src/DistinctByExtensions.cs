/*
 * Adds DistinctBy to sequences by turning a key selector into an IEqualityComparer<T> and handing
 * it to LINQ Distinct. Two elements count as duplicates when their selected keys are equal under
 * the default or a supplied comparer, and the first in source order is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.FuncDraw
{
    public static class LinqDistinctExtensions
    {
        // Distinct with keySelector
        public static IEnumerable<T> DistinctBy<T, V>(this IEnumerable<T> source, Func<T,V> keySelector)
        {
            // Evaluation is deferred as with Distinct; e.g. keying "ab", "cd", "e" by length
            // yields "ab" and "e".
            return source.Distinct(Equality<T>.CreateComparer(keySelector));
        }

        // Distinct with keySelector and custom comparer
        public static IEnumerable<T> DistinctBy<T, V>(this IEnumerable<T> source, Func<T, V> keySelector, IEqualityComparer<V> comparer)
        {
            return source.Distinct(Equality<T>.CreateComparer(keySelector, comparer));
        }
    }

    public static class Equality<T>
    {
        public static IEqualityComparer<T> CreateComparer<V>(Func<T,V> keySelector)
        {
            return new CommonEqualityComparer<V>(keySelector);
        }

        public static IEqualityComparer<T> CreateComparer<V>(Func<T,V> keySelector, IEqualityComparer<V> comparer)
        {
            return new CommonEqualityComparer<V>(keySelector,comparer);
        }

        class CommonEqualityComparer<V> : IEqualityComparer<T>
        {
            private Func<T, V> keySelector;
            private IEqualityComparer<V> comparer;

            public CommonEqualityComparer(Func<T, V> keySelector, IEqualityComparer<V> comparer)
            {
                this.keySelector = keySelector;
                this.comparer = comparer;
            }

            public CommonEqualityComparer(Func<T, V> keySelector)
                : this(keySelector, EqualityComparer<V>.Default)
            {
            }


            public bool Equals(T x, T y)
            {
                // Keys are recomputed on every comparison, so the selector should give the same
                // key each time it is called for an element.
                return comparer.Equals(keySelector(x), keySelector(y));
            }

            public int GetHashCode(T obj)
            {
                // Hash and equality agree because both go through the same comparer on the same
                // selected key.
                return comparer.GetHashCode(keySelector(obj));
            }
        }
    }
}
