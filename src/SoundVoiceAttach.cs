using UnityEngine;

/// <summary>
/// VOICEを再生するマネージャ(インスペクタからファイル指定可能)
/// </summary>
public class SoundVoiceAttach : MonoBehaviour
{
    #region Field

    /// <summary> VOICE名 </summary>
    [SerializeField]
    private string m_VoiceFileName;

    /// <summary> 再生するか </summary>
    [SerializeField]
    private bool m_Play;

    /// <summary> 変化時に再生するか </summary>
    private bool m_PushPlay = false;

    #endregion

    // Update is called once per frame
    void Update()
    {
        // Same edge trigger as the sound-effect attach: one voice per false-to-true change of
        // m_Play, re-armed when it returns to false.
        if (m_Play)
        {
            if (m_PushPlay == false)
            {
                m_PushPlay = true;

                // VOICE再生
                SoundManager.Instance.PlayVoice(m_VoiceFileName);
            }
        }
        else
        {
            if (m_PushPlay == true)
            {
                m_PushPlay = false;
            }
        }
    }
}
