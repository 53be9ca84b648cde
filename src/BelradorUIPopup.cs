/*
 * Shows and hides a popup through TweenManager. Show activates the object, plays its tween and
 * calls NGUIUtility.MoveToTop on it. Hide packs three steps into one action and hands it to
 * TweenManager: deactivate the object, call the caller's callback, then destroy the object when
 * isDestroy is true.
 */
using UnityEngine;
using Belrador.System;

public class BelradorUIPopup : BelradorUI {

	public void Show(System.Action callback = null)
	{
        gameObject.SetActive(true);
		
		System.Action action = callback;
		
        TweenManager.PlayTween(this.gameObject, true, false, action);

        NGUIUtility.MoveToTop(this.gameObject);
	}

	public void Hide(System.Action callback = null, bool isDestroy = false)
	{
		System.Action action = delegate() {
            gameObject.SetActive(false);

            if(callback != null)
                callback();

            if(isDestroy)
                Destroy(this.gameObject);

        };
	
        TweenManager.PlayTween(this.gameObject, false, false, action);
	}

}
