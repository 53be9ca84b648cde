/*
 * Opens and closes the battle order panel and shows which of five orders is selected. SetData
 * stores the battle and shows the stored order as selected, with the others plain. Each order
 * handler restores the old order's plain object, writes the new order into
 * BattleData.GetBattleInfo(), toggles the panel through SetOrder, and then shows the new order as
 * selected. While paused the panel stays put, but the order still changes. OnFixOrderTween is the
 * tween-finished event that turns the collider back on.
 */
using UnityEngine;

public class OrderPanel : MonoBehaviour
{

	// 命令カートのアニメーション
	[SerializeField]
	private		TweenPosition	m_OrderTween;
	[SerializeField]
	private		TweenPosition	m_OperationTween;


	[SerializeField]
	private		BoxCollider		m_BoxCollider;
	[SerializeField]
	private		GameObject[]	m_Commnad;			// 各命令オブジェクト
	[SerializeField]
	private		GameObject[]	m_CommnaSelect;		// 選択されてる命令オブジェクト

	private		UnitMain[]	m_UnitMain;		// ユニットオブジェクト
	private		BattleMain	m_BattleMain;	// バトルのメイン
	/// <summary>
	/// True while the panel is open, and SetOrder flips it on each unpaused call.
	/// </summary>
	private		bool		m_OrderFlag;	// 表示フラグ


	//-------------------------------------------------------------
	// データセット
	//-------------------------------------------------------------
	public void		SetData( BattleMain b_main, UnitMain[] unit_main )
	{
		m_BattleMain	= b_main;
		m_UnitMain		= unit_main;
		m_OrderFlag		= false;

		// Both object arrays need five entries indexed by the ORDER_TYPE value, so at most one
		// order shows as selected.
		for( int i = 0; i < 5; i++ )
		{
			if( i == (int)BattleData.GetBattleInfo().Order )
			{
				m_Commnad[i].SetActive( false );
				m_CommnaSelect[i].SetActive( true );
			}
			else
			{
				m_Commnad[i].SetActive( true );
				m_CommnaSelect[i].SetActive( false );
			}
		}
	}

	//-------------------------------------------------------------
	// 命令パネル
	//-------------------------------------------------------------
	public void		SetOrder()
	{
		if( true == m_BattleMain.GetPause )
		{
			return;
		}

		// Every call toggles, so an order handler closes the panel when it is open and opens it
		// when it is closed.
		if( false == m_OrderFlag )
		{
			m_OperationTween.PlayForward();
			m_OrderTween.PlayForward();
			// Taps on the collider are blocked in both directions until OnFixOrderTween runs.
			m_BoxCollider.enabled = false;
			m_OrderFlag = true;
		}
		else
		{
			m_OperationTween.PlayReverse();
			m_OrderTween.PlayReverse();
			m_BoxCollider.enabled = false;
			m_OrderFlag = false;
		}

		// 上部SEを鳴らす
		SoundManager.Instance.PlaySE( SoundManager.SE_01, false );
	}

	//-------------------------------------------------------------
	// 命令カートのアニメーション終了時のイベント
	//-------------------------------------------------------------
	public void	OnFixOrderTween()
	{
		m_BoxCollider.enabled = true;
	}

	//-------------------------------------------------------------
	// 全部による命令
	//-------------------------------------------------------------
	public void		OnOrderALL()
	{
		// Uses the old order as the index before it is overwritten, so this pair must come before
		// the assignment.
		m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(true);
		m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(false);
		BattleData.GetBattleInfo().Order = BattleInfo.ORDER_TYPE.ALL;
		// SetOrder does not change Order, so the lines after it index the new order.
		SetOrder();
		m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(false);
		m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(true);
	}

	//-------------------------------------------------------------
	// 攻撃指示
	//-------------------------------------------------------------
	public void		OnOrderAttack()
	{
		m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(true);
		m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(false);
		BattleData.GetBattleInfo().Order = BattleInfo.ORDER_TYPE.ATTACK;
		SetOrder();
		m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(false);
		m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(true);

	}

	//-------------------------------------------------------------
	// 援護指示
	//-------------------------------------------------------------
	public void		OnOrderSupprt()
	{
		m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(true);
		m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(false);
		BattleData.GetBattleInfo().Order = BattleInfo.ORDER_TYPE.SUPPORT;
		SetOrder();
		m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(false);
		m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(true);
	}

	//-------------------------------------------------------------
	// ヒール指示
	//-------------------------------------------------------------
	public void		OnOrderHeal()
	{
		m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(true);
		m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(false);
		BattleData.GetBattleInfo().Order = BattleInfo.ORDER_TYPE.HEAL;
		SetOrder();
		m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(false);
		m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(true);
	}

	//-------------------------------------------------------------
	// 指示リセット
	//-------------------------------------------------------------
	public void		OnOrderNormal()
	{
		m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(true);
		m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(false);
		BattleData.GetBattleInfo().Order = BattleInfo.ORDER_TYPE.NORMAL;
		SetOrder();
		m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(false);
		m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(true);
	}

}
