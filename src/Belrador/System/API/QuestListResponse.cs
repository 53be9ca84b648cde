/*
 * Response for one page of the quest list. ResponseData carries the chapter and section served,
 * two bool flags exposed as HasNextChapter and HasNextSection, and the Quest array. The
 * constructor creates ResponseData, so Data is non-null on a new instance until it is replaced.
 */
using Belrador.System.API.Internal;
using System.Linq;

namespace Belrador.System.API
{
	public class QuestListResponse : Belrador.System.API.Internal.APIResponse
	{
		public class ResponseData : Belrador.System.API.Internal.APIResponseData
		{
			private int chapter;
			private int section;
			private bool next_chapter;
			private bool next_section;
			private Quest[] quests;
			public int Chapter
			{
				get
				{
					return this.chapter;
				}
				set
				{
					this.chapter = value;
				}
			}
			public int Section
			{
				get
				{
					return this.section;
				}
				set
				{
					this.section = value;
				}
			}
			/// <summary>
			/// Exposes the field next_chapter under a different name; HasNextSection does the same
			/// for next_section.
			/// </summary>
			public bool HasNextChapter
			{
				get
				{
					return this.next_chapter;
				}
				set
				{
					this.next_chapter = value;
				}
			}
			public bool HasNextSection
			{
				get
				{
					return this.next_section;
				}
				set
				{
					this.next_section = value;
				}
			}
			public Quest[] Quests
			{
				get
				{
					return this.quests;
				}
				set
				{
					this.quests = value;
				}
			}
			public ResponseData()
			{
			}
			public override string ToString()
			{
				// Prints the chapter, the section and the quests joined with commas; the two next
				// flags are not part of the text.
				return string.Format("[QuestListResponseData: chapter={0}, section={1}, quests={2}]", this.chapter, this.section, global::Extensions.Join(global::Extensions.ToStrings((object[])this.quests), ","));
			}
		}
		private QuestListResponse.ResponseData data;
		public QuestListResponse.ResponseData Data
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
		public QuestListResponse()
		{
			this.data = new QuestListResponse.ResponseData();
		}
		public override string ToString()
		{
			return string.Format("[QuestListResponse: data={0}]", this.data);
		}
	}
}
