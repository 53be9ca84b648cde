/*
 * Runs a tutorial spotlight. SetData pauses the given units and moves their sprites to layer 15.
 * It also hides the main camera, dims every stage light by 0.4, and turns on two tutorial cameras
 * at the stage's camera x. ReturnData undoes each of these steps and writes the tutorial camera's
 * x back to the stage, so the two calls pair up, with SetData first. Other methods show or hide a
 * hand and a cursor, test cursor touches, and scroll the cameras forward only.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleTutorial : MonoBehaviour {
	
	[SerializeField]
	private GameObject m_StageCamera;
	
	[SerializeField]
	private GameObject m_CharaCamera;
	
	[SerializeField]
	private GameObject m_Hand;
	
	[SerializeField]
	private GameObject m_Cursor;
	
	private StageMain m_Stage;
	private GameObject m_MainCamera;
	/// <summary>
	/// Null entries are skipped, so ReturnData touches only real units.
	/// </summary>
	private List<UnitMain> m_LightUpUnit = new List<UnitMain>();
	
	
	public void SetData(UnitMain[] lightUp, StageMain stage) {
		m_LightUpUnit.Clear();
		foreach(UnitMain unit in lightUp) {
			if(null == unit) {
				continue;
			}
			m_LightUpUnit.Add(unit);
		}
		m_Stage = stage;
		for(int i=0; i<m_LightUpUnit.Count; i++) {
			SpriteRenderer[] sprites = m_LightUpUnit[i].transform.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer sprite in sprites) {
				// ReturnData sets layer 8 again, whatever layer each sprite had before.
				sprite.gameObject.layer = 15;
			}
			m_LightUpUnit[i].Pause();
		}
		
		// Kept because Camera.main cannot find the camera while it is inactive, and ReturnData
		// must reactivate it.
		m_MainCamera = Camera.main.gameObject;
		m_MainCamera.SetActive(false);
		Light[] lights = m_Stage.GetComponentsInChildren<Light>();
		foreach(Light light in lights) {
			// ReturnData adds the same 0.4 back.
			light.intensity -= 0.4f;
		}
		m_StageCamera.SetActive(true);
		m_CharaCamera.SetActive(true);
		m_StageCamera.transform.localPosition = new Vector3(m_Stage.GetCameraPos(), m_StageCamera.transform.localPosition.y, m_StageCamera.transform.localPosition.z);
		// The character camera copies the stage camera's y and z, so both cameras share one
		// position.
		m_CharaCamera.transform.localPosition = new Vector3(m_Stage.GetCameraPos(), m_StageCamera.transform.localPosition.y, m_StageCamera.transform.localPosition.z);
	}
	
	public void ReturnData() {
		for(int i=0; i<m_LightUpUnit.Count; i++) {
			SpriteRenderer[] sprites = m_LightUpUnit[i].transform.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer sprite in sprites) {
				sprite.gameObject.layer = 8;
			}
			m_LightUpUnit[i].PauseRelese();
		}
		// Any scrolling done during the tutorial carries over to the stage camera.
		m_Stage.SetCameraPos(m_StageCamera.transform.localPosition.x);
		m_MainCamera.SetActive(true);
		Light[] lights = m_Stage.GetComponentsInChildren<Light>();
		foreach(Light light in lights) {
			light.intensity += 0.4f;
		}
		m_StageCamera.SetActive(false);
		m_CharaCamera.SetActive(false);
		m_Hand.SetActive(false);
		m_Cursor.SetActive(false);
	}
	
	public void DispHand(Vector3 pos, int motion_no) {
		m_Hand.transform.localPosition = pos;
		m_Hand.SetActive(true);
		// The hand is activated first because GetComponentInChildren skips inactive objects by
		// default.
		m_Hand.GetComponentInChildren<Motion>().MotionPlay(motion_no);
	}
	public void DispOffHand() {
		m_Hand.SetActive(false);
	}
	
	public void DispCursor(Vector3 pos) {
		m_Cursor.transform.localPosition = pos;
		m_Cursor.SetActive(true);
	}
	public void DispOffCursor() {
		m_Cursor.SetActive(false);
	}

	public bool GetTouchCursor() {
		if(GameTouch.ObjectTouch(m_Cursor, 1))
		{
			return true;
		}
		return false;
	}
	
	public void CameraScroll(float x) {
		// Only forward moves are applied; a smaller x is ignored.
		if(x < m_StageCamera.transform.localPosition.x) {
			return;
		}
		m_StageCamera.transform.localPosition = new Vector3(x, m_StageCamera.transform.localPosition.y, m_StageCamera.transform.localPosition.z);
		m_CharaCamera.transform.localPosition = new Vector3(x, m_StageCamera.transform.localPosition.y, m_StageCamera.transform.localPosition.z);
	}
}
