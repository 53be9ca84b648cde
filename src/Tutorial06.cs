/*
 * Defines the guidance panel and event for step six, which act only when T is the party member
 * info screen or the party menu screen. When a button is given, its first handler runs and the
 * tutorial advances with ShowNextStep(false). A null target instead redirects the common Quest
 * button to open the quest scene and finish the phase.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 6番目
/// </summary>
public class Tutorial06_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}


public class Tutorial06_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		if (typeof(T) == typeof(PartyMemberInfo) || typeof(T) == typeof(PartyMenuMain))
		{
            // ※パーティメンバー情報変更パネルのDestroy()が遅いのか
            // 　返還先パネルのOpenがその前に実行されてしまいTutorialがおかしくなるので戻るボタンが押された（target = null）ときはTutorialの
            // 　クエストボタンを強制的に実行
            if (null == target)
            {
                CommonUIMain.Instance.OverrideButtonEvent(CommonUIMain.CommonUIButtons.Quest, new EventDelegate(() =>
                {
                    CommonUIMain.Instance.OpenScene_Quest();
                    phaseCtl.Finish();
                }));
            }
            else
            {
                var original = target.onClick[0];
                EventDelegate.Set(target.onClick, () =>
                {
                    original.Execute();
                    // Passes false here, while the other steps call ShowNextStep with no argument.
                    phaseCtl.ShowNextStep(false);
                });
            }
        }
	}
}
