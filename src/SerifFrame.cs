/*
 * A dialogue frame that types a line of text one character at a time with a looping sound effect,
 * then waits for a touch. PutSerif starts the typing coroutine and installs the touch handler. A
 * touch during typing sets a flag that makes the coroutine show the rest at once. A touch after
 * typing has finished calls the next-callback, or the skip action when no callback was given.
 * StopSerif and OnDisable stop the looping sound when typing is cut short, and ToggleTween shows
 * or hides the frame with a tween.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using Belrador.Extensions;

public class SerifFrame : MonoBehaviour
{
	[SerializeField]
	private UILabel m_name = null;			// 台詞を喋ったキャラの名前
	
	[SerializeField]
	private UILabel m_serifLabel = null;	// 台詞
	
	[SerializeField]
	private UIWidget m_nextButton = null;	// 次へボタン
	
	[SerializeField]
	private UIButton m_skipButton = null;

	[SerializeField]
	private TouchLayer m_touchLayerInFrame = null;

	[SerializeField]
	private float m_serifWaitTime = 0.03f;		// 台詞を一文字流す間隔
	
	[SerializeField]
	private float m_lineBrakeWaitTime = 0.5f;	// 台詞のセリフの間の間隔

	private Action m_skipFunc;                    // チュートリアルで使用：チュートリアルをスキップして進める
	private bool m_fastForwardFlag;				// 早送りするかどうか
	private bool m_textFinished;				// 現在流しているセリフが終了しているかどうか
	private string m_playingSEName;
	/// <summary>
	/// Starts as true, so the frame counts as shown before any tween has run.
	/// </summary>
	private bool m_isShow = true;
	private IEnumerator m_Coroutine = null;	// 台詞を喋らせる処理
	
	private bool m_isTweening;

	public static SerifFrame CreateInstance(GameObject parent)
	{
		var res = Resources.Load("UI/Common/SerifFrame/SerifFrame");
		var obj = Instantiate(res) as GameObject;
		obj.transform.parent = parent.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(0, 0, 0);
		
		return obj.GetComponent<SerifFrame>();
	}

	public bool TouchLayerInFrame
	{
		set
		{
			m_touchLayerInFrame.SetEnable(value);
		}
	}
	
	void Awake ()
	{
	}

	void OnDisable()
	{
		if (!string.IsNullOrEmpty(m_playingSEName))
		{
			SoundManager.Instance.StopSE( m_playingSEName );
		}
	}

	public void SetSkipFunc( Action skipFunc )
	{
		m_skipFunc = skipFunc;
		// The button calls whatever m_skipFunc holds at press time. PutSerif also falls back to
		// m_skipFunc after a finished line when no next-callback was given.
		EventDelegate.Set( m_skipButton.onClick, delegate(){ m_skipFunc(); } );
	}
	
	public bool IsShow
	{
		get { return m_isShow; }
	}
	
	public void ToggleTween(bool isShow, Action callback = null)
	{
		// Requests made while a tween is running are dropped, callback included.
		if (m_isTweening)
		{
			return;
		}
		
		if (m_isShow != isShow)
		{
			m_isTweening = true;
			
			// The callback runs before m_isShow and the touch layer are updated, so inside the
			// callback IsShow still reports the old state.
			TweenManager.PlayTween(gameObject, isShow, false, () => {
				if (callback != null)
				{
					callback();
				}
				
				m_isShow = isShow;
				
				m_touchLayerInFrame.SetEnable(isShow);
				
				m_isTweening = false;
			} );
		}
		else if (callback != null)
		{
			// When the frame is already in the requested state, no tween runs and the callback is
			// handed to CallLater instead.
			this.CallLater(callback);
		}
	}
	
	#region 台詞に関する処理
	/// <summary>
	/// 台詞を設定
	/// </summary>
	/// <param name="name">キャラクターの名前</param>
	/// <param name="text">台詞</param>
	/// <param name="callbackNext">次へボタンを押した時に返る</param>
	public void PutSerif(string name, string text, Action callbackNext = null)
	{
		// 次へボタンを押さないと終了しない場合
		m_name.text = name;
		
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		m_textFinished = false;

		// m_Coroutine is kept so StopSerif can stop this run. The finish callback is what allows
		// the next touch to advance.
		m_Coroutine = TextAnimation(text, () => { m_textFinished = true; });
		StartCoroutine(m_Coroutine);

		// 再生成されたのを想定してイベントを細工できるように毎回登録しなおす
		m_touchLayerInFrame.OnTouch = () => {
			// A touch before the line has finished only fast-forwards it, so it takes a second
			// touch to advance.
			if (m_textFinished)
			{
				if (callbackNext != null)
				{
					callbackNext();
				}
				else if (m_skipFunc != null)
				{
					m_skipFunc();
				}
			}
			else
			{
				m_fastForwardFlag = true;
			}
		};
		
		// タッチ可能な状態に戻す
		m_touchLayerInFrame.SetEnable(true);
	}

	/// <summary>
	/// 台詞セリフの処理を止める
	/// </summary>
	public void StopSerif()
	{
		if (m_Coroutine == null)
		{
			return;
		}

		// Stopping here skips finishFunc and the SE stop at the end, so the looping SE is stopped
		// here instead.
		StopCoroutine(m_Coroutine);

		if (!string.IsNullOrEmpty(m_playingSEName))
		{
			SoundManager.Instance.StopSE( m_playingSEName );
			m_playingSEName = null;
		}
	}

	/// <summary>
	/// 台詞セリフのクリア
	/// </summary>
	public void ClearSerif()
	{
		m_name.text = string.Empty;
		m_serifLabel.text = string.Empty;
	}

	/// <summary>
	/// テキストをニュウルニュル喋ってるように見せる
	/// </summary>
	/// <param name="text">喋らせるテキスト</param>
	/// <param name="finishFunc">喋らせ終わった時に1回だけ呼ばれる</param>
	private IEnumerator TextAnimation(string text, Action finishFunc)
	{
		// The looping sound starts before the first character and is stopped at each line break
		// and at the end.
		m_playingSEName = "SE_019";
		SoundManager.Instance.PlaySE(m_playingSEName, true);

		int len = 0;
		StringBuilder sb = new StringBuilder();
		// Clearing the label before the first wait keeps the previous text from showing during
		// that wait.
		m_serifLabel.text = sb.ToString();

		yield return new WaitForSeconds(m_serifWaitTime);

		// A null text types nothing and goes straight to finishFunc.
		while (text != null && len < text.Length)
		{
			int charCount = 1;
			// Fast-forward shows the full text and leaves the loop, so finishFunc marks the line
			// as finished on that same frame.
			if (m_fastForwardFlag)
			{
				m_serifLabel.text = text;
				m_fastForwardFlag = false;
				break;
			}

			//取り出す文字数

			sb.Append( text.Substring(len, charCount) );

			string labelString = sb.ToString();
			m_serifLabel.text = labelString;

			len ++;
			// Only a newline triggers the longer pause, and the sound is silent during it. For
			// example, "Hi\nYo" waits m_serifWaitTime after H and after i, then
			// m_lineBrakeWaitTime after the newline, then m_serifWaitTime after Y and after o.
			if (labelString.Substring(labelString.Length - 1) == "\n")
			{
				SoundManager.Instance.StopSE( m_playingSEName );
				yield return new WaitForSeconds(m_lineBrakeWaitTime);
				SoundManager.Instance.PlaySE(m_playingSEName, true);
			}
			else
			{
				yield return new WaitForSeconds(m_serifWaitTime);
			}
		}

		// セリフを全て喋って終わった
		finishFunc();

		SoundManager.Instance.StopSE( m_playingSEName );
		m_playingSEName = null;
	}
	#endregion
}
