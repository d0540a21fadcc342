/*
 * Loads translated strings from resource text files in msgid/msgstr form into a static table and
 * looks them up by key. The first access to Instance creates a GameObject with this component. It
 * loads the English files and copies them into defaultTextTable, then loads the file for the
 * device language into textTable. GetText tries the current table, then the English defaults, and
 * otherwise returns the key unchanged. All the tables are static, so every caller shares one
 * loaded language.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class TextManager : MonoBehaviour
{
	private static TextManager instance = null;
	private static Hashtable textTable = null;
	private static Hashtable defaultTextTable = null;
	public string lang = "en";
 	/// <summary>
 	/// Runs when AddComponent creates the component and maps the system language to a file suffix;
 	/// for example, ChineseTraditional gives "zh-rtw" and _filename "string-zh-rtw", while unlisted
 	/// languages use "en".
 	/// </summary>
 	private TextManager() {
        string country=AndroidPlugin.Core.getCountry();
		switch (Application.systemLanguage) {		
			case SystemLanguage.German: lang="de";break;
			case SystemLanguage.English: lang="en";break;
			case SystemLanguage.Spanish: lang="es";break;
			case SystemLanguage.French: lang="fr";break;
			case SystemLanguage.Indonesian: lang="id";break;
			case SystemLanguage.Japanese: lang="ja";break;
			case SystemLanguage.Korean: lang="ko";break;
			case SystemLanguage.Dutch: lang="nl";break;
			case SystemLanguage.Norwegian: lang="no";break;
			case SystemLanguage.Portuguese: lang="pt";break;
			case SystemLanguage.Russian: lang="ru";break;
			case SystemLanguage.Italian: lang="it";break;
			case SystemLanguage.Chinese: lang="zh-rcn";break;
			case SystemLanguage.ChineseSimplified:lang="zh-rcn";break;
			case SystemLanguage.ChineseTraditional:lang="zh-rtw";break;
			default: lang="en";break;
		}
		
		_filename="string-"+lang;
	}
	
	private static string _filename = string.Empty;

	
	// Singleton
	private static TextManager Instance
	{
		get
		{
			if(instance==null) 
			{
				// instance is assigned before the loads below, because LoadLanguageDefault and
				// LoadLanguage call GetInstance again and would otherwise create a second object.
				GameObject g = new GameObject( "Default TextManager" );
				instance = (TextManager) g.AddComponent( typeof( TextManager ) );
				
				// INTIIALIZE DEFAULT VALUES
				LoadLanguageDefault();
				
				if (defaultTextTable == null)
				{
					defaultTextTable = new Hashtable();
				}
				// COPY TABLE TO DEFAULT
				foreach (DictionaryEntry kvp in textTable)
				{
					object okey = kvp.Key;
					object oval = kvp.Value;
					// A key already present in the defaults keeps its first value.
					if (!defaultTextTable.Contains(okey)) 
					{
						defaultTextTable.Add(okey, oval);
					}			
				}
				// LOAD LANG FILE
				LoadLanguage(_filename);
			}
			return instance;
		}
 	}
	
	public static TextManager GetInstance()
	{
		return TextManager.Instance;
	}
	
	public static string GetLang()
	{
		return TextManager.Instance.lang;
	}

	public static bool LoadLanguage(string filename)
	{
		TextManager.GetInstance();
		
		if (filename == null)
		{
			// A null filename clears the table, after which GetText returns every key unchanged.
			textTable = null;
			return false;
		}
		
		if (textTable == null)
		{
			textTable = new Hashtable();
		}
		
		textTable.Clear ();
		// The language file loads before the common file, and duplicates keep their first value,
		// so the language file wins on any shared key.
		loadLanguageFileIntoTextTable("Languages/"+filename);
		loadLanguageFileIntoTextTable ("Languages/Common/common-" + GetLang());
		


		return true;
		
	}
	
	public static bool LoadLanguageDefault()
	{
		TextManager.GetInstance();
		if (textTable == null)
		{
			textTable = new Hashtable();
		}
		
		textTable.Clear ();
		// The same order applies here, so string-en wins over common-en on shared keys.
		loadLanguageFileIntoTextTable("Languages/string-en");
		loadLanguageFileIntoTextTable ("Languages/Common/common-en");
		
		return true;
		
	}

	private static void loadLanguageFileIntoTextTable(string fullpath ) {
		TextAsset asset = (TextAsset) Resources.Load(fullpath, typeof(TextAsset));
		
		if (asset == null) {
			Debug.Log ("[TextManager] " + fullpath + " file not found. Using default string-en instead");
            return;
		}
		
        StringReader input = new StringReader(asset.text);
		
		string msgid = null;
		string msgstr = null;
		
		string str;
		bool isLongLine = false;
        // Lines are trimmed except while a msgstr continues. A msgstr without an unescaped closing
        // quote starts a long value, and the following lines are appended until one ends with such
        // a quote. A blank or unrecognised line commits the pending pair.
        while ((str = input.ReadLine()) != null) {
			if (!isLongLine) {
				str = str.Trim();
			}
			
			if (str.StartsWith("msgid \"")) {
				// Strips the msgid prefix and its closing quote, so the line msgid "OK" gives OK.
				msgid = str.Substring(7, str.Length-8);
			} else if (str.StartsWith("msgstr \"")) {
				if (str.EndsWith("\"") && !str.EndsWith("\\\"")) {
					msgstr = str.Substring(8, str.Length-9);
					isLongLine = false;
				} else {
					// With no closing quote on this line, everything after the opening quote is
					// kept and later lines are appended.
					msgstr = str.Substring(8, str.Length-8);
					isLongLine = true;
				}
			} else if (isLongLine) {
				if (str.EndsWith("\"") && !str.EndsWith("\\\"")) {
					msgstr += str.Substring(0, str.Length-1);
					isLongLine = false;
				} else {
					msgstr += str.Substring(0, str.Length);
					isLongLine = true;
				}
			} else {
				// A msgid that has no msgstr yet stays pending and is replaced by the next msgid.
				if (msgid != null && msgstr != null) {
					isLongLine = false;
					
					if (!textTable.Contains(msgid)) {
						textTable.Add(msgid, msgstr);
					} else {
						 Debug.LogWarning ("DUPLICATE KEY " + msgid + ". IGNORING SECOND VALUE");
					}
				
					msgstr = null;
					msgid = null;
				}
			}
        }
		// The last entry may have no line after it.
		if (msgid != null && msgstr != null && !textTable.Contains(msgid)) {
			textTable.Add(msgid, msgstr);
		}
		
        input.Close();
    }
	
	/// <summary>
	/// Real newlines in the key are turned into backslash-n to match keys as stored in the files,
	/// and a non-empty value found in either table gets the reverse. A missing key or an empty
	/// value returns the key itself.
	/// </summary>
	public static string GetText(string key)
	{
		// SUBSTITUTE \\n WITH \n
		key = key.Replace("\n", "\\n");
		
		TextManager.GetInstance();
		
		if (key != null && textTable != null)
		{
			if (textTable.ContainsKey(key))
			{
				string val = (string)textTable[key];
				if(val.Length>0) {
					// SUBSTITUTE \\n WITH \n for saving non empty messages
					key = val.Replace("\\n", "\n");
				}
			}
			else if (defaultTextTable.ContainsKey(key))
			{
				string val = (string)defaultTextTable[key];
				if(val.Length>0) {
					// SUBSTITUTE \\n WITH \n for saving non empty messages
					key = val.Replace("\\n", "\n");
				}
			}
		}
		
		return key;
	}

}
