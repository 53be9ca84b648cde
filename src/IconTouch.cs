/*
 * Opens the character detail for a unit after a 0.5-second press on this object, but only once the
 * tutorial is finished. SetData supplies the unit and the lock-button flag that are passed to
 * CommonUIMain.ShowCharacterDetail; releasing early stops the timer.
 */
using UnityEngine;
using System.Collections;
using Belrador.System;

public class IconTouch : MonoBehaviour {

    private  IEnumerator    m_waitingProc;
    private Unit m_Unit;
    private bool m_LockButtonDisp;

    public void SetData(Unit unit,bool lockdisp)
    {
        m_Unit = unit;
        m_LockButtonDisp = lockdisp;
    }

    void OnPress(bool isDown)
    {
        if (!TutorialProgress.IsFinished)
            return;

        if(isDown)
        {
            m_waitingProc = WaitForPress();
            StartCoroutine(m_waitingProc);
        } else if(null != m_waitingProc) {
            StopCoroutine(m_waitingProc);
        }
    }

    private IEnumerator WaitForPress()
    {
        yield return new WaitForSeconds(0.5f);
        if(null != UICamera.currentTouch)
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        CommonUIMain.ShowCharacterDetail(this.gameObject,m_Unit,m_LockButtonDisp,null);
    }
}
