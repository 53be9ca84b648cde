/*
 * Shows a popup with one unit's details and handles its protect and unprotect buttons. Assigning
 * UnitData stores the unit and flags a redraw, which Update performs on the next frame through
 * DrawUnitDetail. That method fills the badges, element level, stats, skills, weapon, SD model and
 * lock sprites from the unit. Set LockButtonDisp before the redraw runs, since it decides whether
 * the lock sprites appear at all. The lock handlers call Server.Instance.UnitProtect and keep the
 * back button hidden until the request ends; on success they update the unit's Locked flag and
 * show a dialog whose close restores the sprites.
 */
using UnityEngine;
using System;
using Belrador.System.API;
using Belrador.System.Exception;

public class CharacterDetail : BelradorUIPopup {

    [SerializeField] private UISprite[] m_badgeFire;
    [SerializeField] private UISprite[] m_badgeWater;
    [SerializeField] private UISprite[] m_badgeThunder;

    [SerializeField] private UITexture m_characterIllust;

    [SerializeField] private GameObject m_elementFire;
    [SerializeField] private GameObject m_elementWater;
    [SerializeField] private GameObject m_elementThunder;

    [SerializeField] private UILabel m_elementFireNumber;
    [SerializeField] private UILabel m_elementWaterNumber;
    [SerializeField] private UILabel m_elementThunderNumber;

    [SerializeField] private UILabel m_unitLevel;
    [SerializeField] private UILabel m_extLevelCount;
    [SerializeField] private UILabel m_cost;
    [SerializeField] private UILabel m_hp;
    [SerializeField] private UILabel m_attack;
    [SerializeField] private UILabel m_weaponattack;

    [SerializeField] private UILabel m_leaderSkillName;
    [SerializeField] private UILabel m_leaderSkillDescription;

    [SerializeField] private UILabel m_unitName;
    [SerializeField] private UILabel m_unitProfile;

    [SerializeField] private UILabel m_jobSkillName;
    [SerializeField] private UILabel m_jobSkillLevel;
    [SerializeField] private UILabel m_jobSkillDescription;
    [SerializeField] private ItemIcon m_weapon;

    [SerializeField] private SDUnit m_sdUnit;
    [SerializeField] private UISprite m_locked;
    [SerializeField] private UISprite m_unlocked;
    [SerializeField] private UILabel m_JobName;

    [SerializeField]
    private Camera m_sdCamera;
    [SerializeField]
    private UIButton m_backButton;

    /// <summary>
    /// Set by the UnitData setter and cleared by Update after a redraw, so several assignments in
    /// one frame produce only one redraw.
    /// </summary>
    private bool m_invalidate;
    private Unit m_unit;
    /// <summary>
    /// When false, DrawUnitDetail hides both lock sprites whatever the unit's state; it defaults to
    /// true.
    /// </summary>
    private bool m_LockButtonDisp = true;
    public bool LockButtonDisp
    {
        set
        {
            m_LockButtonDisp = value;
        }
    }
    
	// Use this for initialization
	override protected void Awake ()
    {
        base.Awake();
	}

    private void Start()
    {
        // Plays a sound effect once, when the popup first starts.
        SoundManager.Instance.PlaySE("SE_004", false);
    }

    /// <summary>
    /// True when the BackGround layer has any camera other than m_sdCamera; an empty camera array
    /// gives false.
    /// </summary>
    private bool HasSDCamera
    {
        get
        {
            Camera[] cameras = GameObjectUtil.GetCamerasForLayer("BackGround");
            foreach (var camera in cameras)
            {
                if (camera != m_sdCamera)
                {
                    return true;
                }
            }
            return false;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if(m_invalidate)
        {
            DrawUnitDetail();

            m_invalidate = false;
        }
	}
    // *** PROPERTIES ***

    public Unit UnitData
    {
        get
        {
            return m_unit;
        }
        set
        {
            m_unit = value;
            m_invalidate = true;
        }
    }
    
    public void DrawUnitDetail()
    {
        // Each badge set is tied to one element code, 1, 2 and 3 in this order; only the set
        // matching the unit's element shows a rarity sprite.
        SetBadge(m_badgeFire, 1, m_unit.Attribute.Element, m_unit.Attribute.RareRank);
        SetBadge(m_badgeWater, 2, m_unit.Attribute.Element, m_unit.Attribute.RareRank);
        SetBadge(m_badgeThunder, 3, m_unit.Attribute.Element, m_unit.Attribute.RareRank);
        m_characterIllust.mainTexture = m_unit.MstUnit.Image;

        // Throws ApplicationError if the unit's element is not 1, 2 or 3, and in that case the
        // rest of the redraw does not run.
        DispElementLevel(m_unit.Attribute.Element, m_unit.Attribute.ElementLevel);

        // For example, level 35 with a maximum of 60 is shown as 35/60.
        m_unitLevel.text = string.Format("{0}/{1}", m_unit.Parameter.Level, m_unit.LevelMax);
        m_extLevelCount.text = m_unit.ExtLevelCount.ToString();
        m_cost.text = m_unit.Parameter.Cost.ToString();
        m_hp.text = m_unit.Parameter.MaxHitPoint.ToString();
        m_attack.text = m_unit.Parameter.Attack.ToString();

        // リーダースキル
        string leaderSkillCode = m_unit.EntrySkill.GetEntrySkill(MstSkill.EntryPosition.LEADER);
        // Falls back to MstSkill.NULL when the unit has no leader skill code or when the lookup
        // throws MasterRecordNotFoundError.
        MstSkill mstSkill = MstSkill.NULL;
        try
        {
            if (leaderSkillCode != null)
            {
                mstSkill = MstSkill.FindByCode(leaderSkillCode);
            }
        } catch (MasterRecordNotFoundError)
        {
            mstSkill = MstSkill.NULL;
        }

        if (mstSkill != null)
        {
            m_leaderSkillName.text = mstSkill.Name;
        }
        else
        {
            m_leaderSkillName.text = null;
        }
        m_leaderSkillDescription.text = mstSkill.Description;

        m_unitName.text = m_unit.GetName();
        m_unitProfile.text = m_unit.MstUnit.Profile;

        string jobSkillCode = m_unit.EntrySkill.GetEntrySkill(MstSkill.EntryPosition.JOB);
        Skill job = BattleData.GetSkillData(jobSkillCode);

        m_jobSkillName.text = job.Name;
        m_jobSkillDescription.text = job.Explanation;
        // For example, a job skill at level 3 is shown as Lv.3.
        m_jobSkillLevel.text = string.Format("Lv.{0}", job.Level);

        // Without a weapon the weapon icon is hidden and the weapon attack label keeps its
        // previous text.
        if (m_unit.Weapon != null)
        {
            m_weapon.IconSource = m_unit.Weapon;
            m_weaponattack.text = m_unit.Weapon.Attack.ToString();
        }
        else
        {
            NGUITools.SetActive(m_weapon.gameObject, false);
        }

        m_sdUnit.UnitData = m_unit;

        // Three cases: when lock buttons are turned off both sprites are hidden, a locked unit
        // shows the locked sprite, and any other unit shows the unlocked sprite.
        if (!m_LockButtonDisp)
        {
            NGUITools.SetActive(m_locked.gameObject, false);
            NGUITools.SetActive(m_unlocked.gameObject, false);
        }
        else if (m_unit.Locked)
        {
            NGUITools.SetActive(m_locked.gameObject, true);
            NGUITools.SetActive(m_unlocked.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(m_locked.gameObject, false);
            NGUITools.SetActive(m_unlocked.gameObject, true);
        }

        m_JobName.text = m_unit.MstUnit.MstJob.Name;
    }

    // *** EVENT HANDLER ***


    public void OnBackButton()
    {
        // Leaves through CommonUIMain's shared back handling instead of hiding this popup
        // directly.
        CommonUIMain.Instance.ExecuteBack();
    }

    private void ShowBackButton()
    {
        m_backButton.gameObject.SetActive(true);
    }

    private void HideBackButton()
    {
        m_backButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// バッチの表示を設定する。
    /// </summary>
    /// <param name="sprites">3種あるバッチのうち対象になるスプライト</param>
    /// <param name="targetElementType">このバッチが表示対象とするElementType</param>
    /// <param name="elementType">モデル上の表示対象データからとってくるElementType</param>
    /// <param name="rareRank">レアリティ</param>
    private void SetBadge(UISprite[] sprites, int targetElementType, int elementType, int rareRank)
    {
        // When this set's element is not the unit's element, every sprite in the set is hidden.
        if (targetElementType != elementType)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                NGUITools.SetActive(sprites[i].gameObject, false);
            }
            return;
        }

        // Sprite i is shown only for rarity i + 1. For example, rarity 2 shows sprites[1] and
        // hides the rest, and a rarity past the array length shows none.
        for (int i = 0; i < sprites.Length; i++)
        {
            NGUITools.SetActive(sprites[i].gameObject, rareRank == i + 1);
        }
    }

    private void DispElementLevel(int elementType, int num)
    {
        // Picks the panel from the unit's own element; each branch only activates its panel and
        // sets its number, leaving the other panels as they were.
        if (m_unit.Attribute.Element == 1)
        {
            m_elementFire.SetActive(true);
            m_elementFireNumber.text = num.ToString();
        }
        else if (m_unit.Attribute.Element == 2)
        {
            m_elementWater.SetActive(true);
            m_elementWaterNumber.text = num.ToString();
        }
        else if (m_unit.Attribute.Element == 3)
        {
            m_elementThunder.SetActive(true);
            m_elementThunderNumber.text = num.ToString();
        }
        else
        {
            throw new ApplicationError("未定義の属性:" + m_unit.Attribute.Element);
        }

    }

    public void OnUnitLock()
    {
        // The back button stays hidden while the request is pending. The failure callback brings
        // it back at once, and the success path brings it back when the dialog closes.
        HideBackButton();
        Server.Instance.UnitProtect(m_unit.ID, true,
            (UnitProtectResponse res) =>
            {
                // Takes the protect state from the first entry in the response data.
                m_unit.Locked = res.Data[0].Protect;
                // The SD model is hidden while the dialog is open and shown again by the dialog's
                // close callback.
                m_sdUnit.gameObject.SetActive(false);

                OkDialog.Open(gameObject, "ユニット保護", string.Format("{0}\nを保護設定にしました。\n強化素材や売却が出来なくなります。", m_unit.GetName()), delegate ()
                {
                    NGUITools.SetActive(m_locked.gameObject, true);
                    NGUITools.SetActive(m_unlocked.gameObject, false);
                    m_sdUnit.gameObject.SetActive(true);
                    ShowBackButton();
                });

            },
            () =>
            {
                ShowBackButton();
            });
    }

    public void OnUnitUnLock()
    {
        HideBackButton();
        // Same flow as OnUnitLock with protect set to false, except that closing the dialog shows
        // the unlocked sprite.
        Server.Instance.UnitProtect(m_unit.ID, false,
            (UnitProtectResponse res) =>
            {
                m_unit.Locked = res.Data[0].Protect;
                m_sdUnit.gameObject.SetActive(false);

                OkDialog.Open(gameObject, "ユニット保護解除", string.Format("{0}\nの保護を解除しました。", m_unit.GetName()), delegate ()
                {
                    NGUITools.SetActive(m_locked.gameObject, false);
                    NGUITools.SetActive(m_unlocked.gameObject, true);
                    m_sdUnit.gameObject.SetActive(true);
                    ShowBackButton();
                });
            },
            () =>
            {
                ShowBackButton();
            });
    }
}
