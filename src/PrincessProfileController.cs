/*
 * Shows one character's profile panel, chosen by setting PrincessCode: it fills the labels, shows
 * that character's name plate and creates its two models under the place holders. Its buttons
 * report to the owner through OnDecisionFunc or OnCloseFunc and then hide the panel. Voice1 to
 * Voice3 play the profile's sample clips.
 */
using UnityEngine;
using System.Linq;
using System;

public class PrincessProfileController : MonoBehaviour
{
	#region member class

	[Serializable]
	public class PrincessProfileData
	{
		public string PrincessCode;

		public AudioClip[] SampleVoices;

		public string BirthDay;

		public string Description;

		public string ActorName;

		public GameObject NamePlate;

		public GameObject L2DModel;

		public GameObject SDModel;
	}

	#endregion

	#region public vars

	public System.Action OnCloseFunc
	{
		get;
		set;
	}

	public System.Action<string> OnDecisionFunc
	{
		get;
		set;
	}

	#endregion

	#region serialized vars

	[SerializeField]
	private PrincessProfileController.PrincessProfileData[] m_princessProfiles;

	[SerializeField]
	private GameObject m_l2dPlaceHolder;

	[SerializeField]
	private GameObject m_sdPlaceHolder;

	[SerializeField]
	private UILabel m_description;

	[SerializeField]
	private UILabel m_birthday;

	[SerializeField]
	private UILabel m_actorName;

	#endregion

	#region private vars

	private string m_currentCode;
	private PrincessProfileController.PrincessProfileData m_currentProfile;
	private GameObject m_l2dInstance;
	private GameObject m_sdInstance;

	#endregion

	#region public accessor

	public string PrincessCode
	{
		get
		{
			return m_currentCode;
		}
		set
		{
			m_currentCode = value;
			// First throws InvalidOperationException when no profile has this code, so the value
			// must match one entry of m_princessProfiles; setting it redraws at once.
			m_currentProfile = m_princessProfiles.First(p => p.PrincessCode == value);
			DrawProfile();
		}
	}

	#endregion

	#region private functions

	void Awake()
	{
	}

	/// <summary>
	/// Stops any sample voice when the panel is hidden, so a clip doesn't keep playing after OnBack
	/// or OnDecision.
	/// </summary>
	void OnDisable()
	{
		//音声を終了
		SoundManager.Instance.StopVoice();
	}

	private void DrawProfile()
	{
		// Every name plate is switched, so only the current character's plate stays active.
		foreach (var data in m_princessProfiles)
		{
			//名前プレートの有効化
			data.NamePlate.SetActive(data.PrincessCode == m_currentCode);
		}

		//ユーザ入力以外のフィールドを描画
		m_birthday.text = m_currentProfile.BirthDay;
		m_description.text = m_currentProfile.Description;
		m_actorName.text = m_currentProfile.ActorName;
		//立ち絵をインスタンス化
		m_l2dInstance = Instantiate(m_currentProfile.L2DModel) as GameObject;
		m_l2dInstance.transform.parent = m_l2dPlaceHolder.transform;
		m_l2dInstance.transform.localScale = Vector3.one;
		m_l2dInstance.transform.localPosition = Vector3.zero;

		m_sdInstance = Instantiate(m_currentProfile.SDModel) as GameObject;
		m_sdInstance.transform.parent = m_sdPlaceHolder.transform;
		m_sdInstance.transform.localScale = Vector3.one;
		m_sdInstance.transform.localPosition = Vector3.zero;
	}

	#endregion

	#region UI Event

	public void OnDecision()
	{
		if (OnDecisionFunc != null)
		{
			// The callback receives the current code before the panel hides itself.
			OnDecisionFunc(this.PrincessCode);
		}
		this.gameObject.SetActive(false);
	}

	public void OnBack()
	{
		if (OnCloseFunc != null)
		{
			OnCloseFunc();
		}

		Destroy(m_l2dInstance);
		Destroy(m_sdInstance);

		this.gameObject.SetActive(false);
	}

	//音声１
	public void Voice1()
	{
		// Voice1 to Voice3 read entries 0, 1 and 2, so SampleVoices needs at least three entries;
		// a null clip is skipped.
		AudioClip vc = m_currentProfile.SampleVoices[0];
		if (vc != null)
		{
			Debug.Log("*** play1");
			SoundManager.Instance.PlayVoice(vc);
		}
	}

	//音声2
	public void Voice2()
	{
		AudioClip vc = m_currentProfile.SampleVoices[1];
		if (vc != null)
		{
			Debug.Log("*** play2");
			SoundManager.Instance.PlayVoice(vc);
		}
	}

	//音声3
	public void Voice3()
	{
		AudioClip vc = m_currentProfile.SampleVoices[2];
		if (vc != null)
		{
			Debug.Log("*** play3");
			SoundManager.Instance.PlayVoice(vc);
		}
	}

	#endregion
}
