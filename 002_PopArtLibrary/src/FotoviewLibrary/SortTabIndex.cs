using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>Numbers the tab order by position: top to bottom, left to right in a row.</summary>
	public class SortTabIndex
	{
		/// <summary>A control less than half its height below the top of a row's first control belongs to that row.</summary>
		public void Sort(Control control)
		{
			List<Control> children = new List<Control>();
			foreach (Control child in control.Controls)
				children.Add(child);
			children.Sort(CompareTop);

			int tabIndex = 0;
			int start = 0;
			while (start < children.Count)
			{
				Control first = children[start];
				int end = start + 1;
				while (end < children.Count && children[end].Top - first.Top < Math.Max(1, children[end].Height / 2))
					end++;

				List<Control> row = children.GetRange(start, end - start);
				row.Sort(CompareLeft);
				foreach (Control child in row)
				{
					child.TabIndex = tabIndex++;
					Sort(child);
				}
				start = end;
			}
		}

		private static int CompareTop(Control a, Control b)
		{
			return a.Top != b.Top ? a.Top.CompareTo(b.Top) : a.Left.CompareTo(b.Left);
		}

		private static int CompareLeft(Control a, Control b)
		{
			return a.Left != b.Left ? a.Left.CompareTo(b.Left) : a.Top.CompareTo(b.Top);
		}
	}
}
