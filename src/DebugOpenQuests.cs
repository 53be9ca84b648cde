/*
 * Debug menu handlers that ask the server to open quests and show the same completion dialog for
 * each. The all-quests handler passes 0, and the rumor, daily and event handlers pass 1, 2 and 3;
 * Back loads the other-features menu.
 */
using UnityEngine;
using Belrador.System.API;

public class DebugOpenQuests : MonoBehaviour {

	public void OnUnlockAll() {
		Server.Instance.DebugOpenAllQuests(0, res=>{
			ErrorDialog.OpenErrorDialog( gameObject, "クエスト開放", "全クエストを開放しました", null);
		});
	}

	public void OnUnlockRumorQuests() {
		Server.Instance.DebugOpenAllQuests(1, res=>{
			ErrorDialog.OpenErrorDialog( gameObject, "クエスト開放", "全クエストを開放しました", null);
		});
	}

	public void OnUnlockDailyQuests() {
		Server.Instance.DebugOpenAllQuests(2, res=>{
			ErrorDialog.OpenErrorDialog( gameObject, "クエスト開放", "全クエストを開放しました", null);
		});
	}

	public void OnUnlockEventQuests() {
		Server.Instance.DebugOpenAllQuests(3, res=>{
			ErrorDialog.OpenErrorDialog( gameObject, "クエスト開放", "全クエストを開放しました", null);
		});
	}

	public void Back() {
		SysLoad.SceneLoad("OtherFeaturesMenu");
	}
}
