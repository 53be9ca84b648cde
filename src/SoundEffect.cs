/*
 * Plays a sound effect through SoundManager on click, preferring the assigned AudioClip over the
 * m_soundEffect name.
 */
using System.Collections;
using UnityEngine;

public class SoundEffect : MonoBehaviour
{
    public string m_soundEffect;
    
    [SerializeField]
    private AudioClip m_audioClip;
    
    private bool m_isInitialized;
 
    /// <summary>
    /// Waits one frame, then polls every frame until SoundManager.Instance.IsInitialized; until
    /// then, PlaySE does nothing.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;
        
        while (!SoundManager.Instance.IsInitialized)
        {
            yield return null;
        }

        m_isInitialized = true;
    }

    public void OnClick()
    {
        PlaySE();
    }

    public void PlaySE()
    {
        if (!m_isInitialized)
        {
            return;
        }

        if (null != m_audioClip)
        {
            SoundManager.Instance.PlaySE(m_audioClip, false);
        }
        else if (!string.IsNullOrEmpty(m_soundEffect))
        {
            SoundManager.Instance.PlaySE(m_soundEffect, false);
        }
    }
}
