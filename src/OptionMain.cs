/*
 * Options screen that shows and edits sound volumes, on/off switches for BGM, SE, voice and
 * notifications, and the battle camera view, all held in Options values. Each choice is drawn as
 * paired GameObjects: a P object shown for the selected state and an N object for the unselected
 * one. The UI calls CameraButtonClick, VolumeClick and OnOffButtonClick with the string names of
 * the pressed button and its group. Start copies the stored values into the labels and button
 * pairs and records the notification setting. BeforeExitScene compares the current setting against
 * that record to decide what must happen before the screen closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionMain : BelradorUIMain
{
	#region define

	/// <summary>
	/// Volume steps run from 1 to 10 inclusive. The up and down methods stop at these bounds rather
	/// than wrapping around.
	/// </summary>
	private const int VOLUME_MIN = 1;
	private const int VOLUME_MAX = 10;

	#endregion

	#region member

	[SerializeField]
	private GameObject m_cameraFarButtonP;		// camera far ON button

	[SerializeField]
	private GameObject m_cameraFarButtonN;		// camera far OFF button

	[SerializeField]
	private GameObject m_cameraMiddleButtonP;	// camera Middle ON button

	[SerializeField]
	private GameObject m_cameraMiddleButtonN;	// camera Middle OFF button

	[SerializeField]
	private GameObject m_cameraNearButtonP;		// camera Near ON button

	[SerializeField]
	private GameObject m_cameraNearButtonN;		// camera Near OFF button

	[SerializeField]
	private UILabel m_bgmValue;					// bgm volume

	[SerializeField]
	private GameObject m_bgmOnButtonP;			// bgm ON button

	[SerializeField]
	private GameObject m_bgmOnButtonN;			// bgm ON button

	[SerializeField]
	private GameObject m_bgmOffButtonP;			// bgm OFF button

	[SerializeField]
	private GameObject m_bgmOffButtonN;			// bgm OFF button

	[SerializeField]
	private UILabel m_seValue;					// se volume

	[SerializeField]
	private GameObject m_seOnButtonP;			// se ON button

	[SerializeField]
	private GameObject m_seOnButtonN;			// se ON button

	[SerializeField]
	private GameObject m_seOffButtonP;			// se OFF button

	[SerializeField]
	private GameObject m_seOffButtonN;			// se OFF button

	[SerializeField]
	private UILabel m_voiceValue;				// voice volume

	[SerializeField]
	private GameObject m_voiceOnButtonP;		// voice ON button

	[SerializeField]
	private GameObject m_voiceOnButtonN;		// voice ON button

	[SerializeField]
	private GameObject m_voiceOffButtonP;		// voice OFF button

	[SerializeField]
	private GameObject m_voiceOffButtonN;		// voice OFF button

	[SerializeField]
	private GameObject m_notificationOnButtonP;	// Notification ON button

	[SerializeField]
	private GameObject m_notificationOnButtonN;	// Notification ON button

	[SerializeField]
	private GameObject m_notificationOffButtonP;// Notification OFF button

	[SerializeField]
	private GameObject m_notificationOffButtonN;// Notification OFF button

	/// <summary>
	/// The notification setting as it was when Start finished. BeforeExitScene compares against it
	/// to detect a change.
	/// </summary>
	private bool m_initialNotificationState;

	#endregion

	#region method

	protected override void Awake()
	{
		base.Awake();
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		// A further frame is waited after the base Start before the stored options are read.
		yield return null;

		m_bgmValue.text = Options.BGM.Volume.Value.ToString();
		m_seValue.text = Options.SE.Volume.Value.ToString();
		m_voiceValue.text = Options.Voice.Volume.Value.ToString();

		// Values 2, 1 and 0 select far, middle and near. Each case shows the P object of the
		// chosen view and the N objects of the other two. Any other value leaves every camera
		// button as it was set in the scene.
		switch (Options.Battle.CameraView.Value)
		{
		case 2://FAR
			m_cameraFarButtonN.SetActive(false);
			m_cameraFarButtonP.SetActive(true);

			m_cameraMiddleButtonN.SetActive(true);
			m_cameraMiddleButtonP.SetActive(false);

			m_cameraNearButtonN.SetActive(true);
			m_cameraNearButtonP.SetActive(false);
			break;

		case 1://MIDDLE
			m_cameraFarButtonN.SetActive(true);
			m_cameraFarButtonP.SetActive(false);
			
			m_cameraMiddleButtonN.SetActive(false);
			m_cameraMiddleButtonP.SetActive(true);
			
			m_cameraNearButtonN.SetActive(true);
			m_cameraNearButtonP.SetActive(false);
			break;

		case 0:
			m_cameraFarButtonN.SetActive(true);
			m_cameraFarButtonP.SetActive(false);
			
			m_cameraMiddleButtonN.SetActive(true);
			m_cameraMiddleButtonP.SetActive(false);
			
			m_cameraNearButtonN.SetActive(false);
			m_cameraNearButtonP.SetActive(true);
			break;
		}

		// BGM
		BgmOnOffState(Options.BGM.On.Value);
		// SE
		SeOnOffState(Options.SE.On.Value);
		// Voice
		VoiceOnOffState(Options.Voice.On.Value);
		// Notification
		NotificationOnOffState(Options.Notifications.On.Value);
		m_initialNotificationState = Options.Notifications.On;
	}

	private void Update()
	{
	}

	#region Camera

	/// <summary>
	/// Only the N buttons' names are matched, since the chosen view's N object is hidden. Any other
	/// name does nothing.
	/// </summary>
	public void CameraButtonClick(string obj)
	{
		switch (obj)
		{
		case "FarButton_N"://far
			SetCameraFar();
			break;
			
		case "MiddleButton_N"://Middle
			SetCameraMiddle();
			break;
			
		case "NearButton_N"://Near
			SetCameraNear();
			break;

		default:
			break;
		}
	}

	void SetCameraFar()
	{
		Options.Battle.CameraView.Value = 2;
		m_cameraFarButtonN.SetActive(false);
		m_cameraFarButtonP.SetActive(true);

		// Normally exactly one P object is active, so whichever of the other two is active is the
		// previous choice and is switched back to N. Middle is checked first; if it is not active,
		// near is taken to be the previous choice.
		if (m_cameraMiddleButtonP.activeInHierarchy)
		{
			m_cameraMiddleButtonN.SetActive(true);
			m_cameraMiddleButtonP.SetActive(false);
		}
		else
		{
			m_cameraNearButtonN.SetActive(true);
			m_cameraNearButtonP.SetActive(false);
		}
	}

	void SetCameraMiddle()
	{
		Options.Battle.CameraView.Value = 1;
		m_cameraMiddleButtonN.SetActive(false);
		m_cameraMiddleButtonP.SetActive(true);

		if (m_cameraFarButtonP.activeInHierarchy)
		{
			m_cameraFarButtonN.SetActive(true);
			m_cameraFarButtonP.SetActive(false);
		}
		else
		{
			m_cameraNearButtonN.SetActive(true);
			m_cameraNearButtonP.SetActive(false);
		}
	}
	
	void SetCameraNear()
	{
		Options.Battle.CameraView.Value = 0;
		m_cameraNearButtonN.SetActive(false);
		m_cameraNearButtonP.SetActive(true);

		if (m_cameraFarButtonP.activeInHierarchy)
		{
			m_cameraFarButtonN.SetActive(true);
			m_cameraFarButtonP.SetActive(false);
		}
		else
		{
			m_cameraMiddleButtonN.SetActive(true);
			m_cameraMiddleButtonP.SetActive(false);
		}
	}

	#endregion

	#region Volume

	public void VolumeClick(string btnObj , string rootObj)
	{
		// The princess's test voice plays after every voice up or down press. This includes
		// presses at a bound, where the volume did not change, so the user hears the current
		// level.
		AudioClip voice = CommonUI.UserData.Princess.MstPrincess.GetTestVoice();
		// Any button name other than UpButton is treated as a down press.
		if (btnObj == "UpButton")
		{
			switch (rootObj)
			{
			case "BGM":
				BgmVolUp();
				break;
				
			case "SE":
				SeVolUp();
				break;
				
			case "VOICE":
				VoiceVolUp();
				SoundManager.Instance.PlayVoice(voice);
				break;
				
			default:
				break;
			}
		}
		else
		{
			switch (rootObj)
			{
			case "BGM":
				BgmVolDown();
				break;
				
			case "SE":
				SeVolDown();
				break;
				
			case "VOICE":
				VoiceVolDown();
				SoundManager.Instance.PlayVoice(voice);
				break;
				
			default:
				break;
			}
		}
	}

	/**
	 *	BGM Volume
	 */
	void BgmVolUp()
	{
		// For example, at 10 the press is ignored and the label keeps showing 10, while at 9 it
		// rises to 10. The down methods mirror this at 1, and SE and voice follow the same
		// pattern.
		if (Options.BGM.Volume.Value < VOLUME_MAX)
		{
			Options.BGM.Volume.Value += 1;
			m_bgmValue.text = Options.BGM.Volume.Value.ToString();
		}
	}

	void BgmVolDown()
	{
		if (Options.BGM.Volume.Value > VOLUME_MIN)
		{
			Options.BGM.Volume.Value -= 1;
			m_bgmValue.text = Options.BGM.Volume.Value.ToString();
		}
	}

	/**
	 *	SE Volume
	 */
	void SeVolUp()
	{
		if (Options.SE.Volume.Value < VOLUME_MAX)
		{
			Options.SE.Volume.Value += 1;
			m_seValue.text = Options.SE.Volume.Value.ToString();
		}
	}
	
	void SeVolDown()
	{
		if (Options.SE.Volume.Value > VOLUME_MIN)
		{
			Options.SE.Volume.Value -= 1;
			m_seValue.text = Options.SE.Volume.Value.ToString();
		}
	}

	/**
	 *	VOICE Volume
	 */
	void VoiceVolUp()
	{
		if (Options.Voice.Volume.Value < VOLUME_MAX)
		{
			Options.Voice.Volume.Value += 1;
			m_voiceValue.text = Options.Voice.Volume.Value.ToString();
		}
	}
	
	void VoiceVolDown()
	{
		if (Options.Voice.Volume.Value > VOLUME_MIN)
		{
			Options.Voice.Volume.Value -= 1;
			m_voiceValue.text = Options.Voice.Volume.Value.ToString();
		}
	}

	#endregion

	#region ON/OFF

	public void OnOffButtonClick(string btnObj , string rootObj)
	{
		bool onFlag;
		
		// Any button name other than OnButton_N is treated as the off button.
		if (btnObj == "OnButton_N")
		{// on button
			onFlag = true;
		}
		else
		{// off button
			onFlag = false;
		}

		switch (rootObj)
		{
		case "BGM":
			SetBgmOnOff(onFlag);
			break;
			
		case "SE":
			SetSeOnOff(onFlag);
			break;
			
		case "VOICE":
			SetVoiceOnOff(onFlag);
			break;

		case "Notification":
			SetNotificationOnOff(onFlag);
			break;

		default:
			break;
		}
	}

	// set on/off
	void SetBgmOnOff(bool onFlag)
	{
		// The option is stored first, and then the button pair is redrawn from the same flag, so
		// the two always agree.
		Options.BGM.On.Value = onFlag;
		BgmOnOffState(onFlag);
	}

	void SetSeOnOff(bool onFlag)
	{
		Options.SE.On.Value = onFlag;
		SeOnOffState(onFlag);
	}

	void SetVoiceOnOff(bool onFlag)
	{
		Options.Voice.On.Value = onFlag;
		VoiceOnOffState(onFlag);
	}

	void SetNotificationOnOff(bool onFlag)
	{
		Options.Notifications.On.Value = onFlag;
		Debug.Log("*** Notification on : " + onFlag);
		NotificationOnOffState(onFlag);
	}

	// change button state
	void BgmOnOffState(bool onFlag)
	{
		// On shows the On button's P object and the Off button's N object; off shows the reverse.
		// SE, voice and notifications use the same pattern.
		m_bgmOnButtonN.SetActive(!onFlag);
		m_bgmOnButtonP.SetActive(onFlag);
		
		m_bgmOffButtonN.SetActive(onFlag);
		m_bgmOffButtonP.SetActive(!onFlag);
	}

	void SeOnOffState(bool onFlag)
	{
		m_seOnButtonN.SetActive(!onFlag);
		m_seOnButtonP.SetActive(onFlag);
		
		m_seOffButtonN.SetActive(onFlag);
		m_seOffButtonP.SetActive(!onFlag);
	}

	void VoiceOnOffState(bool onFlag)
	{
		m_voiceOnButtonN.SetActive(!onFlag);
		m_voiceOnButtonP.SetActive(onFlag);

		m_voiceOffButtonN.SetActive(onFlag);
		m_voiceOffButtonP.SetActive(!onFlag);
	}

	void NotificationOnOffState(bool onFlag)
	{
		m_notificationOnButtonN.SetActive(!onFlag);
		m_notificationOnButtonP.SetActive(onFlag);
		
		m_notificationOffButtonN.SetActive(onFlag);
		m_notificationOffButtonP.SetActive(!onFlag);
	}

	#endregion

	public override void BeforeExitScene(System.Action<bool> canClose, bool isBack)
	{
		// An unchanged notification setting needs no work, so closing is allowed at once.
		// Switching it away and back to its starting value also counts as unchanged.
		if (m_initialNotificationState == Options.Notifications.On)
		{
			canClose(true);
			return;
		}

		// If notifications were turned on, the device context's token-received and token-sent
		// flags are cleared and the screen closes without a server call.
		if (Options.Notifications.On)
		{
			var context = Gamemain.Instance.DeviceContext;
			context.IsTokenReceived = false;
			context.IsTokenSent = false;
			canClose(true);
		}
		else
		{
			// If notifications were turned off, the server is told push is off, with an empty
			// string argument. The screen closes only when the response arrives, after its
			// PushRequire is copied into the user data if user data is present.
			Server.Instance.OptionsPush(false, string.Empty,
				res =>
				{
					Debug.Log("*** Push notification off");
					if (CommonUI.UserData != null)
					{
						CommonUI.UserData.PushRequire = res.Data.PushRequire;
					}
					canClose(true);
				});
		}
	}

	#endregion
}
