/*
 * One button in the language list. It shows a language's native name in that language's font. The
 * current language's cell gets a highlight sprite and is disabled. Other cells send their language
 * to the selection callback when clicked.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using JS;

public class LanguageCell : MonoBehaviour
{
	[SerializeField] private Text _text = null;
	[SerializeField] private Button _button = null;

	[SerializeField] private Sprite _currentLanguageSprite = null;

	private SystemLanguage language;
	private bool isCurrentLanguage;

	private Action<SystemLanguage> m_OnSelected;
	
	public void Init(SystemLanguage language, bool isCurrentLanguage, Action<SystemLanguage> onSelected) 
	{
		this.language          = language;
		this.isCurrentLanguage = isCurrentLanguage;
		
		this.m_OnSelected      = onSelected;
		
		Lang.SetString(_text, GetLanguageString(language));
		// The font is set per language so each native name renders in a font that supports its
		// script.
		Lang.SetFont(_text, language);
		
		// Non-current cells keep their prefab sprite and interactable state, because nothing here
		// resets them.
		if (isCurrentLanguage) {
			_button.image.sprite = _currentLanguageSprite;
			_button.interactable = false;
		}
	}
	
	public void OnSelected()
	{
		if (m_OnSelected != null) {
			m_OnSelected(this.language);
		}
	}
	
	public static string GetLanguageString(SystemLanguage language)
	{
		switch (language) {
		case SystemLanguage.English 	: return "English" ;
		case SystemLanguage.Korean 		: return "한국어"    ;
		case SystemLanguage.Japanese	: return "日本語"    ;
		case SystemLanguage.ChineseSimplified: return "简体中文" ;
		case SystemLanguage.ChineseTraditional: return "繁體中文" ;
		case SystemLanguage.Spanish		: return "Español" ;
		case SystemLanguage.Thai		: return "ไทย" ;
		case SystemLanguage.Vietnamese	: return "Tiếng Việt" ;
		// Unlisted languages return an empty name.
		default: return string.Empty;
		}
	}
}
