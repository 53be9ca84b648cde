/*
 * Holds the continue reply, whose whole payload is a single boolean, and prints it in ToString.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class QuestsContinueResponse : APIResponse
	{
		private bool data;

		public bool Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}

		public override string ToString()
		{
			return string.Format("[QuestsContinueResponse: data={0}]", data);
		}
	}
}
