/*
 * Signed request for the quest list of one quest type, chapter and section. The constructor
 * creates RequestData, so SetParam can fill it right away.
 */
namespace Belrador.System.API
{
	public class QuestListRequest : Belrador.System.API.Internal.APIRequestWithSign
	{
		public class RequestData
		{
			private int quest_type;
			private int chapter;
			private int section;
			public int QuestType
			{
				get
				{
					return this.quest_type;
				}
				set
				{
					this.quest_type = value;
				}
			}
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
			public RequestData()
			{
			}
		}
		private QuestListRequest.RequestData data;
		public QuestListRequest.RequestData Data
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
		public QuestListRequest()
		{
			this.data = new QuestListRequest.RequestData();
		}
		/// <summary>
		/// Takes three positional boxed ints in this order: type, chapter, section. For example,
		/// (1, 2, 3) gives QuestType 1, Chapter 2 and Section 3. A missing slot throws
		/// IndexOutOfRangeException.
		/// </summary>
		public override void SetParam(params object[] requestParams)
		{
			this.data.QuestType = (int)requestParams[0];
			this.data.Chapter = (int)requestParams[1];
			this.data.Section = (int)requestParams[2];
		}
	}
}
