namespace Belrador.System.API.Common
{
	/// <summary>
	/// フレンドの援軍ユニット
	/// </summary>
	public class Reinforcement : global::Reinforcement
	{
	}
}
