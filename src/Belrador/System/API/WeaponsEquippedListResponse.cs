/*
 * An equipped-weapon list response that reuses WeaponsListResponse.ResponseData, so it shares the
 * same weapons array and its empty default.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ユニットが装備中の武器の一覧
	/// </summary>
	public class WeaponsEquippedListResponse : APIResponse
	{
		private WeaponsListResponse.ResponseData data;

		public WeaponsListResponse.ResponseData Data
		{
			get { return this.data; }
			set { this.data = value; }
		}

		public override string ToString()
		{
			return string.Format("[WeaponsEquippedListResponse: data={0}]", data);
		}
	}
}
