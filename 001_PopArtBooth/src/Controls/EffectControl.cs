/*
 * A WinForms row that lets the user pick an image effect from a drop-down, optionally enable it as
 * a numbered layer, and open a preview dialog for it on a bitmap. Init fills the drop-down from
 * effectBrush.sortedTypes, a sorted list of "localized name|enum name" strings, so combo index i
 * and sortedTypes[i] always describe the same effect; GetEffectType parses the enum back from that
 * entry. Preview chooses one of three PreviewHandler dialogs by LP.GetPreviewIndex, and a
 * successful preview either ticks the checkbox or raises FilterChanged. The constructor empties
 * the designer items, so Init must run before a selection is read. SetImage and TakePicture are
 * forwarded to the owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FotoviewLibrary;
using PopArtLibrary;

namespace PopArtBooth.Controls
{
	public class EffectControl : UserControl
	{
		// Fields
		public Effectbrush effectBrush = new Effectbrush(EffectType.Standard);
		private IContainer components;
		private MyCheckBox chkEffect;
		private MyButton btnEffect;
		public ComboBox cmbEffect;
		private Button btnTest;
		private bool initialized;
		private int effectIndex; // 0 main effect | 1 and above layer
		private Bitmap bm;
		private EventHandler filterChanged;
		private EventHandler checkedChanged;
		private EventHandler setImage;
		private EventHandler takePicture;
		private List<ClipArtItem> clipArtItems;
		/// <summary>
		/// Starts at -1 so that, together with initialized, Init rebuilds the list on its first
		/// call and again whenever the global language changes.
		/// </summary>
		private int language = -1;
		private PreviewHandler previewHandler = new PreviewHandler();
		/// <summary>
		/// Shared by Filter and Preview; Init builds its own separate FilterCollection only to read
		/// names.
		/// </summary>
		private FilterCollection filterCollection = new FilterCollection();

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(EffectControl));
			btnEffect = new MyButton();
			cmbEffect = new ComboBox();
			btnTest = new Button();
			chkEffect = new MyCheckBox();
			SuspendLayout();
			//
			// btnEffect
			//
			btnEffect.BackColor = Color.White;
			btnEffect.FlatStyle = FlatStyle.Popup;
			btnEffect.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			btnEffect.Image = (Image)resources.GetObject("btnEffect.Image");
			btnEffect.Location = new Point(576, 0);
			btnEffect.Name = "btnEffect";
			btnEffect.Size = new Size(20, 20);
			btnEffect.TabIndex = 126;
			btnEffect.UseVisualStyleBackColor = false;
			btnEffect.TakePicture += btnEffect_TakePicture;
			btnEffect.Click += btnEffect_Click;
			//
			// cmbEffect
			//
			cmbEffect.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbEffect.DropDownWidth = 170;
			cmbEffect.Items.AddRange(new object[] { "0", "1", "2", "3", "4", "5" });
			cmbEffect.Location = new Point(72, 0);
			cmbEffect.MaxDropDownItems = 12;
			cmbEffect.Name = "cmbEffect";
			cmbEffect.Size = new Size(492, 21);
			cmbEffect.TabIndex = 125;
			cmbEffect.SelectedIndexChanged += cmbEffect_SelectedIndexChanged;
			cmbEffect.KeyDown += cmbEffect_KeyDown;
			//
			// btnTest
			//
			btnTest.Location = new Point(60, 0);
			btnTest.Name = "btnTest";
			btnTest.Size = new Size(75, 23);
			btnTest.TabIndex = 128;
			btnTest.Text = "Test";
			btnTest.UseVisualStyleBackColor = false;
			btnTest.Visible = false;
			btnTest.Click += btnTest_Click;
			//
			// chkEffect
			//
			chkEffect.AutoSize = true;
			chkEffect.Location = new Point(0, 4);
			chkEffect.Name = "chkEffect";
			chkEffect.Size = new Size(54, 17);
			chkEffect.TabIndex = 127;
			chkEffect.Text = "Effect";
			chkEffect.UseVisualStyleBackColor = false;
			chkEffect.TakePicture += chkEffect_TakePicture;
			chkEffect.CheckedChanged += chkEffect_CheckedChanged;
			//
			// EffectControl
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.Transparent;
			Controls.Add(btnTest);
			Controls.Add(chkEffect);
			Controls.Add(btnEffect);
			Controls.Add(cmbEffect);
			Name = "EffectControl";
			Size = new Size(608, 25);
			Resize += EffectControl_Resize;
			ResumeLayout(false);
			PerformLayout();
		}

		// Events
		public event EventHandler FilterChanged
		{
			// Synchronized accessors lock the instance while the delegate chain is combined or
			// removed.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { filterChanged = (EventHandler)Delegate.Combine(filterChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { filterChanged = (EventHandler)Delegate.Remove(filterChanged, value); }
		}

		public event EventHandler CheckedChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { checkedChanged = (EventHandler)Delegate.Combine(checkedChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { checkedChanged = (EventHandler)Delegate.Remove(checkedChanged, value); }
		}

		public event EventHandler SetImage
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { setImage = (EventHandler)Delegate.Combine(setImage, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { setImage = (EventHandler)Delegate.Remove(setImage, value); }
		}

		public event EventHandler TakePicture
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { takePicture = (EventHandler)Delegate.Combine(takePicture, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { takePicture = (EventHandler)Delegate.Remove(takePicture, value); }
		}

		// Constructor
		public EffectControl()
        {
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// sort tabindex
			new SortTabIndex().Sort(this);

			// Add any constructor code after InitializeComponent call
			cmbEffect.Items.Clear();
		}

		// Properties
		public Bitmap Image
		{
			get { return bm; }
			set { bm = value; }
		}

		public void Init(int effectIndex)
		{
			Init(effectIndex, EffectType.None);
		}

		public void Init(int effectIndex, EffectType selectedEffectType)
		{
			this.effectIndex = effectIndex;
			// effectIndex is still stored, but when the language is unchanged and the list is
			// built, layout, list and selection are kept, and selectedEffectType is ignored.
			if (language == FormMain.staticVariables.language && initialized) return;
			try {
				language = FormMain.staticVariables.language;

				// effect layer text
				if (effectIndex > 0) {
					chkEffect.Visible = true;
					// For layer 2 the label is the localized layer text followed by "2".
					chkEffect.Text = LP.Text(language, LanguageItem.LayerEffect) + effectIndex;
				} else {
					chkEffect.Visible = false;
				}

				// adapt control width
				ResizeControl();

				// effect
				language = FormMain.staticVariables.language;

				effectBrush.sortedTypes.Clear();
				FilterCollection fc = new FilterCollection();
				// Types whose filter is null are skipped, so sortedTypes can hold fewer entries
				// than effectTypes; an error on one type is reported and the loop goes on.
				for (int i = 0; i < effectBrush.effectTypes.Length; i++) {
					try {
						EffectType e = effectBrush.effectTypes[i];
						IFilter filter = fc.GetFilter(e);
						if (filter != null) effectBrush.sortedTypes.Add(filter.Name(language) + "|" + e.ToString());
					} catch (Exception ex) {
						MyMsgBox.ErrorBoxDev(this, ex);
					}
				}
				// Sorting the whole string orders entries by their localized name, which comes
				// before the separator.
				effectBrush.sortedTypes.Sort();

				// The old index survives a rebuild unless an entry matching selectedEffectType is
				// found.
				int selIndex = cmbEffect.SelectedIndex;
				cmbEffect.Items.Clear();
				char[] spliton = { '|' };
				for (int i = 0; i < effectBrush.sortedTypes.Count; i++) {
					try {
						string[] sortedItem = effectBrush.sortedTypes[i].Split(spliton);
						cmbEffect.Items.Add(sortedItem[0]);
						if (selectedEffectType != EffectType.None) {
							EffectType e = (EffectType)Enum.Parse(typeof(EffectType), sortedItem[1], true);
							if (selectedEffectType == e) selIndex = i;
						}
					} catch (Exception ex) {
						MyMsgBox.ErrorBoxDev(this, ex);
					}
				}
				// -1, meaning nothing was selected before, becomes the first item.
				cmbEffect.SelectedIndex = Math.Max(0, selIndex);
				initialized = true;
			} catch (Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void EffectControl_Resize(object sender, EventArgs e)
		{
			ResizeControl();
		}

		private void ResizeControl()
		{
			int borderLeft = this.ClientRectangle.Left;
			if (effectIndex > 0) {
				// Layer rows move the combo right by the checkbox width plus a 4-pixel gap.
				borderLeft = this.ClientRectangle.Left + chkEffect.Width + 4;
				cmbEffect.Left = borderLeft;
				chkEffect.Visible = true;
			} else {
				cmbEffect.Left = borderLeft;
				chkEffect.Visible = false;
			}
			btnEffect.Left = this.ClientRectangle.Width - btnEffect.Width;
			// E.g. a client width of 608, a 20-pixel button and borderLeft 0 give 608 - 20 - 4 - 0
			// = 584; the width never drops below 40.
			cmbEffect.Width = Math.Max(40, this.ClientRectangle.Width - btnEffect.Width - 4 - borderLeft);
		}

		private EffectType GetEffectType()
		{
			char[] spliton = { '|' };
			// Relies on the combo items and sortedTypes sharing one order; the part after the
			// separator is the enum name.
			string[] sortedItem = effectBrush.sortedTypes[cmbEffect.SelectedIndex].Split(spliton);
			return (EffectType)Enum.Parse(typeof(EffectType), sortedItem[1], true);
		}

		public bool Checked
		{
			get { return chkEffect.Checked; }
		}

		public IFilter Filter
		{
			get { return filterCollection.GetFilter(GetEffectType()); }
		}

		private void btnTest_Click(object sender, EventArgs e)
		{
			// The hidden test button walks every item through the preview in turn.
			for (int i = 0; i < cmbEffect.Items.Count; i++) {
				cmbEffect.SelectedIndex = i;
				btnEffect_Click(null, null);
			}
		}

		private void btnEffect_Click(object sender, EventArgs e)
		{
			try {
				if (cmbEffect.SelectedIndex < 0) return;
				// Without a valid bitmap the owner is asked through SetImage to supply one, and no
				// preview opens.
				if (!Utility.ValidBitmap(bm)) { Utility.RaiseEvent(this, setImage); return; }
				Preview();
			} catch (Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		public void Preview()
		{
			if (bm == null || cmbEffect.SelectedIndex < 0) return;
			bool done = false;
			try {
				EffectType tmpEffectType = GetEffectType();
				// 0 means the effect has no preview, so the button is hidden; -1 and -2 pick the
				// two special dialogs, and any other value uses Preview0.
				int effectPreview = LP.GetPreviewIndex(tmpEffectType);
				if (effectPreview == 0) {
					btnEffect.Visible = false;
					return;
				}
				if (effectPreview == -1) {
					// Clip art is passed only when the handler says this effect needs it.
					done = previewHandler.Preview1(this.ParentForm, null, filterCollection, tmpEffectType, bm, (previewHandler.NeedClipArt(tmpEffectType) ? clipArtItems : null), true);
				} else if (effectPreview == -2) {
					done = previewHandler.Preview2(this.ParentForm, null, filterCollection, tmpEffectType, bm);
				} else {
					done = previewHandler.Preview0(this.ParentForm, null, filterCollection, tmpEffectType, bm, true);
				}
			} catch (Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex);
			}

			// If the box was unticked, ticking it raises CheckedChanged through its handler
			// instead of FilterChanged; an already ticked box raises FilterChanged.
			if (done) {
				if (!chkEffect.Checked) chkEffect.Checked = true;
				else Utility.RaiseEvent(this, filterChanged);
			}
		}

		public void RandomValues()
		{
			try {
				// Next(count) yields 0 to count - 1, and the new selection runs
				// cmbEffect_SelectedIndexChanged.
				cmbEffect.SelectedIndex = new Random().Next(cmbEffect.Items.Count);
			} catch (Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void cmbEffect_SelectedIndexChanged(object sender, EventArgs e)
		{
			try {
				// Any failure, such as a bad index or a parse error, leaves the preview button
				// hidden.
				int effectPreview = LP.GetPreviewIndex(GetEffectType());
				btnEffect.Visible = effectPreview != 0 ? true : false;
				Utility.RaiseEvent(this, filterChanged);
			} catch {
				btnEffect.Visible = false;
			}
		}

		private void chkEffect_CheckedChanged(object sender, EventArgs e)
		{
			Utility.RaiseEvent(this, checkedChanged);
		}

		private void chkEffect_TakePicture(object sender, EventArgs e)
		{
			Utility.RaiseEvent(this, takePicture);
		}

		private void cmbEffect_KeyDown(object sender, KeyEventArgs e)
		{
			// Space in the drop-down raises TakePicture; other keys go to the control's own
			// OnKeyDown.
			if (e.KeyCode == Keys.Space) {
				Utility.RaiseEvent(this, takePicture);
			} else {
				base.OnKeyDown(e);
			}
		}

		private void btnEffect_TakePicture(object sender, EventArgs e)
		{
			Utility.RaiseEvent(this, takePicture);
		}

	}
}
