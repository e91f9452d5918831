/*
 * Runs the settings popup. Static labels are localized once on the first Open. Each Open loads the
 * stored music and effect volumes into the sliders, and slider moves are applied live through
 * SoundMng. The volumes are written to Data in one transaction on close. The Google sign-in
 * section is rebuilt from NetworkMng and SocialMng state on every Open, after each login attempt,
 * and on the server-login event while the popup is enabled. Save and load go through confirmation
 * popups before calling the server.
 */
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using JS;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json.Linq;
using System;

public class SettingPopup : Popup
{
	[SerializeField] Text _title;
	[SerializeField] Text _versionLabel;
	[SerializeField] Text _versionText;
	[SerializeField] Text _musicLabel;
	[SerializeField] Text _effectLabel;
    [SerializeField] Text _googleLabel;
	[SerializeField] Button _googleBtn;
	[SerializeField] Text _googleBtnLabel;
	[SerializeField] Text _googleIdText;
	[SerializeField] Text _dataLabel;
	[SerializeField] Text _saveBtnLabel;
	[SerializeField] Text _loadBtnLabel;
	[SerializeField] Text _lastSaveDate;

	[SerializeField] Slider _bgmSlider;
	[SerializeField] Slider _soundSlider;

	[SerializeField] Text _languageLabel;
	[SerializeField] Text _currentLanguage;
	[SerializeField] LanguageChangePopup _languageChangePopup;

    /// <summary>
    /// Ensures Init's one-time label setup runs only on the first Open.
    /// </summary>
    bool firstOpened = true;

	#region public method

    public void Open()
    {
        if(firstOpened)
        {
            firstOpened = false;
            Init();
        }

		_bgmSlider.value = Data.BgmVolume;
		_soundSlider.value = Data.SoundVolume;

		UpdateLoginRelatedUI();

        Controller.Open();
    }

    #endregion

    #region private method

    void Init()
    {
		Lang.Set(_title, "setting_popup_title");
		Lang.Set(_versionLabel, "setting_popup_version");
		// Shows the application's version string as it is, without localization.
		_versionText.text = Application.version;
		Lang.Set(_musicLabel, "setting_popup_music");
		Lang.Set(_effectLabel, "setting_popup_effect");
        // The literal "Google" is set as the section label and is not looked up as a key.
        Lang.SetString(_googleLabel, "Google");
		Lang.Set(_dataLabel, "setting_popup_data");
		Lang.Set(_saveBtnLabel, "setting_popup_save_btn");
		Lang.Set(_loadBtnLabel, "setting_popup_load_btn");

		Lang.Set(_languageLabel, "setting_popup_language");
		Lang.SetString(_currentLanguage, LanguageCell.GetLanguageString(Lang._Language));
    }

	void OnEnable()
	{
		// Subscribed while enabled and removed in OnDisable, so a hidden popup gets no login
		// updates and the handler is never added twice.
		NetworkMng.OnServerLoggedIn += UpdateLoginRelatedUI;
	}

	void OnDisable()
	{
		NetworkMng.OnServerLoggedIn -= UpdateLoginRelatedUI;
	}

	/// <summary>
	/// Everything is reset first: the button is disabled and the texts are cleared. When logged in
	/// to the server, it shows connected, the Play id, and the last backup time if there is one.
	/// When signed in to Google only, the button stays disabled with a connecting label while a
	/// login response is pending, and is enabled for sign-in otherwise. With no Google sign-in,
	/// only the enabled sign-in button remains.
	/// </summary>
	void UpdateLoginRelatedUI()
	{
		bool serverLoggedIn = NetworkMng.LoggedIn;
		bool googleSignedIn = SocialMng.instance.GoogleSignedIn;

		_googleBtn.interactable = false;
		_googleBtnLabel.text = string.Empty;
		_googleIdText.text = string.Empty;
		_lastSaveDate.text = string.Empty;

		if(serverLoggedIn)
		{
			Lang.Set(_googleBtnLabel, "setting_popup_google_connected");
			_googleIdText.text = SocialMng.instance.GetGooglePlayId();

			if(NetworkMng.ExistsBackupData)
			{
				// The backup time is converted to local time and printed as year.month.day and
				// 24-hour time after the localized label.
				DateTime backupTime = NetworkMng.BackupTime.ToLocalTime();
                Lang.SetString(_lastSaveDate, string.Format("{0} : {1}", Lang.Get("setting_popup_last_save_time"), backupTime.ToString("yyyy.MM.dd HH:mm:ss")));
			}
		}
		else
		{
			if(googleSignedIn)
			{
				if(NetworkMng.waitingLoginResponse)
				{
					Lang.Set(_googleBtnLabel, "setting_popup_connecting");
				}
				else
				{
					_googleBtn.interactable = true;
					Lang.Set(_googleBtnLabel, "setting_popup_google_signin");
				}

				_googleIdText.text = SocialMng.instance.GetGooglePlayId();
			}
			else
			{
				_googleBtn.interactable = true;
				Lang.Set(_googleBtnLabel, "setting_popup_google_signin");
			}
		}
	}

	/// <summary>
	/// Both slider values are written in one transaction before the popup closes.
	/// </summary>
	public void OnClosed()
	{
		DataMgr.Inst.RunInTransaction(() => {

			Data.SetBgmVolume(_bgmSlider.value, true);
			Data.SetSoundVolume(_soundSlider.value, true);
		});

		Controller.Close();
	}

	/// <summary>
	/// Live preview only. The value is saved to Data only in OnClosed.
	/// </summary>
	public void OnBgmVolumeChanged()
	{
		SoundMng.instance.SetBgmVolume(_bgmSlider.value);
	}

	public void OnSoundVolumeChanged()
	{
		SoundMng.instance.SetSoundVolume(_soundSlider.value);
	}

	/// <summary>
	/// Follows the same state checks as UpdateLoginRelatedUI. When already logged in, it only
	/// redraws. When signed in to Google, it starts the server login unless one is pending.
	/// Otherwise it runs the Google login first and logs in to the server only on success, with a
	/// failure notice otherwise.
	/// </summary>
	public void OnGoogleSignInClicked()
	{
		bool serverLoggedIn = NetworkMng.LoggedIn;
		bool googleSignedIn = SocialMng.instance.GoogleSignedIn;

		if(serverLoggedIn)
		{
			UpdateLoginRelatedUI();
		}
		else
		{
			if(googleSignedIn)
			{
				if(NetworkMng.waitingLoginResponse == false)
				{
					LoginToServer();
				}
			}
			else
			{
				SocialMng.instance.CallGooglePlayLogin((bool success) => {

					if(success)
					{
						LoginToServer();
					}
					else
					{
						FloatingText.ShowNoti(Lang.Get("setting_popup_google_login_fail"));
					}
				});
			}
		}
	}

	/// <summary>
	/// Both outcomes redraw the login section first. A network error gets the shared network
	/// message, and any other error type gets the generic login-failure text.
	/// </summary>
	void LoginToServer()
	{
		NetworkMng.CallLoginApi(true, () => {

			UpdateLoginRelatedUI();
			FloatingText.ShowNoti(Lang.Get("setting_popup_login_success"));

		}, (NetworkMng.ErrorType errorType) => {

			UpdateLoginRelatedUI();

			string errorMsg;

			if(errorType.Equals(NetworkMng.ErrorType.NetworkError))
			{
				errorMsg = Lang.Get("network_error_msg");
			}
			else
			{
				errorMsg = Lang.Get("setting_popup_login_fail");
			}

			FloatingText.ShowNoti(errorMsg);
		});
	}

	/// <summary>
	/// Saving needs a server login and a confirmation. Null or empty user JSON ends in the failure
	/// popup without calling the server. After a successful save the login section is redrawn, so
	/// the last-save line reflects NetworkMng's current backup state.
	/// </summary>
	public void OnSaveClicked()
	{
		bool loggedIn = NetworkMng.LoggedIn;

		if(loggedIn)
		{
			string msg = Lang.Get("setting_save_confirm_popup_msg");
			string okBtnLabel = Lang.Get("setting_save_confirm_popup_yes_btn");
			string cancelBtnLabel = Lang.Get("setting_save_confirm_popup_no_btn");

			CommonPopup.Open(true, msg, okBtnLabel, () => {

				string userDataJsonString = Data.GetUserDataJsonString();
				
		        debug.Log(userDataJsonString);

				if(string.IsNullOrEmpty(userDataJsonString))
				{
					OpenResultPopup(Lang.Get("setting_save_result_popup_fail_msg"));
					return;
				}

				NetworkMng.CallSaveApi(userDataJsonString, () => {

					OpenResultPopup(Lang.Get("setting_save_result_popup_success_msg"), Lang.Get("setting_save_result_popup_ok_btn"), null);

					UpdateLoginRelatedUI();

				}, (NetworkMng.ErrorType errorType) => {

					if(errorType.Equals(NetworkMng.ErrorType.NetworkError))
					{
						OpenResultPopup(Lang.Get("network_error_msg"));
					}
					else
					{
						OpenResultPopup(Lang.Get("setting_save_result_popup_fail_msg"));
					}
					
				});

			}, cancelBtnLabel, () => {

            });
		}
		else
		{
			string msg = Lang.Get("setting_popup_login_needed");
			string okBtnLabel = Lang.Get("common_ok");

			CommonPopup.Open(true, msg, okBtnLabel, () => {

            }, null, null);
		}
	}

	/// <summary>
	/// Loading needs a server login and an existing backup, and each missing step gets its own
	/// message. Once confirmed, the downloaded data must pass the app-version check and then the
	/// server-items check. Otherwise a message is shown and the app keeps running. User data and
	/// licenses are each loaded even if the other fails, and either result quits the app from the
	/// popup's OK button.
	/// </summary>
	public void OnLoadClicked()
	{
		bool loggedIn = NetworkMng.LoggedIn;
		bool existsBackupData = NetworkMng.ExistsBackupData;

		if(loggedIn)
		{
			if(existsBackupData)
			{
				string msg = Lang.Get("setting_load_confirm_popup_msg");
				string okBtnLabel = Lang.Get("setting_load_confirm_popup_yes_btn");
				string cancelBtnLabel = Lang.Get("setting_load_confirm_popup_no_btn");

				CommonPopup.Open(true, msg, okBtnLabel, () => {

	                NetworkMng.CallLoadApi((JObject saveData, List<InAppLicenseItemInfo> licenses) => {

						if(Data.IsCompatibleAppVersion(saveData))
						{
							if(Data.IsServerItemsUpToDate(saveData))
							{
								bool loadSuccess = Data.LoadUserDataFromJObject(saveData);
								bool licenseLoadSuccess = Data.LoadLicenses(licenses);

								if(loadSuccess && licenseLoadSuccess)
								{
									OpenResultPopup(
										Lang.Get("setting_load_result_popup_success_msg"),
										Lang.Get("setting_load_result_popup_ok_btn"),
										() => {

											Util.QuitApplication();
										});
								}
								else
								{
									OpenResultPopup(
										Lang.Get("setting_load_result_popup_fail_msg"),
										Lang.Get("setting_load_result_popup_ok_btn"),
										() => {

											Util.QuitApplication();
										});
								}
							}
							else
							{
								OpenResultPopup(Lang.Get("setting_load_result_popup_more_recent_than_server_msg"));
							}
						}
						else
						{
							OpenResultPopup(Lang.Get("setting_load_result_popup_app_update_needed_msg"));
						}
	                    
	                }, (NetworkMng.ErrorType errorType) => {

						if(errorType.Equals(NetworkMng.ErrorType.NetworkError))
						{
							OpenResultPopup(Lang.Get("network_error_msg"));
						}
						else
						{
							OpenResultPopup(Lang.Get("setting_load_result_popup_fail_msg"));
						}
	                });

	            }, cancelBtnLabel, () => {

	            });
			}
			else
			{
				string msg = Lang.Get("setting_load_result_popup_no_saved_data_msg");
				string okBtnLabel = Lang.Get("common_ok");

				CommonPopup.Open(true, msg, okBtnLabel, () => {

	            }, null, null);
			}
		}
		else
		{
			string msg = Lang.Get("setting_popup_login_needed");
			string okBtnLabel = Lang.Get("common_ok");

			CommonPopup.Open(true, msg, okBtnLabel, () => {

            }, null, null);
		}
	}

	public void OnLanguageChangeButtonClicked()
	{
		_languageChangePopup.Open();
	}

	/// <summary>
	/// A null or empty label falls back to the common OK text, and a null action becomes an empty
	/// delegate.
	/// </summary>
	void OpenResultPopup(string msg, string btnLabel = null, Action onOkBtnClicked = null)
	{
		if(string.IsNullOrEmpty(btnLabel)) btnLabel = Lang.Get("common_ok");

		Action okAction = onOkBtnClicked != null ? onOkBtnClicked : () => {};

		CommonPopup.Open(false, msg, btnLabel, okAction, null, null);
	}

	#endregion
}
