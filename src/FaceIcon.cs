/*
 * Face icon that registers itself with BattleMain on start and can later be moved onto a numbered
 * character unit, replacing that unit's own Face child.
 */
using UnityEngine;

public class FaceIcon : MonoBehaviour {

	private void Start ()
	{
		GameObject parent = GameObject.Find("BattleMain");
		// The search starts on this GameObject, so this returns this same component.
		FaceIcon child = GetComponentInParent<FaceIcon>();
		parent.SendMessage("SetFaceIcon", child);
	}

    // 顔アイコンをキャラクターのオブジェクトに移動させる
    public void ChangeObject(int no)
    {
		// For no = 2 the target is the object named CharacterUnit2.
		string name = string.Format("CharacterUnit{0}", no);
		GameObject parent = GameObject.Find(name);

        transform.parent = parent.transform;
        transform.localPosition = new Vector3(0, 0, 0);
        transform.localEulerAngles = new Vector3(0, 0, 0);
        
		Destroy(parent.transform.FindChild("Face").gameObject);
    }
}
