/*
 * A single audio component serves the whole game, found in the scene or created on first use.
 * Start adds a listener and fixed pools of AudioSources: two for BGM, eight for SE and two for
 * voice. It then binds the option settings to their mute and volume. Play and stop calls must wait
 * until Start has run, because the pools are empty until then. Clips are looked up by name through
 * PersistentAssetLoader, and each slot's clip name is recorded so sounds can be matched later. BGM
 * and voice use their two slots for crossfades: the slot now sounding is faded out while a free
 * slot is faded in by a coroutine, and the index fields track which slot is which.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 219

/// <summary>
/// サウンド管理クラス.
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Pads the number to two digits, so 3 becomes "BGM_03", the same form as the constants below.
	/// </summary>
	public static readonly string BGM_NAME_FORMAT = "BGM_{0:00}";
	public static readonly string BGM_01_IMAGE = "BGM_01";
	public static readonly string BGM_02_MAIN = "BGM_02";
	public static readonly string BGM_03_PRINCESS_ROOM = "BGM_03";
	public static readonly string BGM_04_RUMOR_BATTLE = "BGM_04";
	public static readonly string BGM_05_EVENT_BATTLE = "BGM_05";
	public static readonly string BGM_06_DAILY_BATTLE = "BGM_06";
	public static readonly string BGM_07_EVENT_BOSS = "BGM_07";
	public static readonly string BGM_08_GACHA = "BGM_08";
	public static readonly string BGM_09_RESULT = "BGM_09";
	public static readonly string BGM_10_JUDGEMENT = "BGM_10";
	public static readonly string BGM_11_OPEN_MOIVE = "BGM_11";
	public static readonly string BGM_12_HOME = "BGM_12";
	public static readonly string BGM_13_RUMOR_BOSS = "BGM_13";


	/// <summary>
	/// Pads the number to three digits, so 7 becomes "SE_007".
	/// </summary>
	public static readonly string SE_NAME_FORMAT = "SE_{0:000}";
	public static readonly string SE_01 = "SE_001";
	public static readonly string SE_02 = "SE_002";
	public static readonly string SE_03 = "SE_003";
	public static readonly string SE_04 = "SE_004";
	public static readonly string SE_05 = "SE_005";
	public static readonly string SE_06 = "SE_006";
	public static readonly string SE_07 = "SE_007";
	public static readonly string SE_08 = "SE_008";
	public static readonly string SE_09 = "SE_009";
	public static readonly string SE_10 = "SE_010";
	public static readonly string SE_11 = "SE_011";
	public static readonly string SE_12 = "SE_012";
	public static readonly string SE_13 = "SE_013";
	public static readonly string SE_14 = "SE_014";
	public static readonly string SE_15 = "SE_015";
	public static readonly string SE_16 = "SE_016";
	public static readonly string SE_17 = "SE_017";
	public static readonly string SE_18 = "SE_018";
	public static readonly string SE_19 = "SE_019";
	public static readonly string SE_20 = "SE_020";
	public static readonly string SE_21 = "SE_021";
	public static readonly string SE_22 = "SE_022";
	public static readonly string SE_23 = "SE_023";
	public static readonly string SE_24 = "SE_024";
	public static readonly string SE_25 = "SE_025";
	public static readonly string SE_26 = "SE_026";
	public static readonly string SE_27 = "SE_027";
	public static readonly string SE_28 = "SE_028";
	public static readonly string SE_29 = "SE_029";



	/// <summary>
	/// BGMの同時再生数.
	/// </summary>
	private const int BGM_SAME_MAX = 2;

	/// <summary>
	/// SEの同時再生数.
	/// </summary>
	private const int SE_SAME_MAX = 8;

	/// <summary>
	/// 音声の同時再生数.
	/// </summary>
	private const int VOICE_SAME_MAX = 2;


	/// <summary>
	/// インスタンス
	/// </summary>
	private static SoundManager m_instance = null;

	/// <summary>
	/// Because the constructor is private, code cannot use new; Unity creates the component through
	/// the scene or through AddComponent in Instance.
	/// </summary>
	private SoundManager()
	{
	}

	/// <summary>
	/// インスタンスの取得
	/// </summary>
	public static SoundManager Instance
	{
		get
		{
			// An instance already placed in a scene is used first. Only a generated object is
			// marked DontDestroyOnLoad, so a scene-placed manager follows its scene's lifetime.
			if (null == m_instance)
			{
				// シーン上のインスタンスを探す
				m_instance = GameObject.FindObjectOfType<SoundManager>();
				
				// シーン上にいない場合は動的に生成
				if (null == m_instance)
				{
					var go = new GameObject("_SoundManager (Generated)");
					m_instance = go.AddComponent<SoundManager>();
					DontDestroyOnLoad(go);
				}
			}
			return m_instance;
		}
	}

	/// <summary>
	/// BGMの音源.
	/// </summary>
	private AudioSource[] m_BgmSource = new AudioSource[BGM_SAME_MAX];

	/// <summary>
	/// SEの音源.
	/// </summary>
	private AudioSource[] m_SeSource = new AudioSource[SE_SAME_MAX];

	/// <summary>
	/// 音声の音源.
	/// </summary>
	private AudioSource[] m_VoiceSource = new AudioSource[VOICE_SAME_MAX];


	/// <summary>
	/// Gets a value indicating whether this <see cref="SoundManager"/> is initialized.
	/// </summary>
	/// <value><c>true</c> if is initialized; otherwise, <c>false</c>.</value>
	public bool IsInitialized { get { return m_initialized; } }

	/// <summary>
	/// Set only as the last step of Start, after every source exists and every option binding is
	/// registered.
	/// </summary>
	private bool m_initialized;

	/// <summary>
	/// 開始処理.
	/// </summary>
	void Start()
	{
		// Create audio listener.
		gameObject.AddComponent<AudioListener>();

		// A panLevel of 0 makes each source fully 2D, so the listener's position does not change
		// what is heard. BGM sources default to looping, and PlayBGM can override that.
		for (var i = 0; i < BGM_SAME_MAX; ++i)
		{
			m_BgmSource[i] = gameObject.AddComponent<AudioSource>();
			m_BgmSource[i].loop = true;
			m_BgmSource[i].panLevel = 0f;
		}

		for (var i = 0; i < SE_SAME_MAX; ++i)
		{
			m_SeSource[i] = gameObject.AddComponent<AudioSource>();
			m_SeSource[i].loop = false;
			m_SeSource[i].panLevel = 0f;
		}

		for (int i = 0; i < VOICE_SAME_MAX; ++i)
		{
			m_VoiceSource[i] = gameObject.AddComponent<AudioSource>();
			m_VoiceSource[i].loop = false;
			m_VoiceSource[i].panLevel = 0f;
		}

		// Option volumes are scaled by 0.1 into Unity's 0–1 range, so a setting of 10 gives full
		// volume and 5 gives 0.5.
		Options.BGM.On.BindTo(value =>
		{
			foreach (var source in m_BgmSource)
			{
				source.mute = !value;
			}
		});

		Options.BGM.Volume.BindTo(value =>
		{
			foreach (var source in m_BgmSource)
			{
				if (source != null)
					source.volume = value * 0.1f;
			}
		});

		Options.SE.On.BindTo(value =>
		{
			foreach (var source in m_SeSource)
			{
				source.mute = !value;
			}
		});

		Options.SE.Volume.BindTo(value =>
		{
			foreach (var source in m_SeSource)
			{
				source.volume = value * 0.1f;
			}
		});

		Options.Voice.On.BindTo(value =>
		{
			foreach (var source in m_VoiceSource)
			{
				source.mute = !value;
			}
		});

		Options.Voice.Volume.BindTo(value =>
		{
			foreach (var source in m_VoiceSource)
			{
				source.volume = value * 0.1f;
			}
		});


		// An index of -1 means no slot: none is sounding and none is fading in.
		m_BgmFadeIn = -1;
		m_BgmFadeOut = -1;
		m_VoiceFadeIn = -1;
		m_VoiceFadeOut = -1;

		m_initialized = true;
	}

	/// <summary>
	/// BGM再生.
	/// </summary>
	/// <param name="bgmNumber">BGM番号.</param>
	/// <param name="isLoop">ループ再生フラグ.</param>
	public void PlayBGM(int bgmNumber, bool isLoop)
	{
		var bgmName = string.Format(BGM_NAME_FORMAT, bgmNumber);
		PlayBGM(bgmName, isLoop);
	}

	/// <summary>
	/// BGM再生.
	/// </summary>
	/// <param name="bgmName">BGM名.</param>
	/// <param name="isLoop">ループ再生フラグ.</param>
	public void PlayBGM(string bgmName, bool isLoop)
	{
		AudioClip bgmClip = PersistentAssetLoader.GetBGM(bgmName);
		PlayBGM(bgmClip, isLoop);
	}

	/// <summary>
	/// BGMの再生.
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="isLoop">If set to <c>true</c> is loop.</param>
	public void PlayBGM(AudioClip clip, bool isLoop)
	{
		// m_BgmFadeOut names the slot that is now sounding, which the next request fades out. If
		// that slot has already finished, it is forgotten. If it holds a clip with the same name,
		// the request is dropped so the current playback continues.
		if (0 <= m_BgmFadeOut)
		{
			if (!m_BgmSource[m_BgmFadeOut].isPlaying)
			{
				// 鳴り終わっている場合にはフェイドアウトを止める.
				m_CurrentBGM[m_BgmFadeOut] = null;
				m_BgmFadeOut = -1;
			}
			else if (m_CurrentBGM[m_BgmFadeOut] == clip.name)
			{
				// フェードアウト中に同じ曲を再生要求した場合フェードアウトをやめて鳴らしっぱなしにする.
				return;
			}
		}

		// The first idle slot takes the clip. When both slots are busy, for example during a
		// crossfade, nothing is started.
		for (int i = 0; i < BGM_SAME_MAX; ++i)
		{
			if (!m_BgmSource[i].isPlaying)
			{
				m_BgmSource[i].clip = clip;
				m_BgmSource[i].Play();
				// Loop is set after Play, so isLoop replaces the looping default that Start gave
				// the source.
				m_BgmSource[i].loop = isLoop;
				m_CurrentBGM[i] = clip.name;

				// Suppose slot 0 plays BGM_02 and PlayBGM("BGM_12") arrives. Slot 1 starts at
				// volume 0 with m_BgmFadeIn = 1, and the coroutine swaps their volumes over 0.5 s.
				// Slot 0 is then stopped and m_BgmFadeOut becomes 1.
				if (0 <= m_BgmFadeOut)
				{
					// フェイドインとフェイドアウトを同時に行う.
					m_BgmFadeIn = i;
					m_BgmSource[i].volume = 0;
					// The coroutine is started by name so that StopBGM can end it with
					// StopCoroutine("BgmFadeout"); Unity stops string-started coroutines only by
					// name.
					StartCoroutine("BgmFadeout", 0.5f);
				}
				else
				{
					m_BgmSource[i].volume = Options.BGM.Volume.Value * 0.1f;
					m_BgmFadeOut = i;
				}
				break;
			}
		}
	}

	/// <summary>
	/// BGM停止.
	/// </summary>
	public void StopBGM()
	{
		// A running fade coroutine is stopped and both fade slots are cleared.
		StopCoroutine("BgmFadeout");
		m_BgmFadeIn = -1;
		for (int i = 0; i < BGM_SAME_MAX; ++i)
		{
			m_BgmSource[i].Stop();
			m_CurrentBGM[i] = null;
			m_BgmFadeOut = -1;
		}
	}

	/// <summary>
	/// BGMの音量を設定.
	/// </summary>
	/// <param name="vol">Vol.</param>
	public void VolumeBGM(float vol)
	{
		// Volume is applied directly in Unity's 0–1 range, without the 0.1 option scale used
		// elsewhere.
		for (int i = 0; i < BGM_SAME_MAX; ++i)
		{
			m_BgmSource[i].volume = vol;
		}
	}

	/// <summary>
	/// BGMの音量を設定(テスト用).
	/// </summary>
	/// <param name="strVol">String vol.</param>
	public void VolumeBGMAtoI(string strVol)
	{
		// float.Parse uses the current culture and throws on text that is not a number.
		VolumeBGM(float.Parse(strVol));
	}

	/// <summary>
	/// BGMフェードアウト処理.
	/// </summary>
	/// <param name="duration">Duration.</param>
	private IEnumerator BgmFadeout(float duration)
	{
		// Volume advances every 0.02 s, so a 0.5 s fade takes about 25 steps. The target volume is
		// read once: with option 8, vol is 0.8, and halfway through both slots sit near 0.4.
		float currentTime = 0f;
		float waitTime = 0.02f;
		float vol = Options.BGM.Volume.Value * 0.1f;
		while (duration > currentTime)
		{
			float tmp = currentTime / duration;
			if (0 <= m_BgmFadeIn)
			{
				m_BgmSource[m_BgmFadeIn].volume = Mathf.Lerp(0f, vol, tmp);
			}
			if (0 <= m_BgmFadeOut)
			{
				m_BgmSource[m_BgmFadeOut].volume = Mathf.Lerp(vol, 0f, tmp);
			}
			yield return new WaitForSeconds(waitTime);
			currentTime += waitTime;
		}
		// After the loop the outgoing slot is stopped and cleared. The incoming slot then becomes
		// the sounding slot, or -1 if no fade-in was set.
		if (0 <= m_BgmFadeOut)
		{
			// フォードアウトが完了したのでBGMを止める.
			m_BgmSource[m_BgmFadeOut].Stop();
			m_BgmSource[m_BgmFadeOut].clip = null;
			m_CurrentBGM[m_BgmFadeOut] = null;
		}
		m_BgmFadeOut = m_BgmFadeIn;
		m_BgmFadeIn = -1;
	}

	/// <summary>
	/// BGMが鳴り終わるのを待つ処理.
	/// </summary>
	/// <param name="callback">再生終了後処理.</param>
	public void WaitPlayingBGM(System.Action callback)
	{
		// If nothing is sounding, the callback runs at once, inside this call.
		if (0 <= m_BgmFadeOut)
		{
			StartCoroutine(WaitingBgm(m_BgmSource[m_BgmFadeOut], callback));
		}
		else
		{
			callback();
		}
	}

	/// <summary>
	/// BGM鳴らしっぱなし明示処理.
	/// </summary>
	/// <returns>The bgm.</returns>
	/// <param name="audioSource">Audio source.</param>
	/// <param name="callback">再生終了後処理.</param>
	private IEnumerator WaitingBgm(AudioSource audioSource, System.Action callback)
	{
		// A looping source never stops playing on its own, so loop is cleared. The track then ends
		// after its current pass.
		if (audioSource.loop)
		{   // ループ設定のままだと終了しないのでループ設定をクリア.
			audioSource.loop = false;
		}

		// One frame passes before isPlaying is polled.
		yield return null;

		while (audioSource.isPlaying)
		{   // BGMが終わるまでループ.
			yield return null;
		}

		// The fade slot is read again after the wait and cleared only if it still points at the
		// source being watched.
		if (0 <= m_BgmFadeOut && m_BgmSource[m_BgmFadeOut] == audioSource)
		{
			m_CurrentBGM[m_BgmFadeOut] = null;
			m_BgmFadeOut = -1;
		}
		callback();
	}

	/// <summary>
	/// SE再生.
	/// </summary>
	/// <param name="seNumber">SE番号.</param>
	public void PlaySE(int seNumber, bool isLoop = false)
	{
		var seName = string.Format(SE_NAME_FORMAT, seNumber);
		PlaySE(seName, isLoop);
	}

	/// <summary>
	/// SE再生.
	/// </summary>
	/// <param name="seName">SE名.</param>
	public void PlaySE(string seName, bool isLoop = false)
	{
		PlaySE(PersistentAssetLoader.GetSE(seName), isLoop);
	}

	/// <summary>
	/// SEの再生.
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="isLoop">If set to <c>true</c> is loop.</param>
	public void PlaySE(AudioClip clip, bool isLoop = false)
	{
		// Only this overload checks for null. The name-based overloads pass along whatever
		// PersistentAssetLoader returns.
		if (clip == null)
		{
			Debug.LogError("Audio clip が null です.");
			return;
		}

		// With all eight slots busy, the sound is dropped. A looping SE holds its slot until
		// StopSE or StopAllSE stops it.
		for (var i = 0; i < SE_SAME_MAX; ++i)
		{
			if (!m_SeSource[i].isPlaying)
			{
				m_SeSource[i].clip = clip;
				m_SeSource[i].Play();
				m_SeSource[i].loop = isLoop;
				// The clip name is recorded per slot so that StopSE can find every slot playing
				// that name.
				m_CurrentSe[i] = clip.name;
				break;
			}
		}
	}

	/// <summary>
	/// 全ての再生中のSEを停止.
	/// </summary>
	public void StopAllSE()
	{
		for (var i = 0; i < SE_SAME_MAX; ++i)
		{
			if (m_SeSource[i].isPlaying)
			{
				m_SeSource[i].Stop();
				m_CurrentSe[i] = null;
			}
		}
	}

	/// <summary>
	/// 指定したSEを停止.
	/// </summary>
	public void StopSE(string seName)
	{
		// A null name returns at once. Any other name stops every slot whose recorded name equals
		// it, including several copies of the same clip.
		if (seName == null)
		{
			return;
		}

		for (var i = 0; i < SE_SAME_MAX; ++i)
		{
			if (seName.Equals(m_CurrentSe[i]))
			{
				m_SeSource[i].Stop();
				m_CurrentSe[i] = null;
			}
		}
	}

	/// <summary>
	/// SEの音量を設定.
	/// </summary>
	/// <param name="vol">Vol.</param>
	public void VolumeSe(float vol)
	{
		for (var i = 0; i < SE_SAME_MAX; ++i)
		{
			m_SeSource[i].volume = vol;
		}
	}

	/// <summary>
	/// SEの音量を設定(テスト用).
	/// </summary>
	/// <param name="strVol">String vol.</param>
	public void VolumeSEAtoI(string strVol)
	{
		VolumeSe(float.Parse(strVol));
	}

	/// <summary>
	/// 音声の再生.
	/// </summary>
	/// <param name="voiceName">音声名.</param>
	public void PlayVoice(string voiceName)
	{
		PlayVoice(PersistentAssetLoader.GetVoice(voiceName));
	}

	/// <summary>
	/// 音声の再生.
	/// </summary>
	/// <param name="voice">再生する音声.</param>
	public void PlayVoice(AudioClip voice)
	{
		// Voice uses the same two-slot crossfade as BGM, but it fades over 0.2 s, has no same-clip
		// check and leaves loop as Start set it.
		if (0 <= m_VoiceFadeOut && !m_VoiceSource[m_VoiceFadeOut].isPlaying)
		{
			m_CurrentVoice[m_VoiceFadeOut] = null;
			m_VoiceFadeOut = -1;
		}

		for (int i = 0; i < VOICE_SAME_MAX; ++i)
		{
			if (!m_VoiceSource[i].isPlaying)
			{
				m_VoiceSource[i].clip = voice;
				m_VoiceSource[i].Play();
				m_CurrentVoice[i] = voice.name;
				if (0 <= m_VoiceFadeOut)
				{
					// フェイドインとフェイドアウトを同時に行う.
					m_VoiceFadeIn = i;
					m_VoiceSource[i].volume = 0;
					StartCoroutine("VoiceFadeout", 0.2f);
				}
				else
				{
					m_VoiceSource[i].volume = Options.Voice.Volume.Value * 0.1f;
					m_VoiceFadeOut = i;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Stops every voice slot and forgets the slot now sounding; any fade in progress is stopped.
	/// </summary>
	public void StopVoice()
	{
		// StopCoroutine by name matches the string-started VoiceFadeout.
		StopCoroutine("VoiceFadeout");
		m_VoiceFadeIn = -1;
		for (int i = 0; i < VOICE_SAME_MAX; ++i)
		{
			m_VoiceSource[i].Stop();
			m_CurrentVoice[i] = null;
		}
		m_VoiceFadeOut = -1;
	}

	/// <summary>
	/// 音声フェードアウト処理.
	/// </summary>
	/// <param name="duration">Duration.</param>
	private IEnumerator VoiceFadeout(float duration)
	{
		// With a 0.2 s duration and 0.02 s steps, the fade runs about 10 steps.
		float currentTime = 0f;
		float waitTime = 0.02f;
		float vol = Options.Voice.Volume.Value * 0.1f;
		while (duration > currentTime)
		{
			float tmp = currentTime / duration;
			if (0 <= m_VoiceFadeIn)
			{
				m_VoiceSource[m_VoiceFadeIn].volume = Mathf.Lerp(0f, vol, tmp);
			}
			if (0 <= m_VoiceFadeOut)
			{
				m_VoiceSource[m_VoiceFadeOut].volume = Mathf.Lerp(vol, 0f, tmp);
			}
			yield return new WaitForSeconds(waitTime);
			currentTime += waitTime;
		}
		if (0 <= m_VoiceFadeOut)
		{
			// フォードアウトが完了したので音声を止める.
			m_VoiceSource[m_VoiceFadeOut].Stop();
			m_VoiceSource[m_VoiceFadeOut].clip = null;
			m_CurrentVoice[m_VoiceFadeOut] = null;
		}
		m_VoiceFadeOut = m_VoiceFadeIn;
		m_VoiceFadeIn = -1;
	}

	//現在再生しているBGM
	string[] m_CurrentBGM = new string[BGM_SAME_MAX];
	//現在再生しているSE
	string[] m_CurrentSe = new string[SE_SAME_MAX];
	//現在再生している音声.
	string[] m_CurrentVoice = new string[VOICE_SAME_MAX];

	/// <summary>
	/// m_BgmFadeIn is the slot being raised during a crossfade. m_BgmFadeOut is the slot now
	/// sounding, which the next crossfade lowers. Each is -1 when unused.
	/// </summary>
	int m_BgmFadeIn;
	int m_BgmFadeOut;

	/// <summary>
	/// Same meaning as the BGM pair, for the two voice slots.
	/// </summary>
	int m_VoiceFadeIn;
	int m_VoiceFadeOut;
}
