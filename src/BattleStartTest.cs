/*
 * These two handlers must run in order: the first stores the first reinforcement's user id, and
 * the second starts a fixed quest with that id and passes the response to the battle data loader.
 */
using UnityEngine;

//バトル開始時、実行してほしい処理
public class BattleStartTest : MonoBehaviour {
	int m_reinforcementUserId;

	public void ReinforcementList_OnClick()
	{
		// 助っ人情報
		Server.Instance.ReinforcementsList(reinforcementList => 
		{
			Debug.Log( "reinforcementList: " + reinforcementList );
			m_reinforcementUserId = reinforcementList.Data.Reinforcements[0].UserId;
		});
	}

	public void BattleStart_OnClick()
	{
		// クエスト挑戦（リクエスト）
		Server.Instance.QuestsStart("QUE_RUM_NORMAL_1_1_1", 1, m_reinforcementUserId ,questStartRes => 
		{
			Debug.Log( "questStart: " + questStartRes );

            BattleDataLoader.LoardData(null, questStartRes);
		}, () => 
		{
		});
	}
}
