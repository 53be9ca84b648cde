/*
 * Switches the quest screen between the rumor and event tabs and opens the detail and rumor-quest
 * panels. Start shows the rumor chapter view, then checks once per frame until QuestMain reports
 * the quest sections loaded. After that it sets the new-quest and guerrilla balloons from the
 * cached rumor quests. The transition methods fill the target panel's data first and then call
 * CommonUIMain.GotoNextPanel from the given source object.
 */
using System.Collections;
using Belrador.System.API;
using UnityEngine;


public class QuestType : MonoBehaviour
{
	[SerializeField]
	QuestMain m_questMain;

	[SerializeField]
	GameObject		m_RumorObjOn;

	[SerializeField]
	GameObject		m_RumorObjOff;

	[SerializeField]
	GameObject		m_EventObjOn;

	[SerializeField]
	GameObject		m_EventObjOff;

	[SerializeField]
	GameObject		m_RumorPanel;

	[SerializeField]
	GameObject		m_EventPanel;

	[SerializeField]
	GameObject		m_questDetailPanel;

	[SerializeField]
	GameObject		m_RumorChapterPanel;

	[SerializeField]
	GameObject		m_RumorNewBalloon;

	[SerializeField]
	GameObject		m_GuerrillaBalloon;

	IEnumerator Start()
	{
		// Each tab has an On and Off object pair that shows whether it is selected; the rumor tab
		// starts selected.
		m_RumorObjOn.SetActive(true);
		m_RumorObjOff.SetActive(false);
		m_EventObjOn.SetActive(false);
		m_EventObjOff.SetActive(true);

		m_RumorChapterPanel.SetActive(true);
		m_RumorPanel.SetActive(false);
		m_EventPanel.SetActive(false);
		m_questDetailPanel.SetActive(false);

		// The do-while yields at least one frame before the first check.
		do
		{
			yield return null;
		} while (!m_questMain.isQuestInit);

		// クエストキャッシュが取得できたら、色々な表示物を更新
		if (DataManager.Instance.IsRumorQuestCacheExist())
		{
			// The balloons change only when a cache exists; otherwise they keep the state set in
			// the scene.
			var rumorQuests = DataManager.Instance.GetRumorQuestCache();
			m_RumorNewBalloon.SetActive(rumorQuests.HasNewQuest());
			var isGuerrillaOpen = MstQuestEventTerm.IsDuringGuerrilaQuest;
			m_GuerrillaBalloon.SetActive(isGuerrillaOpen);
		}
	}

	void Update()
	{
	}

	public void OnRumorButton()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);

		m_RumorObjOn.SetActive(true);
		m_RumorObjOff.SetActive(false);
		m_EventObjOn.SetActive(false);
		m_EventObjOff.SetActive(true);

		m_RumorChapterPanel.SetActive(true);
		m_RumorPanel.SetActive(false);
		m_EventPanel.SetActive(false);
		m_questDetailPanel.SetActive(false);
	}

	public void OnEventButton()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);

		m_RumorObjOn.SetActive(false);
		m_RumorObjOff.SetActive(true);
		m_EventObjOn.SetActive(true);
		m_EventObjOff.SetActive(false);

		m_RumorChapterPanel.SetActive(false);
		m_RumorPanel.SetActive(false);
		m_EventPanel.SetActive(true);
		m_questDetailPanel.SetActive(false);
	}


	public void TransitionToQuestDetail(QuestSubSection subSection, Quest[] questlist,GameObject obj)
	{
		QuestDetailMain questDetailScene = m_questDetailPanel.GetComponent<QuestDetailMain>();
		// The detail panel is filled before it becomes visible.
		questDetailScene.SetQuest( questlist );

		//まとめたパネルで遷移
		CommonUIMain.GotoNextPanel(obj, m_questDetailPanel, null, null, null);
	}

	public void TransitionToRumorQuest(GameObject obj, QuestSection q)
	{
		// UIDataを更新
		m_RumorPanel.GetComponent<RumorQuestMain>().currentSectionData = q;

		// currentSectionData is set first, so the show callback requests the quest list for
		// section q; the hide callback clears the list.
		CommonUIMain.GotoNextPanel(obj, m_RumorPanel,
			() =>
			{
				// 表示されたタイミング
				m_RumorPanel.GetComponent<RumorQuestMain>().StateRequestQuestList();
			},
			() =>
			{
				// 消えるタイミング
				m_RumorPanel.GetComponent<RumorQuestMain>().ClearQuestList();
			}, null);
	}
}
