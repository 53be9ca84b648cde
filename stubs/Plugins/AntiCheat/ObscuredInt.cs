// Stand-in for CodeStage Anti-Cheat Toolkit's namespaces: src only imports them.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
	}
}
