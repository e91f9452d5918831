/*
 * Asks a yes/no exit question with localized text. Open stores both callbacks, and each button
 * closes the popup before invoking its callback if one was given.
 */
using UnityEngine;

public class ExitPopup : JS.Popup
{
	[SerializeField] UnityEngine.UI.Text _msg;
	[SerializeField] UnityEngine.UI.Text _yesLabel;
	[SerializeField] UnityEngine.UI.Text _noLabel;

	System.Action m_OnYes;
	System.Action m_OnNo;

	//	---------------------------------

	public void Open(System.Action onYes, System.Action onNo)
	{
		m_OnYes = onYes;
		m_OnNo  = onNo;

		Lang.Set(_msg, "exit_popup_msg");
		Lang.Set(_yesLabel, "exit_popup_yes_btn");
		Lang.Set(_noLabel, "exit_popup_no_btn");

		Controller.Open();
	}

	//	=============================================================

	public void OnYesClicked()
	{
		Controller.Close();

		if (m_OnYes != null)
			m_OnYes();
	}

	public void OnNoClicked()
	{
		Controller.Close();

		if (m_OnNo != null)
			m_OnNo();
	}
}
