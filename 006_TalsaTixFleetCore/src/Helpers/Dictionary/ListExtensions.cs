/*
 * Builds an ObservableDictionary from any sequence by projecting each item to a key and a value,
 * enumerating the source once.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Fleet.Core.Helpers.Dictionary
{
	public static class ListExtensions
	{
		public static ObservableDictionary<TKey, TElement> ToObservableDictionary<TSource, TKey, TElement>
			(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector)
		{
			// A null source or a null selector gives an empty dictionary instead of throwing, so
			// callers can't tell that case from an empty source.
			if (source == null || keySelector == null || elementSelector == null)
				return new ObservableDictionary<TKey, TElement>();

			var dictionary = new ObservableDictionary<TKey, TElement>();

			foreach (var item in source) {
				dictionary.Add(keySelector(item), elementSelector(item));
			}
			return dictionary;
		}
	}
}
