/*
 * Holds a friend's or candidate's user id, name and reinforcement unit. UserId alone has a setter;
 * the other two are read-only views of private fields.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// フレンド(候補)のユーザー情報と、その援軍ユニット
	/// </summary>
	public class FriendInfo
	{
		private int user_id;
		private string name;
		/// <summary>
		/// The global:: prefix selects the outer Reinforcement type rather than the subclass of the
		/// same name in this namespace.
		/// </summary>
		private global::Reinforcement reinforcement_unit;

		public int UserId
		{
			get { return this.user_id; }
			set { this.user_id = value; }
		}

		public string Name { get { return this.name; } }

		public global::Reinforcement ReinforcementUnit { get { return this.reinforcement_unit; } }

		public override string ToString()
		{
			return string.Format("[FriendInfo: user_id={0}, name={1}, reinforcement_unit={2}]", user_id, name, reinforcement_unit);
		}
	}
}
