/*
 * While a collider tagged CharacterUnit and named MainData stays inside, tells the parent
 * StageMain to stop scrolling or to set the goal, depending on this object's own name.
 */
using UnityEngine;

public class StageCollision : MonoBehaviour {
	
	private string m_Str; //当たり判定を起こすコライダーの名前
	private string m_ComStr; //当たり判定を起こすコライダーのタグ
	
	void Awake () {
		m_ComStr = "CharacterUnit";
		m_Str = "MainData";
	}
	
	void OnTriggerStay (Collider other) {
		if(other.CompareTag(m_ComStr))
		{
			if(m_Str.Equals(other.name))
			{
				if(gameObject.name.Equals("coli_scrollstop"))
				{
					GetComponentInParent<StageMain>().SendMessage("SetScrollStop");
				}
				if(gameObject.name.Equals("coli_goal"))
				{
					GetComponentInParent<StageMain>().SendMessage("SetGoal");
				}
			}
		}
	}
}
