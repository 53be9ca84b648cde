/*
 * Finds the detail whose exp band contains exp, falling back to the array's last element.
 */
using System;


internal static class MstGrowthDetailExtensions
{
	public static MstGrowthDetail FindByExp(this MstGrowthDetail[] details, int exp)
	{
		MstGrowthDetail current = Array.Find(details, d => (d.RequireExp <= exp) && (exp < d.RequireExp + d.NextExp));
		if (current == null) {
			current = details[details.Length - 1];
		}
		return current;
	}
}
