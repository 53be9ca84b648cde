/*
 * Shows the chosen base unit and the three element piece amounts, previews the experience and gold
 * cost, and sends the enhancement. StateInitialize draws the unit and asks the server for owned
 * piece counts, which become each bar's maximum. The bars report chosen amounts through the three
 * Set...Piece methods, each of which recomputes the preview. Confirming sends the three amounts;
 * once the result effect is done, the unit is replaced by the server's copy and all bars and
 * amounts are reset.
 */
using UnityEngine;

public class PieceSelect : MonoBehaviour {

	[SerializeField] PieceStrange m_PieceStrange;
	[SerializeField] GameObject m_CharaFlame;
	[SerializeField] UILabel m_BaseUnitLv;
	[SerializeField] UILabel m_BaseUnitHp;
	[SerializeField] UILabel m_BaseUnitAttack;
	[SerializeField] UILabel m_BaseUnitNextLv;
	[SerializeField] UILabel m_BaseUnitSkillLv;
	[SerializeField] UILabel m_BaseUnitRebirthLv;
	[SerializeField] UISprite m_ExpBar;
	[SerializeField] UILabel m_ExpLabel;
	[SerializeField] UILabel m_GoldLabel;
	[SerializeField] UILabel m_PieceFire;
	[SerializeField] UILabel m_PieceWater;
	[SerializeField] UILabel m_PieceThunder;
	[SerializeField] PieceBarMove m_PieceFireBar;
	[SerializeField] PieceBarMove m_PieceWaterBar;
	[SerializeField] PieceBarMove m_PieceThunderBar;
	[SerializeField] UIButton m_FixButton;
	[SerializeField] GameObject m_Button;
	[SerializeField] GameObject m_GrayButton;
	/// <summary>
	/// Owned counts by element: index 1 is fire, 2 is water and 3 is thunder; the other slots are
	/// not written here.
	/// </summary>
	int[] m_PieceType = new int[6];
	/// <summary>
	/// Amounts currently chosen on the bars; these, not the owned counts, are sent with the
	/// enhancement.
	/// </summary>
	int m_FirePiece;
	int m_WaterPiece;
	int m_ThunderPiece;
	System.Action m_state;
	GameObject m_BaseIconObj;
	private TutorialPhaseController m_tutorialPhaseCtl;

	void Awake()
	{
	}
	// 火かけら処理
	public void SetFirePiece(int num) {
		m_FirePiece = num;
		SetExpToGold();
	}
	// 水かけら処理
	public void SetWaterPiece(int num) {
		m_WaterPiece = num;
		SetExpToGold();
	}
	// 雷かけら処理
	public void SetThunderPiece(int num) {
		m_ThunderPiece = num;
		SetExpToGold();
	}

	public int GetPieceNumber(int type)
	{
		return m_PieceType[type];
	}

	// 消費かけら数、ゴールドを表示
	private void SetExpToGold() {
        // The preview is rebuilt from all three current amounts on every change, so moving one bar
        // updates the totals for the whole combination.
        EnhanceWithElementCalc calc = new EnhanceWithElementCalc(m_PieceStrange.BaseUnit, new Belrador.System.API.Common.ElementPieces(){fire = m_FirePiece, water = m_WaterPiece, thunder = m_ThunderPiece});
		m_ExpLabel.text = calc.GivenExp.ToString();

		m_GoldLabel.text = calc.SpendGold.ToString();

		// The enhance button stays grey for a unit at maximum level or when no pieces are chosen,
		// and is live otherwise.
		if (m_PieceStrange.BaseUnit.Level >= m_PieceStrange.BaseUnit.LevelMax)
		{
			m_GrayButton.SetActive(true);
			m_Button.SetActive(false);
		}
		else if (0 == m_FirePiece && 0 == m_WaterPiece && 0 == m_ThunderPiece) {
			// かけらの所持数が0の場合は編集不可能
			m_GrayButton.SetActive(true);
			m_Button.SetActive(false);
		}
		else {
			m_GrayButton.SetActive(false);
			m_Button.SetActive(true);
		}
	}

	public void StateInitialize()
	{
		TutorialPhaseController.GetInstanceAsync(this, (tutorialPhaseCtl) => {
			m_tutorialPhaseCtl = tutorialPhaseCtl;
			// Hands the fix button to the tutorial controller for this panel; later calls pass
			// null instead.
			m_tutorialPhaseCtl.OverrideEvent(this, m_FixButton);

			// キャラ表示
			DispSelectUnitIcon();
			// 消費かけら数、ゴールド数
			m_GrayButton.SetActive(true);
			m_Button.SetActive(false);

			// かけらの個数取得
			Server.Instance.ItemsElementPieces((res) => {
				// In the tutorial's fire phase with no fire pieces owned, the rest of the tutorial
				// is skipped and OverrideEvent is called with null, but the counts below are still
				// loaded.
				if (m_tutorialPhaseCtl.IsShown && (int)TutorialProgress.CurrentPhaseNo == (int)TutorialProgress.PhaseNo.FireStrangeSelected && res.Data.FireNum == 0) {
					// 火のパネルがたおされたがかけらがなかった時は火を強化する場合には利用できないので、以降を説明しない
					m_tutorialPhaseCtl.ShowNextPhase(null, false, true);
					m_tutorialPhaseCtl.OverrideEvent(this, null);
				}
				m_PieceType[1] = res.Data.FireNum;
				m_PieceType[2] = res.Data.WaterNum;
				m_PieceType[3] = res.Data.ThunderNum;

				m_PieceFire.text   = m_PieceType[1].ToString();
				m_PieceWater.text  = m_PieceType[2].ToString();
				m_PieceThunder.text= m_PieceType[3].ToString();

				// スライダーに個数を渡す処理
				m_PieceFireBar.SetPieceType(m_PieceType[1]);
				m_PieceWaterBar.SetPieceType(m_PieceType[2]);
				m_PieceThunderBar.SetPieceType(m_PieceType[3]);
			},
			() => {
				CommonUIMain.GotoNextScene("Home");
			});
		});
	}
	public void ReturnBaseSelect()
	{
		m_BaseUnitLv.text 		= string.Format("0/0");
		m_BaseUnitHp.text 		= "0";
		m_BaseUnitAttack.text 	= "0";
		m_BaseUnitNextLv.text 	= "0";
		m_BaseUnitRebirthLv.text= "0";
		m_BaseUnitSkillLv.text  = "0";
		m_ExpBar.fillAmount 	= 0;

		GameObject.Destroy(m_BaseIconObj);

		m_PieceFireBar.ResetBar();
		m_PieceWaterBar.ResetBar();
		m_PieceThunderBar.ResetBar();
	}

	private void DispSelectUnitIcon()
	{
		GameObject.Destroy(m_BaseIconObj);

		m_BaseIconObj = UnitIcon.CreateInstance( m_PieceStrange.BaseUnit, null, this.gameObject);
        m_BaseIconObj.transform.parent = m_CharaFlame.transform;
        m_BaseIconObj.transform.localPosition = new Vector3(-144f,15f,0f);
        m_BaseIconObj.transform.localScale    = Vector3.one;

		m_BaseUnitLv.text 		= string.Format("{0}/{1}", m_PieceStrange.BaseUnit.Parameter.Level, m_PieceStrange.BaseUnit.LevelMax);
		m_BaseUnitHp.text 		= m_PieceStrange.BaseUnit.Parameter.MaxHitPoint.ToString();
		m_BaseUnitAttack.text 	= m_PieceStrange.BaseUnit.Parameter.Attack.ToString();
		m_BaseUnitRebirthLv.text= m_PieceStrange.BaseUnit.ExtLevelCount.ToString();
		// レベル表示
		if (m_PieceStrange.BaseUnit.Level >= m_PieceStrange.BaseUnit.LevelMax) {
			m_BaseUnitNextLv.text 	= "0";
		} else {
			// Experience still needed for the next level, e.g. 1500 total needed minus 1200 held
			// shows 300; a unit at maximum level shows 0 instead.
			int nextLv = (int)m_PieceStrange.BaseUnit.GetLevelCalc().NextTotalExp - (int)m_PieceStrange.BaseUnit.GetLevelCalc().CurrentExp;
			m_BaseUnitNextLv.text 	= nextLv.ToString();
		}
		// スキルレベル表示
        string skillid = m_PieceStrange.BaseUnit.EntrySkill.GetEntrySkill(5);
        Skill skillData = BattleData.GetSkillData(skillid);
		m_BaseUnitSkillLv.text  = string.Format("{0}", skillData.Level);
		m_ExpBar.fillAmount 	= m_PieceStrange.BaseUnit.GetLevelCalc().ExpRatio;
	}

	public void OnFixPress()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		CommonUIMain.Instance.HideCommonUI( true, true, true, true );
		YesNoDialog.Open(this.gameObject, "確認", string.Format("かけらを使って\n{0}を\n強化します。", m_PieceStrange.BaseUnit.GetName()),
						 () => {
							OnDialogYesButton();
						},
						 () =>{
							OnDialogNoButton();
						});
	}
	private void OnDialogYesButton()
	{
        Belrador.System.API.Common.ElementPieces req = new Belrador.System.API.Common.ElementPieces();
        req.fire    = m_FirePiece;
        req.water   = m_WaterPiece;
        req.thunder = m_ThunderPiece;
		// 表示を隠す
		m_PieceStrange.gameObject.SetActive(false);
		// The scene root hidden just above stays hidden until the success path's final callback or
		// the error callback shows it again.
		Server.Instance.UnitEnhanceWithElements(m_PieceStrange.BaseUnit.ID, req,
    		(res) => {
    			Debug.Log(res);
    			var prefab = (global::UnityEngine.Resources.Load("UI/Party/StrangePowerUp"));
    			var obj 	= (GameObject)UnityEngine.Object.Instantiate(prefab);

    			if (m_tutorialPhaseCtl.IsShown) {
    				// この後はチュートリアルを表示しない
    				m_tutorialPhaseCtl.ShowNextPhase(null, true, false);
    				m_tutorialPhaseCtl.OverrideEvent(this, null);
    			}

    			// The first callback replays the tutorial step after one second; the second
    			// reloads the user status and rebuilds this panel from the response.
    			obj.GetComponent<StrangePowerUp>().SetData(m_PieceStrange.BaseUnit, res,
    				() => {
    					if (m_tutorialPhaseCtl.IsShown) {
	    					// チュートリアルでの演出を表示する
	    					m_tutorialPhaseCtl.ShowCurrentStep(1f);
	    				}
    				},
    				() => {
                        CommonUIMain.Instance.ReloadUserStatus((user)=>{
			    		m_PieceStrange.gameObject.SetActive(true);
			    		// 強化終了後は、UnitDataをresponseから取り直すが、武器データ構造が一部HTTPResponseと違うのと、一部のデータが現時点では送ってもらえないので変換に失敗する。
			    		// なので、一時的に武器データを退避しておき、unitDataは強化成功後のものを取ってきて、武器データを詰め替え前に差し戻す。
			    		var tempWeapon = m_PieceStrange.BaseUnit.Weapon;
			    		m_PieceStrange.BaseUnit = res.Data.Unit.ToUnit();
			    		m_PieceStrange.BaseUnit.Weapon = tempWeapon;

			    		// Redraws the unit from the response; the owned counts below are then read
			    		// back from the count labels written by StateInitialize, not from the
			    		// response.
			    		DispSelectUnitIcon();
			    		// 消費かけら数、ゴールド数
	    				m_PieceFireBar.ResetBar();
	    				m_PieceWaterBar.ResetBar();
	    				m_PieceThunderBar.ResetBar();
			    		// 反映処理
			    		m_PieceType[1] = int.Parse(m_PieceFire.text);
						m_PieceType[2] = int.Parse(m_PieceWater.text);
						m_PieceType[3] = int.Parse(m_PieceThunder.text);

						// スライダーに個数を渡す処理
						m_PieceFireBar.SetPieceType(m_PieceType[1]);
						m_PieceWaterBar.SetPieceType(m_PieceType[2]);
						m_PieceThunderBar.SetPieceType(m_PieceType[3]);

						m_ExpLabel.text  = "0";
						m_GoldLabel.text = "0";
						// Clearing the chosen amounts matches the bars that were just reset to
						// zero, so the next enhancement starts from nothing.
						m_FirePiece 	= 0;
						m_WaterPiece 	= 0;
						m_ThunderPiece 	= 0;

						// 強化ボタン表示変更
						m_GrayButton.SetActive(true);
						m_Button.SetActive(false);

    					CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
    					if (m_tutorialPhaseCtl.IsShown) {
		    				// ここでのタッチはカウントしない
		    				m_tutorialPhaseCtl.ShowNextStep(false);
		    			}
                    },false);
				});
			},
			() => {
	    		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	    		m_PieceStrange.gameObject.SetActive(true);
			});

    	// Runs right after the request is issued, not inside its callbacks, so the tutorial step
    	// is hidden while the result is pending.
    	if (m_tutorialPhaseCtl.IsShown) {
    		// 最終飲食な画面遷移になるので、遷移前処理を実行する
    		m_tutorialPhaseCtl.HideCurrentStep();
    	}
	}
	private void OnDialogNoButton()
	{
		// Declining only restores the common UI; the chosen amounts and bar positions are kept.
		CommonUIMain.Instance.ShowCommonUI( true, true, true, false );
	}

	private void OnIconPressRelease()
	{
	}
}
