/*
 * Plays the evolution result animation using the textures of the unit before and after evolving.
 * SetData sets both textures, activates the object, stores the callback and points m_state at
 * MotionStart. Update then runs MotionStart once: it starts looping sound effect SE_12, mutes the
 * BGM, plays motion 1 and switches to TouchUpdate. TouchUpdate waits until GameTouch.GetTouch(1)
 * or m_Motion.IsPlaying() returns true. It then stops the sound, plays motion 0, calls the
 * callback, deactivates the object and clears m_state.
 */
using UnityEngine;
using System;

public class MemberEvolutionResult : MonoBehaviour {

    [SerializeField]
    private UITexture m_BeforeTexture;
    [SerializeField]
    private UITexture m_AfterTexture;
    [SerializeField]
    private Motion m_Motion;

    private Action m_state;
    private Action m_CallBack;


    void Update()
    {
        if (m_state != null)
        {
            m_state();
        }
    }

    public void SetData( Texture before, Texture after, Action callback )
    {
        m_BeforeTexture.mainTexture = before;
        m_AfterTexture.mainTexture = after;
        this.gameObject.SetActive(true);
        m_CallBack = callback;
        m_state = MotionStart;
    }

    private void MotionStart()
    {

        SoundManager.Instance.PlaySE(SoundManager.SE_12, true);
        SoundManager.Instance.VolumeBGM(0.0f);
        m_Motion.MotionPlay(1);
        m_state = TouchUpdate;
    }

    private void TouchUpdate()
    {
        if (GameTouch.GetTouch(1) || m_Motion.IsPlaying())
        {
            SoundManager.Instance.StopSE(SoundManager.SE_12);
            // BGM comes back at one tenth of the volume option's value.
            SoundManager.Instance.VolumeBGM(Options.BGM.Volume.Value * 0.1f);
            m_Motion.MotionPlay(0);
            m_CallBack();
            this.gameObject.SetActive(false);
            m_state = null;
        }
    }
}
