using UnityEngine;
using System.Collections;
using System.Text;
using DarkTonic.MasterAudio;
using TMPro;
using I2.Loc;
using UnityEngine.UI;

public class LobbyOption : MonoBehaviour {

	public Sprite[] GraphicSprites;
	public Sprite	BGMOnSprite;
	public Sprite	BGMOffSprite;
	public Sprite	SFXOnSprite;
	public Sprite	SFXOffSprite;

	GameObject	_options;
	GameObject	_languagePanel;
	GameObject	_staffPanel;

	Image		_imgGraphicIcon;
	Image		_imgBGMIcon;
	Image		_imgSFXIcon;

	TextMeshProUGUI		_txtGraphicQuality;
	TextMeshProUGUI		_txtBGM;
	TextMeshProUGUI		_txtSFX;

	void Awake () {

		Transform trans = transform.FindChild ("Options");
		if (trans != null) {
			_options = trans.gameObject;
		}

		trans = transform.FindChild ("Language");
		if (trans != null) {
			_languagePanel = trans.gameObject;
		}

		trans = transform.FindChild ("Staff");
		if (trans != null) {
			_staffPanel = trans.gameObject;
		}

		// Graphic옵션 초기화.
		InitializeGraphicPanel ();

		// 사운드옵션 초기화.
		InitializeSoundPanel ();
	}

	public void ShowPanel () {
		StopAllCoroutines ();
		StartCoroutine (BGFadeInProcess ());

		StartCoroutine (SlidePanel (true));

		UpdateGraphicQualityButton (QualitySettings.GetQualityLevel ());

		UpdateBGMPanel ();

		UpdateSFXPanel ();

	}
	public void HidePanel () {

		HideLanguagePanel ();

		HideStaffPanel ();

		StopAllCoroutines ();
		StartCoroutine (BGFadeOutProcess ());
		StartCoroutine (SlidePanel (false));
	}

	public bool IsOpenPanel () {

		if (_options != null) {
			return _options.activeInHierarchy;
		}

		return false;
	}

	public void HidePanelAutomatically () {

		if (_staffPanel != null && _staffPanel.activeInHierarchy == true) {
			HideStaffPanel ();
		}
		else if (_languagePanel != null && _languagePanel.activeInHierarchy == true) {
			HideLanguagePanel ();
		}
		else {
			HidePanel ();
		}
	}

	public void ToggleGraphicQuality () {
		
		int quality 	= QualitySettings.GetQualityLevel () + 1;
		if (quality > 2) {
			quality = 0;
		}

		QualitySettings.SetQualityLevel (quality);

		UpdateGraphicQualityButton (quality);
		
		CoreManager.Instance.SaveGraphicOption (quality);
	}
	void InitializeGraphicPanel () {

		Transform trans 		= transform.FindChild ("Options/Panel/Graphic/Quality/Text");
		if (trans != null) {
			_txtGraphicQuality	= trans.GetComponent<TextMeshProUGUI> ();
		}

		trans 				= transform.FindChild ("Options/Panel/Graphic/Quality/Icon");
		if (trans != null) {
			_imgGraphicIcon	= trans.GetComponent<Image> ();
		}
	}
	void UpdateGraphicQualityButton (int quality) {
		switch (quality) {
		case 0:
			if (_txtGraphicQuality != null) {
				_txtGraphicQuality.SetText (ScriptLocalization.Lobby.option_graphic_low);
			}
			if (_imgGraphicIcon != null && GraphicSprites != null && GraphicSprites.Length > 0) {
				_imgGraphicIcon.sprite = GraphicSprites [0];
			}
			break;
		case 1:
			if (_txtGraphicQuality != null) {
				_txtGraphicQuality.SetText (ScriptLocalization.Lobby.option_graphic_mid);
			}
			if (_imgGraphicIcon != null && GraphicSprites != null && GraphicSprites.Length > 1) {
				_imgGraphicIcon.sprite = GraphicSprites [1];
			}
			break;
		case 2:
			if (_txtGraphicQuality != null) {
				_txtGraphicQuality.SetText (ScriptLocalization.Lobby.option_graphic_high);
			}
			if (_imgGraphicIcon != null && GraphicSprites != null && GraphicSprites.Length > 2) {
				_imgGraphicIcon.sprite = GraphicSprites [2];
			}
			break;
		default:
			break;
		}
	}
	public void ToggleBGM () {

		bool mute 					= MasterAudio.PlaylistsMuted;
		MasterAudio.PlaylistsMuted 	= mute ? false : true;

		UpdateBGMPanel ();
		
		CoreManager.Instance.SaveBGMOption (MasterAudio.PlaylistsMuted);
	}
	public void ToggleSFX () {
		bool mute 					= MasterAudio.MixerMuted;
		MasterAudio.MixerMuted 		= mute ? false : true;

		UpdateSFXPanel ();
		
		CoreManager.Instance.SaveSFXOption (MasterAudio.MixerMuted);
	}
	void InitializeSoundPanel () {

		Transform trans 		= transform.FindChild ("Options/Panel/Sound/BGM/Icon");
		if (trans != null) {
			_imgBGMIcon 		= trans.GetComponent<Image> ();
		}
		trans 					= transform.FindChild ("Options/Panel/Sound/BGM/Text");
		if (trans != null) {
			_txtBGM 			= trans.GetComponent<TextMeshProUGUI> ();
		}

		trans 					= transform.FindChild ("Options/Panel/Sound/SFX/Icon");
		if (trans != null) {
			_imgSFXIcon 		= trans.GetComponent<Image> ();
		}
		trans 					= transform.FindChild ("Options/Panel/Sound/SFX/Text");
		if (trans != null) {
			_txtSFX 			= trans.GetComponent<TextMeshProUGUI> ();
		}
	}
	void UpdateBGMPanel () {

		StringBuilder stringBuilder 	= ResourceManager.Instance.StringBuilder;

		bool mute 						= MasterAudio.PlaylistsMuted;
		string onOff;
		onOff 							= mute ? "Off" : "On";

		if (_txtBGM != null && stringBuilder != null) {
			stringBuilder.Length = 0;
			stringBuilder.AppendFormat ("{0}\n{1}", ScriptLocalization.Lobby.option_sound_music, onOff);
			_txtBGM.SetText (stringBuilder.ToString ());
		}
		if (_imgBGMIcon != null) {
			_imgBGMIcon.sprite = mute ? BGMOffSprite : BGMOnSprite;
		}
	}
	void UpdateSFXPanel () {
		StringBuilder stringBuilder 	= ResourceManager.Instance.StringBuilder;

		bool mute 						= MasterAudio.MixerMuted;
		string onOff;
		onOff 							= mute ? "Off" : "On";
		
		if (_txtSFX != null && stringBuilder != null) {
			stringBuilder.Length = 0;
			stringBuilder.AppendFormat ("{0}\n{1}", ScriptLocalization.Lobby.option_sound_sfx, onOff);
			_txtSFX.SetText (stringBuilder.ToString ());
		}
		if (_imgSFXIcon != null) {
			_imgSFXIcon.sprite = mute ? SFXOffSprite : SFXOnSprite;
		}
	}

	public void ShowLanguagePanel () {
		if (_languagePanel != null) {
			_languagePanel.SetActive (true);
		}
	}
	public void HideLanguagePanel () {
		if (_languagePanel != null) {
			_languagePanel.SetActive (false);
		}
	}

	public void SetLanguage (string language) {
		LocalizationManager.CurrentLanguage = language;

		CoreManager.Instance.SaveLanguageOption (LocalizationManager.CurrentLanguage);

		HideLanguagePanel ();
	}

	public void ShowStaffPanel () {
		if (_staffPanel != null) {
			_staffPanel.SetActive (true);
		}
	}
	public void HideStaffPanel () {
		if (_staffPanel != null) {
			_staffPanel.SetActive (false);
		}
	}

	public void OnClickFacebookPage () {
		Application.OpenURL ("https://www.facebook.com/examplestudio/");
	}
	public void OnClickTwitter () {
		Application.OpenURL ("https://twitter.com/ExampleStudioGames");
	}
	public void OnClickTumblr () {
		Application.OpenURL ("https://blog.examplestudio.example/");
	}
	//구글 플레이 로그인
	public void LoginGooglePlay () {
		
		#if UNITY_ANDROID

		if (Social.localUser.authenticated == false) {

			Social.localUser.Authenticate ((bool success) => {
				});
			
		}
		else if (Social.localUser.authenticated == true) {

			((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
		}
		
		#endif
	}
	//Achievements UI 를 보여줍니다.
	public void ShowAchievementsUI () {

		#if UNITY_ANDROID
		Social.ShowAchievementsUI ();
		#endif
	}

	public void ShowLeaderBoardUI () {

		#if UNITY_ANDROID
		Social.ShowLeaderboardUI ();
		#endif
	}

	IEnumerator BGFadeInProcess () {

		yield return null;
	}
	IEnumerator BGFadeOutProcess () {
		
		yield return null;
	}
	IEnumerator SlidePanel (bool enter) {

		_options.SetActive (enter);

		yield return null;
	}

	public void OnModifyLocalizationGraphicQuality () {
		if (string.IsNullOrEmpty (Localize.MainTranslation)) {
			return;
		}

		int quality 	= QualitySettings.GetQualityLevel ();

		switch (quality) {
		case 0:
			Localize.MainTranslation = ScriptLocalization.Lobby.option_graphic_low;
			break;
		case 1:
			Localize.MainTranslation = ScriptLocalization.Lobby.option_graphic_mid;
			break;
		case 2:
			Localize.MainTranslation = ScriptLocalization.Lobby.option_graphic_high;
			break;
		default:
			break;
		}
	}
	public void OnModifyLocalizationSoundMusic () {
		if (string.IsNullOrEmpty (Localize.MainTranslation)) {
			return;
		}

		StringBuilder stringBuilder 	= ResourceManager.Instance.StringBuilder;
		if (stringBuilder == null) {
			return;
		}

		bool mute 						= MasterAudio.PlaylistsMuted;
		string onOff;
		onOff 							= mute ? "Off" : "On";

		stringBuilder.Length = 0;
		stringBuilder.AppendFormat ("{0}\n{1}", ScriptLocalization.Lobby.option_sound_music, onOff);

		Localize.MainTranslation = stringBuilder.ToString ();
	}
	public void OnModifyLocalizationSoundSFX () {
		if (string.IsNullOrEmpty (Localize.MainTranslation)) {
			return;
		}
		
		StringBuilder stringBuilder 	= ResourceManager.Instance.StringBuilder;
		if (stringBuilder == null) {
			return;
		}
		
		bool mute 						= MasterAudio.MixerMuted;
		string onOff;
		onOff 							= mute ? "Off" : "On";
		
		stringBuilder.Length = 0;
		stringBuilder.AppendFormat ("{0}\n{1}", ScriptLocalization.Lobby.option_sound_sfx, onOff);
		
		Localize.MainTranslation = stringBuilder.ToString ();
	}
}
