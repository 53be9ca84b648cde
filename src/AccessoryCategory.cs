/*
 * Presents a named accessory category as an Item whose click runs a stored callback. The nested
 * DummyMaster supplies that name and fetches the accessory icon by code from PersistentAssetLoader
 * on every IconTexture read.
 */
using UnityEngine;

public class AccessoryCategory : Item 
{	
	public AccessoryCategory(string name, string code, System.Action onClick)
	{
		m_mstItem = new DummyMaster(name, code);
		m_onClickFunc = onClick;
	}
	
	private System.Action m_onClickFunc;
	public System.Action OnClickFunc { get { return m_onClickFunc; } }
	
	public class DummyMaster : MstItem 
	{
		private string m_dummyName;
		private string m_code;

		public DummyMaster(string name, string code)
		{
			m_dummyName = name;
			m_code = code;
		}
	
		public override string Name { get { return m_dummyName; } }
		public override Texture IconTexture { get { return PersistentAssetLoader.GetAccessoryIcon(m_code); } }
	}
}
