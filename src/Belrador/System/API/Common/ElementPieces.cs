/*
 * Counts of element pieces for each element, carried in request bodies such as weapon enhancement.
 */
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
	}
}
