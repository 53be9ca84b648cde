/*
 * Serves as DebugAddEvolveMaterialsRequest's data, which SetParam replaces with the passed
 * instance.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// 進化素材とその個数の一覧
	/// </summary>
	public class EvolveMaterials
	{
		/// <summary>
		/// Stays null unless a caller assigns it.
		/// </summary>
		public EvolveMaterial[] evolve_materials;
	}
}
