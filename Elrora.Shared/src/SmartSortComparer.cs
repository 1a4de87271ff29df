using System;
using System.Collections;

namespace Elrora.Shared
{
	/// <summary>
	/// Used in an ArrayList, helps you to sort strings in natural order -- that is, if they have a number,
	/// then it knows that a certain number comes before another one.
	/// </summary>
	public class SmartSortComparer : IComparer
	{
		// The magic comparison.  Note that it doesn't take the whole string into account, just
		// the number component.
		string _prefix;

		public SmartSortComparer(string prefix)
		{
			_prefix = prefix;
		}

		/// <summary>
		/// Implementation of IComparer.Compare.  Compares two objects converting them to strings and then
		/// comparing the numeric content of the strings.
		/// </summary>
		/// <param name="x">first object to compare</param>
		/// <param name="y">second object to compare</param>
		/// <returns>standard Compare style results</returns>
		public int Compare(object x, object y)
		{
			if (x == null)
			{
				if (y != null)
				{
					return -1;
				}
				return 0;
			}
			if (y == null)
			{
				return 1;
			}

			// first, if they are numeric, we can just do it quick and dirty
			// otherwise, we convert them to strings and compare the numeric portions
			// of the numbers, if any.

			long i1;
			// Integer types are compared by value. Anything else, including long, is compared by
			// the digits found in its text.
			if (x is int || x is short || x is ushort || x is uint)
			{
				i1 = Convert.ToInt64(x);
			}
			else
			{
				i1 = GetNumericValue(x.ToString());
			}

			long i2;
			if (y is int || y is short || y is ushort || y is uint)
			{
				i2 = Convert.ToInt64(y);
			}
			else
			{
				i2 = GetNumericValue(y.ToString());
			}

			// Strings with no digits all count as 0, and so do equal numbers, so "Item" and
			// "Item0" compare as equal.
			return i1.CompareTo(i2);
		}

		// checks for a substring of characters that are only numbers, and returns the value.
		private int GetNumericValue(string value)
		{
			int begin = 0;	// the index of the first numeric character in the string
			int end = value.Length; // the end of the numeric substring

			// if there's a prefix, skip it, no point in doing anything else with that.
			if (_prefix != null && value.StartsWith(_prefix))
			{
				// Skipping the prefix stops digits inside the prefix itself from being taken as
				// the number.
				begin = _prefix.Length;
			}

			// search for the first digit in the string
			while (begin < value.Length && !char.IsDigit(value, begin))
			{
				begin++;
			}

			// then search for the first nondigit after that
			end = begin;
			while (end < value.Length && char.IsDigit(value, end))
			{
				end++;
			}

			// if we didn't find any digits, return 0
			if (begin == end)
			{
				return 0;
			}

			// otherwise, convert that to an integer and return it.
			int result;
			return int.TryParse(value.Substring(begin, end - begin), out result) ? result : int.MaxValue;
		}
	}
}
