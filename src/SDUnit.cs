/*
 * Shows a unit's character sprite and turns a long press on it into the character detail view.
 * Setting UnitData marks the object dirty. The next Update then rebuilds the children from the
 * unit's character prefab, equips the unit's weapon, and routes the character's presses to
 * OnPress. Holding for 0.3 seconds opens the detail view and hides an optional camera until the
 * view calls back. Releasing stops the pending wait and sends OnSDUnitPressRelease to OriginObj.
 * The static CreateInstance overloads keep the instances they build in one shared array, which the
 * other static helpers use.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ユニットSDとタッチイベントを一纏めにするクラス
/// </summary>
public class SDUnit : MonoBehaviour
{
	[SerializeField]
	private Camera m_DetailDispOff = null;		// 詳細表示で消すカメラ
	public bool disableEvent = false;
	private Unit m_unit;
	/// <summary>
	///	unit SdDataがセットされたら更新
	/// </summary>
	public Unit UnitData
	{
		get { return m_unit; }
		set
		{
			m_unit = value;
			// Drawing is deferred to Update, so several assignments in one frame cause only one
			// rebuild.
			m_invalidate = true;
		}
	}
	
	private bool m_invalidate;
	
	private void Awake()
	{
		m_OriginObj = null;
	}
	
	private void Update()
	{
		if (m_invalidate)
		{
			DrawCharSD();
			m_invalidate = false;
		}
	}
	
	private void DrawCharSD()
	{
		{
			// Children are walked from the last index down because each one is detached as it
			// goes, which shifts the later indices.
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				Transform t = transform.GetChild(i);
				// The child is detached before Destroy because Destroy is delayed to the end of
				// the frame.
				t.parent = null;
				if (Application.isPlaying)
				{
					Destroy(t.gameObject);
				}
				else
				{
					DestroyImmediate(t.gameObject);
				}
			}
		}
		
		// A null unit leaves the object empty once the old children are cleared.
		if (m_unit == null)
		{
			return;
		}
		
		// キャラSDを構成
		var chara = MstUnit.FindByCode(m_unit.Code).GetUICharacterPrefab();
		var instance = UnityEngine.Object.Instantiate(chara);
		Transform t2 = (instance as GameObject).transform;
		t2.parent = transform;
		t2.localScale = Vector3.one;
		t2.localPosition = Vector3.zero;
		
		// 装備武器
		var ui_chara_main = (instance as GameObject).GetComponent<UICharacterMain>();
		ui_chara_main.OnPressFunc = OnPress;
		if( m_unit.Weapon != null )
		{
			ui_chara_main.ChangeWeapon( m_unit.Weapon.Code );
		}
		
		// Every child SpriteRenderer is switched to the Sprites/Default shader. Reading
		// renderer.material gives each renderer its own material instance, so the shared material
		// asset is not changed.
		var shader = Shader.Find("Sprites/Default");
		var spriteRenderers = (instance as GameObject).GetComponentsInChildren<SpriteRenderer>();
		foreach(var renderer in spriteRenderers)
		{
			renderer.material.shader = shader;
		}
	}

	/// <summary>
	/// Pressハンドラ
	/// </summary>
	/// <param name='isDown'>
	/// 押されているか
	/// </param>
	public void OnPress(bool isDown)
	{
		Debug.Log ("*** OnPress");
		if (disableEvent)
		{
			return;
		}
		
		// Presses are ignored until the tutorial is finished, in the same way as when disableEvent
		// is set.
		if( !TutorialProgress.IsFinished )
		{
			return;
		}

		if (isDown)
		{
			// The enumerator is kept so that a release can stop this same coroutine before its
			// 0.3-second wait ends.
			m_waitingProc = WaitForPress();
			StartCoroutine(m_waitingProc);
		}
		else
		{
			// If the release comes after the detail view has opened, the coroutine has already
			// finished. Stopping it then has no effect, and OriginObj is still notified.
			if (m_waitingProc != null)
			{
				StopCoroutine(m_waitingProc);
			}
			if (m_OriginObj != null)
			{
				m_OriginObj.SendMessage( "OnSDUnitPressRelease", gameObject );
			}
		}
	}

	GameObject m_OriginObj;
	public GameObject OriginObj
	{
		get{ return m_OriginObj; }
		set{ m_OriginObj = value; }
	}
	
	static GameObject[] m_Instance;
	/// <summary>
	/// Each call replaces the shared static array. ChangeInstance, DestorySdUnitCharacter and
	/// DestorySDUnit therefore act only on the latest batch, and earlier instances can no longer be
	/// reached through the array.
	/// </summary>
	public static GameObject[] CreateInstance(Unit[] unit, Camera offcamera , GameObject OriginObj = null, bool lockdisp = true) 
	{
		var obj = Resources.Load("UI/Common/SDUnit/SDUnit");
		m_Instance = new GameObject[unit.Length];
		for(int i = 0; i < unit.Length; i++ )
		{
			m_Instance[i] = Instantiate(obj) as GameObject;
			m_Instance[i].GetComponent<SDUnit>().UnitData = unit[i];
			m_Instance[i].GetComponent<SDUnit>().OriginObj = OriginObj;
			m_Instance[i].GetComponent<SDUnit>().DetailDispOff = offcamera;
			m_Instance[i].GetComponent<SDUnit>().LockDisp = lockdisp;
		}
		return m_Instance;
	}
	
	public static GameObject CreateInstance(Unit unit, Camera offcamera , GameObject OriginObj = null, bool lockdisp = true) 
	{

		var obj = Resources.Load("UI/Common/SDUnit/SDUnit");
		m_Instance = new GameObject[1];
		m_Instance [0] = Instantiate(obj) as GameObject;
			m_Instance[0].GetComponent<SDUnit>().UnitData = unit;
			m_Instance[0].GetComponent<SDUnit>().OriginObj = OriginObj;
			m_Instance[0].GetComponent<SDUnit>().DetailDispOff = offcamera;
			m_Instance[0].GetComponent<SDUnit>().LockDisp = lockdisp;
		return m_Instance[0];
	}

	
	/// <summary>
	/// num indexes the latest batch, and the new unit is drawn on that instance's next Update.
	/// </summary>
	public static void ChangeInstance(Unit unit, int num)
	{
			m_Instance[num].GetComponent<SDUnit>().UnitData = unit;
	}
	
	public static void DestorySdUnitCharacter(int num)
	{
		// This check is also true for instances already destroyed, since Unity objects compare
		// equal to null after Destroy.
		if( null == m_Instance[num] )
		{
			return;
		}
		// Removes only the character child and leaves the SDUnit object in place, so a later
		// UnitData assignment draws a new character.
		UICharacterMain charaChild = m_Instance[num].GetComponentInChildren<UICharacterMain>();
		if( null != charaChild )
		{
			Destroy( charaChild.gameObject );
		}
	}
	
	/// <summary>
	/// Destroys every instance of the latest batch and clears the array, so a second call returns
	/// at once.
	/// </summary>
	public static void DestorySDUnit() 
	{
		if (m_Instance == null) 
		{
			return;
		}

		foreach(var i in m_Instance)
		{
			Destroy(i);
		}
		m_Instance = null;
	}
	
	private bool m_lockdisp = true;
	public bool LockDisp
	{
		set{ m_lockdisp = value; }
	}
	
	public Camera DetailDispOff
	{
		set{ m_DetailDispOff = value; }
	}
	
	private System.Collections.IEnumerator m_waitingProc;
	/// <summary>
	/// After 0.3 seconds of holding, hides the optional camera and opens the detail view. The
	/// callback reenables the camera when the detail view invokes it.
	/// </summary>
	private System.Collections.IEnumerator WaitForPress()
	{
		yield return new WaitForSeconds(0.3f);

		if (m_DetailDispOff != null)
		{
			m_DetailDispOff.enabled = false;
		}

		CommonUIMain.ShowCharacterDetail( gameObject, m_unit, m_lockdisp, delegate()
		{
			if (m_DetailDispOff != null)
			{
				m_DetailDispOff.enabled = true;
			}
		} );
	}
}
