/*
 * Holds a filter's parameters in fixed slots: six ints, six bools, six colours and three list
 * choices, plus an optional string, font, point grid and colour grid. A slot with a parameter
 * object reads and writes through that object, which also carries the range, name and unit used by
 * dialogs and random values; an empty slot keeps its value in a private backing array, so every
 * slot has a value. Save writes all slots in a fixed order and Open reads them in that same order,
 * so the two must change together. The dialog methods fill controls from the parameters and write
 * control changes back, refreshing the preview.
 */
using System;
using System.Drawing;
using ColorSpace;

namespace FotoviewLibrary
{
	/// <summary>The parameters of a filter; saves its values as text and opens them again.</summary>
	public class FilterInfo
	{
		/// <summary>
		/// Save and Open always write and read this many values of each kind, whether a parameter
		/// is defined or not.
		/// </summary>
		public const int MAX_INT = 6;
		public const int MAX_BOOL = 6;
		public const int MAX_COLOR = 6;
		public const int MAX_LIST = 3;

		public EffectType effectType;
		/// <summary>The filter can be limited by a mask.</summary>
		public bool mask;
		/// <summary>The filter's settings are locked.</summary>
		public bool locked;
		/// <summary>The filter supports Apply on a whole image.</summary>
		public bool apply;

		/// <summary>
		/// Constructors fill these from index 0 in argument order; the remaining entries stay null.
		/// </summary>
		public IntParameter[] intPar = new IntParameter[MAX_INT];
		public BoolParameter[] boolPar = new BoolParameter[MAX_BOOL];
		public ColorParameter[] colorPar = new ColorParameter[MAX_COLOR];
		public ListParameter[] listPar = new ListParameter[MAX_LIST];
		/// <summary>
		/// Three empty entries unless the soft-parameter constructor replaces the array.
		/// </summary>
		public SoftParameter[] softPar = new SoftParameter[3];
		public FilterParameter[] filterPar = new FilterParameter[2];
		public StringParameter stringPar;
		public string familyName;
		public int fontSize;
		public FontStyle fontStyle;
		/// <summary>
		/// When set, Save appends its size and points, and Open reads them back only if this is
		/// non-null.
		/// </summary>
		public PointF[,] points;
		/// <summary>
		/// Written by SetColors; Save does not include it.
		/// </summary>
		public Color[,] colors;
		public bool previewSingle;

		/// <summary>
		/// Backing values for slots without a parameter object, so Int1 to List3 always have a
		/// value.
		/// </summary>
		private int[] ints = new int[MAX_INT];
		private bool[] bools = new bool[MAX_BOOL];
		private Color[] cols = new Color[MAX_COLOR];
		private int[] lists = new int[MAX_LIST];
		/// <summary>
		/// Percent, 100 by default; Filter.ApplyBrush multiplies it with the filter's own opacity.
		/// </summary>
		private int opacity = 100;

		#region Constructors

		public FilterInfo()
		{
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply)
		{
			this.effectType = effectType;
			this.mask = mask;
			this.locked = locked;
			this.apply = apply;
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1 }, null, null, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2 }, null, null, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, IntParameter i3)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2, i3 }, null, null, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, BoolParameter b1)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2 }, new[] { b1 }, null, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, BoolParameter b1, ColorParameter c1)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1 }, new[] { b1 }, new[] { c1 }, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, IntParameter i3, IntParameter i4)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2, i3, i4 }, null, null, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, BoolParameter b1, BoolParameter b2)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2 }, new[] { b1, b2 }, null, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, SoftParameter s1, SoftParameter s2, SoftParameter s3)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1 }, null, null, null);
			softPar = new[] { s1, s2, s3 };
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, BoolParameter b1, BoolParameter b2, ColorParameter c1, ColorParameter c2)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1 }, new[] { b1, b2 }, new[] { c1, c2 }, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, BoolParameter b1, BoolParameter b2, ColorParameter c1)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2 }, new[] { b1, b2 }, new[] { c1 }, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, BoolParameter b1, BoolParameter b2, ColorParameter c1, ColorParameter c2)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2 }, new[] { b1, b2 }, new[] { c1, c2 }, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, IntParameter i3, IntParameter i4, BoolParameter b1, BoolParameter b2)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2, i3, i4 }, new[] { b1, b2 }, null, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, IntParameter i3, IntParameter i4, BoolParameter b1, BoolParameter b2, BoolParameter b3, ColorParameter c1)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2, i3, i4 }, new[] { b1, b2, b3 }, new[] { c1 }, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, BoolParameter b1, BoolParameter b2, BoolParameter b3, BoolParameter b4, BoolParameter b5, BoolParameter b6, ColorParameter c1, PointF[,] points)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2 }, new[] { b1, b2, b3, b4, b5, b6 }, new[] { c1 }, null);
			this.points = points;
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, IntParameter i3, IntParameter i4, BoolParameter b1, BoolParameter b2, BoolParameter b3, ColorParameter c1, ColorParameter c2, ColorParameter c3, ColorParameter c4, ColorParameter c5)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2, i3, i4 }, new[] { b1, b2, b3 }, new[] { c1, c2, c3, c4, c5 }, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, IntParameter i3, IntParameter i4, BoolParameter b1, BoolParameter b2, BoolParameter b3, BoolParameter b4, ColorParameter c1, ColorParameter c2, ColorParameter c3, ColorParameter c4, ColorParameter c5, ColorParameter c6)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2, i3, i4 }, new[] { b1, b2, b3, b4 }, new[] { c1, c2, c3, c4, c5, c6 }, null);
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, IntParameter i3, IntParameter i4, IntParameter i5, IntParameter i6, BoolParameter b1, BoolParameter b2, BoolParameter b3, BoolParameter b4, BoolParameter b5, ColorParameter c1, ColorParameter c2, ColorParameter c3, ColorParameter c4, ColorParameter c5, ColorParameter c6, ListParameter l1, ListParameter l2, ListParameter l3)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2, i3, i4, i5, i6 }, new[] { b1, b2, b3, b4, b5 }, new[] { c1, c2, c3, c4, c5, c6 }, new[] { l1, l2, l3 });
		}

		public FilterInfo(EffectType effectType, bool mask, bool locked, bool apply, IntParameter i1, IntParameter i2, IntParameter i3, IntParameter i4, IntParameter i5, BoolParameter b1, BoolParameter b2, BoolParameter b3, BoolParameter b4, BoolParameter b5, ColorParameter c1, ColorParameter c2, ColorParameter c3, ColorParameter c4, ColorParameter c5, ListParameter l1, ListParameter l2, ListParameter l3, StringParameter s1, string familyName, int fontSize, FontStyle fontStyle)
			: this(effectType, mask, locked, apply)
		{
			Set(new[] { i1, i2, i3, i4, i5 }, new[] { b1, b2, b3, b4, b5 }, new[] { c1, c2, c3, c4, c5 }, new[] { l1, l2, l3 });
			stringPar = s1;
			this.familyName = familyName;
			this.fontSize = fontSize;
			this.fontStyle = fontStyle;
		}

		private void Set(IntParameter[] i, BoolParameter[] b, ColorParameter[] c, ListParameter[] l)
		{
			// CopyTo places the parameters from slot 0; more than six of a kind, or three lists,
			// would throw.
			if (i != null) i.CopyTo(intPar, 0);
			if (b != null) b.CopyTo(boolPar, 0);
			if (c != null) c.CopyTo(colorPar, 0);
			if (l != null) l.CopyTo(listPar, 0);
		}

		#endregion

		#region Values

		/// <summary>
		/// Each getter and setter goes to the parameter object when the slot has one, else to the
		/// backing array.
		/// </summary>
		private int GetInt(int i) { return intPar[i] != null ? intPar[i].Value : ints[i]; }
		private void SetInt(int i, int value) { if (intPar[i] != null) intPar[i].Value = value; else ints[i] = value; }
		private bool GetBool(int i) { return boolPar[i] != null ? boolPar[i].Value : bools[i]; }
		private void SetBool(int i, bool value) { if (boolPar[i] != null) boolPar[i].Value = value; else bools[i] = value; }
		/// <summary>
		/// Internal so Filter.CheckColor can scan the colours by index.
		/// </summary>
		internal Color GetColor(int i) { return colorPar[i] != null ? colorPar[i].Value : cols[i]; }
		private void SetColor(int i, Color value) { if (colorPar[i] != null) colorPar[i].Value = value; else cols[i] = value; }
		private int GetList(int i) { return listPar[i] != null ? listPar[i].Value : lists[i]; }
		private void SetList(int i, int value) { if (listPar[i] != null) listPar[i].Value = value; else lists[i] = value; }

		public int Int1 { get { return GetInt(0); } set { SetInt(0, value); } }
		public int Int2 { get { return GetInt(1); } set { SetInt(1, value); } }
		public int Int3 { get { return GetInt(2); } set { SetInt(2, value); } }
		public int Int4 { get { return GetInt(3); } set { SetInt(3, value); } }
		public int Int5 { get { return GetInt(4); } set { SetInt(4, value); } }
		public int Int6 { get { return GetInt(5); } set { SetInt(5, value); } }
		public bool Bool1 { get { return GetBool(0); } set { SetBool(0, value); } }
		public bool Bool2 { get { return GetBool(1); } set { SetBool(1, value); } }
		public bool Bool3 { get { return GetBool(2); } set { SetBool(2, value); } }
		public bool Bool4 { get { return GetBool(3); } set { SetBool(3, value); } }
		public bool Bool5 { get { return GetBool(4); } set { SetBool(4, value); } }
		public Color Color1 { get { return GetColor(0); } set { SetColor(0, value); } }
		public Color Color2 { get { return GetColor(1); } set { SetColor(1, value); } }
		public Color Color3 { get { return GetColor(2); } set { SetColor(2, value); } }
		public Color Color4 { get { return GetColor(3); } set { SetColor(3, value); } }
		public Color Color5 { get { return GetColor(4); } set { SetColor(4, value); } }
		public Color Color6 { get { return GetColor(5); } set { SetColor(5, value); } }
		public int List1 { get { return GetList(0); } set { SetList(0, value); } }
		public int List2 { get { return GetList(1); } set { SetList(1, value); } }
		public int List3 { get { return GetList(2); } set { SetList(2, value); } }

		public string String1
		{
			// Empty when no string parameter is defined.
			get { return stringPar != null ? stringPar.Value : ""; }
		}

		/// <summary>In percent.</summary>
		public int Opacity
		{
			get { return opacity; }
			set { opacity = value; }
		}

		/// <summary>The colour xor Color1, mixed towards Color2 by amount (0..255).</summary>
		public Color Color1XorColor2(Color color, int amount)
		{
			Color c1 = Color1;
			Color c2 = Color2;
			// e.g. R = 200 xor Color1.R = 255 gives 55; with Color2.R = 0 and amount 128 the
			// result is 55 + (0 - 55) * 128 / 255 = 28. The alpha of color is kept.
			int r = color.R ^ c1.R;
			int g = color.G ^ c1.G;
			int b = color.B ^ c1.B;
			return Color.FromArgb(color.A,
				r + (c2.R - r) * amount / 255,
				g + (c2.G - g) * amount / 255,
				b + (c2.B - b) * amount / 255);
		}

		#endregion

		#region Random values

		public void RandomInt(IntParameter par, Random rand)
		{
			if (par != null)
				par.Value = par.Minimum + rand.Next(par.Maximum - par.Minimum + 1);
		}

		/// <summary>
		/// Only slots with parameter objects change; backing values, the string, soft parameters,
		/// points and colours stay as they are.
		/// </summary>
		public void RandomValues(Random rand)
		{
			foreach (IntParameter par in intPar)
				RandomInt(par, rand);
			foreach (BoolParameter par in boolPar)
				if (par != null)
					par.Value = rand.Next(2) == 1;
			foreach (ColorParameter par in colorPar)
				if (par != null)
					par.Value = PMS.RandomColor(rand);
			foreach (ListParameter par in listPar)
				if (par != null)
					par.Value = rand.Next(par.Count);
		}

		#endregion

		#region Texts

		/// <summary>"Name = value unit" of int parameter n (from 1).</summary>
		public string TextInt1(int language, int n)
		{
			// n counts from 1, and a slot without a parameter makes par null so the call throws.
			// e.g. name Size, value 5 and unit px give "Size = 5 px"; an empty unit leaves a
			// trailing space that Trim removes.
			IntParameter par = intPar[n - 1];
			return (par.Name(language) + " = " + par.Value + " " + par.Unit).Trim();
		}

		public string TextInt2(int language, int n1, int n2)
		{
			return TextInt1(language, n1) + ", " + TextInt1(language, n2);
		}

		public string TextInt12(int language)
		{
			return TextInt2(language, 1, 2);
		}

		public string TextInt123(int language)
		{
			return TextInt12(language) + ", " + TextInt1(language, 3);
		}

		public string TextInt1Bool1(int language, int n, int b)
		{
			// The bool is shown as 1 or 0 after the int text.
			return TextInt1(language, n) + ", " + boolPar[b - 1].Name(language) + " = " + (boolPar[b - 1].Value ? "1" : "0");
		}

		#endregion

		#region Dialog controls

		public void InitBrushControl(FotoviewLibrary.Controls.BrushControl brushControl)
		{
			brushControl.Visible = mask;
		}

		/// <summary>Binds int parameter n (from 1) to trackBar; hides it without one.</summary>
		public void InitIntParameter(int n, int language, MyTrackbar trackBar)
		{
			InitIntParameter(n, language, trackBar, true);
		}

		/// <summary>showName false leaves the slider without a label.</summary>
		public void InitIntParameter(int n, int language, MyTrackbar trackBar, bool showName)
		{
			IntParameter par = intPar[n - 1];
			// Visibility is set before the null check, so an undefined slot hides its control.
			trackBar.Visible = par != null;
			if (par == null)
				return;
			trackBar.Minimum = par.Minimum;
			trackBar.Maximum = par.Maximum;
			trackBar.Value = par.Value;
			trackBar.Text = showName ? par.Name(language) : "";
		}

		/// <summary>Binds bool parameter n (from 1) to checkBox; hides it without one.</summary>
		public void InitBoolParameter(int n, int language, System.Windows.Forms.CheckBox checkBox)
		{
			BoolParameter par = boolPar[n - 1];
			// A parameter marked Hide hides the box, but its text and state are still filled in.
			checkBox.Visible = par != null && !par.Hide;
			if (par == null)
				return;
			checkBox.Text = par.Name(language);
			checkBox.Checked = par.Value;
		}

		/// <summary>Binds colour parameter n (from 1) to a label and two buttons; hides them without one.</summary>
		public void InitColorParameter(int n, int language, System.Windows.Forms.Label label, System.Windows.Forms.Button colorButton, System.Windows.Forms.Button pickButton)
		{
			ColorParameter par = colorPar[n - 1];
			// One chained assignment shows or hides the label and both buttons together.
			label.Visible = colorButton.Visible = pickButton.Visible = par != null && !par.Hide;
			if (par == null)
				return;
			label.Text = par.Name(language);
			colorButton.BackColor = par.Value;
		}

		/// <summary>Binds list parameter n (from 1) to a label and combo box; hides them without one.</summary>
		public void InitListParameter(int n, int language, System.Windows.Forms.Label label, System.Windows.Forms.ComboBox comboBox)
		{
			ListParameter par = listPar[n - 1];
			label.Visible = comboBox.Visible = par != null;
			if (par == null)
				return;
			label.Text = par.Name(language);
			// Items are rebuilt from the parameter's texts in the given language.
			comboBox.Items.Clear();
			for (int i = 0; i < par.Count; i++)
				comboBox.Items.Add((par.Text(language, i) + " " + par.Unit).Trim());
			// The selection is clamped to the list; e.g. Value 5 with 3 items selects 2, and an
			// empty list gives -1, no selection.
			comboBox.SelectedIndex = Math.Max(-1, Math.Min(par.Value, comboBox.Items.Count - 1));
		}

		/// <summary>Only when tracking is false (slider let go) is the step kept for undo.</summary>
		public void SetIntParameter(System.Windows.Forms.Form form, Preview preview, bool updating, int n, int value, bool tracking)
		{
			IntParameter par = intPar[n - 1];
			// While updating is true, changes made to the controls neither write back nor refresh.
			if (updating || par == null)
				return;
			// While dragging, an unchanged value causes no refresh; a release always refreshes,
			// even at the same value.
			if (par.Value == value && tracking)
				return;
			par.Value = value;
			preview.RefreshFilter(!tracking);
		}

		public void SetBoolParameter(System.Windows.Forms.Form form, Preview preview, bool updating, int n, bool value)
		{
			BoolParameter par = boolPar[n - 1];
			if (updating || par == null)
				return;
			par.Value = value;
			preview.RefreshFilter();
		}

		public void SetColorParameter(System.Windows.Forms.Form form, Preview preview, bool updating, int n, Color value)
		{
			ColorParameter par = colorPar[n - 1];
			if (updating || par == null)
				return;
			par.Value = value;
			preview.RefreshFilter();
		}

		public void SetListParameter(System.Windows.Forms.Form form, Preview preview, bool updating, int n, int value)
		{
			ListParameter par = listPar[n - 1];
			// A negative index, such as a combo box's -1 for no selection, is ignored.
			if (updating || par == null || value < 0)
				return;
			par.Value = value;
			preview.RefreshFilter();
		}

		public void SetColors(System.Windows.Forms.Form form, Preview preview, bool updating, Color[,] colors, int size)
		{
			if (updating)
				return;
			// The grid is reallocated only when it is smaller than size in either dimension; a
			// larger grid keeps its values beyond size.
			if (this.colors == null || this.colors.GetLength(0) < size || this.colors.GetLength(1) < size)
				this.colors = new Color[size, size];
			// Colours are copied by value, so later changes to the caller's array don't reach this
			// info; colors must be at least size by size.
			for (int y = 0; y < size; y++)
				for (int x = 0; x < size; x++)
					this.colors[x, y] = colors[x, y];
			preview.RefreshFilter();
		}

		#endregion

		#region Clone, save and open

		public FilterInfo Clone()
		{
			// MemberwiseClone copies references, so each parameter array and backing array is
			// rebuilt below to keep the copy independent; filterPar is not rebuilt, so both infos
			// share that array.
			FilterInfo info = (FilterInfo)MemberwiseClone();
			info.intPar = new IntParameter[intPar.Length];
			for (int i = 0; i < intPar.Length; i++)
				if (intPar[i] != null) info.intPar[i] = (IntParameter)intPar[i].Copy();
			info.boolPar = new BoolParameter[boolPar.Length];
			for (int i = 0; i < boolPar.Length; i++)
				if (boolPar[i] != null) info.boolPar[i] = (BoolParameter)boolPar[i].Copy();
			info.colorPar = new ColorParameter[colorPar.Length];
			for (int i = 0; i < colorPar.Length; i++)
				if (colorPar[i] != null) info.colorPar[i] = (ColorParameter)colorPar[i].Copy();
			info.listPar = new ListParameter[listPar.Length];
			for (int i = 0; i < listPar.Length; i++)
				if (listPar[i] != null) info.listPar[i] = (ListParameter)listPar[i].Copy();
			info.softPar = new SoftParameter[softPar.Length];
			for (int i = 0; i < softPar.Length; i++)
				if (softPar[i] != null) info.softPar[i] = (SoftParameter)softPar[i].Copy();
			if (stringPar != null) info.stringPar = (StringParameter)stringPar.Copy();
			info.ints = (int[])ints.Clone();
			info.bools = (bool[])bools.Clone();
			info.cols = (Color[])cols.Clone();
			info.lists = (int[])lists.Clone();
			// PointF and Color are structs, so cloning these arrays copies the values.
			if (points != null) info.points = (PointF[,])points.Clone();
			if (colors != null) info.colors = (Color[,])colors.Clone();
			return info;
		}

		public IFilter Clone(IFilter filter)
		{
			((Filter)filter).info = Clone();
			return filter;
		}

		public string Save()
		{
			FilterIO io = new FilterIO('|');
			// Field order: six ints, five bools, the sixth bool, six colours in two groups of
			// three, three list choices and the string, 22 fields in all. The string loses every
			// separator so it cannot split into extra fields; e.g. "a|b" is saved as "ab".
			string text = io.SaveInt6(Int1, Int2, Int3, Int4, Int5, Int6) + io.SEPERATOR
				+ io.SaveBool5(Bool1, Bool2, Bool3, Bool4, Bool5) + io.SEPERATOR + io.SaveBool1(GetBool(5)) + io.SEPERATOR
				+ io.SaveColor3(Color1, Color2, Color3) + io.SEPERATOR + io.SaveColor3(Color4, Color5, Color6) + io.SEPERATOR
				+ io.SaveInt3(List1, List2, List3) + io.SEPERATOR
				+ String1.Replace(io.SEPERATOR, "");
			if (points != null)
			{
				// Rows and columns come first; foreach walks a 2-D array with the last index
				// fastest, the order Open's nested loop reads back. Each point keeps four
				// decimals.
				text += io.SEPERATOR + io.SaveInt1(points.GetLength(0)) + io.SEPERATOR + io.SaveInt1(points.GetLength(1));
				foreach (PointF p in points)
					text += io.SEPERATOR + io.SavePointF(p, 4);
			}
			return text;
		}

		/// <summary>Returns the index after the values read; an empty text keeps the values.</summary>
		public int Open(string text, bool more)
		{
			// Null counts as empty too: 0 is returned and nothing changes.
			if (string.IsNullOrEmpty(text))
				return 0;
			FilterIO io = new FilterIO('|');
			string[] s = io.Split(text);
			int k = 0;
			// Fields are read in Save's order; too few fields throw IndexOutOfRangeException and a
			// malformed value FormatException, and slots already read keep their new values.
			for (int i = 0; i < MAX_INT; i++)
				SetInt(i, int.Parse(s[k++]));
			for (int i = 0; i < MAX_BOOL; i++)
				SetBool(i, bool.Parse(s[k++]));
			for (int i = 0; i < MAX_COLOR; i++)
				SetColor(i, io.StringToColor(s[k++]));
			for (int i = 0; i < MAX_LIST; i++)
				SetList(i, int.Parse(s[k++]));
			string s1 = s[k++];
			// The string field is always consumed so k stays aligned, even without a string
			// parameter.
			if (stringPar != null)
				stringPar.Value = s1;
			// Points are read only if this info already has a grid, which is replaced by one of
			// the saved size; otherwise any trailing point fields are left unread and k stops
			// before them.
			if (points != null)
			{
				int n = int.Parse(s[k++]);
				int m = int.Parse(s[k++]);
				points = new PointF[n, m];
				for (int i = 0; i < n; i++)
					for (int j = 0; j < m; j++)
						points[i, j] = io.StringToPointF(s[k++]);
			}
			// e.g. 22 for a text without points, the index where a caller can go on reading its
			// own fields.
			return k;
		}

		#endregion
	}
}
