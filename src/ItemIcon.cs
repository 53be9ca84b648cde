/*
 * Creates item icons from one shared Resources prefab and controls whether their level display is
 * shown. The level is shown for weapons and for items whose ItemType is 3, and hidden for
 * everything else. ShowDetail passes the source cast to Weapon, so the cast gives null for sources
 * that are not weapons.
 */
using UnityEngine;


public class ItemIcon : IconBase
{
	/// <summary>
	/// Returns one new icon per source, in the same order, and each icon points back to OriginObj.
	/// An empty array gives an empty result, and the icons are left unparented.
	/// </summary>
	public static GameObject[] CreateInstance(IIconSource[] items, GameObject OriginObj)
	{
		var obj = Resources.Load("UI/Common/ItemIcon/ItemIcon");
		GameObject[] Instance = new GameObject[items.Length];
		for(int i = 0; i < items.Length; i++ )
		{
			Instance[i] = Instantiate(obj) as GameObject;
			Instance[i].GetComponent<ItemIcon>().IconSource = items[i];
			Instance[i].GetComponent<ItemIcon>().OriginObj = OriginObj;
		}
		return Instance;
	}
	
	public static GameObject CreateInstance(IIconSource items, GameObject OriginObj)
	{
		var obj = Resources.Load("UI/Common/ItemIcon/ItemIcon");
		GameObject Instance = Instantiate(obj) as GameObject;
		Instance.GetComponent<ItemIcon>().IconSource = items;
		Instance.GetComponent<ItemIcon>().OriginObj = OriginObj;
		return Instance;
	}

	/// <summary>
	/// Unlike CreateInstance, this sets no source. When a parent is given, the icon is attached at
	/// the parent's origin with unit scale; otherwise it stays at the scene root.
	/// </summary>
	public static ItemIcon CreateItemIcon(GameObject parentobj)
	{
		var res = Resources.Load("UI/Common/ItemIcon/ItemIcon");
		GameObject prefab = Instantiate(res) as GameObject;
		ItemIcon instance = prefab.GetComponent<ItemIcon>();
		if( null != parentobj )
		{
			instance.transform.parent = parentobj.transform;
			instance.transform.localScale = Vector3.one;
			instance.transform.localPosition = Vector3.zero;
		}
		return instance;
	}
	
	public Weapon WeaponData
	{
		get{ return IconSource as Weapon; }
	}
	
    protected override void DrawIcon()
    {
		base.DrawIcon();
		
	    var weapon = IconSource as Weapon;
	    if( weapon != null )
		{
			NGUITools.SetActive( LevelObj, true );
		}
		else
		{
			// Hiding the level first means items of any other type, and sources that are neither
			// weapon nor item, show no level.
			NGUITools.SetActive( LevelObj, false );
			var item = IconSource as Item;
			if( item != null )
			{
				if( item.ItemType == 3 )
				{
					NGUITools.SetActive( LevelObj, true );
				}
			}
		}
	}
	protected override void ShowDetail()
	{
		Debug.Log("*** Show Detail");
		CommonUIMain.ShowWeaponDetail( gameObject, IconSource as Weapon );
	}
}
