/*
 * Switches visibility among a list of objects set in the Inspector, so that only the selected one
 * is active.
 */
using UnityEngine;

public class DisplayObjects : MonoBehaviour {

	[System.Serializable]
	public class DisplayInfo {
		//表示するオブジェクトの情報を保存する
		public GameObject[] objects;
	}

	//表示するオブジェクトの内容を代入するための変数
	public DisplayInfo displayObjects = new DisplayInfo();
	//選択しているオブジェクト
	[HideInInspector] public int selectedIndex;

	/// <summary>
	/// An index outside 0 to Length-1 leaves every object inactive, but it is still stored in
	/// selectedIndex.
	/// </summary>
	public void SelectAt (int index){
		for (int i = 0; i < displayObjects.objects.Length; i++){
			if (i == index){
				displayObjects.objects[i].SetActive(true);
			}else{
				displayObjects.objects[i].SetActive(false);
			}
		}

		//選択されているものを代入する
		selectedIndex = index;
	}
}
