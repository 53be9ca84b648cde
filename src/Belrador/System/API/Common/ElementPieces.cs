namespace Belrador.System.API.Common
{
	/// <summary>
	/// 属性ごとのエレメントのかけらの個数
	/// </summary>
	public class ElementPieces
	{
		public int fire;
		public int water;
		public int thunder;
		public int light;
		public int dark;

		public override string ToString()
		{
			return string.Format("[ElementPieces: fire={0}, water={1}, thunder={2}, light={3}, dark={4}]", fire, water, thunder, light, dark);
		}
	}
}
