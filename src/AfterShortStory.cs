/*
 * Plays a short story scene after a battle, then fades to black and moves to the Home scene. Start
 * looks up the story by the battle's after-story code and activates its object. It then runs the
 * base start with a scene fade and starts playback with the player and helper unit data. Only
 * after that does it set the per-frame state that Update calls.
 */
using System;
using System.Collections;
using UnityEngine;

public class AfterShortStory : BelradorUIMain
{
    #region Field

    private Action m_state;
    private ShortStory m_ShortStory;

    #endregion

    #region BelradorUIMain

    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator Start()
    {
        var shortStory = MstShortStory.FindByCode(BattleData.GetBattleInfo().AfterShortStoryCode);
        m_ShortStory = PersistentAssetLoader.GetShortStory<ShortStory>(shortStory.BundleName);
        m_ShortStory.gameObject.SetActive(true);

        SceneStartFade = true;
        yield return StartCoroutine(base.Start());
        m_ShortStory.StartShortShory(BattleData.GetCharacterUnitData(), BattleData.GetHelperUnitData(),SoundManager.BGM_11_OPEN_MOIVE);

        // Set last, so Update does nothing until playback has been started.
        m_state = ShortStory;
    }

    private void Update()
    {
        if(null != m_state)
        {
            m_state();
        }
    }
    #endregion
    #region Method

    private void ShortStory()
    {
        if(m_ShortStory.IsPlaying())
        {
            Fade.StartAlphaFade(Color.black, ColorMask.ColorFrons.Back, 1.0f, 0.0f, () =>
            {
                m_ShortStory.EndShoortStory();
                CommonUIMain.GotoNextScene("Home");
            });
            // Cleared at once so the fade and scene change are requested only on the first frame
            // IsPlaying returns true; the fade callback then ends the story and leaves for Home.
            m_state = null;
        }
    }

    #endregion
}
