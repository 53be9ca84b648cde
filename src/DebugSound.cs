/*
 * Debug sound browser. Start uses reflection over SoundManager's public fields, collecting the
 * names starting with SE_ or BGM_ and their values, and shows the first entry of each list. The
 * arrow handlers step through the lists with wrap-around and show a 1-based position. The
 * remaining methods pass names, volumes and stop requests on to SoundManager.Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class DebugSound : MonoBehaviour {

    [SerializeField]
    private UILabel m_BGMTitle;

    [SerializeField]
    private UILabel m_SETitle;

    [SerializeField]
    private UILabel m_BGMNum;

    [SerializeField]
    private UILabel m_SENum;

    [SerializeField]
    private UILabel m_BGMNumMax;

    [SerializeField]
    private UILabel m_SENumMax;

    [SerializeField]
    private UILabel m_BGMTitle2;

	/// <summary>
	/// Zero-based positions into the lists; the number labels show them plus one.
	/// </summary>
	private int m_currentBGMNum;
	private int m_currentSENum;

    private int m_maxBGM;
    private int m_maxSE;

    public bool m_BGMLoop = true;

    private List<string> m_bgm = new List<string>();
    private List<string> m_bgmTitle = new List<string>();
    private List<string> m_se = new List<string>();
    private List<string> m_seTitle = new List<string>();

    //============================================================
    void Start () {
        System.Type t = typeof(SoundManager);
        // Only public fields are returned, and their order, which sets the list order, is not
        // guaranteed to be declaration order.
        FieldInfo[] info = t.GetFields();
        foreach(FieldInfo f in info) {
            if (f.Name.StartsWith("SE_")) {
                m_seTitle.Add(f.Name);
                // This works for static fields, where GetValue ignores its target argument.
                m_se.Add(f.GetValue(f).ToString());
            }
            //BGMの設定
            else if (f.Name.StartsWith("BGM_")) {
                m_bgmTitle.Add(f.Name);
                m_bgm.Add(f.GetValue(f).ToString());
            }
        }

        m_maxBGM = m_bgm.Count;
        m_maxSE = m_se.Count;

        // Needs at least one BGM_ field and one SE_ field, or indexing the empty list throws.
        m_BGMTitle.text = m_bgm[0];
        m_BGMTitle2.text = "(" + m_bgmTitle[0] + ")";
        m_SETitle.text = m_se[0];
        m_BGMNum.text = "1";
        m_SENum.text = "1";

        m_BGMNumMax.text = m_maxBGM.ToString();
        m_SENumMax.text = m_maxSE.ToString();
    }
	
	void Update () {
	    
	}

	public void BGMRightArrowClick() {
		// Wraps past the end: with 3 tracks, index 2 goes to 0 and the label shows 1.
		if((m_currentBGMNum + 1) == m_maxBGM) {
			m_currentBGMNum = 0;
		} else {
			m_currentBGMNum++;
		}
		m_BGMTitle.text = m_bgm[m_currentBGMNum];
		m_BGMNum.text = (m_currentBGMNum + 1).ToString();
		m_BGMTitle2.text = "(" + m_bgmTitle[m_currentBGMNum] + ")";
	}
	
	public void BGMLeftArrowClick() {
		// Wraps below zero: with 3 tracks, index 0 goes to 2 and the label shows 3.
		if(m_currentBGMNum == 0) {
			m_currentBGMNum = m_maxBGM - 1;
		} else {
			m_currentBGMNum--;
		}
		m_BGMTitle.text = m_bgm[m_currentBGMNum];
		m_BGMNum.text = (m_currentBGMNum + 1).ToString();
		m_BGMTitle2.text = "(" + m_bgmTitle[m_currentBGMNum] + ")";
    }

	public void SERightArrowClick() {
		// Same wrap-around as the BGM arrows, without a second title label.
		if((m_currentSENum + 1) == m_maxSE) {
			m_currentSENum = 0;
		} else {
			m_currentSENum++;
		}
		m_SETitle.text = m_se[m_currentSENum];
		m_SENum.text = (m_currentSENum + 1).ToString();
    }
	
	public void SEMLeftArrowClick() {
		if(m_currentSENum == 0) {
			m_currentSENum = m_maxSE - 1;
		} else {
			m_currentSENum--;
		}
		m_SETitle.text = m_se[m_currentSENum];
		m_SENum.text = (m_currentSENum + 1).ToString();
    }

    public void StartSE(string seName, string seVolume) {
		SoundManager.Instance.PlaySE(seName, false);
		// The volume is set after the sound starts; float.Parse follows the current culture and
		// throws FormatException on text it cannot parse.
		SoundManager.Instance.VolumeSe(float.Parse(seVolume));
    }

    public void StartBGM(string bgmName, bool isLoop) {
		SoundManager.Instance.PlayBGM(bgmName, isLoop);
    }

    public void StopSE() {
		SoundManager.Instance.StopAllSE();
    }

    public void StopBGM() {
		SoundManager.Instance.StopBGM();
    }

    public void SetSEVolume(string seVolume) {
		SoundManager.Instance.VolumeSEAtoI(seVolume);
    }

    public void SerBGMVolume(string bgmVolume) {
		SoundManager.Instance.VolumeBGMAtoI(bgmVolume);
    }

	public void ReturnDebugTopMenu() {
		Application.LoadLevel("OtherFeaturesMenu");
    }
}
