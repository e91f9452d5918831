/*
 * A popup that lists languages. Init runs on the first open and fills each cell from
 * Lang.supportedLanguages. Picking a language saves the setting and reloads the main scene.
 */
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using JS;

public class LanguageChangePopup : Popup 
{
	[SerializeField] private Text _title = null;
	
	[SerializeField] private LanguageCell[] _languageCells = null;
	
	private bool firstOpen = true;
	
	public void Open()
	{
		if (firstOpen) {
			firstOpen = false;
			Init();
		}
		
		Controller.Open();
	}
	
	private void Init()
	{
		Lang.Set(_title, "setting_popup_language");
		
		for (int i = 0; i < _languageCells.Length; i++) {
			// Cells are paired with supported languages by index, so the list needs at least as
			// many entries as there are cells.
			SystemLanguage lang = Lang.supportedLanguages[i];
			_languageCells[i].Init(lang, lang.Equals(Lang._Language), OnLanguageSelected);
		}
	}
	
	public void OnLanguageSelected(SystemLanguage language)
	{
		Lang.ChangeLanguageSetting(language);
		Util.LoadScene(Util.SceneType.Main);
	}
}
