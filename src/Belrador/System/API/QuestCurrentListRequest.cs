/*
 * Signed request for the current quest list, filtered by one int quest type. The constructor
 * creates RequestData, so SetParam can write into it right away.
 */
namespace Belrador.System.API
{
	public class QuestCurrentListRequest : Belrador.System.API.Internal.APIRequestWithSign
	{
		public class RequestData
		{
			private int quest_type;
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
			public RequestData()
			{
			}
		}
		private QuestCurrentListRequest.RequestData data;
		public QuestCurrentListRequest.RequestData Data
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
		public QuestCurrentListRequest()
		{
			this.data = new QuestCurrentListRequest.RequestData();
		}
		public override void SetParam(params object[] requestParams)
		{
			// requestParams[0] must be a boxed int, or the unboxing cast throws.
			this.data.QuestType = (int)requestParams[0];
		}
	}
}
