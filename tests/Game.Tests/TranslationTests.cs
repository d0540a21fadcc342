/*
 * Tests TextManager lookups, label translation, XML conversion, and language-dependent font size
 * and font choice. inLanguage copies the shipped text resources into a temporary project, points
 * Resources.folder at the copy and sets the device language. It puts both back in a finally block,
 * even when the body throws. Bodies write or change files and then reset and rebuild the loop
 * before checking the new language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TranslationTests : GameTest
{
	// A project of its own whose Assets/Resources holds the shipped files; the device's language
	// is set and both are put back after the run.
	static void inLanguage(SystemLanguage language, Action<string> run)
	{
		// A fresh GUID keeps runs from sharing copies. The Assets/Resources ending lets the folder
		// two levels up act as a project root.
		string folder = Path.Combine(Path.GetTempPath(), "translation-" + Guid.NewGuid().ToString("N"), "Assets", "Resources");
		string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
		// Only .txt files are copied, each keeping its path relative to the shipped folder.
		foreach (string file in Directory.GetFiles(shipped, "*.txt", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(folder, Path.GetRelativePath(shipped, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		Resources.folder = folder;
		Application.systemLanguage = language;
		try { run(folder); }
		finally
		{
			// English is put back because tests that run outside inLanguage expect "en".
			Resources.folder = null;
			Application.systemLanguage = SystemLanguage.English;
		}
	}

	[Fact]
	public void TextsComeInTheDeviceLanguageWithEnglishAsFallback()
	{
		// Outside inLanguage the language is English, and an unknown key comes back unchanged.
		Assert.Equal("en", TextManager.GetLang());
		Assert.Equal("Qualification", TextManager.GetText("Qualif"));
		Assert.Equal("Racer", TextManager.GetText("app_name"));
		Assert.Equal("no such key", TextManager.GetText("no such key"));
		inLanguage(SystemLanguage.French, folder =>
		{
			// These are msgid/msgstr entries. The "reverse" value breaks across a line and also
			// holds an escaped \n. The expected result "Sens inverse\nde la piste" shows the line
			// break dropped with the leading space kept, and the escape turned into a real
			// newline.
			File.WriteAllText(Path.Combine(folder, "Languages", "string-fr.txt"),
				"msgid \"Race\"\nmsgstr \"Course\"\n\nmsgid \"reverse\"\nmsgstr \"Sens\n inverse\\nde la piste\"\n\nmsgid \"Shop\"\nmsgstr \"Boutique\"");
			// Reset and build only after the file and the language are in place, so the label
			// translates against French.
			Loop.Reset();
			UILabel label = null;
			// The label starts out holding the key "Race". One step later TranslationCCText has
			// replaced it with "Course".
			Loop.Build(() => { label = new GameObject("label").AddComponent<UILabel>(); label.text = "Race"; label.gameObject.AddComponent<TranslationCCText>(); });
			Loop.Step(1);
			Assert.Equal("fr", TextManager.GetLang());
			Assert.Equal("Course", label.text);
			Assert.Equal("Sens inverse\nde la piste", TextManager.GetText("reverse"));
			// The last entry, with no line after it.
			Assert.Equal("Boutique", TextManager.GetText("Shop"));
			// Keys missing from the French file fall back to their English values.
			Assert.Equal("Qualification", TextManager.GetText("Qualif"));
			Assert.Equal("Racer", TextManager.GetText("app_name"));
		});
	}

	[Fact]
	public void ConvertedXmlReadsBackThroughGetText()
	{
		inLanguage(SystemLanguage.German, folder =>
		{
			// XMLToMsgID writes under Assets/Resources of the working folder, as in the editor.
			string work = Path.GetFullPath(Path.Combine(folder, "..", "..")), cwd = Directory.GetCurrentDirectory();
			Directory.CreateDirectory(Path.Combine(folder, "Languages", "XML"));
			File.WriteAllText(Path.Combine(folder, "Languages", "XML", "string-de.xml"),
				"<resources>\n <!-- menu -->\n <string name=\"Race\">Rennen</string>\n <string name=\"Qualif\">Qualifikation</string>\n</resources>");
			try
			{
				// The working directory is process-wide, so it is changed only around the
				// converter's step and restored in finally.
				Directory.SetCurrentDirectory(work);
				// liste names the languages to convert. "de" reads string-de.xml, and its XML
				// comment line must not become an entry.
				Loop.Build(() => new GameObject("converter").AddComponent<XMLToMsgID>().liste = new List<string> { "de" });
				Loop.Step(1);
			}
			finally { Directory.SetCurrentDirectory(cwd); }
			Assert.Equal("de", TextManager.GetLang());
			Assert.Equal("Rennen", TextManager.GetText("Race"));
			Assert.Equal("Qualifikation", TextManager.GetText("Qualif"));
		});
	}

	[Fact]
	public void FontSizeAndFontFollowTheLanguage()
	{
		// Results are collected in loop order and compared together at the end.
		var scales = new List<float>();
		var fonts = new List<string>();
		foreach (SystemLanguage language in new[] { SystemLanguage.ChineseSimplified, SystemLanguage.Spanish, SystemLanguage.ChineseTraditional, SystemLanguage.Russian })
			inLanguage(language, _ =>
			{
				Loop.Reset();
				ResizeFontTranslation resize = null;
				UIFont font = null;
				Loop.Build(() =>
				{
					resize = new GameObject("label").AddComponent<ResizeFontTranslation>();
					// The scale starts at 2. ChineseSimplified with ChineseResize 50 gives 1,
					// Spanish with spanishResize 80 gives 1.6, and the other two stay at 2.
					resize.transform.localScale = new Vector3(2f, 2f, 1f);
					resize.ChineseResize = 50;
					resize.spanishResize = 80;
					font = new GameObject("font").AddComponent<UIFont>();
					var loader = new GameObject("fonts").AddComponent<LoadingFontsScript>();
					loader.listFontRef = new List<UIFont> { font };
					loader.listFontReplacement = new List<FontReplace>();
					// Each replacement GameObject is named after its tag, so font.replacement.name
					// shows which one was chosen. ChineseSimplified picks "zh-rcn", Spanish and
					// ChineseTraditional pick "en", and Russian picks "all2".
					foreach (string lng in new[] { "zh-rcn", "all2", "en" })
						loader.listFontReplacement.Add(new FontReplace { lng = lng, listFont = new List<UIFont> { new GameObject(lng).AddComponent<UIFont>() } });
				});
				Loop.Step(1);
				scales.Add(resize.transform.localScale.x);
				fonts.Add(font.replacement.name);
			});
		Assert.Equal(new[] { 1f, 1.6f, 2f, 2f }, scales);
		Assert.Equal(new[] { "zh-rcn", "en", "en", "all2" }, fonts);
	}
}
