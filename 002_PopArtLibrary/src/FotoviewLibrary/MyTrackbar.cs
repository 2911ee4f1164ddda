/*
 * A custom-painted horizontal slider with an optional label on the left, a groove in the middle
 * and the current value on the right. SetValue keeps Value within Minimum and Maximum and raises
 * ValueChanged only on a real change. Mouse drags and keys both go through the Value setter.
 * SliderMouseUp marks the end of an interaction: it fires when a drag ends and after each key
 * press that moved the value. Groove geometry is recomputed from Text, Font and the range on every
 * paint and hit test.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>A slider in one row: label, groove and value; SliderMouseUp when the thumb is let go.</summary>
	public class MyTrackbar : UserControl
	{
		private int minimum;
		private int maximum = 100;
		private int value;
		private Color gradientColor1 = Color.Black;
		private Color gradientColor2 = Color.White;
		private bool isGradient;
		private bool dragging;

		public event EventHandler ValueChanged;
		public event EventHandler SliderMouseUp;

		public MyTrackbar()
		{
			// UserPaint with double buffering draws everything in OnPaint without flicker.
			// ResizeRedraw repaints when the width changes, and Selectable lets the control take
			// focus for keyboard use.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			Size = new Size(200, 24);
			TabStop = true;
		}

		#region Properties

		public int Minimum
		{
			get { return minimum; }
			set
			{
				minimum = value;
				// Raising Minimum above Maximum drags Maximum along, so the range is never
				// inverted. The current value is then clamped again, which can raise ValueChanged.
				if (maximum < minimum)
					maximum = minimum;
				SetValue(this.value);
				Invalidate();
			}
		}

		public int Maximum
		{
			get { return maximum; }
			set
			{
				maximum = value;
				if (minimum > maximum)
					minimum = maximum;
				SetValue(this.value);
				Invalidate();
			}
		}

		public int Value
		{
			get { return value; }
			set { SetValue(value); }
		}

		public Color GradientColor1
		{
			get { return gradientColor1; }
			set { gradientColor1 = value; Invalidate(); }
		}

		public Color GradientColor2
		{
			get { return gradientColor2; }
			set { gradientColor2 = value; Invalidate(); }
		}

		public bool IsGradient
		{
			get { return isGradient; }
			set { isGradient = value; Invalidate(); }
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; Invalidate(); }
		}

		#endregion

		public void Init(int language, LanguageItem item)
		{
			Text = LP.Text(language, item);
		}

		private void SetValue(int newValue)
		{
			// Clamps first, then returns without an event if the clamped value equals the current
			// one. For example, setting 150 on a 0 to 100 slider that already shows 100 changes
			// nothing.
			newValue = Math.Max(minimum, Math.Min(maximum, newValue));
			if (newValue == value)
				return;
			value = newValue;
			Invalidate();
			Utility.RaiseEvent(this, ValueChanged);
		}

		#region Layout and painting

		private int LabelWidth
		{
			get
			{
				if (string.IsNullOrEmpty(Text))
					return 0;
				int width = TextRenderer.MeasureText(Text, Font).Width + 4;
				// The label takes at most two fifths of the width, so the groove keeps room.
				return Math.Min(width, Width * 2 / 5);
			}
		}

		private int ValueWidth
		{
			get
			{
				// Sized for the widest number the range can show: at least three digits, plus one
				// character for the minus sign when Minimum is negative. For -50 to 100 that is
				// the width of four zeros.
				int digits = Math.Max(Math.Abs(minimum), Math.Abs(maximum)).ToString().Length + (minimum < 0 ? 1 : 0);
				return TextRenderer.MeasureText(new string('0', Math.Max(3, digits)), Font).Width + 4;
			}
		}

		/// <summary>Where the thumb's centre moves.</summary>
		private Rectangle Groove
		{
			get
			{
				int left = LabelWidth + 6;
				int right = Width - ValueWidth - 6;
				// Width is kept at least 1, so XToValue never divides by zero on a narrow control.
				return new Rectangle(left, Height / 2 - 4, Math.Max(1, right - left), 8);
			}
		}

		private int ValueToX(int v)
		{
			Rectangle groove = Groove;
			if (maximum == minimum)
				return groove.Left;
			// Maps the range linearly onto the groove. With range 0 to 100, groove left 50 and
			// width 200, value 25 gives 50 + 25 * 200 / 100 = 100.
			return groove.Left + (int)Math.Round((double)(v - minimum) * groove.Width / (maximum - minimum));
		}

		private int XToValue(int x)
		{
			Rectangle groove = Groove;
			double f = (double)(x - groove.Left) / groove.Width;
			// Positions left or right of the groove clamp to the fraction 0 or 1, so dragging past
			// the ends stops at Minimum or Maximum.
			return minimum + (int)Math.Round(Math.Max(0, Math.Min(1, f)) * (maximum - minimum));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Color textColor = Enabled ? ForeColor : SystemColors.GrayText;

			if (LabelWidth > 0)
				TextRenderer.DrawText(g, Text, Font, new Rectangle(0, 0, LabelWidth, Height), textColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			TextRenderer.DrawText(g, value.ToString(), Font, new Rectangle(Width - ValueWidth, 0, ValueWidth, Height), textColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

			Rectangle groove = Groove;
			if (isGradient)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(groove.Left - 1, groove.Top, groove.Width + 2, groove.Height), gradientColor1, gradientColor2, LinearGradientMode.Horizontal))
					g.FillRectangle(brush, groove);
				g.DrawRectangle(SystemPens.ControlDark, groove);
			}
			else
			{
				Rectangle line = new Rectangle(groove.Left, groove.Top + 2, groove.Width, 4);
				g.FillRectangle(SystemBrushes.ControlLightLight, line);
				g.DrawRectangle(SystemPens.ControlDark, line);
			}

			int x = ValueToX(value);
			Rectangle thumb = new Rectangle(x - 4, 2, 8, Height - 5);
			g.FillRectangle(dragging ? SystemBrushes.ControlDark : SystemBrushes.Control, thumb);
			g.DrawRectangle(Enabled ? SystemPens.ControlDarkDark : SystemPens.ControlDark, thumb);
			if (Focused)
				ControlPaint.DrawFocusRectangle(g, new Rectangle(thumb.Left - 2, thumb.Top - 1, thumb.Width + 5, thumb.Height + 3));
		}

		#endregion

		#region Mouse and keyboard

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			// Taking focus here makes the arrow keys act on this slider after a click.
			Focus();
			dragging = true;
			Value = XToValue(e.X);
			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (dragging)
				Value = XToValue(e.X);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Only a drag begun with the left button ends with SliderMouseUp; other button
			// releases are ignored.
			if (!dragging)
				return;
			dragging = false;
			Invalidate();
			Utility.RaiseEvent(this, SliderMouseUp);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			// Arrow keys are declared input keys so they reach OnKeyDown instead of moving focus
			// to another control.
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// A page step is a tenth of the range, at least 1; for 0 to 255 it is 25.
			int page = Math.Max(1, (maximum - minimum) / 10);
			int newValue;
			switch (e.KeyCode)
			{
				case Keys.Left:
				case Keys.Down:
					newValue = value - 1;
					break;
				case Keys.Right:
				case Keys.Up:
					newValue = value + 1;
					break;
				case Keys.PageDown:
					newValue = value - page;
					break;
				case Keys.PageUp:
					newValue = value + page;
					break;
				case Keys.Home:
					newValue = minimum;
					break;
				case Keys.End:
					newValue = maximum;
					break;
				default:
					base.OnKeyDown(e);
					return;
			}
			e.Handled = true;
			int oldValue = value;
			Value = newValue;
			// Key changes raise SliderMouseUp as well, but only when the value moved, so Home at
			// Minimum raises nothing.
			if (value != oldValue)
				Utility.RaiseEvent(this, SliderMouseUp);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			Invalidate();
		}

		#endregion
	}
}
