/*
 * Describes a collage as a w by h grid plus a list of TemplateItem cells, each a column i, row j
 * and a shape. AddTemplateItem accepts a cell only when i < w and j < h and the list still holds
 * fewer than w*h items. Cells are kept in insertion order. No check prevents the same cell from
 * being added twice, and such a repeat counts toward the w*h cap.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Drawing;

using FotoviewLibrary;

#endregion


namespace PopArtLibrary
{
    #region ---------- TemplateItem ----------
    public class TemplateItem
    {
        public int i, j;
        public ShapeType shapeType = ShapeType.NoShape;
        public TemplateItem(int i, int j, ShapeType shapeType)
        {
            this.i = i;
            this.j = j;
            this.shapeType = shapeType;
        }
    }
    #endregion

    #region ---------- CollageTemplate ----------
    public class CollageTemplate
    {
        public List<TemplateItem> templateItems = new List<TemplateItem>();
        public int w = 1, h = 1;
        public bool border;
        /// <summary>
        /// Starts as null; nothing in this class assigns it.
        /// </summary>
        public Bitmap bm = null;

        public CollageTemplate(int w, int h, bool border)
        {
            this.w = w;
            this.h = h;
            this.border = border;
        }

        public void AddTemplateItem(int i, int j)
        {
            AddTemplateItem(i, j, ShapeType.NoShape);
        }

        public void AddTemplateItem(int i, int j, ShapeType shapeType)
        {
            // Example: with w = 3, h = 2, the cell (3, 0) is ignored, and after six accepted items
            // any further call does nothing.
            if ((i < w) && (j < h))
                if (templateItems.Count < w * h)
                    templateItems.Add(new TemplateItem(i, j, shapeType));
        }

        public int Count
        {
            get { return templateItems.Count; }
        }
    }
    #endregion
}
