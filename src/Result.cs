/*
 * Runs the post-battle result screen. After a fade-in it tells the server whether the quest was
 * won, retired or lost, fills the labels from the reply, then counts user and party experience up
 * over several frames. On a win it then shows a chain of reward dialogs and moves on to the item
 * result, friend dialog or home scene. Update calls whatever delegate is in m_state each frame;
 * server callbacks set it to StateUpdate or RetireStateInitialize on success and to GotoHome on
 * failure. Those methods switch on m_Sequence, which NEXT_SCENE advances one step at a time, and
 * the per-slot arrays share one index per party position.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using static Belrador.System.API.Common.LevelUps;


/// <summary>
/// Screen controller whose work is split between Start, the server callbacks, the per-frame state
/// methods and public hooks that release waiting steps; the serialized fields are scene references
/// set in the inspector.
/// </summary>
public class Result : BelradorUIMain
{
	/// <summary>
	/// Declaration order matters because NEXT_SCENE increments the value; StateUpdate walks INIT
	/// through END in this order, while RetireStateInitialize uses only INIT, EXP and END and jumps
	/// between them directly.
	/// </summary>
	private enum SEQUENCE
	{
		/// <summary>
		/// Set after the screen hands off to another scene, so no case in either state switch
		/// matches and nothing more runs.
		/// </summary>
		NONE,
		INIT,
		BONUS,
		EXP,
		LEVEL_UP,
		REWARD,
		FADE,

		/// <summary>
		/// Reached from FADE when the friend dialog opens; it does nothing until OnFriendRequest
		/// advances to END.
		/// </summary>
		FRIEND,
		END,
	};
	/// <summary>
	/// Number of frames each experience total is spread over, e.g. 300 exp gives 5 per frame for 60
	/// frames.
	/// </summary>
	private const int COUNT_FRAME = 60;

	[SerializeField] private UILabel m_Title;
	[SerializeField] private UILabel m_Gold;
	[SerializeField] private UILabel m_GoldBonusNumber;
	[SerializeField] private UILabel m_UesrExp;
	[SerializeField] private UILabel m_UesrExpBonusNumber;
	[SerializeField] private UILabel m_UesrLv;
	[SerializeField] private UILabel m_UesrNextExp;
	[SerializeField] private UILabel m_CharacterUnitExp;
	[SerializeField] private UILabel m_CharacterUnitBonusExpNumber;
	[SerializeField] private ShortStorySDUnit m_Leader;
	[SerializeField] private ShortStorySDUnit m_Member1;
	[SerializeField] private ShortStorySDUnit m_Member2;
	[SerializeField] private ShortStorySDUnit m_Helper;
	[SerializeField] private UILabel m_LeaderLv;
	[SerializeField] private UILabel m_Member1Lv;
	[SerializeField] private UILabel m_Member2Lv;
	[SerializeField] private GameObject m_LeaderLvUp;
	[SerializeField] private GameObject m_Member1LvUp;
	[SerializeField] private GameObject m_Member2LvUp;
	[SerializeField] private GameObject m_Next;
	[SerializeField] private GameObject m_SpeedBonus;
	[SerializeField] private GameObject m_VictimBonus;
	[SerializeField] private GameObject m_EnemyBonus;
	[SerializeField] private GameObject m_FinishBonus;
	[SerializeField] private GameObject m_GoldBonus;
	[SerializeField] private GameObject m_UserExpBonus;
	[SerializeField] private GameObject m_CharacterExpBonus;
	[SerializeField] private UISprite m_UserNextExpBar;
	[SerializeField] private UISprite m_LeaderNextExpBar;
	[SerializeField] private UISprite m_Member1NextExpBar;
	[SerializeField] private UISprite m_Member2NextExpBar;
	[SerializeField] private GameObject m_UserLevelUpObj;
	[SerializeField] private UILabel m_UserLevelUpNowLv;
	[SerializeField] private UILabel m_UserLevelUpNextLv;
	[SerializeField] private UILabel m_UserLevelUpText;
	/// <summary>
	/// Activated only when a special reward of type 2 is present, and hidden again after its OK
	/// callback.
	/// </summary>
	[SerializeField] private CompleteBonus m_CompleteBonusDialog;
	/// <summary>
	/// Template cloned under weapon and unit icons whose reward has the box flag set.
	/// </summary>
	[SerializeField] private GameObject m_BoxLabel;

	/// <summary>
	/// Current step of the active state method, advanced by NEXT_SCENE or assigned directly to
	/// jump.
	/// </summary>
	private SEQUENCE m_Sequence;
	/// <summary>
	/// User level calculator taken in StateUpdate's INIT step and fed m_UserExpAdd once per EXP
	/// frame.
	/// </summary>
	private LevelCalc m_Calc;
	/// <summary>
	/// Frames of user experience still to add; EXP stops adding when it reaches zero.
	/// </summary>
	private int m_UserExpCount;
	private float m_UserExpAdd;

	/// <summary>
	/// Parallel per-slot arrays sized to the party length; null party slots leave their entries
	/// unset, and those slots are skipped wherever the arrays are read.
	/// </summary>
	private LevelCalc[] m_UnitCalc;
	private int[] m_UnitExpCount;
	private float[] m_UnitExpAdd;

	/// <summary>
	/// User level-up data from the quest end reply; its level_up flag decides whether the level-up
	/// panel is shown after EXP.
	/// </summary>
	private Belrador.System.API.Common.LevelUps.LevelupUser.Level m_UserLevelData;
	
	private Belrador.System.API.Common.Rewards.Special[] m_RewardSpecial;
	private Belrador.System.API.Common.Rewards.SoleReward m_RewardSole;
	private Belrador.System.API.Common.Rewards.QuestReward[] m_RewardQuest;

	/// <summary>
	/// Gate for the BONUS step: INIT sets it true and then back to false when any bonus applies, so
	/// BONUS waits until OnBonusTween sets it again.
	/// </summary>
	private bool m_BonusTween = false;
	/// <summary>
	/// Bonus percentage shown on the three bonus labels, 10 per bonus flag; zero means no bonus
	/// panels are shown.
	/// </summary>
	private int m_BonusNumber = 0;
	/// <summary>
	/// Last displayed level for the first three slots; a calculated level above it marks a
	/// level-up. The helper slot (index 3) is never written here.
	/// </summary>
	private int[] m_UnitLvBuff = new int[3];
	private Unit[] m_Unit;
	/// <summary>
	/// Per-frame action run by Update; null leaves Update idle.
	/// </summary>
	private System.Action m_state;

	/// <summary>
	/// While false the LEVEL_UP step waits; OnUserLevelUpFix or a result without a level-up sets it
	/// true.
	/// </summary>
	private bool m_UserLevelUpEnd;

	/// <summary>
	/// Moves to the next SEQUENCE value but stops at END, so repeated calls there are harmless;
	/// called from NONE it moves to INIT.
	/// </summary>
	private void NEXT_SCENE()
	{
		if( m_Sequence == SEQUENCE.END )
		{
			return;
		}
		m_Sequence++;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Sets INIT first so the state methods start there once a server reply installs them; the
	/// labels are filled with the user's current level and exp before any server call.
	/// </summary>
	protected override IEnumerator Start()
	{
		m_Sequence = SEQUENCE.INIT;

		// The INIT steps of both state methods wait on Fade.FadeEnd for this fade.
		Fade.StartAlphaFade(Color.black, 1, 1.0f);

		m_UserLevelUpNowLv.text = string.Format("Lv.{0,3}", DataManager.Instance.User.Lv);
		m_Title.text = string.Format("{0}", BattleData.GetResultData().QuestName);
		m_UesrLv.text = string.Format("Lv.{0,3}", DataManager.Instance.User.Lv.ToString());
		LevelCalc info = DataManager.Instance.User.GetLevelCalc();
		// Exp still needed for the next level, truncated to int, e.g. 1500 next total and 1320
		// current shows 180.
		var nextExp = (int)(info.NextTotalExp - info.CurrentExp);
		m_UesrNextExp.text = nextExp.ToString();

		// The base class start finishes before any server request is sent.
		yield return StartCoroutine(base.Start());

		// Lose is checked before Retire, so a result with both flags set takes the lose path.
		if( BattleData.GetResultData().Lose == true )
		{
			LoseStart();
		}
		else if( BattleData.GetResultData().Retire == true )
		{
			RitireStart();
		}
		else
		{
			// In tutorial phase 4 all four bonus flags are cleared, so neither the server request
			// nor the bonus display sees any bonus.
			if( TutorialProgress.CurrentPhaseNo.Value == 4 )
			{
				BattleData.GetResultData().BonusSpeed		= false;
				BattleData.GetResultData().BonusNoDie		= false;
				BattleData.GetResultData().BonusMassDefeat	= false;
				BattleData.GetResultData().BonusSkillFinish	= false;
			}
			ResultStart();
		}

		yield break;
	}

	/// <summary>
	/// Runs the current state delegate once per frame; the state methods rely on this for
	/// frame-based counting.
	/// </summary>
	private void Update()
	{
		if( m_state != null )
		{
			m_state();
		}
	}

	/// <summary>
	/// Clears m_state after requesting the scene change so the request is not repeated on the next
	/// frame.
	/// </summary>
	private void GotoHome()
	{
		CommonUIMain.GotoNextScene("Home");
		m_state = null;
	}

	/// <summary>
	/// Sends the win to the server. The current friend, stamina and deck cost limits are captured
	/// before the request so the level-up text can compare them with the new values in the reply.
	/// </summary>
	private void ResultStart()
	{
		int now_friend	= DataManager.Instance.User.MaxFriends;
		int now_stamina	= DataManager.Instance.User.MaxStamina;
		int now_cost	= DataManager.Instance.User.DeckCost;

		Server.Instance.QuestsEnd(BattleData.GetResultData().ID,
									BattleData.GetResultData().BonusSpeed,
									BattleData.GetResultData().BonusNoDie,
									BattleData.GetResultData().BonusMassDefeat,
									BattleData.GetResultData().BonusSkillFinish,
									BattleData.GetResultData().ClearedTime,
									BattleData.GetResultData().DefeatedEnemies,
									delegate (Belrador.System.API.QuestEndResponse res)
									{
										m_Gold.text = res.data.rewards.total_gold.ToString();
										m_UesrExp.text = res.data.rewards.total_user_exp.ToString();
										m_CharacterUnitExp.text = res.data.rewards.total_unit_exp.ToString();

										// Counts the bonus flags and maps 1 to 4 flags to 10 to 40
										// percent, e.g. speed and no-death gives 20%. The
										// percentage is only displayed; the totals shown come from
										// the server.
										int bonusNumber = 0;
										if( BattleData.GetResultData().BonusSpeed == true )
										{
											++bonusNumber;
										}
										if( BattleData.GetResultData().BonusNoDie == true )
										{
											++bonusNumber;
										}
										if( BattleData.GetResultData().BonusMassDefeat == true )
										{
											++bonusNumber;
										}
										if( BattleData.GetResultData().BonusSkillFinish == true )
										{
											++bonusNumber;
										}

										if( 0 < bonusNumber )
										{
											if( bonusNumber == 1 )
											{
												m_BonusNumber = 10;
											}
											else if( bonusNumber == 2 )
											{
												m_BonusNumber = 20;
											}
											else if( bonusNumber == 3 )
											{
												m_BonusNumber = 30;
											}
											else if( bonusNumber == 4 )
											{
												m_BonusNumber = 40;
											}

											m_GoldBonusNumber.text = string.Format("{0}%", m_BonusNumber);
											m_UesrExpBonusNumber.text = string.Format("{0}%", m_BonusNumber);
											m_CharacterUnitBonusExpNumber.text = string.Format("{0}%", m_BonusNumber);
										}

										// The loop index equals the party position (0 leader, 1
										// and 2 members, 3 helper); null slots still consume an
										// index so later units keep their positions.
										m_Unit = BattleData.GetResultData().GetPartyUnit();
										m_UnitCalc = new LevelCalc[m_Unit.Length];
										m_UnitExpCount = new int[m_Unit.Length];
										m_UnitExpAdd = new float[m_Unit.Length];
										int i = 0;
										foreach( Unit unit in m_Unit )
										{
											if( unit == null )
											{
												++i;
												continue;
											}

											if( i == 0 )
											{
												m_Leader.transform.parent.gameObject.SetActive(true);
												m_Leader.CreateInstance(unit);
												m_LeaderLv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
												m_UnitLvBuff[i] = unit.Parameter.Level;
											}
											else if( i == 1 )
											{
												m_Member1.transform.parent.gameObject.SetActive(true);
												m_Member1.CreateInstance(unit);
												m_Member1Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
												m_UnitLvBuff[i] = unit.Parameter.Level;
											}
											else if( i == 2 )
											{
												m_Member2.transform.parent.gameObject.SetActive(true);
												m_Member2.CreateInstance(unit);
												m_Member2Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
												m_UnitLvBuff[i] = unit.Parameter.Level;
											}
											else if( i == 3 )
											{
												m_Helper.transform.parent.gameObject.SetActive(true);
												m_Helper.CreateInstance(unit);
											}

											// Every filled slot, helper included, gets the same
											// total_unit_exp spread over COUNT_FRAME, e.g. 120 exp
											// adds 2 per frame. A zero total sets the count to 0
											// so EXP skips that slot at once.
											m_UnitExpCount[i] = COUNT_FRAME;
											m_UnitExpAdd[i] = res.data.rewards.total_unit_exp / (float)COUNT_FRAME;
											if( m_UnitExpAdd[i] == 0.0f )
											{
												m_UnitExpCount[i] = 0;
											}

											m_UnitCalc[i] = unit.GetLevelCalc();
											++i;
										}

										// Unlike the unit slots, a zero user total still leaves 60
										// frames of adding zero.
										m_UserExpCount = COUNT_FRAME;
										m_UserExpAdd = res.data.rewards.total_user_exp / (float)COUNT_FRAME;

										// Stored on the result data; the FADE step checks its
										// length to choose between the item result scene and
										// finishing here.
										BattleData.GetResultData().Drop = res.data.rewards.drops;
										m_UserLevelData = res.data.level_ups.user.level;

										// The last entry of level_up_params holds the final level
										// after one or more level-ups. Cost, stamina and friend
										// lines are added only when a value rose, joined by
										// newlines, and the full-AP line always ends the text.
										if( m_UserLevelData.level_up == true )
										{
											int creNum = 0;
											int idx = m_UserLevelData.level_up_params.Length - 1;
											m_UserLevelUpNextLv.text = string.Format("Lv.{0,3}", m_UserLevelData.level_up_params[idx].lv);
											int friendPlus	= m_UserLevelData.level_up_params[idx].friends - now_friend;
											int stamPlus	= m_UserLevelData.level_up_params[idx].stamina - now_stamina;
											int deckPlus	= m_UserLevelData.level_up_params[idx].deck_cost - now_cost;
											// Reset before appending; concatenating onto a null
											// string yields just the appended text.
											m_UserLevelUpText.text = null;
											if( 0 < deckPlus )
											{
												m_UserLevelUpText.text += string.Format("パーティーコストが {0} から {1} になりました！"
																						, now_cost
																						, m_UserLevelData.level_up_params[idx].deck_cost);
												++creNum;
											}
											if( 0 < stamPlus )
											{
												if( 0 < creNum )
												{
													m_UserLevelUpText.text += "\n";
												}
												m_UserLevelUpText.text += string.Format("ＡＰが {0} から {1} になりました！"
																						, now_stamina
																						, m_UserLevelData.level_up_params[idx].stamina);
												++creNum;
											}
											if( 0 < friendPlus )
											{
												if( 0 < creNum )
												{
													m_UserLevelUpText.text += "\n";
												}
												m_UserLevelUpText.text += string.Format("フレンド枠が {0} から {1} になりました！"
																						, now_friend
																						, m_UserLevelData.level_up_params[idx].friends);
												++creNum;
											}
											if( 0 < creNum )
											{
												m_UserLevelUpText.text += "\n";
											}
											m_UserLevelUpText.text += "ＡＰが全回復しました";
										}

										// Kept for the reward dialog chain that starts when the
										// LEVEL_UP step ends.
										m_RewardSpecial = res.data.rewards.specials;
										m_RewardSole = res.data.rewards.sole_reward;
										m_RewardQuest = res.data.rewards.quest_rewards;

										// Tutorial phases 3, 8 and 17 are marked finished only
										// once the quest end has succeeded.
										if( TutorialProgress.IsFinished == false )
										{
											if( TutorialProgress.CurrentPhaseNo.Value == 3
											||	TutorialProgress.CurrentPhaseNo.Value == 8
											||	TutorialProgress.CurrentPhaseNo.Value == 17 )
											{
												TutorialProgress.FinishCurrentPhase();
											}
										}
										// Installed only after every field above is filled,
										// because StateUpdate reads them from its first frame.
										m_state = StateUpdate;
									},
									delegate ()
									{
										m_state = GotoHome;
									});
	}

	/// <summary>
	/// Sends a retire with the flag true. Only unit experience is filled and animated; gold, user
	/// exp and rewards are not shown, and success hands control to RetireStateInitialize.
	/// </summary>
	private void RitireStart()
	{
		Server.Instance.QuestsRetire(BattleData.GetResultData().ID,
									 true,
									 delegate (Belrador.System.API.QuestsRetireResponse res)
									 {
										 m_CharacterUnitExp.text = res.data.rewards.total_unit_exp.ToString();
										 
										 m_Unit = BattleData.GetResultData().GetPartyUnit();
										 m_UnitCalc = new LevelCalc[m_Unit.Length];
										 m_UnitExpCount = new int[m_Unit.Length];
										 m_UnitExpAdd = new float[m_Unit.Length];
										 int i = 0;
										 foreach( Unit unit in m_Unit )
										 {
											 if( unit == null )
											 {
												 ++i;
												 continue;
											 }

											 if( i == 0 )
											 {
												 m_Leader.transform.parent.gameObject.SetActive(true);
												 m_Leader.CreateInstance(unit);
												 m_LeaderLv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
												 m_UnitLvBuff[i] = unit.Parameter.Level;
											 }
											 else if( i == 1 )
											 {
												 m_Member1.transform.parent.gameObject.SetActive(true);
												 m_Member1.CreateInstance(unit);
												 m_Member1Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
												 m_UnitLvBuff[i] = unit.Parameter.Level;
											 }
											 else if( i == 2 )
											 {
												 m_Member2.transform.parent.gameObject.SetActive(true);
												 m_Member2.CreateInstance(unit);
												 m_Member2Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
												 m_UnitLvBuff[i] = unit.Parameter.Level;
											 }
											 else if( i == 3 )
											 {
												 m_Helper.transform.parent.gameObject.SetActive(true);
												 m_Helper.CreateInstance(unit);
											 }

											 m_UnitCalc[i] = unit.GetLevelCalc();
											 m_UnitExpCount[i] = COUNT_FRAME;
											 m_UnitExpAdd[i] = res.data.rewards.total_unit_exp / (float)COUNT_FRAME;
											 if( m_UnitExpAdd[i] == 0.0f )
											 {
												 m_UnitExpCount[i] = 0;
											 }

											 ++i;
										 }

										 m_state = RetireStateInitialize;
									 },
									 delegate ()
									 {
										 m_state = GotoHome;
									 });
	}

	/// <summary>
	/// Same flow as RitireStart but reports a loss; the reply's unit exp is spread over the party
	/// the same way.
	/// </summary>
	private void LoseStart()
	{
		Server.Instance.QuestsLose(BattleData.GetResultData().ID,
									 delegate (Belrador.System.API.QuestsLoseResponse res)
									 {
										 m_CharacterUnitExp.text = res.data.rewards.total_unit_exp.ToString();
										 
										 m_Unit = BattleData.GetResultData().GetPartyUnit();
										 m_UnitCalc = new LevelCalc[m_Unit.Length];
										 m_UnitExpCount = new int[m_Unit.Length];
										 m_UnitExpAdd = new float[m_Unit.Length];
										 int i = 0;
										 foreach( Unit unit in m_Unit )
										 {
											 if( unit == null )
											 {
												 ++i;
												 continue;
											 }

											 if( i == 0 )
											 {
												 m_Leader.transform.parent.gameObject.SetActive(true);
												 m_Leader.CreateInstance(unit);
												 m_LeaderLv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
												 m_UnitLvBuff[i] = unit.Parameter.Level;
											 }
											 else if( i == 1 )
											 {
												 m_Member1.transform.parent.gameObject.SetActive(true);
												 m_Member1.CreateInstance(unit);
												 m_Member1Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
												 m_UnitLvBuff[i] = unit.Parameter.Level;
											 }
											 else if( i == 2 )
											 {
												 m_Member2.transform.parent.gameObject.SetActive(true);
												 m_Member2.CreateInstance(unit);
												 m_Member2Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
												 m_UnitLvBuff[i] = unit.Parameter.Level;
											 }
											 else if( i == 3 )
											 {
												 m_Helper.transform.parent.gameObject.SetActive(true);
												 m_Helper.CreateInstance(unit);
											 }

											 m_UnitCalc[i] = unit.GetLevelCalc();
											 m_UnitExpCount[i] = COUNT_FRAME;
											 m_UnitExpAdd[i] = res.data.rewards.total_unit_exp / (float)COUNT_FRAME;
											 if( m_UnitExpAdd[i] == 0.0f )
											 {
												 m_UnitExpCount[i] = 0;
											 }

											 ++i;
										 }

										 m_state = RetireStateInitialize;
									 },
									 delegate ()
									 {
										 m_state = GotoHome;
									 });
	}

	/// <summary>
	/// Reduced state machine for retire and loss: INIT waits for the fade and jumps straight to
	/// EXP, EXP animates unit exp only, and END waits for a touch before going home.
	/// </summary>
	private void RetireStateInitialize()
	{
		switch( m_Sequence )
		{
			case SEQUENCE.INIT:
				{
					if( Fade.FadeEnd() == true )
					{
						m_Sequence = SEQUENCE.EXP;
					}
				}
				break;

			case SEQUENCE.EXP:
				{
					bool end = true;
					// The loop bound is m_UnitCalc.Length, which equals m_Unit.Length because both
					// come from the same party array.
					for( int i=0; i<m_UnitCalc.Length; ++i )
					{
						if( m_Unit[i] == null )
						{
							continue;
						}

						// Helper slots are skipped here, so their counters are never consumed.
						if( m_Unit[i].Helper == true )
						{
							continue;
						}

						if( m_UnitExpCount[i] == 0 )
						{
							continue;
						}

						end = false;

						m_UnitCalc[i].AddExp(m_UnitExpAdd[i]);

						--m_UnitExpCount[i];

						// Exp is still added and counted for a slot whose growth data is null, but
						// its bar and level are not redrawn.
						if( m_UnitCalc[i].currentGrowth == null )
						{
							continue;
						}

						if( i == 0 )
						{
							// A level above the last shown one lights that slot's level-up marker
							// and plays the sound, then the shown level is updated.
							if( m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i] )
							{
								m_LeaderLvUp.SetActive(true);

								SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
							}
							m_LeaderNextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
							m_LeaderLv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
							m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
						}
						else if( i == 1 )
						{
							if( m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i] )
							{
								m_Member1LvUp.SetActive(true);

								SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
							}
							m_Member1NextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
							m_Member1Lv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
							m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
						}
						else if( i == 2 )
						{
							if( m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i] )
							{
								m_Member2LvUp.SetActive(true);

								SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
							}
							m_Member2NextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
							m_Member2Lv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
							m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
						}
					}

					// Ends when no slot had frames left this frame.
					if( end == true )
					{
						m_Sequence = SEQUENCE.END;
					}
				}
				break;

			case SEQUENCE.END:
				{
					if( GameTouch.GetTouch(1) )
					{
						SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
						// NONE stops this switch from matching while GotoHome runs on the next
						// frame.
						m_Sequence = SEQUENCE.NONE;
						m_state = GotoHome;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Win-path state machine: reveals bonuses, counts up user and unit exp, shows the level-up
	/// panel, runs the reward dialogs, then on touch goes to item results, the friend dialog or
	/// home.
	/// </summary>
	private void StateUpdate()
	{
		switch( m_Sequence )
		{
			case SEQUENCE.INIT:
				{
					if( Fade.FadeEnd() == true )
					{
						// Set true, then back to false if any bonus applies, so with no bonus the
						// BONUS step passes immediately; with a bonus it waits for OnBonusTween.
						m_BonusTween = true;
						if( BattleData.GetResultData().BonusSpeed == true )
						{
							m_SpeedBonus.SetActive(true);
						}
						if( BattleData.GetResultData().BonusNoDie == true )
						{
							m_VictimBonus.SetActive(true);
						}
						if( BattleData.GetResultData().BonusMassDefeat == true )
						{
							m_EnemyBonus.SetActive(true);
						}
						if( BattleData.GetResultData().BonusSkillFinish == true )
						{
							m_FinishBonus.SetActive(true);
						}
						if( 0 < m_BonusNumber )
						{
							m_GoldBonus.SetActive(true);
							m_UserExpBonus.SetActive(true);
							m_CharacterExpBonus.SetActive(true);

							m_BonusTween = false;
						}
						// The user calculator is taken here, after the server reply, and then fed
						// exp during EXP.
						m_Calc = DataManager.Instance.User.GetLevelCalc();

						NEXT_SCENE();
					}
				}
				break;

			case SEQUENCE.BONUS:
				{
					if( m_BonusTween == false )
					{
						break;
					}
					// The count-up sound starts only if user exp frames remain; the end of EXP
					// stops it.
					if( 0 < m_UserExpCount )
					{
						SoundManager.Instance.PlaySE(SoundManager.SE_13, true);
					}

					NEXT_SCENE();
				}
				break;

			case SEQUENCE.EXP:
				{
					bool end = true;

					// User exp stops once the count runs out or the level reaches GrowthTableMax;
					// at the cap the remaining frames are left unused and no longer hold EXP open.
					if( m_UserExpCount == 0 )
					{
					}
					else
					{
						if( m_Calc.CurrentLevel < m_Calc.GrowthTableMax )
						{
						end = false;

						m_Calc.AddExp(m_UserExpAdd);

						--m_UserExpCount;

						m_UserNextExpBar.fillAmount = m_Calc.ExpRatio;
						var nextExp = (int)(m_Calc.NextTotalExp - m_Calc.CurrentExp);
						m_UesrNextExp.text = nextExp.ToString();

						m_UesrLv.text = string.Format("Lv.{0,3}", m_Calc.CurrentLevel);
						}
					}

					for( int i=0; i<m_UnitCalc.Length; ++i )
					{
						if( m_Unit[i] == null )
						{
							continue;
						}

						if( m_Unit[i].Helper == true )
						{
							continue;
						}

						if( m_UnitExpCount[i] == 0 )
						{
							continue;
						}

						// Units at their LevelMax are skipped, so they cannot keep the step open.
						if( m_UnitCalc[i].CurrentLevel >= m_Unit[i].LevelMax )
						{
							continue;
						}

						end = false;

						m_UnitCalc[i].AddExp(m_UnitExpAdd[i]);

						--m_UnitExpCount[i];

						if( m_UnitCalc[i].currentGrowth == null )
						{
							continue;
						}

						if( i == 0 )
						{
							if( m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i] )
							{
								m_LeaderLvUp.SetActive(true);

								SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
							}
							m_LeaderNextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
							m_LeaderLv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
							m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
						}
						else if( i == 1 )
						{
							if( m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i] )
							{
								m_Member1LvUp.SetActive(true);

								SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
							}
							m_Member1NextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
							m_Member1Lv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
							m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
						}
						else if( i == 2 )
						{
							if( m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i] )
							{
								m_Member2LvUp.SetActive(true);

								SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
							}
							m_Member2NextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
							m_Member2Lv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
							m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
						}
					}

					// When every counter is done, a user level-up shows its panel and waits for
					// OnUserLevelUpFix; otherwise LEVEL_UP passes on its next frame.
					if( end == true )
					{
						if( m_UserLevelData.level_up == true )
						{
							m_UserLevelUpObj.SetActive(true);

							SoundManager.Instance.PlaySE(SoundManager.SE_14, false);

							m_UserLevelUpEnd = false;
						}
						else
						{
							m_UserLevelUpEnd = true;
						}

						SoundManager.Instance.StopSE(SoundManager.SE_13);

						NEXT_SCENE();
					}
				}
				break;

			// Hides the level-up panel and starts the reward dialog chain; REWARD then waits until
			// EndReward moves on to FADE.
			case SEQUENCE.LEVEL_UP:
				{
					if( m_UserLevelUpEnd == true )
					{
						m_UserLevelUpObj.SetActive(false);

						FristSpcialReward();

						NEXT_SCENE();
					}
				}
				break;

			case SEQUENCE.REWARD:
				{
				}
				break;

			// On touch: with drops the item result scene takes over; with none, an unfinished
			// tutorial fades out and ends. Otherwise a non-friend helper opens the friend dialog,
			// whose two callbacks both advance FRIEND to END, and a friend helper ends directly.
			case SEQUENCE.FADE:
				{
					if( GameTouch.GetTouch(1) )
					{
						SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

						if( BattleData.GetResultData().Drop.Length == 0 )
						{
							if( !TutorialProgress.IsFinished )
							{
								Fade.StartAlphaFade(Color.black, 0, 1.0f);
								m_Sequence = SEQUENCE.END;
							}
							else
							{
								if( BattleData.GetHelperUnitData().Friend == false )
								{
									FriendDialog.Open(gameObject,
														BattleData.GetHelperUnitData(),
														BattleData.GetBattleInfo().HelperUserID,
														() =>
														{
															OnFriendRequest();
														},
														() =>
														{
															OnFriendRequest();
														});
									NEXT_SCENE();
								}
								else
								{
									m_Sequence = SEQUENCE.END;
								}
							}
						}
						else
						{
							CommonUIMain.GotoNextScene("ItemResult");
							m_Sequence = SEQUENCE.NONE;
						}
					}
				}
				break;

			case SEQUENCE.FRIEND:
				{
				}
				break;

			// Home is entered on the next frame through m_state.
			case SEQUENCE.END:
				{
					m_state = GotoHome;
				}
				break;
		}
	}

	/// <summary>
	/// Advances FRIEND to END from either friend dialog button.
	/// </summary>
	private void OnFriendRequest()
	{
		NEXT_SCENE();
	}

	/// <summary>
	/// Public so something outside this class can release the BONUS step's wait.
	/// </summary>
	public void OnBonusTween()
	{
		m_BonusTween = true;
	}

	/// <summary>
	/// Public hook that lets the LEVEL_UP step continue after the level-up panel.
	/// </summary>
	public void OnUserLevelUpFix()
	{
		m_UserLevelUpEnd = true;
	}

	/// <summary>
	/// Shows the first special reward of type 1 as a crystal dialog whose OK continues the chain;
	/// later type 1 entries are not shown, and with none the chain moves on at once.
	/// </summary>
	private void FristSpcialReward()
	{
		foreach( Belrador.System.API.Common.Rewards.Special special in m_RewardSpecial )
		{
			if( special.special_reward_type == 1 )
			{
				var dialog = OkDialog.Open(gameObject,
										   special.description,
										   string.Format("\n\n\nクリスタルを{0}個入手しました", special.crystal),
										   delegate ()
										   {
											   CompleteSpcialReward();
										   });

				var window = dialog.transform.FindChild("Container/Window");

				// Window depth 0 and cover depth -1 put the cover below the window.
				window.GetComponent<UISprite>().depth = 0;

				dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;
				var itemIcon = ItemIcon.CreateItemIcon(window.gameObject);
				itemIcon.IconTexture = OtherItem.Crystal.IconTexture;
				itemIcon.transform.localPosition = new Vector3(0, 80, 0);
				itemIcon.DisableTouch = true;
				return;
			}
		}

		CompleteSpcialReward();
	}

	/// <summary>
	/// Second link of the chain: the first type 2 special opens the complete bonus dialog, and its
	/// OK moves on to the sole reward and hides the dialog.
	/// </summary>
	private void CompleteSpcialReward()
	{
		foreach( Belrador.System.API.Common.Rewards.Special special in m_RewardSpecial )
		{
			if( special.special_reward_type == 2 )
			{
				m_CompleteBonusDialog.gameObject.SetActive(true);

				m_CompleteBonusDialog.Open( gameObject
										  , special.description
										  , string.Format("\n\n\nクリスタルを{0}個入手しました", special.crystal)
										  , delegate ()
											{
												SoleRewardReward();
												m_CompleteBonusDialog.gameObject.SetActive(false);
											} );
				return;
			}
		}

		SoleRewardReward();
	}

	/// <summary>
	/// Shows the one-time sole reward with its icon if one exists; its OK, or its absence, moves on
	/// to the quest rewards.
	/// </summary>
	private void SoleRewardReward()
	{
		if( m_RewardSole.exists == true )
		{
			var dialog = OkDialog.Open(gameObject,
										   "特別報酬",
										   "\n\n\n\n\n\n特別報酬は特定のクエストごとに\n一度しか手に入りません。",
										   delegate ()
										   {
											   QeustReward();
										   });

			var window = dialog.transform.FindChild("Container/Window");
			window.GetComponent<UISprite>().depth = 0;

			dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;

			var itemIcon = SetIconTexture(window.gameObject, m_RewardSole.reward_type, m_RewardSole.code, m_RewardSole.num, m_RewardSole.is_send_box);
			itemIcon.transform.localPosition = new Vector3(0, 80, 0);

			return;
		}

		QeustReward();
	}

	/// <summary>
	/// Shows all quest clear rewards in one dialog. The layout has five positions: three icons
	/// across y 100 and two at y -25.
	/// </summary>
	private void QeustReward()
	{
		if( 0 < m_RewardQuest.Length )
		{
			var dialog = OkDialog.Open(gameObject,
										"クエストクリア報酬",
										string.Empty,
										delegate ()
										{
											EndReward();
										});

			var window = dialog.transform.FindChild("Container/Window");
			window.GetComponent<UISprite>().depth = 0;

			dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;

			Vector2[] pos = new Vector2[5]
			{
				new Vector2( 0, 100),
				new Vector2(-130, 100),
				new Vector2( 130, 100),
				new Vector2(-65, -25),
				new Vector2(65, -25)
			};

			int i = 0;
			foreach( Belrador.System.API.Common.Rewards.QuestReward reward in m_RewardQuest )
			{
				var itemIcon = SetIconTexture(window.gameObject, reward.reward_type, reward.code, reward.num, reward.is_send_box);
				itemIcon.transform.localPosition = pos[i];
				++i;
			}
			return;
		}

		EndReward();
	}

	/// <summary>
	/// Last link of the chain, moving REWARD on to FADE.
	/// </summary>
	private void EndReward()
	{
		NEXT_SCENE();
	}
	
	/// <summary>
	/// Builds a reward icon under obj by drop type: 1 gold, 2 and 6 item textures by code, 3 an
	/// element chosen by code, 4 a weapon icon, 7 a unit icon. Types 4 and 7 return their own icon
	/// with an optional box label. Every other type falls to a generic icon, with a count only for
	/// gold and elements.
	/// </summary>
	private GameObject SetIconTexture( GameObject obj
									 , int drop_type
									 , string code
									 , int num
									 , bool box )
	{
		Texture texture = null;
		if( drop_type == 1 )
		{
			texture = OtherItem.Gold.IconTexture;
		}
		else if( drop_type == 2 )
		{
			texture = MstItem.FindByCode( code ).IconTexture;
		}
		else if( drop_type == 3 )
		{
			// An element code that matches none of these leaves the texture null on the generic
			// icon.
			if( "fire" == code )
			{
				texture = OtherItem.ElementFire.IconTexture;
			}
			else if( "water" == code )
			{
				texture = OtherItem.ElementWater.IconTexture;
			}
			else if( "thunder" == code )
			{
				texture = OtherItem.ElementThunder.IconTexture;
			}
			else if( "light" == code )
			{
				texture = OtherItem.ElementLight.IconTexture;
			}
			else if( "dark" == code )
			{
				texture = OtherItem.ElementDark.IconTexture;
			}
		}
		else if( drop_type == 4 )
		{
			MstItem mst = MstItem.FindByCode( code );
			Weapon test = new Weapon( mst.Code, mst.ElementType );
			GameObject itemIcon = ItemIcon.CreateInstance( test, gameObject );
			// The icon is created under this object, then moved under obj with its scale reset so
			// it fits the dialog window.
			itemIcon.transform.parent = obj.transform; 
			itemIcon.transform.localScale = Vector3.one;
			itemIcon.GetComponent<ItemIcon>().DisableTouch = true;
			if( box )
			{
				GameObject boxLabel = ( GameObject )Object.Instantiate( m_BoxLabel );
				boxLabel.SetActive( true );
				boxLabel.transform.parent = itemIcon.transform;
				boxLabel.transform.localPosition = new Vector3( 0, -55, 0 );
				boxLabel.transform.localScale = Vector3.one;
			}
			return itemIcon;
		}
		else if( drop_type == 5 )
		{
			// Type 5 only logs an error, then falls through to a generic icon with a null texture.
			Debug.LogError( "ドロップ宝箱（オーパーツ）" );
		}
		else if( drop_type == 6 )
		{
			texture = MstItem.FindByCode( code ).IconTexture;
		}
		else if( drop_type == 7 )
		{
			MstUnit mstUnit = MstUnit.FindByCode( code );
			Unit unit = new Unit( 0, mstUnit.Code, mstUnit.ElementType, mstUnit.Rarity, 1 );
			GameObject itemIcon = UnitIcon.CreateInstance( unit, null, gameObject );
			itemIcon.transform.parent = obj.transform;
			itemIcon.transform.localScale = Vector3.one;
			itemIcon.GetComponent<UnitIcon>().DisableTouch = true;
			if( box )
			{
				GameObject boxLabel = ( GameObject )Object.Instantiate( m_BoxLabel );
				boxLabel.SetActive( true );
				boxLabel.transform.parent = itemIcon.transform;
				boxLabel.transform.localPosition = new Vector3( 0, -55, 0 );
				boxLabel.transform.localScale = Vector3.one;
			}
			return itemIcon;
		}

		var defaultitem = ItemIcon.CreateItemIcon(obj);
		defaultitem.IconTexture = texture;
		defaultitem.DisableTouch = true;
		if( drop_type == 1 || drop_type == 3 )
		{
			defaultitem.SetNumber( num );
		}

		return defaultitem.gameObject;
	}

	/// <summary>
	/// Public hook that plays the bonus sound effect once.
	/// </summary>
	public void BonusSE()
	{
		SoundManager.Instance.PlaySE( SoundManager.SE_22, false );
	}
}
