/*
 * Runs the party menu hub. It switches between the member and weapon tabs and sends each submenu
 * button to its scene through CommonUIMain.GotoNextScene. Start waits for the base Start, hands
 * three member buttons to the tutorial phase controller, and then opens the member tab. Each tab
 * button swaps which tab graphic is shown, normal or pressed, and which panel is visible.
 */
using UnityEngine;
using System.Collections;

public class PartyMain : BelradorUIMain 
{
    /// <summary>
    /// Scene names passed to GotoNextScene by the matching button handler.
    /// </summary>
    private const string MEMBER_ORGANIZATION = "PartyOrganization";
    private const string MEMBER_LIST = "Memberlist";
    private const string MEMBER_STRANGE = "MemberStrange";
    private const string MEMBER_PIECE_STRANGE = "MemberPieceStrange";
    private const string MEMBER_EVOLUTION = "MemberEvolution";
    private const string MEMBER_LEAVE = "MemberLeave";
    private const string WEAPON_LIST = "Weaponlist";
    private const string WEAPON_STRANGE = "WeaponStrange";
    private const string WEAPON_PIECE_STRANGE = "WeaponPieceStrange";
    private const string WEAPON_SELL = "WeaponSell";
    private const string EQQUIP_CHANGE = "Equipchange";

    [SerializeField]
    GameObject m_Member;
    [SerializeField]
    GameObject m_MemberPress;
    [SerializeField]
    GameObject m_Weapon;
    [SerializeField]
    GameObject m_WeaponPress;
    [SerializeField]
    GameObject m_Equip;
    [SerializeField]
    GameObject m_MemberObj;
    [SerializeField]
    GameObject m_WeaponObj;

	[SerializeField] UIButton m_MemberOrganize;
	[SerializeField] UIButton m_MemberPieceStrange;
	[SerializeField] UIButton m_MemberStrange;

	public static readonly string SceneName = "PartyMenu";

	protected override void Awake()
	{
		base.Awake();
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine( base.Start() );

		// These run only after the base Start coroutine completes.
		m_tutorialPhaseCtrl.OverrideEvent<PartyMain>(this, m_MemberOrganize);
		m_tutorialPhaseCtrl.OverrideEvent<PartyMain>(this, m_MemberPieceStrange);
		m_tutorialPhaseCtrl.OverrideEvent<PartyMain>(this, m_MemberStrange);
		
		// Shows the member tab as pressed and its panel visible; the weapon tab objects are left
		// as the scene set them.
		m_Member.SetActive(false);
        m_MemberPress.SetActive(true);
        m_MemberObj.SetActive(true);
	}

	void Update()
	{
	}

	public void OnMemberButton()
    {
        // m_Member and m_Weapon are the unpressed tab graphics and the *Press objects the pressed
        // ones, so only one of each pair is shown.
        m_Member.SetActive(false);
        m_MemberPress.SetActive(true);
        m_MemberObj.SetActive(true);
        m_Weapon.SetActive(true);
        m_WeaponPress.SetActive(false);
        m_WeaponObj.SetActive(false);

		SoundManager.Instance.PlaySE( SoundManager.SE_02 );
    }

    public void OnWeaponButton()
    {
        // Mirror of OnMemberButton with the weapon tab active.
        m_Member.SetActive(true);
        m_MemberPress.SetActive(false);
        m_MemberObj.SetActive(false);
        m_Weapon.SetActive(false);
        m_WeaponPress.SetActive(true);
        m_WeaponObj.SetActive(true);

		SoundManager.Instance.PlaySE( SoundManager.SE_02 );
    }

    public void OnMemberOrganized()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        // Every navigation handler follows this pattern: tap sound, then a scene change with the
        // same false/null/null arguments.
        CommonUIMain.GotoNextScene(MEMBER_ORGANIZATION, false, null, null);
    }

    public void OnMemberList()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.GotoNextScene(MEMBER_LIST, false, null, null);
    }

    public void OnMemberStrange()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.GotoNextScene(MEMBER_STRANGE, false, null, null);
    }

    public void OnMemberPieceStrange()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.GotoNextScene(MEMBER_PIECE_STRANGE, false, null, null);
    }

    public void OnMemberEvolution()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.GotoNextScene(MEMBER_EVOLUTION, false, null, null);
    }

    public void OnMemberLeave()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.GotoNextScene(MEMBER_LEAVE, false, null, null);
    }

    public void OnWeaponList()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.GotoNextScene(WEAPON_LIST, false, null, null);
    }

    public void OnWeaponStrange()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.GotoNextScene(WEAPON_STRANGE, false, null, null);
    }

    public void OnWeaponPieceStrange()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.GotoNextScene(WEAPON_PIECE_STRANGE, false, null, null);
    }

    public void OnWeaponSell()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.GotoNextScene(WEAPON_SELL, false, null, null);
    }

    public void OnEquipChange()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
        // The constant name is spelled EQQUIP_CHANGE, as declared above.
        CommonUIMain.GotoNextScene(EQQUIP_CHANGE, false, null, null);
    }
}
