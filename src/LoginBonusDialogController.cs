/*
 * Fills a reward dialog's labels and icon, then plays its show tween; the OK click plays the hide
 * tween and, once it ends, calls the handler given to Show.
 */
using UnityEngine;

public class LoginBonusDialogController : MonoBehaviour
{
	[SerializeField]
	UILabel m_dayNum;
	[SerializeField]
	UILabel m_rewardNum;
	[SerializeField]
	UITexture m_itemTexture;
	[SerializeField]
	UILabel m_rewardName;

	System.Action m_buttonHandler;

	void Awake()
	{
	}

	public void Show(int day, OtherItem bonus, int rewardNum, System.Action buttonHandler)
	{
		m_dayNum.text = day.ToString();
		m_rewardNum.text = rewardNum.ToString();
		m_itemTexture.mainTexture = bonus.IconTexture;
		m_rewardName.text = bonus.Name;
		m_buttonHandler = buttonHandler;
		TweenManager.PlayTween(gameObject, true, false, null);
	}

	public void OkButton_OnClick()
	{
		// The handler runs only after the hide tween completes, and is skipped when Show received
		// null.
		TweenManager.PlayTween(gameObject, false, true, () => {
			if(m_buttonHandler != null) {
				m_buttonHandler();
			}
		});
	}
}
