/*
 * Runs a debug screen for changing a weapon's level, using the same per-frame state machine as the
 * unit screen. State_Init clears the panel and the cloned rows. State_DrawUnitList then requests
 * the weapon list and, inside its reply, the equipped-weapon list; it appends one clickable row
 * per weapon from both. A row click stores the weapon and shows its icon, name and level. Submit
 * sends the level with the weapon's ItemId, and a success schedules State_Init so the rows are
 * rebuilt.
 */
using Belrador.System.API;
using Belrador.System.API.Common;
using UnityEngine;

public class DebugUpdateWeapon : MonoBehaviour {

	// MASTER DATAから紐ずく画像を使いたい場合はこちらのフィールドを使います。
	[SerializeField] private UITexture m_icon;

	[SerializeField] private UILabel m_weaponName;
	[SerializeField] private UIInput m_weaponLevel;

	[SerializeField] private UIGrid m_grid;
	[SerializeField] private GameObject m_listTemplate;

	/// <summary>
	/// Null until a row is clicked, and read by State_DrawCurrentUnit and Submit.
	/// </summary>
	private WeaponInfo m_currentWeapon = null;

	private System.Action m_currentState = null;

	void Awake()
	{
	}

	void Start () {
		m_currentState = State_Init;
	}
	
	void Update () {
		if (m_currentState != null)
			m_currentState();
	}          

	void State_Init()
	{
		m_weaponName.text = "***";
		m_weaponLevel.value = string.Empty;
		m_icon.mainTexture = null;

		// The template is skipped so it can still be cloned; every other row is detached and then
		// destroyed at the end of the frame.
		foreach( var child in m_grid.GetChildList () )
		{
			if( child.gameObject == m_listTemplate )
				continue;

			child.parent = null;
			GameObject.Destroy( child.gameObject );
		}

		m_listTemplate.SetActive( false );

		m_currentState = State_DrawUnitList;
	}

	void State_DrawUnitList()
	{
		// The equipped list is requested only inside this reply, so its rows always come after the
		// ones from the plain list.
		Server.Instance.WeaponsList(
			(WeaponsListResponse res) =>
			{
				DrawListItem( res.Data.Weapons );
				m_grid.Reposition();

				Server.Instance.WeaponsEquippedList(
					( resEquipped ) =>
					{
						DrawListItem( resEquipped.Data.Weapons );
						m_grid.Reposition();
					}, null );

			}, null );

		// Cleared straight after the request so the lists are fetched only once per visit to this
		// state.
		m_currentState = null;
	}

	/// <summary>
	/// Clones the hidden template for each weapon, makes the clone visible, adds it to the grid and
	/// binds its click to that weapon. The caller repositions the grid afterwards.
	/// </summary>
	private void DrawListItem( WeaponInfo[] weapons )
	{
		foreach( var weapon in weapons )
		{
			var listItemObj = GameObject.Instantiate(m_listTemplate) as GameObject;
			listItemObj.SetActive( true );

			m_grid.AddChild(listItemObj.transform);
			listItemObj.transform.localScale = Vector3.one;

			var listItemLabel = listItemObj.GetComponent<UILabel>();
			// The label shows ItemLv, while the detail panel fills its input from WeaponLv.
			listItemLabel.text = string.Format("[{0}] {1} (Lv.{2})", weapon.MstItemCode, weapon.MstItem.Name, weapon.ItemLv);

			var listItemButton = listItemObj.GetComponent<UIButton>();
			EventDelegate.Set(listItemButton.onClick, Bind(weapon, ( WeaponInfo w ) =>
			                                                       {
				                                                        m_currentWeapon = w;
				                                                        Debug.Log( w.MstItem.Name );

				                                                        m_currentState = State_DrawCurrentUnit;
			                                                        } ) );
		}
	}

	void State_DrawCurrentUnit()
	{
		m_icon.mainTexture = m_currentWeapon.MstItem.IconTexture;
		m_weaponName.text = m_currentWeapon.MstItem.Name;
		// The edit field starts from WeaponLv, and Submit sends whatever number it holds after
		// validation.
		m_weaponLevel.value = m_currentWeapon.WeaponLv.ToString();
		m_currentState = null;
	}

	public void Submit()
	{
		// Sends ItemId, not a row index, and needs a weapon selected first. The level text is
		// checked with validate before it is sent.
		if( m_currentWeapon == null || !validate( m_weaponLevel, "レベル" ) )
			return;

		int weaponItemId = m_currentWeapon.ItemId;
		int level = m_weaponLevel.value.ToInteger();
		Debug.Log( string.Format( "id: {0}, lv: {1}", weaponItemId, level ) );

		Server.Instance.DebugSetWeaponsLv(
			weaponItemId, level,
			(DebugSetWeaponsLvResponse res) =>
			{
				ErrorDialog.OpenErrorDialog( this.gameObject, "Update unit", string.Format( "武器のレベルを{0}に変更しました。", level ), null );
				m_currentState = State_Init;
			} );
	}

	/// <summary>
	/// Shows one error dialog and returns false if the text is not numeric or is empty, tested in
	/// that order; returns true otherwise.
	/// </summary>
	private bool validate(UIInput target, string name)
	{
		if( !target.value.IsNumeric() )
		{
			ErrorDialog.OpenErrorDialog( this.gameObject, "入力エラー", string.Format( "{0} は数値で入力してください", name ), null );
			return false;
		}

		if( target.value == string.Empty )
		{
			ErrorDialog.OpenErrorDialog( this.gameObject, "入力エラー", string.Format( "{0} を入力してください", name ), null );
			return false;
		}

		return true;
	}

	public void Back()
	{
		SysLoad.SceneLoad( "OtherFeaturesMenu" );
	}

	// for Debug

	// ローカル変数をキャプチャしたメソッドを生成して返します（クロージャ）
	private EventDelegate.Callback Bind<T>(T param, System.Action<T> lambda)
	{
		// The returned parameterless callback calls lambda with the param value that was captured
		// when Bind ran.
		return ()=>{
			lambda( param );
		};
	}
}
