/*
 * Holds an invite code typed into a UIInput and passes it to whoever set OnDecisionFunc when the
 * decision button is pressed. Both the decision button and the close button then go back through
 * CommonUIMain, and the panel never asks for confirmation.
 */
using System;
using UnityEngine;

public class InviteCodePanelController : BelradorUIPanel
{
	[SerializeField]
	UIInput m_inviteCode;

	void Awake()
	{

	}

	/// <summary>
	/// 現在の招待コード取得
	/// </summary>
	public string InviteCode
	{
		get
		{
			return m_inviteCode.value;
		}
		set
		{
			m_inviteCode.value = value;
		}
	}

	/// <summary>
	/// 決定ボタン
	/// </summary>
	public System.Action<string> OnDecisionFunc
	{ get; set; }

	/// <summary>
	/// 決定ボタン
	/// </summary>
	public void OnDecision()
	{
		if (OnDecisionFunc != null)
			OnDecisionFunc(InviteCode);

		// This runs even when no callback is set, so pressing decision always leaves the panel.
		CommonUIMain.Instance.ExecuteBack();
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClose()
	{
		CommonUIMain.Instance.ExecuteBack();
	}

	public override bool IsNeedConfirm()
	{
		return false;
	}

	public override YesNoDialog ConfirmDialog
	{
		get { return null; }
	}
}
