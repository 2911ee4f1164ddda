using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FotoviewLibrary;
using PopArtBooth.Controls;
using Xunit;

namespace PopArtBooth.Tests
{
	/// <summary>
	/// The booth's jobs, driven through FormMain as the program runs them (without a camera).
	/// </summary>
	public class BoothTests : IDisposable
	{
		readonly FormMain form = new FormMain();

		public void Dispose()
		{
			form.Dispose();
		}

		object Field(string name)
		{
			return Field(form, name);
		}

		static object Field(object owner, string name)
		{
			return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
		}

		/// <summary>
		/// Picks an effect in layer 1 and ticks the layer, as a user does.
		/// </summary>
		EffectControl ChooseEffect(EffectType effectType, bool tick = true)
		{
			EffectControl effect = (EffectControl)Field("effectControl1");
			effect.cmbEffect.SelectedIndex = effect.effectBrush.sortedTypes.FindIndex(s => s.EndsWith("|" + effectType));
			((CheckBox)Field(effect, "chkEffect")).Checked = tick;
			return effect;
		}

		object Call(string name, params object[] args)
		{
			Type[] types = Array.ConvertAll(args, a => a.GetType());
			return typeof(FormMain).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, types, null).Invoke(form, args);
		}

		static Bitmap Photo()
		{
			Bitmap photo = new Bitmap(64, 48);
			using (Graphics g = Graphics.FromImage(photo))
			{
				g.Clear(Color.FromArgb(100, 10, 192));
				g.FillRectangle(Brushes.White, 0, 0, 32, 48);
			}
			return photo;
		}

		[Fact]
		public void StartsWithoutWebcamOnThePlaceholderPhoto()
		{
			Assert.EndsWith(LP.Text((int)Language.English, LanguageItem.li_NoWebCam), form.Text);
			Assert.NotNull(((PictureBox)Field("videoPanel")).Image);
			Assert.Equal(10, ((ComboBox)Field("cmbAndyWarhol")).Items.Count);
			Assert.Equal(RegistrationType.Trial, FormMain.staticVariables.regType);
		}

		[Fact]
		public void SwitchingTheLanguageRelabelsTheBoothAndIsKept()
		{
			try
			{
				Call("Language", (int)Language.German, false);

				Assert.Equal(LP.Text((int)Language.German, LanguageItem.li_Effects), ((RadioButton)Field("radioEffect")).Text);
				Assert.NotEqual(LP.Text((int)Language.English, LanguageItem.li_Effects), ((RadioButton)Field("radioEffect")).Text);
				Assert.Equal((int)Language.German, FormMain.settings.GetInt32("Language", -1));
			}
			finally
			{
				Call("Language", (int)Language.English, false);
			}
		}

		[Fact]
		public void TakingAPictureWithoutWebcamStoresThePlaceholderAndRendersIt()
		{
			Call("TakePicture");

			PopArtLibrary.WebcamImage[] photos = (PopArtLibrary.WebcamImage[])Field("wcImages");
			Assert.NotNull(photos[0]);
			Assert.NotNull(Field("dstImg"));
			Assert.Equal(0, (int)Field("srcIndex"));
		}

		[Fact]
		public void EffectLayerIsAppliedToTheOpenedPhoto()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			ChooseEffect(EffectType.Solarize);

			Call("AddImage", Photo(), "photo.png");
			Call("Convert", false);

			Bitmap result = (Bitmap)Field("dstImg");
			Assert.Equal(Color.FromArgb(155, 10, 63).ToArgb(), result.GetPixel(50, 10).ToArgb());
			Assert.Equal(Color.White.ToArgb(), result.GetPixel(5, 10).ToArgb());
		}

		[Fact]
		public void EffectDialogAcceptedWithOkTurnsTheLayerOnAndKeepsItsSettings()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			Call("AddImage", Photo(), "photo.png");
			EffectControl effect = ChooseEffect(EffectType.Solarize, false);
			FormMain.settings.SetString("Settings_" + EffectType.Solarize, "");
			Timer ok = new Timer { Interval = 300 };
			ok.Tick += (sender, e) =>
			{
				foreach (Form dialog in new System.Collections.ArrayList(Application.OpenForms))
					if (dialog.Modal)
						dialog.DialogResult = DialogResult.OK;
			};
			ok.Start();

			effect.Preview();
			ok.Dispose();

			Assert.True(effect.Checked);
			Assert.NotEqual("", FormMain.settings.GetString("Settings_" + EffectType.Solarize));
		}

		[Fact]
		public void PopArtTurnsThePhotoIntoColouredTiles()
		{
			((RadioButton)Field("radioPopArt")).Checked = true;
			((ComboBox)Field("cmbAndyWarhol")).SelectedIndex = (int)WarholIndex.FourColors;

			Call("AddImage", Photo(), "photo.png");
			Call("Convert", false);

			Bitmap result = (Bitmap)Field("dstImg");
			Assert.NotEqual(Color.White.ToArgb(), result.GetPixel(2, 2).ToArgb());
			Assert.NotEqual(result.GetPixel(2, 2).ToArgb(), result.GetPixel(result.Width - 3, result.Height - 3).ToArgb());
		}

		[Fact]
		public void CollageLaysThePhotosOutInAGrid()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			form.chkCollage.Checked = true;
			((ComboBox)Field("cmbWidth")).SelectedIndex = 1;
			((ComboBox)Field("cmbHeight")).SelectedIndex = 0;
			((ComboBox)Field("cmbSpacing")).SelectedIndex = 0;

			Call("AddImage", Photo(), "a.png");
			Call("AddImage", Photo(), "b.png");
			Call("Convert", false);

			Bitmap result = (Bitmap)Field("dstImg");
			Assert.Equal(2 * result.Height * 64 / 48, result.Width);
		}

		[Fact]
		public void SavedPhotosOfATrialCopyCarryTheWatermark()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			Call("AddImage", Photo(), "photo.png");
			Call("Convert", false);
			string path = Path.Combine(Path.GetTempPath(), "booth-test.png");
			File.Delete(path);

			Call("Save", path);

			using (Bitmap saved = new Bitmap(path))
			{
				Bitmap shown = (Bitmap)Field("dstImg");
				bool stamped = false;
				for (int x = 0; x < saved.Width; x++)
					for (int y = 0; y < saved.Height; y++)
						stamped |= saved.GetPixel(x, y).ToArgb() != shown.GetPixel(x, y).ToArgb();
				Assert.True(stamped);
			}
		}

		bool errorShown;

		/// <summary>
		/// Accepts the open dialog with OK, noting and closing any message box over it.
		/// </summary>
		void AcceptDialogs(object sender, EventArgs e)
		{
			foreach (Form dialog in new System.Collections.ArrayList(Application.OpenForms))
				if (dialog.Modal)
				{
					errorShown |= dialog.GetType().DeclaringType == typeof(MessageBox);
					dialog.DialogResult = DialogResult.OK;
				}
		}

		[Fact]
		public void BrushDialogOpensTheFirstTimeWithoutAnErrorBox()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			Call("AddImage", Photo(), "photo.png");
			EffectControl effect = ChooseEffect(EffectType.BRUSH, false);
			Timer ok = new Timer { Interval = 300 };
			ok.Tick += AcceptDialogs;
			ok.Start();

			effect.Preview();
			ok.Dispose();

			Assert.False(errorShown);
			Assert.True(effect.Checked);
		}

		[Fact]
		public void FadeToEffectAtItsDefaultsFadesPartOfThePhoto()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			ChooseEffect(EffectType.FADE_TO_EFFECT);

			Call("AddImage", new Bitmap(Photo(), 640, 480), "photo.png");
			Call("Convert", false);

			Bitmap result = (Bitmap)Field("dstImg");
			Bitmap photo = new Bitmap(Photo(), 640, 480);
			int changed = 0;
			for (int x = 0; x < 640; x += 8)
				for (int y = 0; y < 480; y += 8)
					if (result.GetPixel(x, y).ToArgb() != photo.GetPixel(x, y).ToArgb())
						changed++;
			Assert.InRange(changed, 80 * 60 / 5, 80 * 60 * 4 / 5);
		}

		[Fact]
		public void RaysAreDrawnFromTheCentreNotAsAGridOfDots()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			ChooseEffect(EffectType.Rays);

			Call("AddImage", new Bitmap(Photo(), 640, 480), "photo.png");
			Call("Convert", false);

			// Along circles round the centre the 15 rays (Color4) and the gaps take turns, at the
			// same angles near the centre and far from it.
			Bitmap result = (Bitmap)Field("dstImg");
			bool[] near = RayAngles(result, 60), far = RayAngles(result, 200);
			int same = 0;
			for (int i = 0; i < near.Length; i++)
				if (near[i] == far[i])
					same++;
			Assert.Equal(15, Runs(near));
			Assert.Equal(15, Runs(far));
			Assert.True(same > near.Length * 9 / 10);
		}

		static bool[] RayAngles(Bitmap result, int radius)
		{
			bool[] ray = new bool[720];
			for (int i = 0; i < ray.Length; i++)
			{
				double a = i * Math.PI / 360;
				Color c = result.GetPixel(320 + (int)(radius * Math.Cos(a)), 240 + (int)(radius * Math.Sin(a)));
				ray[i] = Math.Abs(c.R - 0) + Math.Abs(c.G - 64) + Math.Abs(c.B - 128) < 30;
			}
			return ray;
		}

		static int Runs(bool[] ray)
		{
			int runs = 0;
			for (int i = 0; i < ray.Length; i++)
				if (ray[i] && !ray[(i + ray.Length - 1) % ray.Length])
					runs++;
			return runs;
		}
	}
}
