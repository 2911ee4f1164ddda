/*
 * A help window that shows a title and a read-only text for one effect. Setting Effect or calling
 * SelectedIndexChanged leads to ShowPage. For the program's own page, ShowPage lists the booth
 * features from LP; for any other effect it lists the names and descriptions of the filter's
 * parameters. The filter is looked up in the FilterCollection passed to the constructor, and
 * StaticVariables supplies the language for every text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PopArtLibrary;

namespace FotoviewLibrary
{
	/// <summary>A small help window for an effect; no help files exist, so the texts come from LP.</summary>
	public class FormHelp : Form
	{
		StaticVariables staticVariables;
		FilterCollection filterCollection;

		/// <summary>The program's own page is the only one.</summary>
		static readonly EffectType[] indexPages = { EffectType.et_Booth };

		/// <summary>
		/// These are the features listed, in this order, on the program's own page.
		/// </summary>
		static readonly LanguageItem[] boothItems =
		{
			LanguageItem.li_Effects,
			LanguageItem.li_Collage,
			LanguageItem.li_Advanced,
			LanguageItem.li_CombineMultiplePhotos,
			LanguageItem.li_UseATimer,
			LanguageItem.li_Continuously,
			LanguageItem.li_AutomaticallySavePhotos,
			LanguageItem.li_AutomaticallyPrintPhotos,
			LanguageItem.li_Sound,
			LanguageItem.li_Flash,
			LanguageItem.li_RemovePhotos
		};

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.TextBox txtHelp;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormHelp(StaticVariables staticVariables, FilterCollection filterCollection)
		{
			this.staticVariables = staticVariables;
			this.filterCollection = filterCollection;
			InitializeComponent();

			Text = LP.Name(staticVariables.language, EffectType.et_Help);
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
			this.lblTitle = new System.Windows.Forms.Label();
			this.txtHelp = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitle.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 12F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
			this.lblTitle.Size = new System.Drawing.Size(392, 36);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtHelp
			// 
			this.txtHelp.BackColor = System.Drawing.SystemColors.Window;
			this.txtHelp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtHelp.Location = new System.Drawing.Point(0, 36);
			this.txtHelp.Multiline = true;
			this.txtHelp.Name = "txtHelp";
			this.txtHelp.ReadOnly = true;
			this.txtHelp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtHelp.Size = new System.Drawing.Size(392, 218);
			this.txtHelp.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnOK);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 254);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(392, 40);
			this.panel1.TabIndex = 2;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.Location = new System.Drawing.Point(304, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// FormHelp
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(392, 294);
			this.Controls.Add(this.txtHelp);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.panel1);
			this.MinimizeBox = false;
			this.Name = "FormHelp";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Help";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>EffectType.et_Booth shows the program's own page.</summary>
		public EffectType Effect
		{
			set { ShowPage(value); }
		}

		/// <summary>Any index shows the only page, the program's own.</summary>
		public void SelectedIndexChanged(int index, bool refresh)
		{
			// The index is clamped into the table, so -1 and 5 both give its only entry, et_Booth.
			ShowPage(indexPages[Utility.Clamp(index, 0, indexPages.Length - 1)]);
			// With refresh false, repainting is left to the normal message loop.
			if (refresh)
			{
				Refresh();
			}
		}

		void ShowPage(EffectType effectType)
		{
			int language = staticVariables.language;
			List<string> lines = new List<string>();
			if (effectType == EffectType.et_Booth)
			{
				lblTitle.Text = staticVariables.settings.NAME_VERSION;
				foreach (LanguageItem item in boothItems)
				{
					// Each feature becomes one line that starts with a dash.
					lines.Add("- " + LP.Text(language, item));
				}
			}
			else
			{
				lblTitle.Text = LP.Name(language, effectType);
				IFilter filter = null;
				try
				{
					// If GetFilter throws for an effect, the page keeps only the title.
					filter = filterCollection.GetFilter(effectType);
				}
				catch (Exception)
				{
					// An effect the collection has no filter for has only its name here.
				}
				// A filter without FilterInfo also leaves the text empty.
				FilterInfo info = (filter != null ? filter.GetFilterInfo() : null);
				if (info != null)
				{
					// Parameters are listed grouped by kind: integers, switches, colours, lists,
					// soft parameters, and last the string parameter.
					AddParameters(lines, info.intPar, language);
					AddParameters(lines, info.boolPar, language);
					AddParameters(lines, info.colorPar, language);
					AddParameters(lines, info.listPar, language);
					AddParameters(lines, info.softPar, language);
					// The single string parameter is wrapped in an array so that AddParameters can
					// skip it when it is null.
					AddParameters(lines, new FilterParameter[] { info.stringPar }, language);
				}
			}
			// Lines are joined with Environment.NewLine, which the multiline text box needs in
			// order to break them.
			txtHelp.Text = string.Join(Environment.NewLine, lines.ToArray());
			// An empty selection at position 0 puts the caret at the start, so the new text does
			// not appear selected.
			txtHelp.Select(0, 0);
		}

		static void AddParameters(List<string> lines, FilterParameter[] parameters, int language)
		{
			foreach (FilterParameter parameter in parameters)
			{
				if (parameter == null)
				{
					continue;
				}
				string name = parameter.Name(language);
				string info = parameter.Info(language);
				// A parameter without a name in this language is left out, even if it has a
				// description.
				if (name.Length == 0)
				{
					continue;
				}
				// The description follows after a colon only when it is non-empty and differs from
				// the name: a name of Size with the info Size gives just Size.
				lines.Add(info.Length > 0 && info != name ? name + ": " + info : name);
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
