/*
 * Popup showing one weapon's details. Setting WeaponData stores the weapon and marks the view
 * dirty. The next Update then calls DrawWeaponDetail once, which fills the badges, element header,
 * level, attack, skill, name, cost, weapon type and rebirth count. Badges come in four sprite
 * groups, one per element. Only the group matching the weapon's element shows a sprite, the one
 * whose position matches the rarity. Start plays a sound effect when the popup first runs.
 */
using UnityEngine;

using Belrador.System.Exception;

public class WeaponDetail : BelradorUIPopup
{
    //バッジ

    //ファイヤーバッジ
    [SerializeField]
    UISprite[] m_badgeFire;
    //ウォーターバッジ
    [SerializeField]
    UISprite[] m_badgeWater;
    //サンダーバッジ
    [SerializeField]
    UISprite[] m_badgeThunder;
    //バッジなし
    [SerializeField]
    UISprite[] m_badgeNone;

    [SerializeField]
    private UITexture m_weaponIllust;

    //名前
    [SerializeField]
    private UILabel m_name;

    //上段のエレメントアイコン＆エレメント&レベル
    [SerializeField]
    private GameObject m_ElementNone;
    [SerializeField]
    private GameObject m_elementFire;
    [SerializeField]
    private GameObject m_elementWater;
    [SerializeField]
    private GameObject m_elementThunder;

    //ファイヤーレベル
    [SerializeField]
    private UILabel m_elementFireNumber;
    //ウォーターレベル
    [SerializeField]
    private UILabel m_elementWaterNumber;
    //サンダーレベル
    [SerializeField]
    private UILabel m_elementThunderNumber;

    //ステータス
    //レベル
    [SerializeField]
    private UILabel m_level;
    //コスト
    [SerializeField]
    private UILabel m_cost;
    //攻撃力
    [SerializeField]
    private UILabel m_attack;

    //スキルの説明
    //スキル名
    [SerializeField]
    private UILabel m_skillName;
    //スキル説明文
    [SerializeField]
    private UILabel m_skillDescription;
    //削除ロック
    [SerializeField]
    private UISprite m_locked;
    //削除解除
    [SerializeField]
    private UISprite m_unlocked;
    //攻撃タイプ
    [SerializeField]
    private UILabel m_WeaponType;
    //強化回数
    [SerializeField]
    private UILabel m_WeaponRebirth;

    /// <summary>
    /// Dirty flag: WeaponData sets it and Update clears it after redrawing, so drawing happens in
    /// Update at most once per frame and only after an assignment.
    /// </summary>
    private bool m_invalidate = false;

    private Weapon m_weapon;

    protected override void Awake()
    {
        base.Awake();
    }


    void Start()
    {
        //オブジェクトが表示された時に呼ばれる。
        SoundManager.Instance.PlaySE("SE_004", false);
    }

    // Update is called once per frame
    void Update()
    {

        if (m_invalidate)
        {
            DrawWeaponDetail();

            m_invalidate = false;
        }
    }

    public Weapon WeaponData
    {
        get
        {
            return m_weapon;
        }
        set
        {
            m_weapon = value;
            m_invalidate = true;
        }
    }


    public void DrawWeaponDetail()
    {
        //バッジ
        //3つ順番にバッジを置く。
        SetBadge(m_badgeFire, 1, m_weapon.ElementType, m_weapon.Rarity);
        SetBadge(m_badgeWater, 2, m_weapon.ElementType, m_weapon.Rarity);
        SetBadge(m_badgeThunder, 3, m_weapon.ElementType, m_weapon.Rarity);
        SetBadge(m_badgeNone, 0, m_weapon.ElementType, m_weapon.Rarity);

        // m_weapon must be set before drawing; every line below dereferences it.
        m_weaponIllust.mainTexture = m_weapon.MstItem.Image;

        //利用するエレメントの能力値と番号を出す。
        DispElementLevel(m_weapon.ElementType, m_weapon.ElementLevel);


        //表示
        m_level.text = m_weapon.Level.ToString() + "/" + m_weapon.MaxLevel.ToString();
        m_attack.text = m_weapon.Attack.ToString();

        MstSkill skill;
        // A null or empty skill code shows MstSkill.NULL's name and description instead of looking
        // a skill up.
        if (m_weapon.Skill == null || m_weapon.Skill == string.Empty)
        {
            skill = MstSkill.NULL;

        }
        else
        {
            skill = MstSkill.FindByCode(m_weapon.Skill);
        }

        //表示
        m_skillName.text = skill.Name;
        m_skillDescription.text = skill.Description;
        //表示
        m_name.text = m_weapon.MstItem.Name;
        //コスト
        m_cost.text = m_weapon.Cost.ToString();

        // The item's WeaponType is looked up as a job ID to get the displayed type name.
        m_WeaponType.text = MstJob.FindById(m_weapon.MstItem.WeaponType).Name;
        m_WeaponRebirth.text = m_weapon.RebirthLevel.ToString();
    }



    //戻るボタンを押したときの処理を呼び出す
    public void OnBackButton()
    {
        //呼び出して閉じる。
        CommonUIMain.Instance.ExecuteBack();
    }

    /// <summary>
    /// エレメントのバッジを判別する。
    /// </summary>
    /// <param name="targetElementType"> 0 無属性 1 火属性 2水属性 3 雷属性</param>
    /// <param name="elementType"> 0 無属性 1 火属性 2水属性 3 雷属性</param>
    /// <param name="rareRank"></param>
    private void SetBadge(UISprite[] sprites , int targetElementType, int elementType, int rareRank)
    {

        //所有するエレメントでなければ、非表示にして終わる。
        if(targetElementType != elementType)
        {
            //表示もしないし、見えなくする。
            for(int i = 0; i < sprites.Length; i++)
            {
                // A group for another element has all its sprites hidden.
                NGUITools.SetActive(sprites[i].gameObject, false);
            }

            return;
        }
        else if(targetElementType == elementType)
        {
            //表示をレアランクに依存させて変える。
            for (int i = 0; i < sprites.Length; i++)
            {
                // Rank 1 shows sprites[0]; a rank of 0 or one beyond the array length hides every
                // sprite in the group.
                NGUITools.SetActive(sprites[i].gameObject, rareRank == i + 1);
            }
        }

    }

    //上段にあるエレメントの属性の表示と、
    //レベルの表示を行う。
    private void DispElementLevel(int elementType , int num)
    {

        // The branch follows m_weapon.ElementType. Element 0 shows its header with no level
        // number, and any value outside 0 to 3 throws ApplicationError.
        if (m_weapon.ElementType == 0)
        {
            m_ElementNone.SetActive(true);
        }
        else if (m_weapon.ElementType == 1)
        {
            m_elementFire.SetActive(true);
            m_elementFireNumber.text = num.ToString();
        }
        else if (m_weapon.ElementType == 2)
        {
            m_elementWater.SetActive(true);
            m_elementWaterNumber.text = num.ToString();
        }
        else if (m_weapon.ElementType == 3)
        {
            m_elementThunder.SetActive(true);
            m_elementThunderNumber.text = num.ToString();
        }
        else
        {
            throw new ApplicationError("未定義の属性:" + m_weapon.ElementType);
        }
    }

    public void OnWeaponLock()
    {
    }

    public void OnWeaponUnLock()
    {
    }
}
