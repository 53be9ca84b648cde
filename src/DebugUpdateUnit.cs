/*
 * Runs a debug screen for changing the level of one owned unit, using a small state machine.
 * Update calls whatever method m_currentState holds each frame, and each state either names the
 * next state or sets the slot to null to idle. The flow is: clear the panel, request and list the
 * units, show the clicked unit, then submit its new level. A successful submit returns to
 * State_Init, which rebuilds the list.
 */
using UnityEngine;
using Belrador.System.API.Common;
using Belrador.System.API;

public class DebugUpdateUnit : MonoBehaviour {

	// MASTER DATAから紐ずく画像を使いたい場合はこちらのフィールドを使います。
	[SerializeField] private SDUnit m_sdUnit;
	[SerializeField] private UITexture m_face;

	[SerializeField] private UILabel m_unitName;
	[SerializeField] private UIInput m_unitLevel;

	[SerializeField] private UIGrid m_grid;
	[SerializeField] private GameObject m_listTemplate;

	/// <summary>
	/// Null until a row is clicked. It is set by the row callback and read by State_DrawCurrentUnit
	/// and Submit.
	/// </summary>
	private UnitInfo m_currentUnit = null;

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
		m_unitName.text = "***";
		m_unitLevel.value = string.Empty;
		m_face.mainTexture = null;
		m_sdUnit.UnitData = null;

		// The template row is also a child of the grid, so it is skipped and only cloned rows are
		// removed.
		foreach( var child in m_grid.GetChildList () )
		{
			if( child.gameObject == m_listTemplate )
				continue;

			// Detaching first takes the row out of the grid at once, because Destroy only takes
			// effect at the end of the frame.
			child.parent = null;
			GameObject.Destroy( child.gameObject );
		}

		m_listTemplate.SetActive( false );

		m_currentState = State_DrawUnitList;
	}

	void State_DrawUnitList()
	{
		Server.Instance.UnitList(
			(UnitListResponse res) =>
			{
				var units = res.Data.UnitList;

				foreach( var unit in units )
				{
					var listItemObj = GameObject.Instantiate(m_listTemplate) as GameObject;
					listItemObj.SetActive( true );

					m_grid.AddChild(listItemObj.transform);
					listItemObj.transform.localScale = Vector3.one;

					var listItemLabel = listItemObj.GetComponent<UILabel>();
					// For example, code 101 with names First and Last at level 5 gives "[101]
					// First=Last (Lv.5)".
					listItemLabel.text = string.Format("[{0}] {1}={2} (Lv.{3})", unit.MstUnitCode, unit.MstUnit.FirstName, unit.MstUnit.LastName, unit.Lv);

					var listItemButton = listItemObj.GetComponent<UIButton>();
					// Bind fixes this unit into the callback, so each row's click passes its own
					// unit to the lambda.
					EventDelegate.Set(listItemButton.onClick, Bind(unit, ( UnitInfo u ) =>
					                                      	{
					                                      		m_currentUnit = u;
					                                      		Debug.Log( u.MstUnit.FirstName );

					                                      		m_currentState = State_DrawCurrentUnit;
					                                      	} ) );
				}

				m_grid.Reposition();
			}, null );

		// Cleared right after the request so Update does not send it again next frame; the rows
		// are built later, in the callback.
		m_currentState = null;
	}

	void State_DrawCurrentUnit()
	{
		m_face.mainTexture = m_currentUnit.MstUnit.FaceIcon;
		m_unitName.text = m_currentUnit.MstUnit.FullName;
		m_unitLevel.value = m_currentUnit.Lv.ToString();
		m_sdUnit.UnitData = m_currentUnit.ToUnit();
		// Idles after filling the panel once, until another row click or a submit sets a new
		// state.
		m_currentState = null;
	}

	/// <summary>
	/// Needs a unit selected first, since m_currentUnit is null until a row is clicked. The level
	/// text is checked with validate before it is sent.
	/// </summary>
	public void Submit()
	{
		if( m_currentUnit == null || !validate( m_unitLevel, "レベル" ) )
			return;

		int unitId = m_currentUnit.Id;
		int level = m_unitLevel.value.ToInteger();
		Debug.Log( string.Format( "id: {0}, lv: {1}", unitId, level ) );

		Server.Instance.DebugSetUnitsLv(
			unitId, level,
			(DebugSetUnitsLvResponse res) =>
			{
				ErrorDialog.OpenErrorDialog( this.gameObject, "Update unit", string.Format( "ユニットのレベルを{0}に変更しました。", level ), null );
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
