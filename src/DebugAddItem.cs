/*
 * Lists every master item as a clickable label and asks the server to grant the chosen one. Start
 * builds the rows from a template, one per frame, then destroys the template and lays out the
 * grid. A click records the item for Submit, which refuses to send while nothing is chosen.
 */
using Belrador.System.API;
using UnityEngine;
using System.Collections;
using System;

public class DebugAddItem : MonoBehaviour {

	[SerializeField]
	private UILabel m_currentUser;

	[SerializeField]
	private UILabel m_selectedItem;

	[SerializeField]
	private UIGrid m_unitGrid;

	[SerializeField]
	private UILabel m_itemLabelTemplate;

	/// <summary>
	/// Null until a row is clicked; each click replaces it.
	/// </summary>
	private MstItem m_selectedItemData;

	//============================================================

	private void Awake() {
	}

	private IEnumerator Start () {
		DataManager.Instance.ReloadUser( user => {
			m_currentUser.text = user.Name;
		}, null);
		
		yield return null;
		
		MstItem[] allItem = MstItem.FindAll();
		foreach (MstItem mstItem in allItem) {
			GameObject unit = UnityEngine.Object.Instantiate(m_itemLabelTemplate.gameObject) as GameObject;
			unit.GetComponent<UILabel>().text = string.Format("[{0}]{1}", mstItem.Code, mstItem.Name);
			// Bind gives each row's handler its own item as a fixed value.
			EventDelegate.Set(unit.GetComponent<UIButton>().onClick, Bind(mstItem, (MstItem mst)=>{
				this.m_selectedItemData = mst;
				this.m_selectedItem.text = string.Format("[{0}]{1}", mst.Code, mst.Name);
				Debug.Log("*** select : " + mst.Code);
			}));
			m_unitGrid.AddChild(unit.transform);
			unit.transform.localScale = Vector3.one;
			
			yield return null;
		}
		
		UnityEngine.Object.DestroyObject(m_itemLabelTemplate.gameObject);
		m_unitGrid.Reposition();
	}

	private void Update () {
		
	}

	public void Submit() {
		Debug.Log( m_selectedItemData );
		if( m_selectedItemData == null ) {
			ErrorDialog.OpenErrorDialog( gameObject, "error", "付与するアイテムを選択してください", null );
			return;
		}
		// API実行
		string itemCode = m_selectedItemData.Code;
		string itemName = m_selectedItemData.Name;
		// The callback reports the code and name copied before the request, so it names the item
		// that was sent.
		Server.Instance.DebugAddItem( itemCode, (DebugAddItemsResponse res)=>{
			Debug.Log( "res: " + res );

			ErrorDialog.OpenErrorDialog( gameObject, "処理完了", string.Format("アイテム'[{0}]{1}'を付与しました。", itemCode, itemName), null );
		});
	}

	public void Back() {
		SysLoad.SceneLoad("OtherFeaturesMenu");
	}

	private EventDelegate.Callback Bind<T>(T param, Action<T> lambda) {
		return ()=> lambda(param);
	}
}
