/*
 * Drives the booth's main window, FormMain, the way a user would, and checks the pictures it
 * renders. Private fields are read through Field and private methods are run through Call. Modal
 * dialogs are answered by a timer inside WithDialogs. Each test gets its own FormMain, and Dispose
 * puts back the settings captured before that form was built. Photos come from Photo (a bitmap in
 * memory) or PhotoFile (a JPEG on disk). AddImage adds them and Convert renders them into dstImg,
 * whose pixels the asserts inspect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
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
		/// <summary>
		/// Field initializers run in order, so this snapshot is taken before the FormMain below is
		/// constructed.
		/// </summary>
		readonly Dictionary<string, object> kept = UserSettings.Keep();
		readonly FormMain form = new FormMain();

		public void Dispose()
		{
			// Settings are restored after the form is disposed, so the restore wins over anything
			// the form writes while closing.
			form.Dispose();
			UserSettings.Restore(kept);
		}

		object Field(string name)
		{
			return Field(form, name);
		}

		static object Field(object owner, string name)
		{
			// The field is looked up on the runtime type. A private field that is declared only in
			// a base class is not found, and the lookup then returns null, so GetValue throws.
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
			// The overload is picked by the runtime types of the arguments. A null argument cannot
			// be passed because GetType would throw, and a bool or int picks a bool or int
			// parameter.
			Type[] types = Array.ConvertAll(args, a => a.GetType());
			return typeof(FormMain).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, types, null).Invoke(form, args);
		}

		/// <summary>
		/// Does action while a timer answers each modal dialog: a message box is counted as an
		/// error box and closed, any other dialog is handed to answer and closed with OK.
		/// </summary>
		static int WithDialogs(Action action, Action<Form> answer = null)
		{
			int errorBoxes = 0;
			// This is a WinForms timer, so it ticks on the UI thread inside the modal loop that
			// ShowDialog runs. That is how a dialog opened by action gets answered while action is
			// still blocked.
			Timer timer = new Timer { Interval = 300 };
			timer.Tick += (sender, e) =>
			{
				// The timer is stopped while dialogs are handled, so a tick cannot re-enter while
				// answer runs. It is started again at the end, so a second dialog opened by the
				// same action is also answered.
				timer.Stop();
				// OpenForms is copied first because setting DialogResult closes the dialog, which
				// would change the collection during the loop.
				foreach (Form dialog in new System.Collections.ArrayList(Application.OpenForms))
					if (dialog.Modal && dialog.Visible)
					{
						if (dialog.GetType().FullName.Contains("MessageBox"))
							errorBoxes++;
						else if (answer != null)
							answer(dialog);
						// Setting DialogResult on a modal form closes it, and ShowDialog returns
						// OK.
						dialog.DialogResult = DialogResult.OK;
					}
				timer.Start();
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				// If action opens no dialog, nothing is answered and the count stays zero.
				timer.Dispose();
			}
			return errorBoxes;
		}

		/// <summary>
		/// Writes a photo file as the user opens it: a JPEG of size with no resolution in it.
		/// </summary>
		static string PhotoFile(string name, int width, int height)
		{
			string path = Path.Combine(Path.GetTempPath(), name);
			using (Bitmap photo = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(photo))
				{
					// The left half is white and the rest is purple (100, 10, 192), the same
					// pattern Photo draws. Pixel checks at x = 5 (white) and x = 50 (purple)
					// therefore fit a 64-wide photo.
					g.Clear(Color.FromArgb(100, 10, 192));
					g.FillRectangle(Brushes.White, 0, 0, width / 2, height);
				}
				photo.Save(path, ImageFormat.Jpeg);
			}
			return path;
		}

		/// <summary>
		/// Opens a photo file as the Open button does.
		/// </summary>
		void Open(string path)
		{
			// The file path goes to AddImage as the photo's name before the photo is rendered.
			Call("AddImage", MyImage.FromFile(path), path);
			Call("Convert", true);
		}

		static Bitmap Photo()
		{
			// This is 64 x 48 with columns 0 to 31 white and 32 to 63 purple. It is never written
			// to disk.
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
			// With no camera, the window title ends in the no-webcam text of the current language,
			// and videoPanel still shows an image.
			Assert.EndsWith(LP.Text(FormMain.staticVariables.language, LanguageItem.li_NoWebCam), form.Text);
			Assert.NotNull(((PictureBox)Field("videoPanel")).Image);
			Assert.Equal(PopArtLibrary.BasicWarhol.FILTER_COUNT, ((ComboBox)Field("cmbAndyWarhol")).Items.Count);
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
				// English is switched back even when an assert fails, so later tests see English
				// labels.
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
			// Solarize turns the purple (100, 10, 192) into (155, 10, 63): red and blue become 255
			// − 100 and 255 − 192, and green stays at 10. White pixels stay white.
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

			// Preview opens the effect's dialog, and WithDialogs closes it with OK.
			WithDialogs(() => effect.Preview());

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
			// The corner must be coloured rather than white, and the opposite corner must differ
			// from it. This shows that the tiles are tinted differently.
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
			// The expected layout is the two 64:48 photos side by side with no gap. For example, a
			// height of 48 gives a width of 2 × 48 × 64 / 48 = 128.
			Assert.Equal(2 * result.Height * 64 / 48, result.Width);
		}

		[Fact]
		public void SavedPhotosOfATrialCopyCarryTheWatermark()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			Open(PhotoFile("stamp.jpg", 320, 240));
			string path = Path.Combine(Path.GetTempPath(), "booth-test.png");
			// A file left from an earlier run is removed, so only this Save can produce it.
			// File.Delete does nothing when the file is absent.
			File.Delete(path);

			Call("Save", path, "PNG", 100, 128, 0);

			using (Bitmap saved = new Bitmap(path))
			{
				Bitmap shown = (Bitmap)Field("dstImg");
				// The stamp is found by counting pixels where the saved file differs from the
				// image on screen. The loops assume the saved image is no larger than dstImg,
				// otherwise GetPixel throws.
				int stamped = 0;
				for (int x = 0; x < saved.Width; x++)
					for (int y = 0; y < saved.Height; y++)
						stamped += saved.GetPixel(x, y) != shown.GetPixel(x, y) ? 1 : 0;
				// Between 1/50 and 1/2 of the pixels may differ. For 320 x 240 that is 1,536 to
				// 38,400 pixels, and the corner pixel must be untouched.
				Assert.InRange(stamped, saved.Width * saved.Height / 50, saved.Width * saved.Height / 2);
				Assert.Equal(shown.GetPixel(1, 1), saved.GetPixel(1, 1));
			}
		}

		/// <summary>
		/// Draws FormMain's print page onto a white Letter page, in hundredths of an inch, with margins of an inch.
		/// </summary>
		Bitmap PrintPage()
		{
			// 850 x 1100 hundredths of an inch is a Letter page. The margin bounds (100, 100, 650,
			// 900) leave an inch on each side.
			Bitmap page = new Bitmap(850, 1100);
			using (Graphics g = Graphics.FromImage(page))
			{
				g.Clear(Color.White);
				typeof(FormMain).GetMethod("printDocument_PrintPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form,
					new object[] { null, new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), new PageSettings()) });
			}
			return page;
		}

		[Fact]
		public void PrintedPhotosOfATrialCopyCarryTheWholeStampAcrossThePhoto()
		{
			((RadioButton)Field("radioPopArt")).Checked = true;
			((ComboBox)Field("cmbAndyWarhol")).SelectedIndex = (int)WarholIndex.FourColors;
			// A wide photo that has to be shrunk and a small one that is not enlarged are both
			// checked.
			foreach (int width in new int[] { 640, 64 })
			{
				Open(PhotoFile("print.jpg", width, width * 3 / 4));
				Bitmap photo = (Bitmap)Field("dstImg");
				// The expected print size is pixels ÷ dpi × 100 in hundredths of an inch, scaled
				// down to fit 650 × 900 but never up. For example, 640 x 480 at 96 dpi is 666.7 ×
				// 500, scaled by 650 / 666.7 ≈ 0.975 to about 650 × 487.
				float w = photo.Width / photo.HorizontalResolution * 100;
				float h = photo.Height / photo.VerticalResolution * 100;
				float scale = Math.Min(1, Math.Min(650 / w, 900 / h));
				Rectangle printed = new Rectangle(100, 100, (int)(w * scale), (int)(h * scale));
				// This page is drawn with the same rectangle and bicubic interpolation as the
				// expected printout. Any pixel where PrintPage differs from it belongs to the
				// stamp.
				Bitmap unstamped = new Bitmap(850, 1100);
				using (Graphics g = Graphics.FromImage(unstamped))
				{
					g.Clear(Color.White);
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;
					g.DrawImage(photo, printed, new Rectangle(0, 0, photo.Width, photo.Height), GraphicsUnit.Pixel);
				}

				Bitmap page = PrintPage();

				Rectangle stamp = Rectangle.Empty;
				// stamp grows into the bounding box of every differing pixel.
				for (int x = 0; x < 850; x++)
					for (int y = 0; y < 1100; y++)
						if (page.GetPixel(x, y) != unstamped.GetPixel(x, y))
							stamp = stamp.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(stamp, new Rectangle(x, y, 1, 1));
				// The stamp must lie on the photo and be at least half the photo's width wide. Its
				// centre must also fall in the middle third of the photo horizontally.
				Assert.True(printed.Contains(stamp), stamp + " lies off the photo " + printed);
				Assert.InRange(stamp.Width, printed.Width / 2, printed.Width);
				Assert.InRange(stamp.X + stamp.Width / 2, printed.X + printed.Width / 3, printed.Right - printed.Width / 3);
			}
		}

		[Fact]
		public void PictureFrameFramesAnOpenedPhotoWithoutResolution()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			ChooseEffect(EffectType.PictureFrame);
			string path = PhotoFile("frame.jpg", 64, 48);

			// Any message box shown while the JPEG is opened and framed is counted as an error.
			int errorBoxes = WithDialogs(() => Open(path));

			Bitmap result = (Bitmap)Field("dstImg");
			Assert.Equal(0, errorBoxes);
			// A result larger than 64 x 48 shows that a frame was added around the photo. Its
			// right edge at mid-height is expected to be white.
			Assert.True(result.Width > 64 && result.Height > 48);
			Assert.Equal(Color.White.ToArgb(), result.GetPixel(result.Width - 1, result.Height / 2).ToArgb());
		}

		[Fact]
		public void BentPhotoIsDrawnAsItsPixelsSay()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			ChooseEffect(EffectType.BENDIMAGE);

			Open(PhotoFile("bend.jpg", 64, 48));

			Bitmap result = (Bitmap)Field("dstImg");
			// Drawing over a fully transparent bitmap keeps the source pixel unchanged. Equal
			// pixels with alpha 255 therefore show that the bent result is opaque at x = 48, in
			// the purple half.
			Bitmap drawn = new Bitmap(result.Width, result.Height);
			using (Graphics g = Graphics.FromImage(drawn))
				g.DrawImage(result, 0, 0, result.Width, result.Height);
			Assert.Equal(result.GetPixel(48, result.Height / 2), drawn.GetPixel(48, result.Height / 2));
			Assert.Equal(255, drawn.GetPixel(48, result.Height / 2).A);
		}

		[Fact]
		public void PopArtPropertiesKeepACustomColourWhenOpenedAgain()
		{
			((RadioButton)Field("radioPopArt")).Checked = true;
			ComboBox styles = (ComboBox)Field("cmbAndyWarhol");
			styles.SelectedIndex = (int)WarholIndex.FourColors;
			Call("AddImage", Photo(), "photo.png");
			Color custom = Color.FromArgb(1, 2, 3);

			// The first pass writes a custom colour into the dialog's copy and accepts it. The
			// second pass reopens the dialog and accepts it unchanged.
			int errorBoxes = WithDialogs(() => Call("ChangeWarholProperties"), dialog =>
			{
				PopArtLibrary.BasicWarhol bw = (PopArtLibrary.BasicWarhol)Field(dialog, "bw");
				bw.wc[bw.filter, 0].color[0] = custom;
				((Button)Field(dialog, "btnOK")).PerformClick();
			});
			errorBoxes += WithDialogs(() => Call("ChangeWarholProperties"), dialog => ((Button)Field(dialog, "btnOK")).PerformClick());

			// The kept style must still hold the custom colour after the second OK, and neither
			// pass may show a message box.
			PopArtLibrary.BasicWarhol kept = ((PopArtLibrary.BasicWarhol[])Field("basicWarhol"))[styles.SelectedIndex];
			Assert.Equal(0, errorBoxes);
			Assert.Equal(custom.ToArgb(), kept.wc[kept.filter, 0].color[0].ToArgb());
		}

		[Fact]
		public void AutomaticSaveWritesNumberedPhotosIntoTheFolderAndGoesOnCounting()
		{
			string folder = Path.Combine(Path.GetTempPath(), "booth-out");
			// The folder is emptied first, so the file count below reflects only these three
			// shots.
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Directory.CreateDirectory(folder);
			form.chkSavePhotos.Checked = true;
			((TextBox)Field("txtOutputFolder")).Text = folder;

			Call("TakePicture");
			Call("TakePicture");
			// A second FormMain saves into the same folder. A count of 3 means it numbered its
			// photo past the two files already there rather than overwriting one.
			using (FormMain next = new FormMain())
			{
				next.chkSavePhotos.Checked = true;
				((TextBox)Field(next, "txtOutputFolder")).Text = folder;
				typeof(FormMain).GetMethod("TakePicture", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(next, null);
			}

			Assert.Equal(3, Directory.GetFiles(folder).Length);
			// The first file must read back as an image.
			Assert.NotNull(MyImage.FromFile(Directory.GetFiles(folder)[0]));
		}

		[Fact]
		public void PhotoStripSelectsAnOlderShotAndRemovesOne()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			Call("TakePicture");
			Call("TakePicture");
			Call("TakePicture");
			ImagesControl strip = (ImagesControl)Field("imagesControl");
			PopArtLibrary.WebcamImage[] photos = (PopArtLibrary.WebcamImage[])Field("wcImages");

			strip.index = 2;
			// The handler is called directly, as if the strip had moved to shot 2 and then to shot
			// 0. All three shots and the older shot's source image must survive.
			Call("imagesControl_IndexChanged", strip, EventArgs.Empty);
			strip.index = 0;
			Call("imagesControl_IndexChanged", strip, EventArgs.Empty);
			Assert.Equal(3, Array.FindAll(photos, p => p != null).Length);
			Assert.NotNull(photos[2].srcImg);

			strip.index = 1;
			strip.remove = true;
			Call("imagesControl_IndexChanged", strip, EventArgs.Empty);
			// photos was fetched before the removal. A count of 2 therefore shows that wcImages is
			// changed in place rather than replaced.
			Assert.Equal(2, Array.FindAll(photos, p => p != null).Length);
			Assert.NotNull(Field("dstImg"));

			// Keys other than Space pass the strip by.
			strip.GetType().GetMethod("ImagesControl_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(strip, new object[] { strip, new KeyEventArgs(Keys.Right) });
		}

		[Fact]
		public void OpeningAFolderAddsEachPhotoInIt()
		{
			string folder = Path.Combine(Path.GetTempPath(), "booth-in");
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Directory.CreateDirectory(folder);
			// The folder is new, so File.Move has no existing file to collide with. The two photos
			// differ in size.
			File.Move(PhotoFile("a.jpg", 64, 48), Path.Combine(folder, "a.jpg"));
			File.Move(PhotoFile("b.jpg", 32, 24), Path.Combine(folder, "b.jpg"));
			typeof(FormMain).GetField("inputFolder", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, folder);

			// Any dialog the click opens is closed with OK by WithDialogs, and the path in
			// inputFolder is used.
			WithDialogs(() => Call("btnOpenFolder_Click", form, EventArgs.Empty));

			PopArtLibrary.WebcamImage[] photos = (PopArtLibrary.WebcamImage[])Field("wcImages");
			Assert.Equal(2, Array.FindAll(photos, p => p != null).Length);
			Assert.NotNull(Field("dstImg"));
		}

		[Fact]
		public void AdvancedCollageLaysOutThePhotosAsTheDialogSays()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			Call("AddImage", Photo(), "a.png");
			Call("AddImage", Photo(), "b.png");

			// The collage dialog is set to 2 across and 1 down before OK closes it.
			WithDialogs(() => Call("btnCollage_Click", form, EventArgs.Empty), dialog =>
			{
				((PhotoCollageForm)dialog).trackCountX.Value = 2;
				((PhotoCollageForm)dialog).trackCountY.Value = 1;
			});

			Bitmap result = (Bitmap)Field("dstImg");
			Assert.True(((CheckBox)Field("chkAdvanced")).Checked);
			// Two 4:3 photos side by side are about 2.67 times as wide as they are high, well
			// above 1.5 even with spacing.
			Assert.True(result.Width > result.Height * 3 / 2);
		}

		[Fact]
		public void CopyIsRefusedInTheTrial()
		{
			Call("AddImage", Photo(), "photo.png");
			Call("Convert", false);
			// The clipboard is emptied first, so an image on it afterwards can only come from the
			// copy.
			Clipboard.Clear();

			int errorBoxes = WithDialogs(() => Call("btnCopy_Click", form, EventArgs.Empty));

			// In the trial, exactly one message box appears and no image reaches the clipboard.
			Assert.Equal(1, errorBoxes);
			Assert.False(Clipboard.ContainsImage());
		}

		[Fact]
		public void HelpAndAboutOpen()
		{
			Call("btnHelp_Click", form, EventArgs.Empty);
			Form help = (Form)typeof(FormMain).GetField("formHelp", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			// Help is shown without blocking, so it is already visible when the click returns. It
			// is closed so it does not outlive the form.
			Assert.True(help.Visible);
			help.Close();

			bool about = false;
			// Using |= keeps the flag set even if other dialogs are answered after FormAbout.
			WithDialogs(() => Call("btnAbout_Click", form, EventArgs.Empty), dialog => about |= dialog is FormAbout);
			Assert.True(about);
		}

		[Fact]
		public void EveryLanguageNamesEachStyleAndEffectOnce()
		{
			string repeated = "";
			try
			{
				foreach (Language language in Enum.GetValues(typeof(Language)))
				{
					Call("Language", (int)language, false);
					ComboBox[] lists = { (ComboBox)Field("cmbAndyWarhol"), ((EffectControl)Field("effectControl1")).cmbEffect };
					foreach (ComboBox list in lists)
						for (int i = 0; i < list.Items.Count; i++)
							if (list.Items.IndexOf(list.Items[i]) < i)
								repeated += language + ": " + list.Items[i] + "; ";
				}
			}
			finally
			{
				Call("Language", (int)Language.English, false);
			}
			// Repeats are collected across all languages before the single assert, so every
			// duplicate is reported together.
			Assert.Equal("", repeated);
		}

		[Fact]
		public void EachEffectEntryRunsItsOwnFilter()
		{
			EffectControl effect = (EffectControl)Field("effectControl1");
			List<IFilter> filters = new List<IFilter>();
			for (int i = 0; i < effect.cmbEffect.Items.Count; i++)
			{
				effect.cmbEffect.SelectedIndex = i;
				// This relies on sortedTypes being in the same order as the combo box items. The
				// enum name comes from the part after "|".
				EffectType named = (EffectType)Enum.Parse(typeof(EffectType), effect.effectBrush.sortedTypes[i].Split('|')[1]);
				IFilter filter = effect.Filter;
				Assert.Equal(named, ((Filter)filter).effectType);
				// Each entry must yield a filter of its own type that is not equal to any earlier
				// one.
				Assert.DoesNotContain(filter, filters);
				filters.Add(filter);
			}
		}

		[Fact]
		public void LevelsDialogRaisesTheBlackPointAndLeavesAnUntickedChannelAlone()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			Call("AddImage", Photo(), "photo.png");
			EffectControl effect = ChooseEffect(EffectType.AutoLevels, false);

			WithDialogs(() => effect.Preview(), dialog =>
			{
				((MyTrackbar)Field(dialog, "trackBar1")).Value = 64;
				// The slider's mouse-up handler is invoked because setting Value alone is not
				// relied on to apply the level.
				dialog.GetType().GetMethod("trackBar1_SliderMouseUp", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(object), typeof(EventArgs) }, null).Invoke(dialog, new object[] { null, EventArgs.Empty });
				((CheckBox)Field(dialog, "checkBox2")).Checked = false;
			});

			Bitmap result = (Bitmap)Field("dstImg");
			Assert.True(effect.Checked);
			// The black point is raised to 64: v becomes (v − 64) × 255 / 191. Red is 36 × 255 /
			// 191 ≈ 48 and blue is 128 × 255 / 191 ≈ 171, while green stays at 10 as the unticked
			// channel. White maps to 255.
			Assert.Equal(Color.FromArgb(48, 10, 171).ToArgb(), result.GetPixel(50, 10).ToArgb());
			Assert.Equal(Color.White.ToArgb(), result.GetPixel(5, 10).ToArgb());
		}

		[Fact]
		public void BrushDialogOpensTheFirstTimeWithoutAnErrorBox()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			Call("AddImage", Photo(), "photo.png");
			EffectControl effect = ChooseEffect(EffectType.BRUSH, false);

			// A message box during the first opening of the brush dialog counts as an error.
			int errorBoxes = WithDialogs(() => effect.Preview());

			Assert.Equal(0, errorBoxes);
			Assert.True(effect.Checked);
		}

		[Fact]
		public void FadeToEffectAtItsDefaultsFadesPartOfThePhoto()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			ChooseEffect(EffectType.FADE_TO_EFFECT);

			// The photo is scaled to 640 x 480, so the fade has room to vary across the image.
			Call("AddImage", new Bitmap(Photo(), 640, 480), "photo.png");
			Call("Convert", false);

			Bitmap result = (Bitmap)Field("dstImg");
			Bitmap photo = new Bitmap(Photo(), 640, 480);
			int changed = 0;
			// Sampling every 8th pixel gives 80 × 60 = 4,800 samples. Between 960 and 3,840 of
			// them must have changed, so the fade covers only part of the photo.
			for (int x = 0; x < 640; x += 8)
				for (int y = 0; y < 480; y += 8)
					if (result.GetPixel(x, y).ToArgb() != photo.GetPixel(x, y).ToArgb())
						changed++;
			Assert.InRange(changed, 80 * 60 / 5, 80 * 60 * 4 / 5);
		}

		[Fact]
		public void StarsOverTheBlackPhotoGlowAndKeepTheirBlue()
		{
			((RadioButton)Field("radioEffect")).Checked = true;
			Filter stars = (Filter)ChooseEffect(EffectType.STARS).Filter;
			stars.info.Bool1 = true;
			stars.info.Color2 = Color.Blue;
			Bitmap black = new Bitmap(640, 480);
			using (Graphics g = Graphics.FromImage(black))
				g.Clear(Color.Black);

			Call("AddImage", black, "photo.png");
			Call("Convert", false);

			// The blurred copy leaves a faint glow round the stars: blue of one or two levels with
			// nothing brighter next to it, which the edge of a sharp star never has.
			Bitmap result = (Bitmap)Field("dstImg");
			int[,] blue = new int[640, 480];
			for (int x = 0; x < 640; x++)
				for (int y = 0; y < 480; y++)
				{
					Color c = result.GetPixel(x, y);
					// Only blue may appear anywhere on the black photo.
					Assert.Equal(0, c.R + c.G);
					blue[x, y] = c.B;
				}
			int glow = 0;
			// The outermost row and column are skipped, so every 3 × 3 neighbourhood stays inside
			// the array.
			for (int x = 1; x < 639; x++)
				for (int y = 1; y < 479; y++)
				{
					int brightest = 0;
					for (int i = -1; i <= 1; i++)
						for (int j = -1; j <= 1; j++)
							brightest = Math.Max(brightest, blue[x + i, y + j]);
					if (blue[x, y] > 0 && brightest <= 2)
						glow++;
				}
			Assert.True(glow > 50);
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
			// Radii of 60 and 200 around (320, 240) stay inside the 640 x 480 image.
			bool[] near = RayAngles(result, 60), far = RayAngles(result, 200);
			int same = 0;
			for (int i = 0; i < near.Length; i++)
				if (near[i] == far[i])
					same++;
			Assert.Equal(15, Runs(near));
			Assert.Equal(15, Runs(far));
			// More than 90% of the 720 sampled angles must agree between the near and far circles,
			// which means the rays are radial.
			Assert.True(same > near.Length * 9 / 10);
		}

		static bool[] RayAngles(Bitmap result, int radius)
		{
			// There are 720 samples, one every half degree around the circle.
			bool[] ray = new bool[720];
			for (int i = 0; i < ray.Length; i++)
			{
				double a = i * Math.PI / 360;
				Color c = result.GetPixel(320 + (int)(radius * Math.Cos(a)), 240 + (int)(radius * Math.Sin(a)));
				// A pixel counts as ray when its summed distance from (0, 64, 128) across the
				// three channels is under 30.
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
