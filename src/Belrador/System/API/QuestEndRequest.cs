/*
 * Signed request that reports a finished quest. SetParam fills RequestData with the battle history
 * id, four bonus flags, the clear time and the array of defeated-enemy strings. The flags live in
 * a BonusInfo created together with RequestData, so SetParam writes into it directly. Data is
 * private, so callers fill this request only through SetParam.
 */
namespace Belrador.System.API
{
	public class QuestEndRequest : Belrador.System.API.Internal.APIRequestWithSign
	{
		public class RequestData
		{
			public class BonusInfo
			{
				private bool speed;
				private bool no_die;
				private bool mass_defeat;
				private bool skill_finish;
				public bool Speed
				{
					get
					{
						return this.speed;
					}
					set
					{
						this.speed = value;
					}
				}
				public bool NoDie
				{
					get
					{
						return this.no_die;
					}
					set
					{
						this.no_die = value;
					}
				}
				public bool MassDefeat
				{
					get
					{
						return this.mass_defeat;
					}
					set
					{
						this.mass_defeat = value;
					}
				}
				public bool SkillFinish
				{
					get
					{
						return this.skill_finish;
					}
					set
					{
						this.skill_finish = value;
					}
				}
				public BonusInfo()
				{
				}
				public override string ToString()
				{
					return string.Format("[BonusInfo: speed={0}, no_die={1}, subjugate={2}, skill_finish={3}]", new object[]
					{
						this.speed, 
						this.no_die, 
						this.mass_defeat, 
						this.skill_finish
					});
				}
			}
			private int battle_history_id;
			private int cleared_time;
			private string[] defeated_enemies;
			/// <summary>
			/// Created up front because SetParam writes the flags through Bonuses; setting Bonuses
			/// to null before SetParam makes SetParam throw NullReferenceException.
			/// </summary>
			private QuestEndRequest.RequestData.BonusInfo bonuses = new QuestEndRequest.RequestData.BonusInfo();
			public int BattleHistoryId
			{
				get
				{
					return this.battle_history_id;
				}
				set
				{
					this.battle_history_id = value;
				}
			}
			public QuestEndRequest.RequestData.BonusInfo Bonuses
			{
				get
				{
					return this.bonuses;
				}
				set
				{
					this.bonuses = value;
				}
			}
			public int ClearedTime
			{
				get
				{
					return this.cleared_time;
				}
				set
				{
					this.cleared_time = value;
				}
			}
			public string[] DefeatedEnemies
			{
				get
				{
					return this.defeated_enemies;
				}
				set
				{
					this.defeated_enemies = value;
				}
			}
			public RequestData()
			{
			}
			public override string ToString()
			{
				return string.Format("[RequestData: battle_history_id={0}, bonuses={1}, cleared_time={2}, defeated_enemies={3}]", new object[]
				{
					this.battle_history_id, 
					this.@bonuses, 
					this.cleared_time, 
					global::Extensions.Join(global::Extensions.ToStrings((object[])this.defeated_enemies), ",")
				});
			}
		}
		private QuestEndRequest.RequestData data = new QuestEndRequest.RequestData();
		private QuestEndRequest.RequestData Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
		public QuestEndRequest()
		{
		}
		public override string ToString()
		{
			return string.Format("[QuestEndRequest: data={0}]", this.data);
		}
		/// <summary>
		/// Seven positional params: [0] int battle history id; [1] to [4] bools for Speed, NoDie,
		/// MassDefeat and SkillFinish in that order; [5] int cleared time; [6] string[] of defeated
		/// enemies. Swapping two bools still casts, but it sets the wrong flags. A non-bool in [1]
		/// to [4] throws InvalidCastException. [6] may be null, because a reference cast of null
		/// succeeds.
		/// </summary>
		public override void SetParam(params object[] requestParams)
		{
			this.data.BattleHistoryId = (int)requestParams[0];
			this.data.Bonuses.Speed = (bool)requestParams[1];
			this.data.Bonuses.NoDie = (bool)requestParams[2];
			this.data.Bonuses.MassDefeat = (bool)requestParams[3];
			this.data.Bonuses.SkillFinish = (bool)requestParams[4];
			this.data.ClearedTime = (int)requestParams[5];
			this.data.DefeatedEnemies = (string[])requestParams[6];
		}
	}
}
