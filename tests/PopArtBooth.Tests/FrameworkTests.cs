using System;
using System.Drawing;
using FotoviewLibrary;
using PopArtLibrary;
using Xunit;

namespace PopArtBooth.Tests
{
	public class FrameworkTests
	{
		static FilterInfo NewInfo()
		{
			FilterInfo info = new FilterInfo(EffectType.SkyWriting, false, true, true,
				new IntParameter(LanguageItem.Thin, 5, 0, 100, LanguageItem.Percent, "%"), null, null, null, null,
				new BoolParameter(LanguageItem.BevelImage, true, LanguageItem.Yes), null, null, null, null,
				new ColorParameter(Color.Black, LanguageItem.FirstColor), null, null, null, null,
				new ListParameter(LanguageItem.Size, 120, 1, 1000, LanguageItem.Spread, "px"), null, null,
				new StringParameter(LanguageItem.Text, "HOPE", LanguageItem.String), "Arial", 10, FontStyle.Bold);
			// Index [1, 0] must exist for the point set in the test, so the first dimension needs
			// at least two entries.
			info.points = new PointF[2, 1];
			return info;
		}

		[Fact]
		public void FilterInfoSavesAndOpensEveryKindOfValue()
		{
			FilterInfo info = NewInfo();
			info.Int1 = 42;
			info.Int6 = -3;
			info.Bool1 = false;
			info.Bool5 = true;
			info.Color1 = Color.FromArgb(10, 20, 30, 40);
			info.Color6 = Color.Red;
			info.List1 = 7;
			info.List3 = 2;
			info.stringPar.Value = "Thank You";
			info.points[1, 0] = new PointF(1.5f, -2.25f);
			// The extra field after the saved text checks that Open returns the index of the first
			// field it did not read.
			string text = info.Save() + "|more";

			// A fresh object holds the defaults, so each assertion shows a value that really came
			// from the text.
			FilterInfo opened = NewInfo();
			int next = opened.Open(text, true);

			Assert.Equal("more", text.Split('|')[next]);
			// Colours are compared as ARGB because Color equality also compares names, so
			// Color.Red would not equal a red read back from text.
			Assert.Equal(new object[] { 42, -3, false, true, Color.FromArgb(10, 20, 30, 40).ToArgb(), Color.Red.ToArgb(), 7, 2, "Thank You", new PointF(1.5f, -2.25f) },
				new object[] { opened.Int1, opened.Int6, opened.Bool1, opened.Bool5, opened.Color1.ToArgb(), opened.Color6.ToArgb(), opened.List1, opened.List3, opened.String1, opened.points[1, 0] });
		}

		[Fact]
		public void FilterInfoOpenOfAnEmptyTextKeepsTheValues()
		{
			FilterInfo info = NewInfo();
			// Empty text reads no fields, returns index zero and leaves the defaults in place.
			Assert.Equal(0, info.Open("", false));
			Assert.Equal(5, info.Int1);
			Assert.Equal("HOPE", info.String1);
		}

		[Fact]
		public void MCShapePresetsOpenWithTheirColoursAndSaveTheSameWay()
		{
			MCShape shape = new MCShape();
			shape.Open(0);
			string saved = shape.Save();
			Assert.StartsWith("248,102,19#244,98,173#", saved);

			MCShape again = new MCShape();
			again.Open(saved);
			// Saving what was opened must give back exactly the same text.
			Assert.Equal(saved, again.Save());
		}

		[Fact]
		public void RegistryGivesOneFilterPerEffectAndEveryListedEffectWithParametersADialog()
		{
			FilterCollection collection = new FilterCollection();
			Assert.IsType<Sawtooth>(collection.GetFilter(EffectType.SawtoothStrata));
			IFilter mine = new Solarize();
			collection.SetFilter(EffectType.Solarize, mine);
			Assert.Same(mine, collection.GetFilter(EffectType.Solarize));

			foreach (EffectType effectType in new Effectbrush(EffectType.Standard).effectTypes)
			{
				FilterInfo info = collection.GetFilter(effectType).GetFilterInfo();
				bool parameters = Array.Exists(info.intPar, p => p != null) || Array.Exists(info.boolPar, p => p != null)
					|| Array.Exists(info.colorPar, p => p != null) || Array.Exists(info.listPar, p => p != null);
				// A preview index of zero means the effect has no dialog.
				if (parameters)
					Assert.True(LP.GetPreviewIndex(effectType) != 0, effectType + " has parameters but no dialog");
			}
		}

		[Fact]
		public void ClonedFilterKeepsItsOwnParameters()
		{
			Solarize solarize = new Solarize();
			solarize.info.Int1 = 100;
			// Clone must copy info rather than share it, or the change to the clone would show in
			// the original.
			Solarize clone = (Solarize)solarize.Clone();
			clone.info.Int1 = 3;
			Assert.Equal(100, solarize.info.Int1);
			Assert.Equal(3, clone.info.Int1);
		}

		[Fact]
		public void LanguagesFallBackToEnglishAndNumberedTextsAreEmpty()
		{
			string english = LP.Text((int)Language.English, LanguageItem.li_NoWebCam);
			Assert.False(string.IsNullOrEmpty(english));
			Assert.NotEqual(english, LP.Text((int)Language.Dutch, LanguageItem.li_NoWebCam));
			// An index with no texts of its own must give the English text.
			Assert.Equal(english, LP.Text(7, LanguageItem.li_NoWebCam));

			Assert.Equal("", new BoolParameter(964, false, 609).Name((int)Language.English));
			Assert.Equal("", LP.Text((int)Language.English, (int)RM.gText1410));
		}
	}
}
