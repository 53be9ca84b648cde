/*
 * Quest reward data: totals for gold and for user and unit experience, plus arrays of drops,
 * special crystal rewards and quest rewards, and one sole reward. Drop and SoleReward extend
 * QuestReward, so each of them also carries reward_type, code, num and is_send_box.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// クエストの報酬
	/// </summary>
	public class Rewards
	{
		public int total_gold;
		public int total_user_exp;
		public int total_unit_exp;
		public Drop[] drops;
		public Special[] specials;
		public SoleReward sole_reward;
		public QuestReward[] quest_rewards;

		public override string ToString()
		{
			// Only the three totals are printed; the drop, special and reward arrays and the sole
			// reward are left out.
			return string.Format("[Rewards: total_gold={0}, total_user_exp={1}, total_unit_exp={2}]", total_gold, total_user_exp, total_unit_exp);
		}

		/// <summary>
		/// 特別報酬 (クリスタル)
		/// </summary>
		public class Special
		{
			public int special_reward_type;
			public string description;
			public int crystal;
		}

		/// <summary>
		/// reward_type は Reward.RewardTypeEnum の値
		/// </summary>
		public class QuestReward
		{
			public int reward_type;
			public string code;
			public int num;
			public bool is_send_box;
		}

		public class SoleReward : QuestReward
		{
			public bool exists;
		}

		public class Drop : QuestReward
		{
			public int drop_type;

			public static class RewardType
			{
				public const int Gold = 1;
				public const int Item = 2;
				public const int Magic = 3;
				public const int JobItem = 4;
				public const int Oopart = 5;
				public const int BattleCoin = 6;
				public const int Unit = 7;
				public const int EvolveMaterial = 9;
			}
		}
	}
}
