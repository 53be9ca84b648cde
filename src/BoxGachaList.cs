/*
 * Fills one prize row in the box gacha list from a BoxContent.GachaList record. It branches on the
 * numeric prize type to choose a display name and an icon. Most types build an ItemIcon with touch
 * disabled, while weapon and unit prizes build their own icon objects and parent them under the
 * icon slot. The count label is always written as "(Num/Max)".
 */
using UnityEngine;

public class BoxGachaList : MonoBehaviour
{
	//	名前ラベル
	[SerializeField]
	private UILabel m_NameText;

	[SerializeField]
	private UILabel m_Number;

	[SerializeField]
	private GameObject m_Icon;

	public void SetData(BoxContent.GachaList list)
	{
		// The name stays null for type 5, for an unknown element code under type 3, and for any
		// type outside 1 to 9. In those cases the name label is set to null.
		string name = null;
		int prize_type = list.Prize_type;
		int num = list.Num;
		string prize_code = list.Prize_code;

		// ゴールド
		if( 1 == prize_type ){
			name = string.Format("{0}ゴールド", num);
			ItemIcon ic = ItemIcon.CreateItemIcon(m_Icon);
			ic.IconTexture = OtherItem.Gold.IconTexture;
			ic.DisableTouch = true;
		}
		// アイテム
		else if( 2 == prize_type ){
			MstItem item = MstItem.FindByCode(prize_code);
			name = string.Format("{0}", item.Name);
			ItemIcon ic = ItemIcon.CreateItemIcon(m_Icon);
			ic.IconTexture = item.IconTexture;
			ic.DisableTouch = true;
		}
		// かけら
		else if( 3 == prize_type ){
			// Shard prizes map the element code to a fixed name and texture. For a code not
			// listed, an icon with no texture is still created.
			ItemIcon ic = ItemIcon.CreateItemIcon(m_Icon);
			ic.DisableTouch = true;
			switch ( prize_code ) {
			case "fire":
				name = "火のかけら";
				ic.IconTexture = OtherItem.ElementFire.IconTexture;
				break;
			case "water":
				name = "水のかけら";
				ic.IconTexture = OtherItem.ElementWater.IconTexture;
				break;
			case "thunder":
				name = "雷のかけら";
				ic.IconTexture = OtherItem.ElementThunder.IconTexture;
				break;
			case "light":
				name = "光のかけら";
				ic.IconTexture = OtherItem.ElementLight.IconTexture;
				break;
			case "dark":
				name = "闇のかけら";
				ic.IconTexture = OtherItem.ElementDark.IconTexture;
				break;
			}
		}
		// 武器
		else if( 4 == prize_type ){
			MstItem item = MstItem.FindByCode(prize_code);
			name = string.Format("{0}", item.Name);
			// A weapon is built from the master item's code and element only to produce its icon.
			// That icon is then moved under the slot at zero offset and unit scale.
			Weapon weapon = new Weapon (item.Code, item.ElementType);
			GameObject go = ItemIcon.CreateInstance (weapon, m_Icon);
			go.transform.parent = m_Icon.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		// オーパーツ
		else if( 5 == prize_type ){
			// This type only logs an error: there is no icon and no name.
			Debug.LogError("ガチャ（オーパーツ）");
		}
		// 石化素材
		else if( 6 == prize_type ){
			MstItem item = MstItem.FindByCode(prize_code);
			name = string.Format("{0}", item.Name);
			ItemIcon ic = ItemIcon.CreateItemIcon(m_Icon);
			ic.IconTexture = item.IconTexture;
			ic.DisableTouch = true;
		}
		// ユニット
		else if( 7 == prize_type ){
			MstUnit unit = MstUnit.FindByCode(prize_code);
			name = string.Format("{0}", unit.FullName);
			// A unit with id 0 and level 1 is built from master data only for the icon. It is
			// created under this row and then moved into the icon slot.
			Unit u = new Unit(0, unit.Code, unit.ElementType, unit.Rarity, 1);
			GameObject go = UnitIcon.CreateInstance(u, null, gameObject);
			go.transform.parent = m_Icon.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		// クリスタル
		else if( 8 == prize_type ){
			name = string.Format("{0}クリスタル", list.Num);
			ItemIcon ic = ItemIcon.CreateItemIcon(m_Icon);
			ic.IconTexture = OtherItem.Crystal.IconTexture;
			ic.DisableTouch = true;
		}
		// 進化素材
		else if(9 == prize_type){
			var evolveMaterial = MstEvolveMaterial.FindByCode(list.Prize_code);
			name = evolveMaterial.Name;
			ItemIcon itemIcon = ItemIcon.CreateItemIcon(m_Icon);
			itemIcon.IconTexture = evolveMaterial.IconTexture;
			itemIcon.DisableTouch = true;
		}

		m_NameText.text = name;
		// Shows the remaining count over the total, for example "(2/3)" for three copies with one
		// obtained.
		m_Number.text   = string.Format("({0}/{1})", list.Num, list.Max);
	}
}
