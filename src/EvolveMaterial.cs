/*
 * Pairs an evolve material master code with a quantity, and looks up the master record lazily on
 * first access.
 */
using UnityEngine;

public class EvolveMaterial 
{
	private string mst_evolve_material_code;
	private int num;

	public EvolveMaterial(string mst_evolve_material_code, int num)
	{
		this.mst_evolve_material_code = mst_evolve_material_code;
		this.num = num;
	}

	public string  MstEvolveMaterialCode
	{
		get
		{
			return this.mst_evolve_material_code;
		}
	}

	public int  Num
	{
		get
		{
			return this.num;
		}
	}

	private MstEvolveMaterial m_mstEvolveMaterial;
	public MstEvolveMaterial MstEvolveMaterial
	{
		get
		{
			// Only a non-null lookup result is kept, so a code with no master record is looked up
			// again on each access.
			if (this.m_mstEvolveMaterial == null)
			{
				this.m_mstEvolveMaterial = MstEvolveMaterial.FindByCode(mst_evolve_material_code);
			}
			return this.m_mstEvolveMaterial;
		}
	}

	public override string ToString()
	{
		string str = string.Format("[EvolveMaterial: mst_evolve_material_code={0}, num={1}]", mst_evolve_material_code, num);
		return str;
	}
}
