/*
 * Base row for a quest that stores the quest and shows its subsection name.
 */
using UnityEngine;


public class QuestBase : MonoBehaviour
{
	[SerializeField]
	UILabel m_subSectionName;

	Quest       m_quest;
	
	public Quest quest
	{
		get{ return m_quest; }
	}
	
	public virtual void SetQuest(Quest quest)
	{
		m_quest = quest;
		m_subSectionName.text = m_quest.mstQuest.SubSectionName;
	}
}
