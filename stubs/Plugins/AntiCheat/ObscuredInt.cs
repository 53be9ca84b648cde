// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt: holds its value in plain form.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		private int m_value;

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt { m_value = value };
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.m_value;
		}
	}
}
