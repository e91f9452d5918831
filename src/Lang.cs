/*
 * Localizes text. The static constructor loads two fonts and reads the saved language, or the
 * device language if none is saved. It maps that to a supported language and builds an id-to-text
 * map from the "string" resource table, using the matching language column. Get looks up text,
 * while Set and SetString write it into a UI Text and apply the font for the current language.
 * ChangeLanguageSetting saves the new language and rebuilds the map; texts already on screen keep
 * their old contents until set again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Lang
{
	public static SystemLanguage _Language = SystemLanguage.Unknown;

	private static Font sFont1;

	private static Font sFont2;

	/// <summary>
	/// Keys are matched ignoring case, so ids differing only in case count as duplicates.
	/// </summary>
	private static Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

	public static readonly SystemLanguage[] supportedLanguages = new SystemLanguage[]
	{
		SystemLanguage.English,
		SystemLanguage.Korean,
		SystemLanguage.Japanese,
		SystemLanguage.ChineseSimplified,
		SystemLanguage.ChineseTraditional,
		SystemLanguage.Spanish,
		SystemLanguage.Thai,
		SystemLanguage.Vietnamese
	};

	private static string languageSettingKey = "language_setting";

	static Lang()
	{
		sFont1 = Resources.Load<Font>("Fonts/SDSwaggerTTF");
		sFont2 = Resources.Load<Font>("Fonts/NotoMono-Regular");
		_Language = LoadLanguageSetting();
		LoadStrings();
	}

	private static void LoadStrings()
	{
		map.Clear();
		StringTable stringTable = new StringTable();
		stringTable.Load(Resources.Load<TextAsset>("string"));
		foreach (StringTable.Row item in stringTable.GetRowList())
		{
			// When an id repeats, the first row wins and later rows are skipped.
			if (map.ContainsKey(item.Id))
			{
				continue;
			}
			string text = string.Empty;
			switch (_Language)
			{
			case SystemLanguage.English:
				text = item.English;
				break;
			case SystemLanguage.Korean:
				text = item.Korean;
				break;
			case SystemLanguage.Japanese:
				text = item.Japanese;
				break;
			case SystemLanguage.Vietnamese:
				text = item.Vietnamese;
				break;
			case SystemLanguage.Thai:
				text = item.Thai;
				break;
			case SystemLanguage.ChineseSimplified:
				text = item.ChineseSimplified;
				break;
			case SystemLanguage.Spanish:
				text = item.Spanish;
				break;
			case SystemLanguage.ChineseTraditional:
				text = item.ChineseTraditional;
				break;
			default:
				text = item.English;
				break;
			}
			// An empty translation falls back to the English column.
			if (string.IsNullOrEmpty(text))
			{
				text = item.English;
			}
			map.Add(item.Id, text);
		}
	}

	/// <summary>
	/// Generic Chinese becomes Simplified Chinese; any other unsupported language becomes English.
	/// </summary>
	private static SystemLanguage ToSupportedLanguage(SystemLanguage language)
	{
		if (Array.Exists(supportedLanguages, (SystemLanguage x) => x.Equals(language)))
		{
			return language;
		}
		if (language.Equals(SystemLanguage.Chinese))
		{
			return SystemLanguage.ChineseSimplified;
		}
		return SystemLanguage.English;
	}

	private static void SaveLanguageSetting(SystemLanguage language)
	{
		language = ToSupportedLanguage(language);
		_Language = language;
		PlayerPrefs.SetInt(languageSettingKey, (int)language);
		PlayerPrefs.Save();
	}

	private static SystemLanguage LoadLanguageSetting()
	{
		// A saved value wins over the device language and is normalized the same way, so an
		// unsupported stored value also falls back.
		SystemLanguage language = !PlayerPrefs.HasKey(languageSettingKey) ? Application.systemLanguage : (SystemLanguage)PlayerPrefs.GetInt(languageSettingKey);
		return ToSupportedLanguage(language);
	}

	public static void ChangeLanguageSetting(SystemLanguage language)
	{
		SaveLanguageSetting(language);
		LoadStrings();
	}

	/// <summary>
	/// An unknown id gives an empty string, so a missing id shows a blank label.
	/// </summary>
	public static string Get(string stringId)
	{
		if (map.ContainsKey(stringId))
		{
			return map[stringId];
		}
		return string.Empty;
	}

	public static void Set(Text textUi, string stringId, params object[] args)
	{
		// The text is a format string, so braces in it are placeholders, and fewer args than
		// placeholders throws FormatException.
		textUi.text = string.Format(Get(stringId), args);
		SetFont(textUi);
	}

	public static void SetString(Text textUi, string str)
	{
		textUi.text = str;
		SetFont(textUi);
	}

	/// <summary>
	/// Unknown serves as "no override", which makes the current language apply.
	/// </summary>
	public static void SetFont(Text textUi, SystemLanguage forcedLanguage = SystemLanguage.Unknown)
	{
		SystemLanguage language = (forcedLanguage.Equals(SystemLanguage.Unknown) ? _Language : forcedLanguage);
		textUi.font = GetFont(language);
	}

	/// <summary>
	/// English and Korean share the first font, and every other language uses the second.
	/// </summary>
	private static Font GetFont(SystemLanguage language)
	{
		if (language.Equals(SystemLanguage.English) || language.Equals(SystemLanguage.Korean))
		{
			return sFont1;
		}
		return sFont2;
	}
}
