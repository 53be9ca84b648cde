/*
 * A full-screen touch catcher: NGUI's OnClick on this object runs the Action given to OnTouch.
 * When it is shown at Start or through SetEnable(true), it moves itself to the top depth, puts the
 * front panels just above it and stretches its widget to the screen. An attached SoundEffect stays
 * disabled until a touch handler is set.
 */
using UnityEngine;

/// <summary>
/// 画面上をTouchしたときに発生するイベントを記述するPrefab
/// </summary>
public class TouchLayer : MonoBehaviour 
{
  //タッチ検知(UIButtonのOnPressを参考)
  [SerializeField]
  private EventDelegate m_onTouch;

  //前面表示する子ウィジェットを登録。
  [SerializeField]
  [Tooltip("常にTouchLayerの前面に表示するパネル")]
  private UIPanel[] m_frontPanels;

  // サウンドエフェクト
  private SoundEffect m_se;

  public bool IsFullScreen = true;

  void Awake()
  {
    m_se = this.GetComponent<SoundEffect>();
    if(m_se != null)
    {
      m_se.enabled = false;
    }
  }

  void Start()
  {
    // Start runs only once, so later showings rely on SetEnable(true) to re-raise and resize the
    // layer.
    if (IsFullScreen && gameObject.activeSelf) 
    {
      SetSize();
    }
  }
    
  public void SetEnable(bool value)
  {
    this.gameObject.SetActive(value);
    if(value)
    {
      SetSize();
    }
  }

  /// <summary>
  /// ボタンを押したときのイベント
  /// </summary>
  public System.Action OnTouch
  {
    set
    {
      // A new EventDelegate replaces any handler set earlier, including one set in the inspector.
      m_onTouch = new EventDelegate( () => { value(); } );
      if(m_se != null)
      {
        m_se.enabled = true;
      }
    }
  }

	void OnClick()
  {
    if (m_onTouch != null) 
    {
      m_onTouch.Execute();
    }
	}

  /// <summary>
  /// 画面を前面に移動し、画面サイズ指定
  /// </summary>
  private void SetSize()
  {
    // If MoveToTop returns depth 10, three front panels get depths 11, 12 and 13 in array order.
    int depth = NGUIUtility.MoveToTop(this.gameObject);
    for(int i=0; i < m_frontPanels.Length; i++)
    {
      m_frontPanels[i].depth = (depth + i + 1);
    }

    var widget = this.GetComponent<UIWidget>();
    NGUIUtility.ExpandScreenSize(widget);
  }
}
