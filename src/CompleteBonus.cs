/*
 * A dialog with a title, a description and one OK button. Open fills the text, wires the button
 * through SetOkClicked with destroy on hide, and raises the dialog to the top.
 */
using System;
using UnityEngine;

public class CompleteBonus : CommonDialogBase
{
    #region EditorField

    [SerializeField]
    private UIButton m_okButton;

    #endregion

    public void Open(GameObject go, string title, string description, System.Action okFunc = null)
    {
        Title = title;
        Description = description;

        SetOkClicked(() =>
        {
            if (okFunc != null)
            {
                okFunc();
            }
        }, true);

        NGUIUtility.MoveToTop(gameObject);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// EventDelegate.Set replaces any earlier handler on the button. A click plays a sound, hides
    /// the dialog, and runs the callback after the hide completes; a null callback is skipped.
    /// </summary>
    public void SetOkClicked(EventDelegate.Callback callback, bool isDestroy = false)
    {
        EventDelegate.Set(m_okButton.onClick, () => {
            SoundManager.Instance.PlaySE(SoundManager.SE_02);
            Hide(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            }, isDestroy);
        });
    }
}
