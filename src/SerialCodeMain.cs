/*
 * Screen for entering a serial code. OnDecision sends the code to the server and, on success,
 * plays the received dialog's tween. OnItenReceiveDialog_Ok plays that tween with the flag false,
 * then passes the code to OnDecisionFunc if one is set and closes the screen. Close goes back
 * through CommonUI when CanBack is true; otherwise it plays this object's tween and destroys the
 * object when the tween ends.
 */
using System;
using Belrador.System.API;
using UnityEngine;
using Belrador.System.Devices;

/// <summary>
/// SerialCodeMainクラス
/// シリアルコードを入力してアイテムを受け取る画面クラス
/// </summary>
public class SerialCodeMain : BelradorUIMain
{
	[SerializeField] private OkDialog	m_itemReceivedDialog	= null; // 読み込みに成功した
	[SerializeField] private OkDialog	m_receivedFailureDialog	= null; // 読み込みに失敗した

	[SerializeField] private UIInput	m_serialCodeInput		= null; // シリアルコード
	[SerializeField] private UILabel	m_titleLabel			= null; // タイトル
	[SerializeField] private UILabel	m_bodyLabel				= null; // 本文

    private bool m_canBack = true;

	protected override void Awake()
	{
		base.Awake();
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
    /// 決定アクション用デリゲート
    /// </summary>
    public Action<string> OnDecisionFunc
    {
		get; set;
    }

    /// <summary>
    /// タイトル
    /// </summary>
	public string Title
	{
		set { m_titleLabel.text = value; }
	}

    /// <summary>
    /// 本文
    /// </summary>
	public string Body
	{
		set { m_bodyLabel.text = value; }
	}

    /// <summary>
    /// 初期シリアルコード
    /// </summary>
	public string SerialCode
	{
		set { m_serialCodeInput.value = value; }
	}

    public bool CanBack
    {
		get { return m_canBack; }
        set { m_canBack = value; }
    }

	void OnDestroy()
	{

	}

	// 入力決定時
	public void OnDecision()
	{
		string serialCode = m_serialCodeInput.value;

		Server.Instance.OptionsSerialCode(
			serialCode,
			res =>
			{
				TweenManager.PlayTween(m_itemReceivedDialog.gameObject, true, false, null);
			});
	}

	// 閉じる
	public void OnClose()
	{
		Close();
	}

	// アイテム受け取り完了ダイヤログを閉じた
	public void OnItenReceiveDialog_Ok()
	{
		TweenManager.PlayTween(m_itemReceivedDialog.gameObject, false, false, () =>
        {
            // The code is read from the input when the dialog is dismissed, not at the moment it
            // was sent.
            if (OnDecisionFunc != null) OnDecisionFunc.Invoke(m_serialCodeInput.value);

            Close();
		});
	}

    private void Close()
    {
        // CanBack defaults to true.
        if (CanBack)
        {
            CommonUI.ExecuteBack();
        }
        else
        {
            TweenManager.PlayTween(gameObject, false, false, () => Destroy(gameObject));
        }
    }
}
