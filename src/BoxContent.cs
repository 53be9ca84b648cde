/*
 * Shows the prize list of a box gacha, with a remaining/total count for each distinct prize.
 * SetStart hides the shared UI and requests the prize entries for a gacha code. It then merges
 * entries that share a prize type and code into GachaList records and rebuilds the grid rows
 * through SetGachaList, ClearGachaList and AddFriend. Each row gets a BoxGachaList component that
 * draws its record. OnClose tears the rows down and restores the shared UI, so SetStart and
 * OnClose are used as a pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Belrador.System.API;

public class BoxContent : MonoBehaviour
{
	//	グリッド
	[SerializeField]
	private UIGrid m_grid;

	/// <summary>リストアイテムプレハブ</summary>
	[SerializeField]
	GameObject m_listItemPrefab;

	/// <summary>戻るボタン</summary>
	[SerializeField]
	GameObject m_OkButton;

	/// <summary>スクロールバー</summary>
	[SerializeField]
	private UIScrollView	m_View;

	/// <summary>ガチャ一覧データ</summary>
	private GachaList[] m_GachaList;

	/// <summary>スタート状態</summary>
	public void SetStart(string code)
	{
		// The panel is activated before the request is made. The shared UI stays hidden until the
		// success path or the error path ends.
		gameObject.SetActive(true);
		
		// 全てのUIを操作できなくする
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);

		// 通信して一覧を取得
		Server.Instance.GachasBoxPrizeList(code,
			// 取得時
			(Belrador.System.API.GachasBoxPrizeListResponse res) => {
				
				// 一覧データ
				List<GachaList> gachaList = new List<GachaList>();
				bool sameData;
				// Merges raw entries by prize type and code, in order of first appearance, using a
				// linear search over the records built so far. For example, three entries for the
				// same item with one already obtained end up as Max 3 and Num 2.
				foreach(Belrador.System.API.GachasBoxPrizeListResponse.BoxGachaPrizeInfo info in res.Data){
					sameData = false;
					// データを探る
					for(int i=0; i<gachaList.Count; i++){
						// 同じガチャの景品だった時
						if(info.PrizeType == gachaList[i].Prize_type && info.PrizeCode.Equals(gachaList[i].Prize_code)){
							// Max counts every entry for this prize, and Num counts only the ones
							// not yet obtained.
							gachaList[i].Max ++;
							if(!info.Obtain){
								gachaList[i].Num ++;
							}
							
							sameData = true;
							break;
						}
					}
					// 違うなら
					if(!sameData){
						// When a prize is first seen, Num starts at 1 only if that entry is
						// unobtained; otherwise it stays at its default of 0.
						GachaList gacha = new GachaList();
						
						gacha.Prize_type = info.PrizeType;
						gacha.Prize_code = info.PrizeCode;
						if(!info.Obtain){
							gacha.Num = 1;
						}
						gacha.Max = 1;
						gachaList.Add(gacha);
					}
				}

				// ガチャリストをセット
				SetGachaList(gachaList);

				// The OK button and the scroll reset wait until the rows exist, so the scrollbars
				// are measured against the new content and the view starts at the top.
				m_OkButton.SetActive(true);
				m_View.UpdateScrollbars();
				m_View.SetDragAmount(0, 0, false);
			}
			, ()=>{		// エラー時イベント
				// On failure the panel closes and the shared UI comes back, but the OK button is
				// left untouched.
				gameObject.SetActive(false);
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			}
		);
	}

	//! 表示
	void SetGachaList(List<GachaList> list)
	{
		// Clears first so that calling this again replaces the rows instead of adding to them.
		ClearGachaList();

		for (int i = 0; i < list.Count; i++)
		{
			AddFriend(list[i]);
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	void ClearGachaList()
	{
		foreach(var unit in m_grid.GetChildList())
		{
			// Unity's Destroy only takes effect at the end of the frame. Detaching the row now
			// drops it from the grid's children straight away, so rows added later in the same
			// frame are laid out without it.
			unit.parent = null;
			Destroy(unit.gameObject);
		}
	}
	
	/// <summary>景品を追加</summary>
	void AddFriend(GachaList list)
	{
		// Each row is created under the grid with unit local scale, and the grid is laid out again
		// after every single add.
		GameObject inst = (GameObject)Instantiate(m_listItemPrefab);
		m_grid.AddChild(inst.transform);
		inst.transform.localScale = Vector3.one;
		
		BoxGachaList mbl = inst.GetComponent<BoxGachaList>();
		mbl.SetData(list);
		
		m_grid.Reposition();
	}

	/// <summary>戻る</summary>
	public void OnClose()
	{
		// Undoes SetStart: removes the rows, hides the panel, brings back the shared UI and hides
		// the OK button for next time.
		ClearGachaList();
		gameObject.SetActive(false);
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
		m_OkButton.SetActive(false);
	}


	// 内部クラス
	//////////////////////////////////////////////////////////////////////
	
	//! 内部クラス　ガチャのリスト
	public class GachaList
	{
		//! 景品のタイプ			※ 1:ゴールド	2:アイテム	3:かけら	4:武器	5:オーパーツ	6:石化素材	7:ユニット	8:クリスタル	9:進化素材
		private int m_PrizeType;
		//! 景品のコード
		private string m_PrizeCode;
		//! ゲットの数
		private int m_Num;
		//! 総数
		private int m_Max;
		
		//! コンストラクタ
		public GachaList(){}

		//! プライズタイプのプロパティ
		public int Prize_type{ get{return m_PrizeType; } set{m_PrizeType = value; } }
		//! プライズコードのプロパティ
		public string Prize_code{ get{return m_PrizeCode; } set{m_PrizeCode = value; } }
		//! ゲットの数
		public int Num{ get{return m_Num; } set{m_Num = value; } }
		//! 総数
		public int Max{ get{return m_Max; } set{m_Max = value; } }


		//! 文字列変換
		override public string ToString()
		{
			return string.Format( "[GachaList: m_PrizeType={0}, m_PrizeCode={1}, m_Num={2}, m_Max={3}]", m_PrizeType, m_PrizeCode, m_Num, m_Max );
		}
	}
}
