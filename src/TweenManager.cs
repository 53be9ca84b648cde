/*
 * Plays NGUI UITweener animations on a target object. Tween definitions are prefabs under
 * UI/Common/Tween named by the constants. The name-based PlayTween loads one and passes it to the
 * source-based overload, which copies each tweener onto the target and plays it from the start or
 * the end. After each copy finishes, it optionally resets alpha and scale, removes the copy and
 * can deactivate the target after the last one. The third overload plays tweeners already under
 * the target instead of copying them.
 */
using System;
using UnityEngine;

using Belrador.System.Exception;

/// <summary>
/// Unityのマテリアルを使ったトゥイーンを行うマネージャークラス
/// </summary>
public class TweenManager:MonoBehaviour 
{
  // トゥイーン名+-<パラメータ(大文字始まり)>とする。
  //（プレハブのファイル名になっている）
  public static string TWEEN_ALPHA_FADE_IN = "AlphaFadeIn";
  public static string TWEEN_DIALOG_OPEN = "DialogOpen";
  public static string TWEEN_PANEL_ZOOM_FADE_IN = "PanelZoomFadeIn";
  public static string TWEEN_PANEL_ZOOM_FADE_OUT = "PanelZoomFadeOut";
  public static string TWEEN_PULSE = "Pulse";
  public static string TWEEN_SLIDE_UP = "SlideUp";
  public static string TWEEN_UPDATE_NUMBER = "UpdateNumber";
  public static string TWEEN_UPDATE_NUMBER_WHITE = "UpdateNumberWhite";

  /// <summary>
  /// Throws ApplicationError when no prefab exists at the path; the caller owns the returned
  /// instance and must destroy it.
  /// </summary>
  public static GameObject InstantiateTweenSource(string tweenName)
  {
    string path = string.Format("UI/Common/Tween/{0}", tweenName);
    var obj = Resources.Load<GameObject>(path);
    if (obj == null)
    {
      throw new ApplicationError("Prefabの読み込みに失敗 : " + path);
    }
    return Instantiate(obj) as GameObject;
  }
    
  /// <summary>
  /// トウィーンを再生する
  /// </summary>
  /// <param name="target">トゥイーンを適応するGameObject</param>
  /// <param name="tweenName">トゥイーン名</param>
  /// <param name="forward">再生方向フラグ（falseで逆再生）</param>
  /// <param name="inactiveTarget">アニメーション再生後に非アクティブにするフラグ</param>
  /// <param name="callback">Tween全ての再生終了時に呼ばれるコールバック</param>
  /// <param name="dontReset">アニメーション再生後に値を元に戻すのを抑止するフラグ</param>
  public static void PlayTween(GameObject target , string tweenName, bool forward, bool inactiveTarget, Action callback = null, bool dontReset = false)
  {
    var original = InstantiateTweenSource(tweenName);
    // The temporary source instance is destroyed inside the finish handler, after the caller's
    // callback.
    PlayTween(target , original, forward, inactiveTarget, () => {
      if (callback != null) 
      {
        callback();
      }
      Destroy(original);
    }, dontReset);
  }

  /// <summary>
  /// トウィーンを再生する
  /// </summary>
  /// <param name="target">トゥイーンを適応するGameObject</param>
  /// <param name="tweenSource">トゥイーンのもととなるオブジェクト</param>
  /// <param name="forward">再生方向フラグ（falseで逆再生）</param>
  /// <param name="inactiveTarget">アニメーション再生後に非アクティブにするフラグ</param>
  /// <param name="callback">Tween全ての再生終了時に呼ばれるコールバック</param>
  /// <param name="dontReset">アニメーション再生後に値を元に戻すのを抑止するフラグ</param>
  public static void PlayTween(GameObject target, GameObject tweenSource, bool forward, bool inactiveTarget = false, Action onFinished = null, bool dontReset = false)
  {
    var tweeners = tweenSource.GetComponents<UITweener>();

    // The target is activated first, because components on an inactive object do not update and
    // the tweens would not advance.
    if (!NGUITools.GetActive(target)) 
    {
      NGUITools.SetActive(target, true);
    }

    // callback は TweenFinished 1回だけ呼ばれて欲しいので、2回以上呼ばれた場合は破棄する
    bool isCallbackFinished = false;

    // count is shared by every copied tween's finish handler and holds how many copies have
    // finished so far.
    int count = 0;
    foreach (var i in tweeners)
    {
      var copyTween = GameObjectUtil.CopyComponent<UITweener>(i, target);
      copyTween.SetOnFinished(() => {
                // The caller's callback runs when the last copied tween finishes, and it is
                // guarded so it runs only once.
                if (onFinished != null && !isCallbackFinished && count + 1 >= tweeners.Length) 
                {
                    // count still holds the earlier finishes here, so with three tweeners the
                    // callback runs on the third finish, when count is 2.
                    onFinished();
                    isCallbackFinished = true;
                }

        if (!dontReset) 
        {
          TweenReset(target);
        }
        // Each copy removes itself once finished, so repeated plays do not pile tweener components
        // onto the target.
        Destroy(copyTween);
                count++;
                // Deactivation waits until every copied tween has finished.
                if (count >= tweeners.Length && inactiveTarget)
                {
                    NGUITools.SetActive(target, false);
                }
      });

      // Setting the factor to 0 before playing forward, or to 1 before playing backward, makes the
      // tween run its full range from the matching end, wherever it was left.
      if (forward)
      {
        copyTween.tweenFactor = 0.0f;
      }
      else
      {
        copyTween.tweenFactor = 1.0f;
      }
      copyTween.Play(forward);
    }
  }

  public static void PlayTween(GameObject target, bool forward=true, bool inactiveTarget = false, Action callback = null)
  {
    // Passing true includes inactive children, so tweeners on hidden children are also restarted
    // and counted in tweenCount.
    UITweener[] tweenArray = target.GetComponentsInChildren<UITweener>(true);
    int tweenCount = tweenArray.Length;
    int finishCount = 0;

    if (!target.activeSelf)
    {
      target.SetActive(true);
    }

    foreach(var tween in tweenArray)
    {
      if (forward)
      {
        tween.tweenFactor = 0.0f;
      }
      else
      {
        tween.tweenFactor = 1.0f;
      }

      tween.SetOnFinished(() =>
      {
        // In this overload the callback runs on the first tween to finish, while deactivation
        // waits for all tweenCount finishes.
        if(finishCount == 0)
        {
          if(callback != null)
            callback();
        }
        finishCount++;
        if(finishCount == tweenCount && inactiveTarget)
        {
          NGUITools.SetActive(target, false);  
        }
      });
      tween.Play(forward);
    }
  }

  /// <summary>
  /// 移動後に値を戻す。
  /// PANEL：alpha値、TRANSFORM：scale値
  /// </summary>
  /// <param name="target"></param>
  private static void TweenReset(GameObject target)
  {
    // デフォルト値に戻す
    UIPanel tmpPanel = target.GetComponentInChildren<UIPanel>();
    // The bool cast uses Unity's object truth test, which is false when no UIPanel is found on the
    // target or its children.
    if( (bool)tmpPanel )
    {
      tmpPanel.alpha = 1.0f;
    }
    
    // Scale is always reset to one, so a target with a different resting scale ends at 1,1,1.
    target.transform.localScale = new Vector3(1, 1, 1);
  }
}
