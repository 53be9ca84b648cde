/*
 * Fills one unit's icon panel in the battle UI and keeps it current. SetData moves the unit's
 * "FaceIcon/Face" child into this panel, hides the empty frame and switches on the element, rarity
 * and job icons that match integer codes, while unmatched codes show none. SpGaugeUpdate refreshes
 * the SP bar and stock count, greys the face while bad state 9 holds, and animates the stock-ready
 * marker. Touching the panel locks the battle onto the unit. SetData must run first, since it
 * supplies the unit, the battle and the parent OperationPanel.
 */
using UnityEngine;

public class UnitIconPanel : MonoBehaviour
{

	// オブジェクト
	[SerializeField]
	private		GameObject		m_FaceIcon;
	[SerializeField]
	private		GameObject		m_Base;
	[SerializeField]
	private		GameObject		m_Empty;

	// テクスチャ
	[SerializeField]
	private		GameObject		m_RareN;
	[SerializeField]
	private		GameObject		m_RareR;
	[SerializeField]
	private		GameObject		m_RareHR;
	[SerializeField]
	private		GameObject		m_RareSR;
	[SerializeField]
	private		GameObject		m_FIG;
	[SerializeField]
	private		GameObject		m_KNI;
	[SerializeField]
	private		GameObject		m_CLE;
	[SerializeField]
	private		GameObject		m_MAG;
	[SerializeField]
	private		GameObject		m_ARC;
	[SerializeField]
	private		GameObject		m_Fire;
	[SerializeField]
	private		GameObject		m_Water;
	[SerializeField]
	private		GameObject		m_Thunder;
	[SerializeField]
	private		UIProgressBar	m_ProgressBar;		// SPゲージ
	[SerializeField]
	private		UILabel			m_SpGaugelabel;
	[SerializeField]
	private		GameObject		m_Stock;
	[SerializeField]
	private		GameObject		m_StockOk;
	[SerializeField]
	private		TweenPosition	m_TweenPostion;
	[SerializeField]
	private		TweenAlpha		m_TweenAlpha;
	[SerializeField]
	private		TweenAlpha		m_TouchTween;
	[SerializeField]
	private		UITexture		m_TouchTexture;

	private		UITexture	m_FaceTexture;
	
	private		bool		m_FaceChangeFlag;

	private		BattleMain		m_BattleMain;		// バトルメーン
	private		UnitMain		m_UnitMain;			// ユニットオブジェクト
	private		OperationPanel	m_OperationPanel;	// オペレーションパネル

	public void SetData( BattleMain b_main, UnitMain unit_main )
	{
		m_BattleMain		= b_main;
		m_UnitMain			= unit_main;

		Transform trans		= unit_main.transform.FindChild("FaceIcon/Face").transform;

		// The face leaves the unit's hierarchy and is reset to sit 7 units right in the panel,
		// with no rotation and unit scale.
		trans.parent		= m_FaceIcon.transform;
		trans.gameObject.SetActive( true );
		trans.localPosition = new Vector3( 7.0f, 0.0f, 0.0f );
		trans.transform.localEulerAngles	= new Vector3( 0.0f, 0.0f, 0.0f );
		trans.transform.localScale			= new Vector3( 1.0f, 1.0f, 1.0f );
		m_FaceTexture		= trans.GetComponent<UITexture>();
		m_FaceChangeFlag	= false;

		// オブジェクトを切り替え
		m_Empty.SetActive( false );
		m_Base.SetActive( true );

		// 属性アイコン（キャラクタのアイコン）カーソルと同じ
		switch( unit_main.Unit.Attribute.Element )
		{
		case 1:
			{
				m_Fire.SetActive( true );
			} break;
		case 2:
			{
				m_Water.SetActive( true );
			} break;
		case 3:
			{
				m_Thunder.SetActive( true );
			} break;
		}
		
		switch( unit_main.Unit.Attribute.RareRank )
		{
		case 1:
			{
				m_RareN.SetActive( true );
			} break;
		case 2:
			{
				m_RareR.SetActive( true );
			} break;
		case 3:
			{
				m_RareHR.SetActive( true );
			} break;
		case 4:
			{
				m_RareSR.SetActive( true );
			} break;
		}
		
		// 職業アイコン（キャラクタのアイコン）カーソルと同じ
		switch( unit_main.Unit.Attribute.Job )
		{
		case 1:
			{
				m_FIG.SetActive( true );
			} break;
		case 2:
			{
				m_KNI.SetActive( true );
			} break;
		case 3:
			{
				m_CLE.SetActive( true );
			} break;
		case 4:
			{
				m_MAG.SetActive( true );
			} break;
		case 5:
			{
				m_ARC.SetActive( true );
			} break;
		}

		m_OperationPanel	= GetComponentInParent<OperationPanel>();
	}

	//-------------------------------------------------------------
	// 顔色変更
	//-------------------------------------------------------------
	void	FaceGreyColorChange()
	{
		// m_FaceChangeFlag records whether grey is applied, so the colour is written only when
		// state 9 starts or ends.
		if( false == m_FaceChangeFlag )
		{
			// 魅惑状態だったら
			if( true == m_UnitMain.Unit.NowStatus.GetBadState( 9 ) )
			{
				// 表情の色を灰色にする
				m_FaceTexture.color	= Color.grey;
				m_FaceChangeFlag		= true;
			}
		}
		else
		{
			// 魅惑が解除されたら
			if( false == m_UnitMain.Unit.NowStatus.GetBadState( 9 ) )
			{
				// もどす
				m_FaceTexture.color	= Color.white;
				m_FaceChangeFlag		= false;
			}
		}
	}

	//-------------------------------------------------------------
	// SPゲージを更新する処理
	//-------------------------------------------------------------
	public bool		SpGaugeUpdate()
	{
		// 顔色
		FaceGreyColorChange();

		// SpGauge is divided by 100, so a gauge of 45 fills the bar to 0.45.
		m_ProgressBar.value			= m_UnitMain.Unit.NowStatus.SpGauge / 100.0f;
		m_SpGaugelabel.text			= string.Format( "{0}", m_UnitMain.Unit.NowStatus.SpStock );

		// m_StockOk's active state remembers whether the ready marker is shown. The method returns
		// true only when the marker was hidden and the stock is above 0, and it reverses the
		// marker once the stock is back at 0.
		if( false == m_StockOk.activeSelf )
		{
			if( 0 < m_UnitMain.Unit.NowStatus.SpStock )
			{
				m_TweenPostion.PlayForward();
				m_TweenAlpha.PlayForward();
				m_Stock.SetActive( false );
				m_StockOk.SetActive( true );

				return true;
			}
		}
		else
		{
			// ストックなしだったら
			if( 0 == m_UnitMain.Unit.NowStatus.SpStock )
			{
				m_TweenPostion.PlayReverse();
				m_TweenAlpha.PlayReverse();
				m_Stock.SetActive( true );
				m_StockOk.SetActive( false );
			}
		}

		return false;
	}

	//-------------------------------------------------------------
	// キャラクタパネルのタッチ時の処理
	//-------------------------------------------------------------
	public void		SetCharacterUnitPanel()
	{
		// バトルメイン情報がないとだめ！
		if( null == m_BattleMain )
		{
			return;
		}

		if( true == m_BattleMain.GetPause )
		{
			return;
		}

		if( null == m_UnitMain )
		{
			return;
		}

		// Locks on, passes this panel to the parent OperationPanel's PanelTweenEnd, and then turns
		// on this panel's own touch highlight.
		m_BattleMain.SetLockOn( m_UnitMain );
		m_OperationPanel.PanelTweenEnd( this );
		PanelTweenStart();
		// 効果音
		SoundManager.Instance.PlaySE( SoundManager.SE_01, false );
	}

	public void		PanelTweenEnd()
	{
		// The highlight texture and its alpha tween are switched together.
		m_TouchTexture.enabled	= false;
		m_TouchTween.enabled		= false;
	}

	public void		PanelTweenStart()
	{
		m_TouchTexture.enabled	= true;
		m_TouchTween.enabled		= true;
	}

	//-------------------------------------------------------------
	// スペシャルスキルへとアクセスする処理
	//-------------------------------------------------------------
	public void		SetSpecialSkill()
	{
		// チュートリアの判定へ
		m_BattleMain.TutorialTrigger	= 1;

		// TutorialTrigger is set above before the pause and unit checks, so it is set even when
		// the skill call is skipped. m_BattleMain must already be set by then.
		if( true == m_BattleMain.GetPause )
		{
			return;
		}

		if( null == m_UnitMain )
		{
			return;
		}

		m_UnitMain.SetSpecialSkill();
	}
}
