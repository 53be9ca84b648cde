/*
 * Plays the result screen after a unit enhancement. SetData fills the icon and labels from the
 * unit and the server response, starts a result motion and sounds, and sets m_state, which Update
 * calls once per frame. Control moves from Success to Rebirth and/or SkillLevelUp when the
 * response reports limit breaks or skill level-ups, then to AddExpUpdate, then to OnNext.
 * AddExpUpdate fills the experience bar over COUNT_ADD_EXP frames and refreshes level, HP and
 * attack. m_EffectEndFunc runs when the bar animation stops, and m_EndFunc runs on the next touch,
 * just before the object destroys itself and restores the sound volumes.
 */
using UnityEngine;
using System;
using Belrador.System.API;

public class StrangePowerUp : MonoBehaviour
{
		/// <summary>
		/// Motion numbers passed to m_Motion.MotionPlay. SUCCESS through SKIP run 1 to 6. The
		/// _CONTINUE variants, 11 to 14, are used when a limit break or skill level-up stage
		/// follows the first motion.
		/// </summary>
		private enum MOTION
		{
				SUCCESS = 1,
				GREATE_SUCCESS,
				SUPER_SUCCESS,
				REBIRITHUP,
				SKILLLVUP,
				SKIP,
				SUCCESS_CONTINUE = 11,
				GREATE_SUCCESS_CONTINUE = 12,
				SUPER_SUCCESS_CONTINUE = 13,
				REBIRITHUP_CONTINUE = 14,


		}
		/// <summary>
		/// Number of frames the experience gain is spread over; the per-frame step is the
		/// response's TotalExp divided by this.
		/// </summary>
		private const int COUNT_ADD_EXP = 90;
	
        [SerializeField] private UILabel m_BaseUnitLv;
		[SerializeField] private UILabel m_BaseUnitHp;
		[SerializeField] private UILabel m_BaseUnitAttack;
		[SerializeField] private UILabel m_BaseUnitNextLv;
		[SerializeField] private UILabel m_BaseUnitSkillLv;
		[SerializeField] private UILabel m_BaseUnitRebirthLv;
		[SerializeField] private UISprite m_ExpBar;
        [SerializeField] private GameObject m_CharaFlame;
		[SerializeField] private GameObject m_Success;
		[SerializeField] private GameObject m_SuperSuccess;
		[SerializeField] private GameObject m_GreatSuccess;
		[SerializeField] private GameObject m_Rebirithup;
		[SerializeField] private GameObject m_MSlevelup;
        [SerializeField] private GameObject m_LevelUp;
		[SerializeField] private UITexture m_UnitTex;

		[SerializeField] private Motion m_Motion;

        private LevelCalc m_UnitCalc;

		/// <summary>
		/// Experience added per frame by AddExpUpdate. It becomes the whole remaining amount on a
		/// touch or on the last counted frame.
		/// </summary>
		private float m_UnitAddExp = 0;
		/// <summary>
		/// Frames left in the experience animation, counting down from COUNT_ADD_EXP; a value below
		/// 0 ends it.
		/// </summary>
		private int m_ExpCount;
		/// <summary>
		/// Level shown on the previous frame, so the level-up effect fires only when CurrentLevel
		/// rises above it.
		/// </summary>
		private int m_BuckUpLevel;
		/// <summary>
		/// Target experience total: the unit's current experience plus the response's gain, or 0
		/// when the unit is already at max level.
		/// </summary>
		private int m_TotalExp;

		

		private Unit m_BaseUnit;



    Belrador.System.API.UnitEnhanceResponse m_Response;

        /// <summary>
        /// Current per-frame handler; it stays null, and Update does nothing, until SetData assigns
        /// Success.
        /// </summary>
        private System.Action m_state;
        private System.Action m_EffectEndFunc;

        private System.Action m_EndFunc;

        private void Update()
        {
            if ( m_state != null )
            {
                m_state();
            }
        }

		/// <summary>
		/// Must be called once before anything animates. The icon and labels first show the unit's
		/// values before enhancement. The rebirth and skill labels are then overwritten in red from
		/// the response when it carries limit breaks or skill level-ups.
		/// </summary>
		public void SetData( Unit baseunit, UnitEnhanceResponse res, Action effectCallback, Action callback)
		{
			GameObject obj = UnitIcon.CreateInstance(baseunit, null, gameObject);
			obj.GetComponent<UnitIcon>().DisableTouch = true;
            obj.GetComponent<UnitIcon>().LevelDisp = false;
			obj.transform.parent = m_CharaFlame.transform;
			obj.transform.localPosition = new Vector3( -144f, 15f, 0f);
			obj.transform.localScale = Vector3.one;
            
            m_UnitTex.mainTexture = baseunit.MstUnit.Image;
            m_BaseUnitLv.text = string.Format("{0}/{1}", baseunit.Parameter.Level, baseunit.LevelMax );
			m_BaseUnitHp.text = baseunit.Parameter.MaxHitPoint.ToString();
			m_BaseUnitAttack.text = baseunit.Parameter.Attack.ToString();
			m_BaseUnitRebirthLv.text = baseunit.ExtLevelCount.ToString();
			string skill =baseunit.EntrySkill.GetEntrySkill(5);
			Skill skilldata =  BattleData.GetSkillData(skill);
			m_BaseUnitSkillLv.text = string.Format("{0}", skilldata.Level);



			
				m_UnitCalc = baseunit.GetLevelCalc();
            
			

			m_BaseUnit =  baseunit;

			m_Response = res;

			

			//減算値カウント
			m_ExpCount = COUNT_ADD_EXP;

			//経験値表示数値、経験値ゲージを設定
			switch( m_UnitCalc.CurrentLevel >= m_Response.Data.Unit.RealMaxLv )
			{
				// The default branch covers false (below max level). The step spreads the
				// response's TotalExp over the frames, e.g. 900 gives 10 per frame, and the target
				// is current experience plus the gain.
				default:
					int next = (int)m_UnitCalc.NextTotalExp - (int)m_UnitCalc.CurrentExp;
					m_BaseUnitNextLv.text = next.ToString();
					m_ExpBar.fillAmount = m_UnitCalc.ExpRatio;
					m_UnitAddExp = m_Response.Data.TotalExp / (float)COUNT_ADD_EXP;
					m_TotalExp = (int)m_UnitCalc.CurrentExp + res.Data.TotalExp;
					break;
				// At max level the step and target are both 0, so AddExpUpdate adds nothing and
				// stops on its first frame.
				case true:
					m_BaseUnitNextLv.text = "0";
					m_ExpBar.fillAmount = 0;
                    m_UnitAddExp = 0;
					m_TotalExp = 0;
					break;
			}



            

			
			
			//モーション画像設定
			switch( res.Data.Success )
			{
                // Success values 0, 1 and 2 pick the plain or _CONTINUE motion; any other value
                // plays no motion here.
                case 0:
			
						if ((m_Response.Data.LimitBreaks == null) && (m_Response.Data.Skilllevelups == null))
						{
							m_Motion.MotionPlay((int)MOTION.SUCCESS);
						}
						else
						{
							m_Motion.MotionPlay((int)MOTION.SUCCESS_CONTINUE);
						}
					
				break;

                case 1:
			
						if ((m_Response.Data.LimitBreaks == null)&& (m_Response.Data.Skilllevelups == null))
                    {
							m_Motion.MotionPlay((int)MOTION.GREATE_SUCCESS);
						}
						else
						{
							m_Motion.MotionPlay((int)MOTION.GREATE_SUCCESS_CONTINUE);
						}
					
				break;

                case 2:

						if ((m_Response.Data.LimitBreaks == null)&& (m_Response.Data.Skilllevelups == null))
						{
							m_Motion.MotionPlay((int)MOTION.SUPER_SUCCESS);
						}
						else
						{
							m_Motion.MotionPlay((int)MOTION.SUPER_SUCCESS_CONTINUE);
						}
					
				break;
			}

			

			if( m_Response.Data.LimitBreaks != null )
			{
				m_BaseUnitRebirthLv.text = m_Response.Data.Unit.ExtLvCount.ToString();
				m_BaseUnitRebirthLv.color = Color.red;
			}
			if( m_Response.Data.Skilllevelups != null )
			{
				skilldata =  BattleData.GetSkillData(m_Response.Data.Unit.JobSkillCode);
				m_BaseUnitSkillLv.text = string.Format("{0}", skilldata.Level);
				m_BaseUnitSkillLv.color = Color.red;
			}

			// Seeds the level comparison that AddExpUpdate uses to trigger the level-up effect.
			m_BuckUpLevel = m_BaseUnit.Level;

			m_EndFunc = callback;
            m_EffectEndFunc = effectCallback;
            m_state = Success;

            //サウンド演出
            SoundManager.Instance.PlaySE(SoundManager.SE_11, true);
            SoundManager.Instance.VolumeBGM(0.0f);
		}

		/// <summary>
		/// When IsPlaying returns true, it picks the next stage from the response. A limit break
		/// goes to Rebirth, a skill level-up alone goes to SkillLevelUp, and otherwise control goes
		/// straight to the experience animation. When IsPlaying returns false, a touch plays SKIP
		/// and jumps to AddExpUpdate, passing over the rebirth and skill stages.
		/// </summary>
		private void Success()
		{
			if( m_Motion.IsPlaying() == true )
			{
				
						if( m_Response.Data.LimitBreaks != null )
						{
							if (m_Response.Data.Skilllevelups != null)
							{
								m_Motion.MotionPlay((int)MOTION.REBIRITHUP_CONTINUE);
							}
							else
							{
								m_Motion.MotionPlay((int)MOTION.REBIRITHUP);
							}


							m_state = Rebirth;
						}
				    	else
						{
							if (m_Response.Data.Skilllevelups != null)
							{
								m_Motion.MotionPlay((int)MOTION.SKILLLVUP);

								m_state = SkillLevelUp;
							}
							else
							{
                                // 上昇経験値サウンド
                                SoundManager.Instance.PlaySE(SoundManager.SE_13, true);
								m_state = AddExpUpdate;
							}
						}



					}
					else
					{

						
						
                        if (GameTouch.GetTouch())
                        {
							m_Motion.MotionPlay((int)MOTION.SKIP);

                            // 上昇経験値サウンド
                            SoundManager.Instance.PlaySE(SoundManager.SE_13, true);
							m_state = AddExpUpdate;

                        }
                    
				
			}
		}

		/// <summary>
		/// Same pattern as Success, one stage later. A pending skill level-up moves on to
		/// SkillLevelUp, else control goes to AddExpUpdate; a touch skips to AddExpUpdate.
		/// </summary>
		private void Rebirth()
		{
			if( m_Motion.IsPlaying() == true )
			{ 
				if( m_Response.Data.Skilllevelups != null )
				{
					m_Motion.MotionPlay( (int)MOTION.SKILLLVUP );

					m_state = SkillLevelUp;
				}else
				{
                    // 上昇経験値サウンド
                    SoundManager.Instance.PlaySE(SoundManager.SE_13, true);
					m_state = AddExpUpdate;
				}
			}
                else
                {
					
					if (GameTouch.GetTouch())
                    {
						m_Motion.MotionPlay((int)MOTION.SKIP);

                        // 上昇経験値サウンド
                        SoundManager.Instance.PlaySE(SoundManager.SE_13, true);
						m_state = AddExpUpdate;
                    }
                
				
			}
		}

		/// <summary>
		/// Has no touch skip; it waits for IsPlaying to return true, then starts the experience
		/// sound and animation.
		/// </summary>
		private void SkillLevelUp()
		{
			if( m_Motion.IsPlaying() == true )
			{
                // 上昇経験値サウンド
                SoundManager.Instance.PlaySE(SoundManager.SE_13, true);
                m_state = AddExpUpdate;
			}
		}
        

        /// <summary>
        /// Runs once per frame, adding m_UnitAddExp to m_UnitCalc and redrawing. In a normal run
        /// the counter drops from 90. When it hits 0, the step becomes the exact remainder,
        /// m_TotalExp minus CurrentExp, so the next frame lands on the target. The frame after that
        /// drives the counter below 0 and ends the animation.
        /// </summary>
        private void AddExpUpdate()
        {
			// A touch folds the remaining frames into one step, e.g. 60 frames left at 10 per
			// frame gives 600 added now. The counter then falls to -1 below, and the animation
			// ends this frame.
			if (GameTouch.GetTouch())
			{
				m_UnitAddExp = m_UnitAddExp * m_ExpCount;
				m_ExpCount = 0;

				
			}

            
            m_UnitCalc.AddExp(m_UnitAddExp);

			// Reaching the max level ends the animation at once, with a full bar and the
			// response's stats for that level, whatever experience is left.
			if( m_UnitCalc.CurrentLevel >= m_Response.Data.Unit.RealMaxLv )
			{
				int level = m_Response.Data.Unit.RealMaxLv;
				m_BaseUnitNextLv.text ="0";
                m_ExpBar.fillAmount = 1;
				m_BaseUnitLv.text = string.Format("{0}/{1}", level, m_Response.Data.Unit.RealMaxLv);
				if( m_Response.Data.LevelUps.LevelUpParams != null )
				{
					foreach( UnitEnhanceResponse.ResponseData.LevelUpInfo.LevelUpParamInfo newparam in m_Response.Data.LevelUps.LevelUpParams )
					{
						if( newparam.Lv == level)
						{
							m_BaseUnitHp.text = newparam.Hp.ToString();
							m_BaseUnitAttack.text = newparam.Attack.ToString();
							break;
						}
					}
				}

                // 上昇経験値サウンド終了
                SoundManager.Instance.StopSE(SoundManager.SE_13);

                m_state = OnNext;
				m_EffectEndFunc();
				return;
			}

				m_ExpBar.fillAmount = m_UnitCalc.ExpRatio;
				int next = (int)m_UnitCalc.NextTotalExp - (int)m_UnitCalc.CurrentExp;
				m_BaseUnitNextLv.text = next.ToString();
				m_BaseUnitLv.text = string.Format("{0}/{1}", m_UnitCalc.CurrentLevel, m_Response.Data.Unit.RealMaxLv);

				//レベルアップ演出
				if( m_UnitCalc.CurrentLevel > m_BuckUpLevel)
				{
                    // Spawns a copy of the level-up effect, which is destroyed when the TweenAlpha
                    // on it or on a parent finishes.
                    GameObject obj = Instantiate(m_LevelUp) as GameObject;
                    obj.SetActive(true);
					obj.transform.parent = transform;
					obj.transform.localPosition = new Vector3(0f, -62f, 0f);
                    obj.GetComponentInParent<TweenAlpha>().SetOnFinished(() =>
                    {
                        Destroy(obj);
                    });
					//パラメーター変動
					foreach( UnitEnhanceResponse.ResponseData.LevelUpInfo.LevelUpParamInfo newparam in m_Response.Data.LevelUps.LevelUpParams )
					{
						if( newparam.Lv == m_UnitCalc.CurrentLevel )
						{
							m_BaseUnitHp.text =newparam.Hp.ToString();
							m_BaseUnitAttack.text = newparam.Attack.ToString();
							break;
						}
					}
                    // レベルアップ演出SE再生
                    SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
				}

			m_ExpCount--;
			// The final frame's step is recomputed from the target, so rounding in the per-frame
			// division does not leave the bar short.
			if (m_ExpCount == 0)
			{
				m_UnitAddExp = (float)(m_TotalExp - m_UnitCalc.CurrentExp);
			}
			//強制終了
			else if( 0 > m_ExpCount )
			{
                // 上昇経験値サウンド終了
                SoundManager.Instance.StopSE(SoundManager.SE_13);

                m_state = OnNext;
				m_EffectEndFunc();
			}
            
			// Recorded every frame so a level gained this frame does not retrigger the effect on
			// the next one.
			m_BuckUpLevel = m_UnitCalc.CurrentLevel;
        }

        /// <summary>
        /// Waits for a touch, then calls the end callback and destroys this screen; Destroy is
        /// deferred, so the sound lines still run. SE_11 stops, and BGM returns to the option
        /// volume scaled by 0.1, undoing the mute in SetData.
        /// </summary>
        private void OnNext()
        {
			if( GameTouch.GetTouch() )
			{
				m_EndFunc();
                Destroy(gameObject);
                
                // BG音・背景音を元に戻す
                SoundManager.Instance.StopSE(SoundManager.SE_11);
                SoundManager.Instance.VolumeBGM(Options.BGM.Volume.Value * 0.1f);
            }
        }

		private void OnIconPressRelease()
		{
		}

}
