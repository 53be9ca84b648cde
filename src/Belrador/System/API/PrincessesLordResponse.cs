/*
 * Response wrapping a single Princess. Its only constructor takes that Princess, so every instance
 * starts with the value passed in, including null.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class PrincessesLordResponse : Belrador.System.API.Internal.APIResponse
	{
		private Princess data;
		public Princess Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
		public PrincessesLordResponse(Princess data)
		{
			this.data = data;
		}
		public override string ToString()
		{
			return string.Format("[PrincessesLordResponse: data={0}]", this.data);
		}
	}
}
