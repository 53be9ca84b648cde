using System;
using UnityEngine;

/// <summary>
/// Root of a unit's SD figure in the UI: forwards presses and holds the figure's weapon and pose.
/// </summary>
public class UICharacterMain : Motion
{
	[SerializeField]
	private Transform m_weaponSlot;

	public Action<bool> OnPressFunc { get; set; }

	void OnPress(bool isDown)
	{
		if (OnPressFunc != null)
		{
			OnPressFunc(isDown);
		}
	}

	/// <summary>
	/// Replaces the figure's weapon with the UI figure of the weapon item's bundle.
	/// </summary>
	public void ChangeWeapon(string weaponCode)
	{
		if (m_weaponSlot == null)
		{
			return;
		}
		foreach (Transform child in m_weaponSlot)
		{
			Destroy(child.gameObject);
		}
		GameObject prefab = PersistentAssetLoader.GetUICharacter("Weapon", MstItem.FindByCode(weaponCode).BundleName);
		if (prefab == null)
		{
			return;
		}
		Transform t = (Instantiate(prefab) as GameObject).transform;
		t.parent = m_weaponSlot;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
	}

	public void SetMotionStandby()
	{
		MotionPlay("Standby");
	}

	public void SetMotionKnee()
	{
		MotionPlay("Knee");
	}

	public void SetMotionVictory()
	{
		MotionPlay("Victory");
	}
}
