/*
 * Holds the section complete reply as an array of chapter and section number pairs.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class QuestsSectionCompleteResponse : APIResponse
	{
		public QuestsSectionCompleteResponse()
		{
		}
		
		private ResponseData[] data;

		public ResponseData[] Data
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
			// ResponseData has no ToString override, so each element's text is its full type name
			// from object.ToString rather than its numbers.
			return string.Format("[QuestsSectionCompleteResponse: data={0}]", data.ToStrings().Join(","));
		}
		
		public class ResponseData
		{
			private int capter;

			public int Capter
			{
				get
				{
					return capter;
				}
				set
				{
					capter = value;
				}
			}
			
			private int section;

			public int Section
			{
				get
				{
					return section;
				}
				set
				{
					section = value;
				}
			}
		}
	}
}
