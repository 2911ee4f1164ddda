/*
 * Runs a modal dialog that edits a pop-art effect held in a BasicWarhol object and previews the
 * result on a copy of the caller's image. The constructor loads the template bitmaps. Init then
 * adds localized text, takes or creates the effect, restores its saved settings, builds the colour
 * swatch thumbnails and copies the effect's state into the controls. Most control events end in
 * Apply, which reads every control, hands the values to the effect through SetParams and renders
 * into dstImg. The shared updating flag stops Apply and the handlers from running while code
 * itself is setting controls. OK stores the serialized effect under a settings key that Init reads
 * back next time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Resources;

using FotoviewLibrary;

namespace PopArtLibrary
{
	public class AndyWarholForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Swatch thumbnails indexed by [filter, colour slot]; UpdateWarholColors fills only the
		/// row of the current filter, and UpdateWarholControls shows that row in
		/// picColor1..picColor10.
		/// </summary>
		private System.Drawing.Bitmap[,] bm_colors = new Bitmap[BasicWarhol.FILTER_COUNT, BasicWarhol.COLOR_COUNT];

		private FotoviewLibrary.StaticVariables staticVariables;
		private FotoviewLibrary.HelpDelegate helpDelegate;
		private Bitmap[] images;
		private BasicWarhol[] basicWarhol;
		/// <summary>
		/// Re-entrancy guard: while true, Apply returns at once and most handlers do nothing.
		/// Methods that set it save the previous value and restore it, so a nested call does not
		/// clear the flag early for its caller.
		/// </summary>
		private bool updating = false;
		/// <summary>
		/// Private clone of the caller's image that renders start from; the form never draws into
		/// it.
		/// </summary>
		private Bitmap orgImg = null;
		/// <summary>
		/// Latest rendered picture, returned by the Image getter; until the first render it is a
		/// plain clone of the input.
		/// </summary>
		private Bitmap dstImg = null;
		private BasicWarhol bw = null;
		/// <summary>
		/// Scratch effect handed to WarholForm to edit one colour slot; its colours are copied into
		/// bw only when that dialog returns OK.
		/// </summary>
		private BasicWarhol customWarhol = null;
		/// <summary>
		/// Created on the first swatch click and reused for later ones.
		/// </summary>
		private WarholForm warholForm = null;
		public bool freeze = false;

		private Bitmap b_che;
		private Bitmap b_marilyn;
		private Bitmap b_selfportrait;
		private Bitmap b_coca;
		private Bitmap b_coupe;
		private Bitmap b_selfportret;
		private Bitmap b_mao;
		private Bitmap b_dollarsign;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Errors while setting up are shown in a box instead of thrown, so the form is still
		/// created. The effects made here use filter 0; Init replaces bw later.
		/// </summary>
		public AndyWarholForm(FotoviewLibrary.StaticVariables staticVariables, FotoviewLibrary.HelpDelegate helpDelegate)
		{
			InitializeComponent();

			new SortTabIndex().Sort(this);

			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;

			try
			{
				this.previewControl.SizeMode = PictureBoxSizeMode.StretchImage;
				this.previewControl.EventsOnly = true;

				bw = new BasicWarhol(staticVariables, 0);
				customWarhol = new BasicWarhol(staticVariables, 0);

				// Overrides the designer maximum of 16, giving the threshold a 0..255 range with a
				// default of 128.
				trackThreshold.Minimum = 0;
				trackThreshold.Maximum = 255;
				trackThreshold.Value = 128;

				// One template bitmap per filter; UpdateWarholColors recolours it into the
				// swatches for that filter.
				b_che = MySettings.Che;
				b_marilyn = MySettings.Marilyn;
				b_coupe = MySettings.Coupe;
				b_selfportret = MySettings.Selfportret;
				b_coca = MySettings.Coca;
				b_selfportrait = MySettings.Selfportrait;
				b_mao = MySettings.Mao;
				b_dollarsign = MySettings.Dollarsign;
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		/// <summary>
		/// Must run before the form is shown. images and basicWarhol are only stored here and
		/// passed on to bw.Apply. The filter argument replaces whatever filter bwarhol had, and a
		/// null bwarhol gets a new effect. The final three calls must keep their order: swatches
		/// depend on bw.filter, and the controls show those swatches.
		/// </summary>
		public void Init(Bitmap[] images, BasicWarhol[] basicWarhol, BasicWarhol bwarhol, int filter)
		{
			this.images = images;
			this.basicWarhol = basicWarhol;

			this.previewControl.Init(staticVariables);

			int language = staticVariables.language;

			this.btnCancel.Text = LP.Text(language, LanguageItem.csCancel);

			cmbMode.Items.Clear();
            // The item order matters because SelectedIndex is stored as bw.binarizationMethod;
            // reordering would change what saved settings mean.
            cmbMode.Items.AddRange(new object[] { LP.Text(language, LanguageItem.csThreshold), LP.Text(language, LanguageItem.csDithering), "Floyd-Steinberg", "Burkes", "Stucki" });

            lblWidth.Text = LP.Text(language, LanguageItem.csWidth);
            lblHeight.Text = LP.Text(language, LanguageItem.csHeight);
            lblSpacing.Text = LP.Text(language, LanguageItem.csSpacing);
            chkCombine.Text = LP.Text(language, LanguageItem.csCombine);

			chkMultiply.Text = LP.Text(language, LanguageItem.csMultiply);
            chkSignature.Text = LP.Text(language, LanguageItem.csSignature);
            lblPopArtOpacity.Text = LP.Text(language, LanguageItem.csOpacity);
			lblPopArtBlur.Text = LP.Text(language, LanguageItem.csBlur);
			lblPopArtContrast.Text = LP.Text(language, LanguageItem.csContrast);
			lblPopArtLevels.Text = LP.Text(language, LanguageItem.csLevels);
			lblPopArtMode.Text = LP.Text(language, LanguageItem.csMode);
			lblPopArtThreshold.Text = LP.Text(language, LanguageItem.csThreshold);

			btnRefresh.Text = LP.Text(language, LanguageItem.csRefresh);
			chkNone.Text = LP.Text(language, LanguageItem.csNone);
			chkAllColors.Text = LP.Text(language, LanguageItem.csAll);

			this.bw = bwarhol;

			if(this.bw == null)
			{
				this.bw = new BasicWarhol(staticVariables, filter);
			}

			this.bw.filter = filter;

			try
			{
				// Reads the string that btnOK_Click stored for this effect type; the empty catch
				// leaves bw's current values in place when the entry is missing or cannot be read.
				bw.Open(staticVariables.settings.GetString("Settings_" + bw.GetEffectType().ToString()));
			}
			catch {}

			this.Text = "Andy Warhol - " + LP.Name(language, this.bw.GetEffectType());

			Utility.GetIcon(staticVariables, this, this.bw.GetEffectType());

			DisposeImages();
			UpdateWarholColors();
			UpdateWarholControls();
		}

		/// <summary>
		/// Asks bw and every non-null effect in basicWarhol to drop their cached images, so the
		/// next render rebuilds them with the current contrast and blur.
		/// </summary>
		private void DisposeImages()
		{
			try
			{
				bw.DisposeImages();

				if(basicWarhol != null)
				{
					for(int i=0; i<basicWarhol.Length; i++)
					{
						if(basicWarhol[i] != null)
						{
							basicWarhol[i].DisposeImages();
						}
					}
				}
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		/// <summary>
		/// Replaces the effect without refreshing the controls or swatches; call Init or the update
		/// methods afterwards to show it.
		/// </summary>
		public BasicWarhol Filter
		{
			get
			{
				return bw;
			}
			set
			{
				bw = value;
			}
		}

		/// <summary>
		/// Clones the value twice so that the form owns its source and its output independently of
		/// the caller's bitmap. A null value is ignored and the previous images are kept.
		/// </summary>
		public Bitmap Image
		{
			set
			{
				if(value != null)
				{
					try
					{
						orgImg = (Bitmap) value.Clone();
						dstImg = (Bitmap) value.Clone();

						previewControl.FitPicture(dstImg, true, true);
					}
					catch(Exception exc)
					{
						MyMsgBox.ErrorBoxDev(this, exc);
					}
				}
			}
			get
			{
				return dstImg;
			}
		}

		/// <summary>
		/// Copies bw's state into the controls while updating is set, so the control setters that
		/// raise events neither render nor write back into bw. It first shows the default sliders,
		/// then swaps some of them per filter: Coupe shows Levels instead of Opacity and Contrast,
		/// and Self portrait 1 shows Threshold and Mode.
		/// </summary>
		private void UpdateWarholControls()
		{
			bool updating = this.updating;
			this.updating = true;

			try
			{
				lblPopArtOpacity.Visible = lblPopArtBlur.Visible = lblPopArtContrast.Visible = true;
				trackTransparency.Visible = trackBlur.Visible = trackContrast.Visible = true;

				lblPopArtLevels.Visible = lblPopArtThreshold.Visible = lblPopArtMode.Visible = false;
				trackLevels.Visible = trackThreshold.Visible = cmbMode.Visible = false;

				if(bw.filter == BasicWarhol.FILTER_COUPE)
				{
					lblPopArtOpacity.Visible = lblPopArtContrast.Visible = false;
					trackTransparency.Visible = trackContrast.Visible = false;

					lblPopArtLevels.Visible = trackLevels.Visible = true;
				}
				else if(bw.filter == BasicWarhol.FILTER_SELF_PORTRAIT1)
				{
					lblPopArtOpacity.Visible = lblPopArtContrast.Visible = false;
					trackTransparency.Visible = trackContrast.Visible = false;

					lblPopArtThreshold.Visible = lblPopArtMode.Visible = true;
					trackThreshold.Visible = cmbMode.Visible = true;
				}

				// Number of colour slots the current filter uses; slots from len onward are hidden
				// below.
				int len = bw.wc_len[bw.filter];

				// Items are "1".."20", so the index is the count minus one; for example, width 3
				// selects index 2. Math.Max maps a width of 0 or less to index 0. A value above 20
				// throws and is reported by the catch.
				listW.SelectedIndex = Math.Max(0, bw.width - 1);
				listH.SelectedIndex = Math.Max(0, bw.height - 1);
				trackSpacing.Value = bw.spacing;
				colorAndPicker1.Color = bw.backcolor;
				colorAndPicker2.Color = bw.textcolor;
				chkMultiply.Checked = bw.multiply;
				chkCombine.Checked = bw.combine;
				chkSignature.Checked = bw.signature;
				trackTransparency.Value = bw.transparency;
				trackBlur.Value = bw.blur;
				trackContrast.Value = bw.contrast;
				trackThreshold.Value = bw.threshold;
				trackLevels.Value = bw.levels;
				cmbMode.SelectedIndex = bw.binarizationMethod;

				chkColor1.Checked = bw.Checked(0);
				chkColor2.Checked = bw.Checked(1);
				chkColor3.Checked = bw.Checked(2);
				chkColor4.Checked = bw.Checked(3);
				chkColor5.Checked = bw.Checked(4);
				chkColor6.Checked = bw.Checked(5);
				chkColor7.Checked = bw.Checked(6);
				chkColor8.Checked = bw.Checked(7);
				chkColor9.Checked = bw.Checked(8);
				chkColor10.Checked = bw.Checked(9);

				// Runs after the ten checkboxes are set so that All and None match bw.
				UpdateWarholAllNone();

				picColor1.Visible = chkColor1.Visible = (len >= 1);
				picColor2.Visible = chkColor2.Visible = (len >= 2);
				picColor3.Visible = chkColor3.Visible = (len >= 3);
				picColor4.Visible = chkColor4.Visible = (len >= 4);
				picColor5.Visible = chkColor5.Visible = (len >= 5);
				picColor6.Visible = chkColor6.Visible = (len >= 6);
				picColor7.Visible = chkColor7.Visible = (len >= 7);
				picColor8.Visible = chkColor8.Visible = (len >= 8);
				picColor9.Visible = chkColor9.Visible = (len >= 9);
				picColor10.Visible = chkColor10.Visible = (len >= 10);

				// Images are assigned only to visible slots; hidden boxes keep whatever they
				// showed before.
				if(len >= 1) picColor1.Image = bm_colors[bw.filter, 0];
				if(len >= 2) picColor2.Image = bm_colors[bw.filter, 1];
				if(len >= 3) picColor3.Image = bm_colors[bw.filter, 2];
				if(len >= 4) picColor4.Image = bm_colors[bw.filter, 3];
				if(len >= 5) picColor5.Image = bm_colors[bw.filter, 4];
				if(len >= 6) picColor6.Image = bm_colors[bw.filter, 5];
				if(len >= 7) picColor7.Image = bm_colors[bw.filter, 6];
				if(len >= 8) picColor8.Image = bm_colors[bw.filter, 7];
				if(len >= 9) picColor9.Image = bm_colors[bw.filter, 8];
				if(len >= 10) picColor10.Image = bm_colors[bw.filter, 9];
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}

			this.updating = updating;
		}

		private void UpdateWarholFilter(int filter)
		{
			UpdateWarholFilter(filter, false);
		}

		/// <summary>
		/// When the filter is unchanged and force is false, it only re-renders. Otherwise it
		/// switches bw to the new filter and refreshes the controls; with force true it skips Apply
		/// and leaves rendering to the caller, as OpenWarhol does.
		/// </summary>
		public void UpdateWarholFilter(int filter, bool force)
		{
			if(bw.filter == filter && !force)
			{
				Apply();
				return;
			}

			bool updating = this.updating;
			this.updating = true;
	
			try
			{
				bw.filter = filter;

				UpdateWarholControls();
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}

			this.updating = updating;

			if(!force) Apply();
		}

		/// <summary>
		/// All ends up checked only when every one of the first len slots is checked, and None only
		/// when none is. A mixed set clears both, and len 0 checks both. The updating flag keeps
		/// the All and None handlers from acting on these changes.
		/// </summary>
		private void UpdateWarholAllNone()
		{
			bool updating = this.updating;
			this.updating = true;

			try
			{
				int len = bw.wc_len[bw.filter];

				bool bAll = true;

				for(int i=0; i<len; i++)
				{
					if(bw.Checked(i) == false)
					{
						bAll = false;
						break;
					}
				}

				chkAllColors.Checked = bAll;

				bool bNone = true;

				for(int i=0; i<len; i++)
				{
					if(bw.Checked(i) == true)
					{
						bNone = false;
						break;
					}
				}

				chkNone.Checked = bNone;
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}

			this.updating = updating;
		}

		/// <summary>
		/// For each slot of the filter, builds count source colours from c as RGB triples (colour k
		/// comes from c[3k], c[3k+1], c[3k+2]). ReplaceColor then maps them onto that slot's
		/// colours in bw.wc to make a thumbnail. Example: c = {0,0,0, 255,0,0, 255,255,255} with
		/// count 3 gives black, red and white. c needs at least 3 × count bytes, and only the first
		/// four colours are filled.
		/// </summary>
		private void UpdateWarholColors(Bitmap img, int filter, int count, byte[] c)
		{
			try
			{
				for(int i=0; i<bw.wc_len[filter]; i++)
				{
					Color[] cc = new Color[count];

					if(count > 0) cc[0] = Color.FromArgb(c[0], c[1], c[2]);
					if(count > 1) cc[1] = Color.FromArgb(c[3], c[4], c[5]);
					if(count > 2) cc[2] = Color.FromArgb(c[6], c[7], c[8]);
					if(count > 3) cc[3] = Color.FromArgb(c[9], c[10], c[11]);

					ReplaceColor f = new ReplaceColor(cc, bw.wc[filter, i].color, count, 0);

					bm_colors[filter, i] = f.Apply(img);

					f.Dispose();
				}
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		/// <summary>
		/// Rebuilds the swatches only for bw.filter, taking the first branch that matches and then
		/// returning; a filter that matches no branch leaves bm_colors unchanged.
		/// </summary>
		public void UpdateWarholColors()
		{
			try
			{
				int filter;

				filter = BasicWarhol.FILTER_CHE;
				if(bw.filter == filter)
				{
					byte[] c = {0,0,0, 255,0,0, 255,255,255};

					UpdateWarholColors(b_che, filter, 3, c);

					return;
				}

				filter = BasicWarhol.FILTER_MARILYN;
				if(bw.filter == filter)
				{
					byte[] c = {0,0,0, 255,0,0, 255,255,0, 255,255,255};

					UpdateWarholColors(b_marilyn, filter, 4, c);

					return;
				}

				// Uses the same template and source colours as the Marilyn filter but fills its
				// own row of slots.
				filter = BasicWarhol.FILTER_TEN_MARILYNS;
				if(bw.filter == filter)
				{
					byte[] c = {0,0,0, 255,0,0, 255,255,0, 255,255,255};

					UpdateWarholColors(b_marilyn, filter, 4, c);

					return;
				}

				filter = BasicWarhol.FILTER_COUPE;
				if(bw.filter == filter)
				{
					// Coupe swatches are tinted by FilterCoupe with the first colour of each slot.
					// It works on a fresh clone each time, so the b_coupe template itself is never
					// passed in.
					for(int i=0; i<bw.wc_len[filter]; i++)
					{
						Bitmap img = (Bitmap) b_coupe.Clone();

						bm_colors[filter, i] = BasicWarhol.FilterCoupe(img, bw.wc[filter, i].color[0].R, bw.wc[filter, i].color[0].G, bw.wc[filter, i].color[0].B, 0);
					}

					return;
				}

				filter = BasicWarhol.FILTER_SELF_PORTRAIT1;
				if(bw.filter == filter)
				{
					byte[] c = {0,0,0, 255,255,255};

					UpdateWarholColors(b_selfportret, filter, 2, c);

					return;
				}

				filter = BasicWarhol.FILTER_MERCEDES;
				if(bw.filter == filter)
				{
					// Mercedes swatches come from embedded PNG resources named car1, car2, and so
					// on; slot i uses number i+1.
					Assembly assem = Assembly.GetExecutingAssembly();

					for(int i=0; i<bw.wc_len[filter]; i++)
					{
						String obj = "PopArtLibrary.Resources.AndyWarhol.car" + (i+1) + ".png";

						bm_colors[filter, i] = MyImage.FromResource(assem, obj);

						// At i == 5 the car6 image is also loaded into slot 8; if the filter has
						// more than 8 slots, the loop later overwrites slot 8 with car9.
						if(i == 5)
						{
							bm_colors[filter, 8] = MyImage.FromResource(assem, obj);;
						}
					}

					return;
				}

				filter = BasicWarhol.FILTER_COCACOLA;
				if(bw.filter == filter)
				{
					byte[] c = {0,0,0, 255,0,0, 255,255,255};

					UpdateWarholColors(b_coca, filter, 3, c);

					return;
				}

				filter = BasicWarhol.FILTER_SELF_PORTRAIT2;
				if(bw.filter == filter)
				{
					byte[] c = {0,0,0, 255,0,0, 255,255,255};

					UpdateWarholColors(b_selfportrait, filter, 3, c);

					return;
				}

				filter = BasicWarhol.FILTER_MAO;
				if(bw.filter == filter)
				{
					byte[] c = {255,255,255, 0,255,0, 255,0,0};

					UpdateWarholColors(b_mao, filter, 3, c);

					return;
				}

				filter = BasicWarhol.FILTER_DOLLAR_SIGN;
				if(bw.filter == filter)
				{
					byte[] c = {0,0,0, 255,0,0, 255,255,255};

					UpdateWarholColors(b_dollarsign, filter, 3, c);

					return;
				}
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		/// <summary>
		/// The width and height handlers re-render unless the change came from code.
		/// </summary>
		private void listW_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(updating) return;

			Apply();
		}

		private void listH_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(updating) return;

			Apply();
		}

		/// <summary>
		/// Combine needs Multiply, so unchecking Multiply also clears Combine. Unlike most
		/// handlers, this one and chkCombine's write to bw even while updating is set.
		/// </summary>
		private void chkMultiply_CheckedChanged(object sender, System.EventArgs e)
		{
			bw.multiply = chkMultiply.Checked;

			if(!chkMultiply.Checked)
			{
				bw.combine = chkCombine.Checked = false;
			}

			if(!updating) Apply();
		}

		/// <summary>
		/// Checking Combine turns Multiply on as well, keeping the same rule from the other side.
		/// </summary>
		private void chkCombine_CheckedChanged(object sender, System.EventArgs e)
		{
			bw.combine = chkCombine.Checked;

			if(chkCombine.Checked && !chkMultiply.Checked)
			{
				bw.multiply = chkMultiply.Checked = true;
			}

			if(!updating) Apply();
		}

		private void chkSignature_CheckedChanged(object sender, System.EventArgs e)
		{
			if(updating) return;

			Apply();
		}

		/// <summary>
		/// Background and text colour pickers re-render only on changes made by the user.
		/// </summary>
		private void colorAndPicker1_ColorChanged(object sender, System.EventArgs e)
		{
			if(updating) return;

			Apply();
		}

		private void colorAndPicker2_ColorChanged(object sender, System.EventArgs e)
		{
			if(updating) return;

			Apply();
		}

		private void chkColor1_CheckedChanged(object sender, System.EventArgs e)
		{
			chkColor_CheckedChanged(0, chkColor1);
		}

		private void chkColor2_CheckedChanged(object sender, System.EventArgs e)
		{
			chkColor_CheckedChanged(1, chkColor2);
		}

		private void chkColor3_CheckedChanged(object sender, System.EventArgs e)
		{
			chkColor_CheckedChanged(2, chkColor3);
		}

		private void chkColor4_CheckedChanged(object sender, System.EventArgs e)
		{
			chkColor_CheckedChanged(3, chkColor4);
		}

		private void chkColor5_CheckedChanged(object sender, System.EventArgs e)
		{
			chkColor_CheckedChanged(4, chkColor5);
		}

		private void chkColor6_CheckedChanged(object sender, System.EventArgs e)
		{
			chkColor_CheckedChanged(5, chkColor6);
		}

		private void chkColor7_CheckedChanged(object sender, System.EventArgs e)
		{
			chkColor_CheckedChanged(6, chkColor7);
		}

		private void chkColor8_CheckedChanged(object sender, System.EventArgs e)
		{
			chkColor_CheckedChanged(7, chkColor8);
		}

		private void chkColor9_CheckedChanged(object sender, System.EventArgs e)
		{
			chkColor_CheckedChanged(8, chkColor9);
		}

		private void chkColor10_CheckedChanged(object sender, System.EventArgs e)
		{
			chkColor_CheckedChanged(9, chkColor10);
		}

		/// <summary>
		/// Stores the checkbox state in bw's slot and refreshes All/None, but does not render; the
		/// preview changes on the next Apply, for example from Refresh.
		/// </summary>
		private void chkColor_CheckedChanged(int index, CheckBox chkColor)
		{
			if(updating) return;

			bw.Checked(index, chkColor.Checked);

			UpdateWarholAllNone();
		}

		private void picColor1_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(0);
		}

		private void picColor2_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(1);
		}

		private void picColor3_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(2);
		}

		private void picColor4_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(3);
		}

		private void picColor5_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(4);
		}

		private void picColor6_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(5);
		}

		private void picColor7_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(6);
		}

		private void picColor8_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(7);
		}

		private void picColor9_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(8);
		}

		private void picColor10_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(9);
		}

		private void picCustom0_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(0);
		}

		private void picCustom1_Click(object sender, System.EventArgs e)
		{
			picCustom_Click(1);
		}

		/// <summary>
		/// Sets up customWarhol as a single tile, with only the clicked slot checked and the
		/// current slider values, so that WarholForm previews that colour alone. The cursor is
		/// restored before ShowDialog so the dialog does not open with the wait cursor. On OK the
		/// edited colours are copied into bw, and the swatches, controls and preview are rebuilt.
		/// </summary>
		private void picCustom_Click(int index)
		{
			Cursor cursor = this.Cursor;

			try
			{
				Cursor = Cursors.WaitCursor;

				if(warholForm == null)
				{
					this.warholForm = new WarholForm();
				}

				this.warholForm.Init(staticVariables, helpDelegate);

				customWarhol.filter = bw.filter;
				customWarhol.index = index;

				for(int i=0; i<BasicWarhol.COLOR_COUNT; i++)
				{
					customWarhol.Checked(i, i == index);
				}

				customWarhol.CopyColors(bw);

				// Arguments in order: 1×1 grid, spacing 0, white background, black text, multiply,
				// combine and signature off, current contrast, opacity, blur, levels, threshold
				// and mode, no rotation.
				customWarhol.SetParams(1, 1, 0, Color.White, Color.Black, false, false, false, trackContrast.Value, trackTransparency.Value, trackBlur.Value, trackLevels.Value, trackThreshold.Value, cmbMode.SelectedIndex, false);
				
				warholForm.Image = orgImg;
				warholForm.Filter = customWarhol;
				customWarhol.disposeImages = true;

				Cursor = cursor;

				if(warholForm.ShowDialog() == DialogResult.OK)
				{
					bw.CopyColors(customWarhol);

					UpdateWarholColors();
					UpdateWarholControls();

					Apply();
				}
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}

			this.Cursor = cursor;
		}

		/// <summary>
		/// Apply(false, false) first copies the on-screen values into bw without rendering, so the
		/// random colours start from what the user sees. The swatches and controls are then rebuilt
		/// to match.
		/// </summary>
		private void RandomValues()
		{
			Cursor cursor = this.Cursor;

			try
			{
				this.Cursor = Cursors.WaitCursor;

				Apply(false, false);

				bw.RandomColors();

				UpdateWarholColors();
				UpdateWarholControls();

				Apply();
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}

			this.Cursor = cursor;
		}

		/// <summary>
		/// Same sequence as RandomValues, but bw.Reset restores the defaults instead of drawing
		/// random colours.
		/// </summary>
		private void DefaultValues()
		{
			Cursor cursor = this.Cursor;

			try
			{
				this.Cursor = Cursors.WaitCursor;
				Apply(false, false);

				bw.Reset();

				UpdateWarholColors();
				UpdateWarholControls();

				Apply();
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}

			this.Cursor = cursor;
		}

		/// <summary>
		/// Reads only the first line of the chosen file, matching the single line SaveWarhol
		/// writes. The filter is compared before and after loading; when it changes,
		/// UpdateWarholFilter with force refreshes which controls are visible without rendering,
		/// and Apply below renders once. Errors while loading the text go to the user-facing box,
		/// other errors to the developer box.
		/// </summary>
		private void OpenWarhol()
		{
			Cursor cursor = this.Cursor;

			try
			{
				OpenFileDialog dlg = new OpenFileDialog();

				dlg.FileName = bw.Name(staticVariables.language);
				dlg.Filter = "text files (*.txt)|*.txt|All files (*.*)|*.*" ;

				if(dlg.ShowDialog() == DialogResult.Cancel ) return;
				if(dlg.FileName.Trim() == "") return;

				this.Cursor = Cursors.WaitCursor;

				String filename = dlg.FileName.Trim();

				StreamReader r = new StreamReader(filename);

				try
				{
					String text;
					if((text = r.ReadLine()) != null)
					{
						int filter = bw.filter;

						bw.Open(text);

						UpdateWarholColors();

						if(filter != bw.filter)
						{
							UpdateWarholFilter(bw.filter, true);
						}

						UpdateWarholControls();

						Apply();
					}
				}
				catch(Exception exc)
				{
                    MyMsgBox.ErrorBox(this, exc, this.staticVariables);
				}

				// Runs after the inner catch, so the reader is also closed when loading fails.
				r.Close();
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}

			this.Cursor = cursor;
		}

		/// <summary>
		/// Writes bw.Save() as a single line; bw holds the values from the last Apply or handler
		/// write, so an unrendered slider change is saved only if Apply ran.
		/// </summary>
		private void SaveWarhol()
		{
			Cursor cursor = this.Cursor;

			try
			{
				SaveFileDialog dlg = new SaveFileDialog();

				dlg.FileName = bw.Name(staticVariables.language);
				dlg.Filter = "text files (*.txt)|*.txt|All files (*.*)|*.*" ;

				if(dlg.ShowDialog() == DialogResult.Cancel ) return;
				if(dlg.FileName.Trim() == "") return;

				try
				{
					this.Cursor = Cursors.WaitCursor;

					StreamWriter sw = File.CreateText(dlg.FileName);

					sw.WriteLine(bw.Save());

					sw.Close();
				}
				catch(Exception exc)
				{
                    MyMsgBox.ErrorBox(this, exc, this.staticVariables);
				}
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}

			this.Cursor = cursor;
		}

        /// <summary>
        /// Acts only when All becomes checked; unchecking it by hand changes nothing in bw.
        /// updating stays set while None and the controls are changed, and is cleared just before
        /// Apply, because Apply would return at once otherwise. The final reset covers the
        /// unchecked and exception paths.
        /// </summary>
        private void chkAllColors_CheckedChanged(object sender, EventArgs e)
        {
			if(updating) return;

			this.updating = true;

			try
			{
				if(chkAllColors.Checked)
				{
					chkNone.Checked = false;

					bw.InitCheckboxes(true, false);

					UpdateWarholControls();

					this.updating = false;

					Apply();
				}
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}

			updating = false;
        }

        /// <summary>
        /// Mirror of the All handler; with every slot cleared, Apply stores the parameters but
        /// finds no checked colour and does not render.
        /// </summary>
        private void chkNone_CheckedChanged(object sender, EventArgs e)
        {
			if(updating) return;

			this.updating = true;

			try
			{
				if(chkNone.Checked)
				{
					chkAllColors.Checked = false;

					bw.InitCheckboxes(false, false);

					UpdateWarholControls();

					this.updating = false;

					Apply();
				}
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}

			updating = false;
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
			Apply();
        }

		/// <summary>
		/// This and the slider handlers below call Apply without checking updating and rely on
		/// Apply's own guard. Sliders react only on mouse-up, so dragging does not render at each
		/// step.
		/// </summary>
		private void cmbMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void trackSpacing_SliderMouseUp(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void trackTransparency_SliderMouseUp(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void trackThreshold_SliderMouseUp(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void trackBlur_SliderMouseUp(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void trackColor_SliderMouseUp(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void trackLevels_SliderMouseUp(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void trackContrast_SliderMouseUp(object sender, System.EventArgs e)
		{
			Apply();
		}

        /// <summary>
        /// Renders with rotate set to true; this is the only path that passes true for rotate to
        /// SetParams.
        /// </summary>
        private void picRotate_Click(object sender, EventArgs e)
        {
			Apply(true, true);
        }

        /// <summary>
        /// Centres the OK/Cancel panel horizontally; for example, a 696-wide bar and a 188-wide
        /// panel give a left edge of 254.
        /// </summary>
        private void AndyWarholForm_Resize(object sender, System.EventArgs e)
        {
			panel2.Left = (panelButtons.ClientRectangle.Width - panel2.Width)/2;

			previewControl.FitPicture(dstImg, false);
        }

		private void Apply()
		{
			Apply(true, false);
		}

		/// <summary>
		/// With apply false it only stores the control values in bw, which RandomValues and
		/// DefaultValues use. Refresh repaints the form before the long render.
		/// </summary>
		public void Apply(bool apply, bool rotate)
		{
			if(this.updating) return;

			Refresh();

			Cursor cursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			try
			{
				// Index plus one gives the tile count; with nothing selected the index is -1,
				// width becomes 0 and the check below returns before anything is stored.
				int width = listW.SelectedIndex+1;
				int height = listH.SelectedIndex+1;
				int spacing = trackSpacing.Value;
				Color backcolor = colorAndPicker1.Color;
				Color textcolor = colorAndPicker2.Color;
				bool multiply = chkMultiply.Checked;
				bool combine = chkCombine.Checked;
				bool signature = chkSignature.Checked;
				int contrast = trackContrast.Value;
				int transparency = trackTransparency.Value;
				int blur = trackBlur.Value;
				int levels = trackLevels.Value;
				int threshold = trackThreshold.Value;
				int binmethod = cmbMode.SelectedIndex;

				bool[] bChecked = new bool[BasicWarhol.COLOR_COUNT] {
						chkColor1.Checked,
						chkColor2.Checked,
						chkColor3.Checked,
						chkColor4.Checked,
						chkColor5.Checked,
						chkColor6.Checked,
						chkColor7.Checked,
						chkColor8.Checked,
						chkColor9.Checked,
						chkColor10.Checked };

				if(width*height == 0)
				{
					return;
				}

				// True when at least one colour slot is checked; with none checked the parameters
				// are still stored but no image is rendered, so the preview keeps its last
				// picture.
				bool useany = false;

				for(int i=0; i<bChecked.Length; i++)
				{
					if(bChecked[i])
					{
						useany = true;
						break;
					}
				}

				if(apply)
				{
					if(useany)
					{
						// This comparison must come before SetParams, which overwrites bw.contrast
						// and bw.blur with the new values. Only changes to these two discard the
						// cached images.
						if(contrast != bw.contrast || blur != bw.blur) // need to recalculate images
						{
							DisposeImages();
						}
					}
				}

				bw.SetParams(width, height, spacing, backcolor, textcolor, multiply, combine, signature, contrast, transparency, blur, levels, threshold, binmethod, rotate);

				if(apply)
				{
					if(useany)
					{
						dstImg = bw.Apply(orgImg, images, basicWarhol);

						previewControl.FitPicture(dstImg, true);
					}
				}
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBox(this, exc, this.staticVariables);
			}

			this.Cursor = cursor;
		}

		private void AndyWarholForm_Shown(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void previewControl_RefreshControls(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void previewControl_DefaultValues(object sender, System.EventArgs e)
		{
			DefaultValues();
		}

		private void previewControl_RandomValues(object sender, System.EventArgs e)
		{
			RandomValues();
		}

		private void previewControl_OpenFilter(object sender, System.EventArgs e)
		{
			OpenWarhol();
		}

		private void previewControl_SaveFilter(object sender, System.EventArgs e)
		{
			SaveWarhol();
		}

		/// <summary>
		/// Asks the host for help on the current effect type; nothing happens if no delegate was
		/// given.
		/// </summary>
		private void previewControl_Help(object sender, System.EventArgs e)
		{
			if(helpDelegate != null)
			{
				helpDelegate(bw.GetEffectType());
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Writes to the same key Init reads, so the next time this effect type opens it
				// starts from these values. The empty catch lets the dialog close even when saving
				// fails.
				staticVariables.settings.SetString("Settings_" + bw.GetEffectType().ToString(), bw.Save());
			}
			catch{}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AndyWarholForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.picRotate = new System.Windows.Forms.PictureBox();
			this.picColor3 = new System.Windows.Forms.PictureBox();
			this.picColor7 = new System.Windows.Forms.PictureBox();
			this.picColor4 = new System.Windows.Forms.PictureBox();
			this.chkColor10 = new System.Windows.Forms.CheckBox();
			this.picColor1 = new System.Windows.Forms.PictureBox();
			this.picColor8 = new System.Windows.Forms.PictureBox();
			this.picColor5 = new System.Windows.Forms.PictureBox();
			this.picColor2 = new System.Windows.Forms.PictureBox();
			this.picColor9 = new System.Windows.Forms.PictureBox();
			this.picColor6 = new System.Windows.Forms.PictureBox();
			this.chkAllColors = new System.Windows.Forms.CheckBox();
			this.picColor10 = new System.Windows.Forms.PictureBox();
			this.chkNone = new System.Windows.Forms.CheckBox();
			this.chkColor2 = new System.Windows.Forms.CheckBox();
			this.chkColor3 = new System.Windows.Forms.CheckBox();
			this.chkColor1 = new System.Windows.Forms.CheckBox();
			this.chkColor5 = new System.Windows.Forms.CheckBox();
			this.chkColor6 = new System.Windows.Forms.CheckBox();
			this.chkColor4 = new System.Windows.Forms.CheckBox();
			this.chkColor7 = new System.Windows.Forms.CheckBox();
			this.chkColor8 = new System.Windows.Forms.CheckBox();
			this.chkColor9 = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.lblPopArtThreshold = new System.Windows.Forms.Label();
			this.lblPopArtLevels = new System.Windows.Forms.Label();
			this.lblPopArtMode = new System.Windows.Forms.Label();
			this.trackLevels = new FotoviewLibrary.MyTrackbar();
			this.trackTransparency = new FotoviewLibrary.MyTrackbar();
			this.trackBlur = new FotoviewLibrary.MyTrackbar();
			this.trackContrast = new FotoviewLibrary.MyTrackbar();
			this.trackThreshold = new FotoviewLibrary.MyTrackbar();
			this.cmbMode = new System.Windows.Forms.ComboBox();
			this.lblPopArtBlur = new System.Windows.Forms.Label();
			this.lblPopArtContrast = new System.Windows.Forms.Label();
			this.lblPopArtOpacity = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lblSpacing = new System.Windows.Forms.Label();
			this.colorAndPicker2 = new FotoviewLibrary.Controls.ColorAndPicker();
			this.colorAndPicker1 = new FotoviewLibrary.Controls.ColorAndPicker();
			this.chkSignature = new System.Windows.Forms.CheckBox();
			this.trackSpacing = new FotoviewLibrary.MyTrackbar();
			this.listW = new System.Windows.Forms.ComboBox();
			this.lblWidth = new System.Windows.Forms.Label();
			this.listH = new System.Windows.Forms.ComboBox();
			this.lblHeight = new System.Windows.Forms.Label();
			this.chkCombine = new System.Windows.Forms.CheckBox();
			this.chkMultiply = new System.Windows.Forms.CheckBox();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.previewControl = new FotoviewLibrary.Controls.PreviewControl();
			this.panel1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picRotate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor9)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor10)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBox4);
			this.panel1.Controls.Add(this.groupBox3);
			this.panel1.Controls.Add(this.groupBox2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel1.Location = new System.Drawing.Point(696, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(256, 678);
			this.panel1.TabIndex = 0;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.btnRefresh);
			this.groupBox4.Controls.Add(this.picRotate);
			this.groupBox4.Controls.Add(this.picColor3);
			this.groupBox4.Controls.Add(this.picColor7);
			this.groupBox4.Controls.Add(this.picColor4);
			this.groupBox4.Controls.Add(this.chkColor10);
			this.groupBox4.Controls.Add(this.picColor1);
			this.groupBox4.Controls.Add(this.picColor8);
			this.groupBox4.Controls.Add(this.picColor5);
			this.groupBox4.Controls.Add(this.picColor2);
			this.groupBox4.Controls.Add(this.picColor9);
			this.groupBox4.Controls.Add(this.picColor6);
			this.groupBox4.Controls.Add(this.chkAllColors);
			this.groupBox4.Controls.Add(this.picColor10);
			this.groupBox4.Controls.Add(this.chkNone);
			this.groupBox4.Controls.Add(this.chkColor2);
			this.groupBox4.Controls.Add(this.chkColor3);
			this.groupBox4.Controls.Add(this.chkColor1);
			this.groupBox4.Controls.Add(this.chkColor5);
			this.groupBox4.Controls.Add(this.chkColor6);
			this.groupBox4.Controls.Add(this.chkColor4);
			this.groupBox4.Controls.Add(this.chkColor7);
			this.groupBox4.Controls.Add(this.chkColor8);
			this.groupBox4.Controls.Add(this.chkColor9);
			this.groupBox4.Location = new System.Drawing.Point(8, 332);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(240, 340);
			this.groupBox4.TabIndex = 77;
			this.groupBox4.TabStop = false;
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(20, 308);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(88, 23);
			this.btnRefresh.TabIndex = 73;
			this.btnRefresh.Text = "Refresh";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// picRotate
			// 
			this.picRotate.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picRotate.Image = ((System.Drawing.Image)(resources.GetObject("picRotate.Image")));
			this.picRotate.Location = new System.Drawing.Point(96, 248);
			this.picRotate.Name = "picRotate";
			this.picRotate.Size = new System.Drawing.Size(48, 48);
			this.picRotate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picRotate.TabIndex = 66;
			this.picRotate.TabStop = false;
			this.picRotate.Click += new System.EventHandler(this.picRotate_Click);
			// 
			// picColor3
			// 
			this.picColor3.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picColor3.Location = new System.Drawing.Point(168, 16);
			this.picColor3.Name = "picColor3";
			this.picColor3.Size = new System.Drawing.Size(48, 48);
			this.picColor3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picColor3.TabIndex = 13;
			this.picColor3.TabStop = false;
			this.picColor3.Click += new System.EventHandler(this.picColor3_Click);
			// 
			// picColor7
			// 
			this.picColor7.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picColor7.Location = new System.Drawing.Point(24, 168);
			this.picColor7.Name = "picColor7";
			this.picColor7.Size = new System.Drawing.Size(48, 48);
			this.picColor7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picColor7.TabIndex = 21;
			this.picColor7.TabStop = false;
			this.picColor7.Click += new System.EventHandler(this.picColor7_Click);
			// 
			// picColor4
			// 
			this.picColor4.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picColor4.Location = new System.Drawing.Point(24, 92);
			this.picColor4.Name = "picColor4";
			this.picColor4.Size = new System.Drawing.Size(48, 48);
			this.picColor4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picColor4.TabIndex = 15;
			this.picColor4.TabStop = false;
			this.picColor4.Click += new System.EventHandler(this.picColor4_Click);
			// 
			// chkColor10
			// 
			this.chkColor10.Checked = true;
			this.chkColor10.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkColor10.Location = new System.Drawing.Point(184, 300);
			this.chkColor10.Name = "chkColor10";
			this.chkColor10.Size = new System.Drawing.Size(20, 20);
			this.chkColor10.TabIndex = 68;
			this.chkColor10.CheckedChanged += new System.EventHandler(this.chkColor10_CheckedChanged);
			// 
			// picColor1
			// 
			this.picColor1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picColor1.Location = new System.Drawing.Point(24, 16);
			this.picColor1.Name = "picColor1";
			this.picColor1.Size = new System.Drawing.Size(48, 48);
			this.picColor1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picColor1.TabIndex = 9;
			this.picColor1.TabStop = false;
			this.picColor1.Click += new System.EventHandler(this.picColor1_Click);
			// 
			// picColor8
			// 
			this.picColor8.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picColor8.Location = new System.Drawing.Point(96, 168);
			this.picColor8.Name = "picColor8";
			this.picColor8.Size = new System.Drawing.Size(48, 48);
			this.picColor8.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picColor8.TabIndex = 23;
			this.picColor8.TabStop = false;
			this.picColor8.Click += new System.EventHandler(this.picColor8_Click);
			// 
			// picColor5
			// 
			this.picColor5.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picColor5.Location = new System.Drawing.Point(96, 92);
			this.picColor5.Name = "picColor5";
			this.picColor5.Size = new System.Drawing.Size(48, 48);
			this.picColor5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picColor5.TabIndex = 17;
			this.picColor5.TabStop = false;
			this.picColor5.Click += new System.EventHandler(this.picColor5_Click);
			// 
			// picColor2
			// 
			this.picColor2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picColor2.Location = new System.Drawing.Point(96, 16);
			this.picColor2.Name = "picColor2";
			this.picColor2.Size = new System.Drawing.Size(48, 48);
			this.picColor2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picColor2.TabIndex = 11;
			this.picColor2.TabStop = false;
			this.picColor2.Click += new System.EventHandler(this.picColor2_Click);
			// 
			// picColor9
			// 
			this.picColor9.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picColor9.Location = new System.Drawing.Point(168, 168);
			this.picColor9.Name = "picColor9";
			this.picColor9.Size = new System.Drawing.Size(48, 48);
			this.picColor9.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picColor9.TabIndex = 25;
			this.picColor9.TabStop = false;
			this.picColor9.Click += new System.EventHandler(this.picColor9_Click);
			// 
			// picColor6
			// 
			this.picColor6.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picColor6.Location = new System.Drawing.Point(168, 92);
			this.picColor6.Name = "picColor6";
			this.picColor6.Size = new System.Drawing.Size(48, 48);
			this.picColor6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picColor6.TabIndex = 19;
			this.picColor6.TabStop = false;
			this.picColor6.Click += new System.EventHandler(this.picColor6_Click);
			// 
			// chkAllColors
			// 
			this.chkAllColors.Checked = true;
			this.chkAllColors.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkAllColors.Location = new System.Drawing.Point(24, 252);
			this.chkAllColors.Name = "chkAllColors";
			this.chkAllColors.Size = new System.Drawing.Size(68, 20);
			this.chkAllColors.TabIndex = 28;
			this.chkAllColors.Text = "All";
			this.chkAllColors.CheckedChanged += new System.EventHandler(this.chkAllColors_CheckedChanged);
			// 
			// picColor10
			// 
			this.picColor10.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picColor10.Location = new System.Drawing.Point(168, 248);
			this.picColor10.Name = "picColor10";
			this.picColor10.Size = new System.Drawing.Size(48, 48);
			this.picColor10.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picColor10.TabIndex = 35;
			this.picColor10.TabStop = false;
			this.picColor10.Click += new System.EventHandler(this.picColor10_Click);
			// 
			// chkNone
			// 
			this.chkNone.Location = new System.Drawing.Point(24, 276);
			this.chkNone.Name = "chkNone";
			this.chkNone.Size = new System.Drawing.Size(68, 20);
			this.chkNone.TabIndex = 79;
			this.chkNone.Text = "None";
			this.chkNone.CheckedChanged += new System.EventHandler(this.chkNone_CheckedChanged);
			// 
			// chkColor2
			// 
			this.chkColor2.Checked = true;
			this.chkColor2.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkColor2.Location = new System.Drawing.Point(112, 68);
			this.chkColor2.Name = "chkColor2";
			this.chkColor2.Size = new System.Drawing.Size(20, 20);
			this.chkColor2.TabIndex = 12;
			this.chkColor2.CheckedChanged += new System.EventHandler(this.chkColor2_CheckedChanged);
			// 
			// chkColor3
			// 
			this.chkColor3.Checked = true;
			this.chkColor3.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkColor3.Location = new System.Drawing.Point(184, 68);
			this.chkColor3.Name = "chkColor3";
			this.chkColor3.Size = new System.Drawing.Size(20, 20);
			this.chkColor3.TabIndex = 14;
			this.chkColor3.CheckedChanged += new System.EventHandler(this.chkColor3_CheckedChanged);
			// 
			// chkColor1
			// 
			this.chkColor1.Checked = true;
			this.chkColor1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkColor1.Location = new System.Drawing.Point(42, 68);
			this.chkColor1.Name = "chkColor1";
			this.chkColor1.Size = new System.Drawing.Size(16, 20);
			this.chkColor1.TabIndex = 10;
			this.chkColor1.CheckedChanged += new System.EventHandler(this.chkColor1_CheckedChanged);
			// 
			// chkColor5
			// 
			this.chkColor5.Checked = true;
			this.chkColor5.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkColor5.Location = new System.Drawing.Point(112, 144);
			this.chkColor5.Name = "chkColor5";
			this.chkColor5.Size = new System.Drawing.Size(20, 20);
			this.chkColor5.TabIndex = 18;
			this.chkColor5.CheckedChanged += new System.EventHandler(this.chkColor5_CheckedChanged);
			// 
			// chkColor6
			// 
			this.chkColor6.Checked = true;
			this.chkColor6.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkColor6.Location = new System.Drawing.Point(184, 144);
			this.chkColor6.Name = "chkColor6";
			this.chkColor6.Size = new System.Drawing.Size(20, 20);
			this.chkColor6.TabIndex = 20;
			this.chkColor6.CheckedChanged += new System.EventHandler(this.chkColor6_CheckedChanged);
			// 
			// chkColor4
			// 
			this.chkColor4.Checked = true;
			this.chkColor4.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkColor4.Location = new System.Drawing.Point(42, 144);
			this.chkColor4.Name = "chkColor4";
			this.chkColor4.Size = new System.Drawing.Size(20, 20);
			this.chkColor4.TabIndex = 16;
			this.chkColor4.CheckedChanged += new System.EventHandler(this.chkColor4_CheckedChanged);
			// 
			// chkColor7
			// 
			this.chkColor7.Checked = true;
			this.chkColor7.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkColor7.Location = new System.Drawing.Point(42, 224);
			this.chkColor7.Name = "chkColor7";
			this.chkColor7.Size = new System.Drawing.Size(20, 20);
			this.chkColor7.TabIndex = 22;
			this.chkColor7.CheckedChanged += new System.EventHandler(this.chkColor7_CheckedChanged);
			// 
			// chkColor8
			// 
			this.chkColor8.Checked = true;
			this.chkColor8.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkColor8.Location = new System.Drawing.Point(112, 224);
			this.chkColor8.Name = "chkColor8";
			this.chkColor8.Size = new System.Drawing.Size(20, 20);
			this.chkColor8.TabIndex = 24;
			this.chkColor8.CheckedChanged += new System.EventHandler(this.chkColor8_CheckedChanged);
			// 
			// chkColor9
			// 
			this.chkColor9.Checked = true;
			this.chkColor9.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkColor9.Location = new System.Drawing.Point(184, 224);
			this.chkColor9.Name = "chkColor9";
			this.chkColor9.Size = new System.Drawing.Size(20, 20);
			this.chkColor9.TabIndex = 26;
			this.chkColor9.CheckedChanged += new System.EventHandler(this.chkColor9_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.lblPopArtThreshold);
			this.groupBox3.Controls.Add(this.lblPopArtLevels);
			this.groupBox3.Controls.Add(this.lblPopArtMode);
			this.groupBox3.Controls.Add(this.trackLevels);
			this.groupBox3.Controls.Add(this.trackTransparency);
			this.groupBox3.Controls.Add(this.trackBlur);
			this.groupBox3.Controls.Add(this.trackContrast);
			this.groupBox3.Controls.Add(this.trackThreshold);
			this.groupBox3.Controls.Add(this.cmbMode);
			this.groupBox3.Controls.Add(this.lblPopArtBlur);
			this.groupBox3.Controls.Add(this.lblPopArtContrast);
			this.groupBox3.Controls.Add(this.lblPopArtOpacity);
			this.groupBox3.Location = new System.Drawing.Point(8, 164);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(240, 164);
			this.groupBox3.TabIndex = 76;
			this.groupBox3.TabStop = false;
			// 
			// lblPopArtThreshold
			// 
			this.lblPopArtThreshold.AutoSize = true;
			this.lblPopArtThreshold.Location = new System.Drawing.Point(8, 16);
			this.lblPopArtThreshold.Name = "lblPopArtThreshold";
			this.lblPopArtThreshold.Size = new System.Drawing.Size(54, 13);
			this.lblPopArtThreshold.TabIndex = 71;
			this.lblPopArtThreshold.Text = "Threshold";
			// 
			// lblPopArtLevels
			// 
			this.lblPopArtLevels.AutoSize = true;
			this.lblPopArtLevels.Location = new System.Drawing.Point(8, 112);
			this.lblPopArtLevels.Name = "lblPopArtLevels";
			this.lblPopArtLevels.Size = new System.Drawing.Size(38, 13);
			this.lblPopArtLevels.TabIndex = 70;
			this.lblPopArtLevels.Text = "Levels";
			// 
			// lblPopArtMode
			// 
			this.lblPopArtMode.AutoSize = true;
			this.lblPopArtMode.Location = new System.Drawing.Point(8, 112);
			this.lblPopArtMode.Name = "lblPopArtMode";
			this.lblPopArtMode.Size = new System.Drawing.Size(34, 13);
			this.lblPopArtMode.TabIndex = 69;
			this.lblPopArtMode.Text = "Mode";
			// 
			// trackLevels
			// 
			this.trackLevels.GradientColor1 = System.Drawing.Color.Black;
			this.trackLevels.GradientColor2 = System.Drawing.Color.White;
			this.trackLevels.Location = new System.Drawing.Point(8, 132);
			this.trackLevels.Maximum = 16;
			this.trackLevels.Name = "trackLevels";
			this.trackLevels.Size = new System.Drawing.Size(224, 24);
			this.trackLevels.TabIndex = 68;
			this.trackLevels.SliderMouseUp += new System.EventHandler(this.trackLevels_SliderMouseUp);
			// 
			// trackTransparency
			// 
			this.trackTransparency.GradientColor1 = System.Drawing.Color.Black;
			this.trackTransparency.GradientColor2 = System.Drawing.Color.White;
			this.trackTransparency.Location = new System.Drawing.Point(8, 36);
			this.trackTransparency.Maximum = 13;
			this.trackTransparency.Name = "trackTransparency";
			this.trackTransparency.Size = new System.Drawing.Size(224, 24);
			this.trackTransparency.TabIndex = 64;
			this.trackTransparency.SliderMouseUp += new System.EventHandler(this.trackTransparency_SliderMouseUp);
			// 
			// trackBlur
			// 
			this.trackBlur.GradientColor1 = System.Drawing.Color.Black;
			this.trackBlur.GradientColor2 = System.Drawing.Color.White;
			this.trackBlur.Location = new System.Drawing.Point(8, 84);
			this.trackBlur.Maximum = 10;
			this.trackBlur.Name = "trackBlur";
			this.trackBlur.Size = new System.Drawing.Size(224, 24);
			this.trackBlur.TabIndex = 64;
			this.trackBlur.SliderMouseUp += new System.EventHandler(this.trackBlur_SliderMouseUp);
			// 
			// trackContrast
			// 
			this.trackContrast.GradientColor1 = System.Drawing.Color.Black;
			this.trackContrast.GradientColor2 = System.Drawing.Color.White;
			this.trackContrast.Location = new System.Drawing.Point(8, 132);
			this.trackContrast.Maximum = 16;
			this.trackContrast.Name = "trackContrast";
			this.trackContrast.Size = new System.Drawing.Size(224, 24);
			this.trackContrast.TabIndex = 65;
			this.trackContrast.SliderMouseUp += new System.EventHandler(this.trackContrast_SliderMouseUp);
			// 
			// trackThreshold
			// 
			this.trackThreshold.GradientColor1 = System.Drawing.Color.Black;
			this.trackThreshold.GradientColor2 = System.Drawing.Color.White;
			this.trackThreshold.Location = new System.Drawing.Point(8, 36);
			this.trackThreshold.Maximum = 16;
			this.trackThreshold.Name = "trackThreshold";
			this.trackThreshold.Size = new System.Drawing.Size(224, 24);
			this.trackThreshold.TabIndex = 67;
			this.trackThreshold.SliderMouseUp += new System.EventHandler(this.trackThreshold_SliderMouseUp);
			// 
			// cmbMode
			// 
			this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMode.Items.AddRange(new object[] {
															 "Threshold",
															 "Dithering",
															 "Floyd-Steinberg",
															 "Burkes",
															 "Stucki"});
			this.cmbMode.Location = new System.Drawing.Point(8, 132);
			this.cmbMode.Name = "cmbMode";
			this.cmbMode.Size = new System.Drawing.Size(224, 21);
			this.cmbMode.TabIndex = 51;
			this.cmbMode.SelectedIndexChanged += new System.EventHandler(this.cmbMode_SelectedIndexChanged);
			// 
			// lblPopArtBlur
			// 
			this.lblPopArtBlur.AutoSize = true;
			this.lblPopArtBlur.Location = new System.Drawing.Point(8, 64);
			this.lblPopArtBlur.Name = "lblPopArtBlur";
			this.lblPopArtBlur.Size = new System.Drawing.Size(25, 13);
			this.lblPopArtBlur.TabIndex = 63;
			this.lblPopArtBlur.Text = "Blur";
			// 
			// lblPopArtContrast
			// 
			this.lblPopArtContrast.AutoSize = true;
			this.lblPopArtContrast.Location = new System.Drawing.Point(8, 112);
			this.lblPopArtContrast.Name = "lblPopArtContrast";
			this.lblPopArtContrast.Size = new System.Drawing.Size(46, 13);
			this.lblPopArtContrast.TabIndex = 6;
			this.lblPopArtContrast.Text = "Contrast";
			// 
			// lblPopArtOpacity
			// 
			this.lblPopArtOpacity.AutoSize = true;
			this.lblPopArtOpacity.Location = new System.Drawing.Point(8, 16);
			this.lblPopArtOpacity.Name = "lblPopArtOpacity";
			this.lblPopArtOpacity.Size = new System.Drawing.Size(43, 13);
			this.lblPopArtOpacity.TabIndex = 34;
			this.lblPopArtOpacity.Text = "Opacity";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.lblSpacing);
			this.groupBox2.Controls.Add(this.colorAndPicker2);
			this.groupBox2.Controls.Add(this.colorAndPicker1);
			this.groupBox2.Controls.Add(this.chkSignature);
			this.groupBox2.Controls.Add(this.trackSpacing);
			this.groupBox2.Controls.Add(this.listW);
			this.groupBox2.Controls.Add(this.lblWidth);
			this.groupBox2.Controls.Add(this.listH);
			this.groupBox2.Controls.Add(this.lblHeight);
			this.groupBox2.Controls.Add(this.chkCombine);
			this.groupBox2.Controls.Add(this.chkMultiply);
			this.groupBox2.Location = new System.Drawing.Point(8, 4);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(240, 156);
			this.groupBox2.TabIndex = 75;
			this.groupBox2.TabStop = false;
			// 
			// lblSpacing
			// 
			this.lblSpacing.AutoSize = true;
			this.lblSpacing.Location = new System.Drawing.Point(8, 76);
			this.lblSpacing.Name = "lblSpacing";
			this.lblSpacing.Size = new System.Drawing.Size(46, 13);
			this.lblSpacing.TabIndex = 122;
			this.lblSpacing.Text = "Spacing";
			// 
			// colorAndPicker2
			// 
			this.colorAndPicker2.Color = System.Drawing.Color.Black;
			this.colorAndPicker2.Location = new System.Drawing.Point(180, 124);
			this.colorAndPicker2.Name = "colorAndPicker2";
			this.colorAndPicker2.Size = new System.Drawing.Size(52, 24);
			this.colorAndPicker2.TabIndex = 121;
			this.colorAndPicker2.ColorChanged += new System.EventHandler(this.colorAndPicker2_ColorChanged);
			// 
			// colorAndPicker1
			// 
			this.colorAndPicker1.Color = System.Drawing.Color.White;
			this.colorAndPicker1.Location = new System.Drawing.Point(180, 96);
			this.colorAndPicker1.Name = "colorAndPicker1";
			this.colorAndPicker1.Size = new System.Drawing.Size(52, 24);
			this.colorAndPicker1.TabIndex = 120;
			this.colorAndPicker1.ColorChanged += new System.EventHandler(this.colorAndPicker1_ColorChanged);
			// 
			// chkSignature
			// 
			this.chkSignature.Location = new System.Drawing.Point(8, 128);
			this.chkSignature.Name = "chkSignature";
			this.chkSignature.Size = new System.Drawing.Size(168, 20);
			this.chkSignature.TabIndex = 66;
			this.chkSignature.Text = "Signature";
			this.chkSignature.CheckedChanged += new System.EventHandler(this.chkSignature_CheckedChanged);
			// 
			// trackSpacing
			// 
			this.trackSpacing.GradientColor1 = System.Drawing.Color.Black;
			this.trackSpacing.GradientColor2 = System.Drawing.Color.White;
			this.trackSpacing.Location = new System.Drawing.Point(8, 96);
			this.trackSpacing.Maximum = 25;
			this.trackSpacing.Name = "trackSpacing";
			this.trackSpacing.Size = new System.Drawing.Size(168, 24);
			this.trackSpacing.TabIndex = 65;
			this.trackSpacing.Value = 5;
			this.trackSpacing.SliderMouseUp += new System.EventHandler(this.trackSpacing_SliderMouseUp);
			// 
			// listW
			// 
			this.listW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.listW.Items.AddRange(new object[] {
														   "1",
														   "2",
														   "3",
														   "4",
														   "5",
														   "6",
														   "7",
														   "8",
														   "9",
														   "10",
														   "11",
														   "12",
														   "13",
														   "14",
														   "15",
														   "16",
														   "17",
														   "18",
														   "19",
														   "20"});
			this.listW.Location = new System.Drawing.Point(8, 16);
			this.listW.Name = "listW";
			this.listW.Size = new System.Drawing.Size(48, 21);
			this.listW.TabIndex = 27;
			this.listW.SelectedIndexChanged += new System.EventHandler(this.listW_SelectedIndexChanged);
			// 
			// lblWidth
			// 
			this.lblWidth.AutoSize = true;
			this.lblWidth.Location = new System.Drawing.Point(60, 20);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new System.Drawing.Size(35, 13);
			this.lblWidth.TabIndex = 9;
			this.lblWidth.Text = "Width";
			// 
			// listH
			// 
			this.listH.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.listH.Items.AddRange(new object[] {
														   "1",
														   "2",
														   "3",
														   "4",
														   "5",
														   "6",
														   "7",
														   "8",
														   "9",
														   "10",
														   "11",
														   "12",
														   "13",
														   "14",
														   "15",
														   "16",
														   "17",
														   "18",
														   "19",
														   "20"});
			this.listH.Location = new System.Drawing.Point(8, 44);
			this.listH.Name = "listH";
			this.listH.Size = new System.Drawing.Size(48, 21);
			this.listH.TabIndex = 30;
			this.listH.SelectedIndexChanged += new System.EventHandler(this.listH_SelectedIndexChanged);
			// 
			// lblHeight
			// 
			this.lblHeight.AutoSize = true;
			this.lblHeight.Location = new System.Drawing.Point(60, 48);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new System.Drawing.Size(38, 13);
			this.lblHeight.TabIndex = 10;
			this.lblHeight.Text = "Height";
			// 
			// chkCombine
			// 
			this.chkCombine.Location = new System.Drawing.Point(132, 44);
			this.chkCombine.Name = "chkCombine";
			this.chkCombine.Size = new System.Drawing.Size(104, 20);
			this.chkCombine.TabIndex = 61;
			this.chkCombine.Text = " Combine";
			this.chkCombine.CheckedChanged += new System.EventHandler(this.chkCombine_CheckedChanged);
			// 
			// chkMultiply
			// 
			this.chkMultiply.Checked = true;
			this.chkMultiply.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkMultiply.Location = new System.Drawing.Point(132, 20);
			this.chkMultiply.Name = "chkMultiply";
			this.chkMultiply.Size = new System.Drawing.Size(104, 20);
			this.chkMultiply.TabIndex = 32;
			this.chkMultiply.Text = " Multiply";
			this.chkMultiply.CheckedChanged += new System.EventHandler(this.chkMultiply_CheckedChanged);
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.panel2);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Location = new System.Drawing.Point(0, 640);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(696, 38);
			this.panelButtons.TabIndex = 137;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnCancel);
			this.panel2.Controls.Add(this.btnOK);
			this.panel2.Location = new System.Drawing.Point(236, 4);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(188, 28);
			this.panel2.TabIndex = 70;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(96, 4);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 71;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(4, 4);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 70;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// previewControl
			// 
			this.previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.previewControl.EventsOnly = false;
			this.previewControl.Filter = null;
			this.previewControl.Location = new System.Drawing.Point(0, 0);
			this.previewControl.Name = "previewControl";
			this.previewControl.ShowToolbar = true;
			this.previewControl.Size = new System.Drawing.Size(696, 640);
			this.previewControl.TabIndex = 138;
			this.previewControl.OpenFilter += new System.EventHandler(this.previewControl_OpenFilter);
			this.previewControl.RefreshControls += new System.EventHandler(this.previewControl_RefreshControls);
			this.previewControl.RandomValues += new System.EventHandler(this.previewControl_RandomValues);
			this.previewControl.DefaultValues += new System.EventHandler(this.previewControl_DefaultValues);
			this.previewControl.Help += new System.EventHandler(this.previewControl_Help);
			this.previewControl.SaveFilter += new System.EventHandler(this.previewControl_SaveFilter);
			// 
			// AndyWarholForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(952, 678);
			this.Controls.Add(this.previewControl);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.panel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AndyWarholForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Andy Warhol";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Shown += new System.EventHandler(this.AndyWarholForm_Shown);
			this.Resize += new System.EventHandler(this.AndyWarholForm_Resize);
			this.panel1.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picRotate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor9)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picColor10)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.panelButtons.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.PictureBox picRotate;
		private System.Windows.Forms.PictureBox picColor3;
		private System.Windows.Forms.PictureBox picColor7;
		private System.Windows.Forms.PictureBox picColor4;
		private System.Windows.Forms.CheckBox chkColor10;
		private System.Windows.Forms.PictureBox picColor1;
		private System.Windows.Forms.CheckBox chkColor7;
		private System.Windows.Forms.PictureBox picColor8;
		private System.Windows.Forms.CheckBox chkColor8;
		private System.Windows.Forms.PictureBox picColor5;
		private System.Windows.Forms.CheckBox chkColor9;
		private System.Windows.Forms.PictureBox picColor2;
		private System.Windows.Forms.CheckBox chkColor5;
		private System.Windows.Forms.PictureBox picColor9;
		private System.Windows.Forms.CheckBox chkColor6;
		private System.Windows.Forms.PictureBox picColor6;
		private System.Windows.Forms.CheckBox chkColor4;
		private System.Windows.Forms.CheckBox chkColor2;
		private System.Windows.Forms.CheckBox chkAllColors;
		private System.Windows.Forms.CheckBox chkColor3;
		private System.Windows.Forms.PictureBox picColor10;
		private System.Windows.Forms.CheckBox chkColor1;
		private System.Windows.Forms.CheckBox chkNone;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label lblPopArtLevels;
		private System.Windows.Forms.Label lblPopArtMode;
		private FotoviewLibrary.MyTrackbar trackLevels;
		private FotoviewLibrary.MyTrackbar trackTransparency;
		private FotoviewLibrary.MyTrackbar trackBlur;
		private FotoviewLibrary.MyTrackbar trackContrast;
		/// <summary>
		/// The designer sets a maximum of 16, but the constructor changes the range to 0..255 at
		/// runtime.
		/// </summary>
		private FotoviewLibrary.MyTrackbar trackThreshold;
		private System.Windows.Forms.ComboBox cmbMode;
		private System.Windows.Forms.Label lblPopArtBlur;
		private System.Windows.Forms.Label lblPopArtContrast;
		private System.Windows.Forms.Label lblPopArtOpacity;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ComboBox listW;
		private System.Windows.Forms.Label lblWidth;
		private System.Windows.Forms.ComboBox listH;
		private System.Windows.Forms.Label lblHeight;
		private System.Windows.Forms.CheckBox chkCombine;
		private System.Windows.Forms.CheckBox chkMultiply;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private FotoviewLibrary.Controls.PreviewControl previewControl;
		private FotoviewLibrary.MyTrackbar trackSpacing;
		private System.Windows.Forms.Label lblPopArtThreshold;
		private System.Windows.Forms.CheckBox chkSignature;
		private FotoviewLibrary.Controls.ColorAndPicker colorAndPicker1;
		private FotoviewLibrary.Controls.ColorAndPicker colorAndPicker2;
        private Label lblSpacing;
	}
}
