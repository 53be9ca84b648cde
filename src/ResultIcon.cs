/*
 * Shows one reward as an icon. SetData stores a Drop, and OnCreateIcon later reads it, so SetData
 * must run first. OnCreateIcon picks a texture and an optional count by reward_type, and shows the
 * send-box label when flagged. Weapons instead get a newly created icon that replaces the
 * serialized one.
 */
using UnityEngine;
using static Belrador.System.API.Common.Rewards;

/// <summary>ドロップ獲得アイコン.</summary>
public class ResultIcon : MonoBehaviour {
	/// <summary>品目アイコン.</summary>
	[SerializeField] private ItemIcon m_ItemIcon; 
	/// <summary>BOXならセンドBOXを表示する.</summary>
	[SerializeField] private UILabel m_Label;

	/// <summary>ドロップ.</summary>
	private Drop m_Dorp;

	/// <summary>プロパティセット.</summary>
	/// <param name="dorp">ドロップ.</param>
	public void SetData( Drop dorp ){
		this.m_Dorp = dorp;
	}

	/// <summary>アイコンを生成.</summary>
	public void OnCreateIcon(){
		Texture texture = null;
		// The label is only switched on here, never off, so reusing this object keeps it visible.
		if( this.m_Dorp.is_send_box == true ){
			m_Label.gameObject.SetActive(true);
		}
		if( this.m_Dorp.reward_type == 1 ){// 通貨
			texture = OtherItem.Gold.IconTexture;
			// Only currency and element drops show a count.
			this.m_ItemIcon.SetNumber(this.m_Dorp.num);
		}else if( this.m_Dorp.reward_type == 2 ){ // アイテム
			texture = MstItem.FindByCode( this.m_Dorp.code ).IconTexture;
		}else if( this.m_Dorp.reward_type == 3 ){ //エレメント
			if( "fire"==this.m_Dorp.code ){
				texture = OtherItem.ElementFire.IconTexture;
			}else if( "water"==this.m_Dorp.code ){
				texture = OtherItem.ElementWater.IconTexture;
			}else if( "thunder"==this.m_Dorp.code ){
				texture = OtherItem.ElementThunder.IconTexture;
			}else if( "light"==this.m_Dorp.code ){
				texture = OtherItem.ElementLight.IconTexture;
			}else if( "dark"==this.m_Dorp.code ){
				texture = OtherItem.ElementDark.IconTexture;
			}
			this.m_ItemIcon.SetNumber(this.m_Dorp.num);
		} else if( this.m_Dorp.reward_type == 4 ){ // 武器
			MstItem mstinfo = MstItem.FindByCode(m_Dorp.code);
			Weapon weapon = new Weapon(mstinfo.Code, mstinfo.ElementType);
			// The new icon is parented here at local origin with unit scale, so it sits where the
			// old one was.
			GameObject bobj = ItemIcon.CreateInstance((IIconSource)weapon, gameObject);
			bobj.transform.parent = gameObject.transform;
			bobj.transform.localPosition = Vector3.zero;
			bobj.transform.localScale = Vector3.one;
			GameObject.Destroy(m_ItemIcon.gameObject);
			return;
		}else if( this.m_Dorp.reward_type == 5 ){ // オーパーツ(暫定弾く)
			// Types 5–7 only log, so texture stays null and the icon is cleared below.
			Debug.LogError("ドロップ宝箱（オーパーツ）");
		}else if( this.m_Dorp.reward_type == 6 ){ // 姫アクセ
			Debug.LogError("ドロップ宝箱（姫アクセサリ）");
		}else if( this.m_Dorp.reward_type == 7 ){ // ユニット
			Debug.LogError("ドロップ宝箱（ユニット）");
		}else if( this.m_Dorp.reward_type == 9 ){ // 希石
			texture = MstEvolveMaterial.FindByCode( this.m_Dorp.code ).IconTexture;
		}

		// Every non-weapon path ends here, including unlisted types such as 8, which set a null
		// texture.
		this.m_ItemIcon.IconTexture = texture;
		this.m_ItemIcon.DisableTouch = true;
	}
}
