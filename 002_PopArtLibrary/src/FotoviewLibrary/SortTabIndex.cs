using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>
	/// Numbers the tab order of a form or control by position: top to bottom, and left to right
	/// among controls on the same row.
	/// </summary>
	public class SortTabIndex
	{
		/// <summary>
		/// Gives the children of control, and their children in turn, tab indexes 0, 1, 2 ...
		/// in reading order. A control whose top lies less than half its height below the top
		/// of the first control of a row belongs to that row.
		/// </summary>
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
