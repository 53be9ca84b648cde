/*
 * Error for a counter outside its valid period. Count and value are kept as read-only properties
 * and written into the message; for example, count 3 and value 7 end it with "count:3, value: 7".
 */
using System;

namespace Belrador.System.Exception
{
	/// <summary>
	/// Fluctuationバッファ有効期限切れエラー
	/// </summary>
	public class FluctuationBufferExpiredException : ApplicationError
	{
		public int Count
		{
			get;
			private set;
		}

		public int Value
		{
			get;
			private set;
		}

		public FluctuationBufferExpiredException(int count, int value) : base("*** : カウンタが有効期限外 count:" + count + ", value: " + value)
		{
			Count = count;
			Value = value;
		}
	}
}
