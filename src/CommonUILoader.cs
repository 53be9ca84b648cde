/*
 * Waits for the base start coroutine to finish, then hides the common UI parts selected by the
 * three public flags.
 */
using System.Collections;

public class CommonUILoader : BelradorUIMain {
    public bool HideStatus = true;
    public bool HideMenuButtons = true;
    public bool HideBackButton = true;

    protected override IEnumerator Start() {
        yield return StartCoroutine(base.Start());
        CommonUI.HideCommonUI(HideMenuButtons, HideStatus, HideBackButton);
    }
}
