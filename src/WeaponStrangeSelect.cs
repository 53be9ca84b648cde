/*
 * Drives the screen where material weapons are chosen to enhance the base weapon held by
 * m_WeaponStrange. StateInitialize fetches the weapon list from the server, drops protected
 * weapons and the base itself, sorts it by the current setting, and shows it in pages of
 * WEAPON_DISP_MAX icons. Touching an icon toggles it into one of SELECT_MAX slots, marks it with a
 * copy of m_SelectionObj, and refreshes the exp and gold preview through EnhanceCalc. Confirming
 * sends the selected IDs to the server and opens the WeaponStrangePowerUp screen. When that screen
 * finishes, the user status is reloaded, the returned weapon becomes the new base, and the
 * selection resets.
 */
using System;
using UnityEngine;
using Belrador.System.API;
using System.Collections.Generic;

public class WeaponStrangeSelect : MonoBehaviour {
	[SerializeField] WeaponStrange		m_WeaponStrange;
	[SerializeField] GameObject			m_WeaponFlame;

	[SerializeField] private UILabel	m_BaseLv;
	[SerializeField] private UILabel	m_BaseAttack;
	[SerializeField] private UILabel	m_BaseNextLv;
	[SerializeField] private UILabel	m_BaseRebirthLv;

	[SerializeField] private UISprite	m_ExpBar;
	[SerializeField] private UILabel	m_ExpLabel;
	[SerializeField] private UILabel	m_GoldLabel;

	[SerializeField] private GameObject	m_SelectionObj;
	[SerializeField] private UIGrid		m_Grid;
	[SerializeField] private UILabel	m_ListMax;
	[SerializeField] private UILabel	m_PageLabel;
	[SerializeField] private GameObject m_BaseSelect;
	[SerializeField] private UILabel	m_SelectNumber;
	[SerializeField] private UILabel	m_SortLabel;
	[SerializeField] private GameObject	m_LeftArrow;
	[SerializeField] private GameObject	m_RightArrow;
	[SerializeField] private UIScrollView m_View;	//!< スクロールビュー

	
	/// <summary>
	/// Icons shown per page.
	/// </summary>
	private const int	WEAPON_DISP_MAX	= 30;
	/// <summary>
	/// Maximum number of material weapons that can be selected at once.
	/// </summary>
	private const int	SELECT_MAX		= 10;

	private List<Weapon> m_DispWeaponList = new List<Weapon>();
	private List<Weapon> m_WeaponList = new List<Weapon>();

	/// <summary>
	/// Parallel arrays: slot i holds a selected weapon and its marker object. Empty slots are null
	/// and may sit between filled ones after a deselect.
	/// </summary>
	private Weapon[]	m_SelectWeapon = new Weapon[SELECT_MAX];
	private GameObject[]	m_InstnceObj = new GameObject[SELECT_MAX];

	private int			m_Page;
	private int			m_PageMax;

	private GameObject m_BaseIconObj;

	/// <summary>
	/// Count of filled slots, kept in step with the arrays by OnIconPressRelease and reset to 0
	/// when they are cleared.
	/// </summary>
	private int m_Select;

	private int m_currentSortField;
	private int m_currentSortDir;

	/// <summary>
	/// Raises the create event.
	/// </summary>
	public void StateInitialize(){
		m_WeaponList.Clear();

		m_LeftArrow.SetActive(false);
		m_RightArrow.SetActive(false);

		DestoryIcon();

		/* 武器習得 */
		Server.Instance.WeaponsList( 
			res =>{
				Weapon[] tWeapons = res.Data.Weapons.Convert(weaponInfo=>weaponInfo.ToWeapon());

				foreach(Weapon weapon in tWeapons){
					//protected登録している武器は除外
					if(weapon.IsProtected) continue;
					//元になる武器も除外
					if(m_WeaponStrange.BaseWeapon.ID == weapon.ID) continue;	

					m_WeaponList.Add( weapon );
				}

				m_ListMax.text = string.Format("{0}",m_WeaponList.Count);

				m_Page = 0;
				// Zero-based last page index. For example, 61 weapons give 60/30 = 2, shown as
				// "1/3"; an empty list gives -1/30 = 0 under integer truncation, shown as "1/1".
				m_PageMax = (m_WeaponList.Count-1)/WEAPON_DISP_MAX;
				m_PageLabel.text = string.Format("{0}/{1}",m_Page+1,m_PageMax+1);

				// The arrows appear only when there is more than one page.
				if(0 < m_PageMax){
					m_LeftArrow.SetActive(true);
					m_RightArrow.SetActive(true);
				}
				DispWeaponIconSort();
			}, null);


		/* 現在選択してる武器 */
		DispSelectWeaponIcon();
		// Only the counter is reset here; the slot arrays are cleared by ReturnBaseSelect or
		// OnSelectClear.
		m_Select = 0;
		m_SelectNumber.text = string.Format("{0}/{1}",m_Select,SELECT_MAX);

		m_ExpLabel.text = "0";
		m_GoldLabel.text = "0";
	}

	//------------------------------------------

	/// <summary>
	/// 元になる武器の表示
	/// </summary>
	private void DispSelectWeaponIcon()
	{
		// Replaces any previous base icon so repeated calls do not stack icons in the frame.
		Destroy(m_BaseIconObj);

		GameObject item = ItemIcon.CreateInstance(m_WeaponStrange.BaseWeapon,this.gameObject);

		item.transform.parent=m_WeaponFlame.transform;
		item.transform.localPosition = new Vector3(-144.0f, 15.0f, 0.0f);
		item.transform.localScale = Vector3.one;

		m_BaseIconObj = item;

		m_BaseLv.text = string.Format("{0}/{1}",m_WeaponStrange.BaseWeapon.Level,m_WeaponStrange.BaseWeapon.MaxLevel);

		m_BaseAttack.text = m_WeaponStrange.BaseWeapon.Attack.ToString();
		m_BaseRebirthLv.text = m_WeaponStrange.BaseWeapon.RebirthLevel.ToString();
		m_BaseNextLv.text = m_WeaponStrange.BaseWeapon.GetLevelCalc().NextTotalExp.ToString();

		// At max level the remaining-exp label shows 0; otherwise it shows the next total minus
		// the current exp.
		if(m_WeaponStrange.BaseWeapon.Level >= m_WeaponStrange.BaseWeapon.MaxLevel ){
			m_BaseNextLv.text = "0";
		}else{
			int tLv = (int)m_WeaponStrange.BaseWeapon.GetLevelCalc().NextTotalExp - (int)m_WeaponStrange.BaseWeapon.GetLevelCalc().CurrentExp;
			m_BaseNextLv.text = tLv.ToString();
		}

		m_ExpBar.fillAmount = m_WeaponStrange.BaseWeapon.GetLevelCalc().ExpRatio;
	}

	//------------------------------------------

	/// <summary>
	/// 元になる武器表示に戻す.
	/// </summary>
	public void ReturnBaseSelect()
	{
		// Markers in m_InstnceObj are children of grid icons, so DestoryIcon removes them and the
		// arrays only need their references dropped.
		Destroy(m_BaseIconObj);
		DestoryIcon();

		m_Select = 0;

		for(int i=0; i <SELECT_MAX ; i++){
			m_SelectWeapon[i] = null;
			m_InstnceObj[i] = null;
		}
	}

	//------------------------------------------

	/// <summary>
	/// 全選択解除
	/// </summary>
	public void OnSelectClear()
	{
		m_Select = 0;

		for(int i=0; i <SELECT_MAX ; i++){
			m_SelectWeapon[i] = null;
			// Markers are destroyed explicitly because the grid icons stay; SetExpToGold then
			// zeroes the preview.
			Destroy(m_InstnceObj[i]);
		}
		m_SelectNumber.text = string.Format("{0}/{1}",m_Select,SELECT_MAX);

		SetExpToGold();
	}

	//------------------------------------------

	/// <summary>
	/// Dispweaponicons the sort.
	/// </summary>
	private void DispWeaponIconSort()
	{
		string sortField;
		string sortDir;

		// Sorts a copy and rewrites m_WeaponList in that order, so paging and selection work on
		// the sorted list.
		var sorted = CommonUIMain.SortWeaponsByCurrentSetting( m_WeaponList.ToArray(), out sortField, out sortDir );

		m_WeaponList.Clear();
		foreach( var weapon in sorted ){
			m_WeaponList.Add( weapon );
		}

		m_SortLabel.text = string.Format("{0} / {1}",sortField,sortDir);

		DispWeaponIcon(m_Page);
	}

	//------------------------------------------

	/// <summary>
	/// Disps the weapon icon.
	/// </summary>
	/// <param name="page">Page.</param>
	private void DispWeaponIcon(int page)
	{
		DestoryIcon();

		// For example, page 2 covers indices 60 to 89, cut to the list length; a start past the
		// end leaves the grid empty.
		int tSta = page * WEAPON_DISP_MAX;

		if( tSta >= m_WeaponList.Count)return;

		int tEnd = tSta + WEAPON_DISP_MAX;

		if( tEnd >= m_WeaponList.Count ) tEnd = m_WeaponList.Count;

		m_DispWeaponList.Clear();

		for(int i = tSta; i < tEnd ;i++){

			if( i >= m_WeaponList.Count )break;
			m_DispWeaponList.Add( m_WeaponList[i] );
		}
		
		GameObject[] icons = ItemIcon.CreateInstance(m_DispWeaponList.ToArray(), this.gameObject);


		foreach (GameObject item in icons) {
			m_Grid.AddChild (item.transform);

			item.transform.localScale = Vector3.one;

			// The collider is sized to the grid cell so the whole cell responds to touches.
			item.GetComponent<BoxCollider> ().size = new Vector3 (m_Grid.cellWidth, m_Grid.cellHeight, 0.0f);

			m_Grid.Reposition ();
		}

		// Selections persist across pages: after rebuilding, each filled slot whose ID matches an
		// icon on this page gets a fresh marker, replacing the reference to the one destroyed with
		// the old icons.
		for(int i = 0; i < SELECT_MAX; i++){
			if(m_SelectWeapon[i] == null)continue;

			for(int j = 0; j < icons.Length; j++){
				if(m_SelectWeapon[i].ID == icons[j].GetComponent<ItemIcon>().WeaponData.ID){
					m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
					m_InstnceObj[i].SetActive(true);
					m_InstnceObj[i].transform.parent = icons[j].transform;
					m_InstnceObj[i].transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
					m_InstnceObj[i].transform.localScale = Vector3.one;
					break;
				}
			}
		}

		m_View.UpdateScrollbars();
		// The scroll position is reset to the start after each page is built.
		m_View.SetDragAmount(0.0f,0.0f,false);
	}

	//------------------------------------------

	/// <summary>
	/// Destroies the icon.
	/// </summary>
	private void DestoryIcon()
	{
		// Children are unparented before Destroy, which Unity defers to the end of the frame, so
		// the grid stops listing them at once.
		foreach (Transform tChild in m_Grid.GetChildList ()) {
			tChild.parent=null;
			Destroy (tChild.gameObject);
		}
	}

	/// <summary>
	/// ボタン押下からユニット一覧の次ページへ
	/// </summary>
	public void OnUnitListNextPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);

		m_Page++;
		// Paging wraps: going past the last page returns to the first, and OnUnitListPrevPage
		// wraps from the first to the last.
		if( m_Page > m_PageMax ){
			m_Page = 0;
		}
		DispWeaponIcon(m_Page);
		m_PageLabel.text = string.Format("{0}/{1}",m_Page+1,m_PageMax+1);
	}

	//------------------------------------------

	/// <summary>
	/// ボタン押下からユニット一覧の前ページへ
	/// </summary>
	public void OnUnitListPrevPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);

		m_Page--;

		if( 0 > m_Page ){
			m_Page = m_PageMax;
		}

		DispWeaponIcon(m_Page);
		m_PageLabel.text = string.Format("{0}/{1}",m_Page+1,m_PageMax+1);
	}

	//------------------------------------------

	/// <summary>
	/// アイコンを押した時の処理
	/// </summary>
	private void OnIconPressRelease(GameObject obj)
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);

		/* 自分は除く */
		if(m_WeaponStrange.BaseWeapon.ID == obj.GetComponent<ItemIcon>().WeaponData.ID)return;

		for(int i = 0; i < SELECT_MAX; i++){
			if(m_SelectWeapon[i] == null)continue;
			// Touching an already-selected weapon deselects it, freeing its slot and destroying
			// its marker.
			if(m_SelectWeapon[i].ID == obj.GetComponent<ItemIcon>().WeaponData.ID){
				m_SelectWeapon[i] = null;
				Destroy(m_InstnceObj[i]);
				m_Select--;

				m_SelectNumber.text = string.Format("{0}/{1}",m_Select,SELECT_MAX);
				SetExpToGold();
				return;
			}
		}

		// The counter is incremented before the check; at 11 it is set back to 10 and nothing is
		// added, so an eleventh pick is ignored.
		m_Select++;

		if(m_Select > SELECT_MAX){
			m_Select = SELECT_MAX;
			return;
		}

		m_SelectNumber.text = string.Format("{0}/{1}",m_Select,SELECT_MAX);

		// The pick goes into the first empty slot, which may be a gap left by an earlier deselect.
		for(int i = 0; i < SELECT_MAX; i++){
			if(m_SelectWeapon[i] == null){

				m_SelectWeapon[i] = obj.GetComponent<ItemIcon>().WeaponData;

				m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
				m_InstnceObj[i].SetActive(true);
				m_InstnceObj[i].transform.parent = obj.transform;
				m_InstnceObj[i].transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
				m_InstnceObj[i].transform.localScale = Vector3.one;

				SetExpToGold();
				break;
			}
		}
	}

	//------------------------------------------

	/// <summary>
	/// 強化を行うか
	/// </summary>
	public void OnFixPress ()
	{
		// With nothing selected, only the error sound plays and no dialog opens.
		if(m_Select == 0){
			SoundManager.Instance.PlaySE(SoundManager.SE_16,false);
			return;
		}
		
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);

		// The common UI stays hidden while the dialog is open. It is shown again on No, on server
		// failure, or after the power-up screen finishes.
		CommonUIMain.Instance.HideCommonUI(true,true,true,true);

		YesNoDialog.Open(
			this.gameObject,
			"確認",
			string.Format("{0}の\n強化をします。"
			                        ,m_WeaponStrange.BaseWeapon.Name
			), 
			() => this.OnDialogYesButton(), 
			() => this.OnDialogNoButton()
		);
	}

	//------------------------------------------

	/// <summary>
	/// はい
	/// </summary>
	private void OnDialogYesButton()
	{
		int[] sendIds;
		int cnt = 0;

		// The first pass sizes the ID array; the second copies the same IDs in slot order.
		foreach(Weapon weapon in m_SelectWeapon){
			if(weapon == null)continue;

			// Only positive IDs are counted and sent.
			if(0 < weapon.ID){
				cnt++;
			}
		}

		sendIds = new int[cnt];

		cnt = 0;
		foreach(Weapon weapon in m_SelectWeapon){
			if(weapon == null || weapon.ID <= 0)continue;

			sendIds[cnt] = weapon.ID;
			cnt++;
		}

		Server.Instance.WeaponsEnhanceWithWeapons(
			m_WeaponStrange.BaseWeapon.ID,
			sendIds, 
			(res) => 
			{
				Debug.Log(res);

				// The result screen prefab is loaded from Resources, and the selection screen
				// stays hidden until that screen's callback runs.
				var gameObject  = Resources.Load("UI/Party/WeaponStrangePowerUp");
				GameObject instObj = Instantiate(gameObject) as GameObject;

				m_WeaponStrange.gameObject.SetActive(false);

				instObj.GetComponent<WeaponStrangePowerUp>().SetData(
					m_WeaponStrange.BaseWeapon, 
					res,
					delegate{
						CommonUIMain.Instance.ReloadUserStatus(
							user => 
							{
								m_WeaponStrange.gameObject.SetActive(true);

								// The base weapon is replaced by the server's updated weapon
								// before the labels are redrawn and the list refetched, so
								// StateInitialize excludes the new base's ID.
								m_WeaponStrange.BaseWeapon = res.Data.Weapon.ToWeapon(); 

								//武器の説明
								m_BaseLv.text = string.Format("{0}/{1}",m_WeaponStrange.BaseWeapon.Level,m_WeaponStrange.BaseWeapon.MaxLevel);

								m_BaseAttack.text = m_WeaponStrange.BaseWeapon.Attack.ToString();
								m_BaseRebirthLv.text = m_WeaponStrange.BaseWeapon.RebirthLevel.ToString();

								if(m_WeaponStrange.BaseWeapon.Level >= m_WeaponStrange.BaseWeapon.MaxLevel ){
									m_BaseNextLv.text = "0";
								}else{
									int tLv = (int)m_WeaponStrange.BaseWeapon.GetLevelCalc().NextTotalExp - (int)m_WeaponStrange.BaseWeapon.GetLevelCalc().CurrentExp;
									m_BaseNextLv.text = tLv.ToString();
								}

								m_ExpBar.fillAmount = m_WeaponStrange.BaseWeapon.GetLevelCalc().ExpRatio;

								// Slots and markers are emptied before StateInitialize refetches,
								// so the new list shows no stale selection.
								OnSelectClear();
								StateInitialize();

								CommonUIMain.Instance.ShowCommonUI(true,true,true,false);
							},
							false);
					});

			},
			() => 
			{
				CommonUIMain.Instance.ShowCommonUI(true,true,true,false);
			});
	}

	//------------------------------------------

	/// <summary>
	/// いいえ
	/// </summary>
	private void OnDialogNoButton()
	{
		CommonUIMain.Instance.ShowCommonUI(true,true,true,false);
	}

	//------------------------------------------

	/// <summary>
	/// Opens the sort dialog.
	/// </summary>
	public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);

		CommonUIMain.OpenWeaponSortWindow( this.gameObject, m_WeaponList.ToArray(), ( sortField, sortDir, sorted ) => {

			m_SortLabel.text = string.Format("{0} / {1}",sortField,sortDir);

			m_WeaponList.Clear();
			foreach( var weapon in sorted ){
				m_WeaponList.Add( weapon );
			}

			// After sorting through the window, the list restarts at the first page.
			m_Page = 0;
			DispWeaponIcon(m_Page);
		} );
	}

	/// <summary>
	/// Sets the exp to gold.
	/// </summary>
	private void SetExpToGold()
	{
		// Counts the filled slots, then packs them into a dense array because slots may have gaps;
		// EnhanceCalc then gives the exp and gold for that set.
		int cnt = 0;

		foreach( Weapon weapon in m_SelectWeapon ){

			if( weapon != null ){
				cnt++;
			}
		}

		if( cnt == 0 ){
			m_ExpLabel.text = "0";
			m_GoldLabel.text = "0";
			return;
		}

		Weapon[] targets = new Weapon[cnt];

		cnt = 0;
		foreach( Weapon weapon in m_SelectWeapon ){

			if( weapon != null ){
				targets[cnt] = weapon;
				cnt++;
			}
		}

		EnhanceCalc calc = new EnhanceCalc(m_WeaponStrange.BaseWeapon,targets);

		m_ExpLabel.text = calc.GivenExp.ToString();
		m_GoldLabel.text = calc.SpendGold.ToString();

	}
}
