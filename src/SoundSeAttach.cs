using UnityEngine;

/// <summary>
/// SEを再生するマネージャ(インスペクタからファイル指定可能)
/// </summary>
public class SoundSeAttach : MonoBehaviour
{

    #region Propaty

    /// <summary>
    /// SE名取得プロパティ
    /// </summary>
    public string GetSeName
    {
        get { return m_SeFileName; }
    }

    #endregion

    #region Field

    /// <summary> SE名 </summary>
    [SerializeField]
    private string m_SeFileName;

    /// <summary> 再生するか </summary>
    [SerializeField]
    private bool m_Play;

    /// <summary> 変化時に再生するか </summary>
    private bool m_PushPlay = false;

    #endregion

    // Update is called once per frame
    void Update()
    {
        // Edge-triggered: one sound plays per false-to-true change of m_Play, not every frame
        // while it stays true; m_PushPlay remembers the last seen state.
        if (m_Play)
        {
            if (m_PushPlay == false)
            {
                m_PushPlay = true;

                // SE再生
                SoundManager.Instance.PlaySE( m_SeFileName, false );
            }
        }
        else
        {
            // Clearing the latch when m_Play goes false re-arms the trigger so the next true plays
            // again.
            if (m_PushPlay == true)
            {
                m_PushPlay = false;
            }
        }
    }
}
