/*
 * Nested data for a user's level-up after a quest: a flag saying whether the level rose, and
 * entries that each give a new level with its friend, stamina and deck-cost limits.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// クエスト後のユーザーのレベルアップ
	/// </summary>
	public class LevelUps
	{
		public LevelupUser user;

		public class LevelupUser
		{
			public Level level;

			public class Level
			{
				public bool level_up;
				public LevelUpParam[] level_up_params;

				/// <summary>
				/// 上がった後のレベルと上限
				/// </summary>
				public class LevelUpParam
				{
					public int lv;
					public int friends;
					public int stamina;
					public int deck_cost;
				}
			}
		}
	}
}
