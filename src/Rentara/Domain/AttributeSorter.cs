/*
 * Orders NBAttribute items by ascending Order through a culture-aware Comparer, for use with
 * List.Sort; a negative result puts a first.
 */
using System.Collections.Generic;

using System.Collections;
using System.Threading;

namespace Rentara.Domain
{
	public class AttributeSorter : IComparer<NBAttribute>
	{
		#region IComparer<NBAttribute> Members

		public int Compare(NBAttribute a, NBAttribute b)
		{
			Comparer c = new Comparer(Thread.CurrentThread.CurrentCulture);
			return c.Compare(a.Order, b.Order);
		}

		#endregion
	}
}
