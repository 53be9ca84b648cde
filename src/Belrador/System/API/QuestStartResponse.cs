/*
 * Response to starting a quest. ResponseData carries stamina values, the battle history id, the
 * quest and stage codes, the placed enemies with their stats and drops, gimmicks, party members, a
 * reinforcement, a princess and a bool flag. The quest, stage and enemy master records are looked
 * up by code through FindByCode on first access. Each lookup result is cached once it is non-null.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;
using System.Linq;

namespace Belrador.System.API
{
	public class QuestStartResponse : Belrador.System.API.Internal.APIResponse
	{
		public class ResponseData : Belrador.System.API.Internal.APIResponseData
		{
			public class Enemy
			{
				public class EnemyParametersInfo
				{
					private string mst_enemy_code;
					private int family;
					private int hp;
					private int attack;
					private int defense;
					private double speed;
					public int Family
					{
						get
						{
							return this.family;
						}
						set
						{
							this.family = value;
						}
					}
					public int Hp
					{
						get
						{
							return this.hp;
						}
						set
						{
							this.hp = value;
						}
					}
					public int Attack
					{
						get
						{
							return this.attack;
						}
						set
						{
							this.attack = value;
						}
					}
					public int Defense
					{
						get
						{
							return this.defense;
						}
						set
						{
							this.defense = value;
						}
					}
					public double Speed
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
					public EnemyParametersInfo()
					{
					}
					public override string ToString()
					{
						return string.Format("[EnemyParametersInfo: family={0}, hp={1}, attack={2}, defense={3}, speed={4}]", new object[]
						{
							this.family, 
							this.hp, 
							this.attack, 
							this.defense, 
							this.speed
						});
					}
				}
				/// <summary>
				/// Drop data for each enemy. Exists is a flag kept next to the type, item and gold
				/// ints, and nothing here links them, so the ints can hold values even when Exists
				/// is false.
				/// </summary>
				public class DropsInfo
				{
					private bool exists;
					private int drop_type;
					private int drop_status_item;
					private int drop_gold;
					public bool Exists
					{
						get
						{
							return this.exists;
						}
						set
						{
							this.exists = value;
						}
					}
					public int DropType
					{
						get
						{
							return this.drop_type;
						}
						set
						{
							this.drop_type = value;
						}
					}
					public int DropStatusItem
					{
						get
						{
							return this.drop_status_item;
						}
						set
						{
							this.drop_status_item = value;
						}
					}
					public int DropGold
					{
						get
						{
							return this.drop_gold;
						}
						set
						{
							this.drop_gold = value;
						}
					}
					public DropsInfo()
					{
					}
					public override string ToString()
					{
						return string.Format("[DropsInfo: exists={0}, drop_type={1}, drop_status_item={2}, drop_gold={3}]", new object[]
						{
							this.exists, 
							this.drop_type, 
							this.drop_status_item, 
							this.drop_gold
						});
					}
				}
				private string placement_code;
				private string mst_enemy_code;
				/// <summary>
				/// Coordinates are stored as double but exposed as float. The getter narrows the
				/// value and loses precision; the setter widens it exactly. For example, a stored
				/// 1.1 reads back as 1.1f, which is 1.10000002384185791015625 as a double. ToString
				/// prints the raw doubles.
				/// </summary>
				private double x;
				private double y;
				private double z;
				private QuestStartResponse.ResponseData.Enemy.EnemyParametersInfo enemy_parameters;
				private QuestStartResponse.ResponseData.Enemy.DropsInfo drops;
				/// <summary>
				/// Cache behind the MstEnemy property; it stays null until a lookup returns a
				/// record.
				/// </summary>
				private MstEnemy m_mstEnemy;
				public string PlacementCode
				{
					get
					{
						return this.placement_code;
					}
					set
					{
						this.placement_code = value;
					}
				}
				public string MstEnemyCode
				{
					get
					{
						return this.mst_enemy_code;
					}
					set
					{
						this.mst_enemy_code = value;
					}
				}
				public float X
				{
					get
					{
						return (float)this.x;
					}
					set
					{
						this.x = (double)value;
					}
				}
				public float Y
				{
					get
					{
						return (float)this.y;
					}
					set
					{
						this.y = (double)value;
					}
				}
				public float Z
				{
					get
					{
						return (float)this.z;
					}
					set
					{
						this.z = (double)value;
					}
				}
				public QuestStartResponse.ResponseData.Enemy.EnemyParametersInfo EnemyParameters
				{
					get
					{
						return this.enemy_parameters;
					}
					set
					{
						this.enemy_parameters = value;
					}
				}
				public QuestStartResponse.ResponseData.Enemy.DropsInfo Drops
				{
					get
					{
						return this.drops;
					}
					set
					{
						this.drops = value;
					}
				}
				/// <summary>
				/// Looks up mst_enemy_code only while the cache is null, so a null result is
				/// retried on every read. Once a record is found it stays cached even if
				/// MstEnemyCode changes later, so set the code before the first read.
				/// </summary>
				public MstEnemy MstEnemy
				{
					get
					{
						if (this.m_mstEnemy == null)
						{
							this.m_mstEnemy = global::MstEnemy.FindByCode(this.mst_enemy_code);
						}
						return this.m_mstEnemy;
					}
				}
				public Enemy()
				{
				}
				public override string ToString()
				{
					return string.Format("[Enemy: placement_id={0}, mst_enemy_code={1}, x={2}, y={3}, z={4}, enemy_parameters={5}, drops={6}]", new object[]
					{
						this.placement_code, 
						this.mst_enemy_code, 
						this.x, 
						this.y, 
						this.z, 
						this.enemy_parameters, 
						this.drops
					});
				}
			}
			/// <summary>
			/// Pairs a party position with a common UnitInfo. The request-side PartyMemberInfo
			/// carries only an order and a unit id.
			/// </summary>
			public class PartyMemberInfo
			{
				private int party_order;
				private Belrador.System.API.Common.UnitInfo unit;
				public int PartyOrder
				{
					get
					{
						return this.party_order;
					}
					set
					{
						this.party_order = value;
					}
				}
				public Belrador.System.API.Common.UnitInfo Unit
				{
					get
					{
						return this.unit;
					}
					set
					{
						this.unit = value;
					}
				}
				public PartyMemberInfo()
				{
				}
				public override string ToString()
				{
					return string.Format("[PartyMemberInfo: party_order={0}, unit={1}]", this.party_order, this.unit);
				}
			}
			/// <summary>
			/// These fields are protected, so subclasses of ResponseData can read and write them
			/// directly without going through the properties.
			/// </summary>
			protected int stamina;
			/// <summary>
			/// Kept as the raw string; no parsing is done here.
			/// </summary>
			protected string stamina_recovered_at;
			protected int battle_history_id;
			protected string mst_quest_code;
			protected string mst_stage_code;
			protected QuestStartResponse.ResponseData.Enemy[] enemies;
			protected Gimmick[] gimmicks;
			protected QuestStartResponse.ResponseData.PartyMemberInfo[] party_members;
			protected Reinforcement reinforcement;
			protected Princess princess;
			protected bool sands_of_time;
			/// <summary>
			/// Caches behind the MstStage and MstQuest properties; each stays null until its lookup
			/// returns a record.
			/// </summary>
			private MstStage m_mstStage;
			private MstQuest m_mstQuest;
			public int Stamina
			{
				get
				{
					return this.stamina;
				}
				set
				{
					this.stamina = value;
				}
			}
			public string StaminaRecoveredAt
			{
				get
				{
					return this.stamina_recovered_at;
				}
				set
				{
					this.stamina_recovered_at = value;
				}
			}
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
			public string MstQuestCode
			{
				get
				{
					return this.mst_quest_code;
				}
				set
				{
					this.mst_quest_code = value;
				}
			}
			public string MstStageCode
			{
				get
				{
					return this.mst_stage_code;
				}
				set
				{
					this.mst_stage_code = value;
				}
			}
			public QuestStartResponse.ResponseData.Enemy[] Enemies
			{
				get
				{
					return this.enemies;
				}
				set
				{
					this.enemies = value;
				}
			}
			public Gimmick[] Gimmicks
			{
				get
				{
					return this.gimmicks;
				}
				set
				{
					this.gimmicks = value;
				}
			}
			public QuestStartResponse.ResponseData.PartyMemberInfo[] PartyMembers
			{
				get
				{
					return this.party_members;
				}
				set
				{
					this.party_members = value;
				}
			}
			public Reinforcement Reinforcement
			{
				get
				{
					return this.reinforcement;
				}
				set
				{
					this.reinforcement = value;
				}
			}
			public Princess Princess
			{
				get
				{
					return this.princess;
				}
				set
				{
					this.princess = value;
				}
			}
			public bool SandsOfTime
			{
				get
				{
					return this.sands_of_time;
				}
				set
				{
					this.sands_of_time = value;
				}
			}
			/// <summary>
			/// Same caching rule as Enemy.MstEnemy. The lookup by mst_quest_code runs while the
			/// cache is null, and the first non-null result stays even if MstQuestCode changes
			/// later.
			/// </summary>
			public MstQuest MstQuest
			{
				get
				{
					if (this.m_mstQuest == null)
					{
						this.m_mstQuest = global::MstQuest.FindByCode(this.mst_quest_code);
					}
					return this.m_mstQuest;
				}
			}
			/// <summary>
			/// Looks up mst_stage_code only while the cache is null. A found stage is kept, so
			/// change MstStageCode before the first read.
			/// </summary>
			public MstStage MstStage
			{
				get
				{
					if (this.m_mstStage == null)
					{
						this.m_mstStage = global::MstStage.FindByCode(this.mst_stage_code);
					}
					return this.m_mstStage;
				}
			}
			public ResponseData()
			{
			}
			public override string ToString()
			{
				// The text covers the stage code, the joined enemy, gimmick and party arrays, the
				// reinforcement and the princess. Stamina, the battle history id, the quest code
				// and the bool flag are not printed.
				return string.Format("[ResponseData: mst_stage_code={0}, enemies={1}, gimmicks={2}, party_members={3}, reinforcement={4}, princess={5}]", new object[]
				{
					this.mst_stage_code, 
					global::Extensions.Join(global::Extensions.ToStrings((object[])this.enemies), ","), 
					global::Extensions.Join(global::Extensions.ToStrings((object[])this.gimmicks), ","), 
					global::Extensions.Join(global::Extensions.ToStrings((object[])this.party_members), ","), 
					this.reinforcement, 
					this.princess
				});
			}
		}
		/// <summary>
		/// Created up front, so Data is non-null on a new response until it is replaced.
		/// </summary>
		private QuestStartResponse.ResponseData data = new QuestStartResponse.ResponseData();
		public QuestStartResponse.ResponseData Data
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
		public QuestStartResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[QuestStartResponse: data={0}]", this.data);
		}
	}
}
