/*
 * A pause popup. Open stores the resume and home callbacks, sets the title and opens the popup.
 * Each button closes the popup first, then runs its callback if one was given.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePopup : JS.Popup
{
	[SerializeField] Text _title;

	System.Action m_OnResume;
	System.Action m_OnHome;

	//	---------------------------------

	public void Open(System.Action onResume, System.Action onHome)
	{
		m_OnResume = onResume;
		m_OnHome   = onHome;

		Lang.Set(_title, "pause_popup_title");

		Controller.Open();
	}

	//	=============================================================

	public void OnResumeClicked()
	{
		Controller.Close();

		if (m_OnResume != null)
			m_OnResume();
	}

	public void OnHomeClicked()
	{
		Controller.Close();

		if (m_OnHome != null)
			m_OnHome();
	}
}
