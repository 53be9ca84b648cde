/*
 * Wraps one tween prefab. Awake copies the prefab's tweeners onto this object, enabled or disabled
 * according to isEnabled, and then discards the instance. PlayTween instantiates the prefab again,
 * hands it to TweenManager as the tween source, and destroys it after the caller's callback when
 * the tweens finish.
 */
using UnityEngine;
using System;

public class Tweener : MonoBehaviour 
{

  [SerializeField]
  private UnityEngine.Object mPrefab;
  [SerializeField]
  private bool isEnabled = true;
  
  public class TweenInfo
  {
    public string name;
    public UnityEngine.Object Prefab;
  }

  /// <summary>
  /// 画面は常に一緒なので、初期化処理でParentのPrefabのトゥイーンを取得しておく
  /// </summary>
  void Awake()
  {
    GameObject instance = Instantiate(mPrefab) as GameObject;
    
    // The fresh instance has no parent, so this returns only the tweeners on the instance itself,
    // not those on its children.
    UITweener[] tweenAnim = instance.GetComponentsInParent<UITweener>();
    foreach(var tween in tweenAnim)
    {
      var copiedTween = GameObjectUtil.CopyComponent<UITweener>(tween, gameObject);
      copiedTween.enabled = isEnabled;
    }
    Destroy(instance);
  }

  public void PlayTween(GameObject target , bool forward, Action callback)
  {
    GameObject animation = Instantiate(mPrefab) as GameObject;

    TweenManager.PlayTween(target , animation, forward, false, () => {
      // callback is called without a null check, so callers must pass a non-null callback.
      callback();
      Destroy(animation);
    });
  }
}
