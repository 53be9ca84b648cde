/*
 * Buffers a value that is added in small steps and counts the additions within two-hour time
 * slots, persisting the counter between runs. Slot boundaries are anchored to the time of day of
 * the first construction, which is stored in app config. Each slot is found by stepping
 * RESET_INTERVAL seconds from that anchor around the server time. AddFluctuation accumulates up to
 * COUNTER_MAX additions per slot, ResetValue clears the value once it has been used, and Renewal
 * starts a new slot. Save and Restore move the counter to and from a Base64 MessagePack string.
 */
using System;
using MsgPack;
using Belrador.System.Exception;
using UnityEngine;

public class FluctuationBuffer
{
	public class CounterExpiredException : ApplicationException
	{
		public CounterExpiredException()
		{}
	}

	/**
	 * リセット間隔
	 * 7200 = 2h リセット
	 */
	public static readonly int RESET_INTERVAL = 7200;
	/**
	 * カウント上限(10回)
	 */
	public static readonly int COUNTER_MAX = 10;

	/**
	 * 計測期間
	 */
	public struct TimeSlot 
	{
		/// <summary>
		/// Dates are held as decimal strings of DateTime.ToBinary, which keeps ticks and kind
		/// through the round trip in the packer; reading one before it is assigned parses a null
		/// string and throws.
		/// </summary>
		private string StartAsBinary;
		private string EndAsBinary;
		public DateTime Start {
			get { 
				return DateTime.FromBinary (long.Parse(StartAsBinary));
			}
			set { 
				StartAsBinary = value.ToBinary().ToString();
			}
		}
		public DateTime End {
			get { 
				return DateTime.FromBinary (long.Parse(EndAsBinary));
			}
			set { 
				EndAsBinary = value.ToBinary().ToString();
			}
		}

		public override string ToString () {
			return string.Format ("[TimeSlot: Start={0}, End={1}]" , StartAsBinary , EndAsBinary);
		}
	}

	/**
	 * カウンタ情報を保持するバッファ
	 */
	public struct InternalTouchCounter
	{
		public TimeSlot TargetPeriod;
		public int    Count;
		public int    UpdatedValue;
		public override string ToString ()
		{
			return string.Format ("[InternalTouchCounter: TargetPeriod={0}, Count={1}, UpdatedValue={2}]",TargetPeriod , Count , UpdatedValue);
		}		
	}

	/**
	 *　カウンタ情報を保持するアプリケーション設定情報
	 */
	public static Belrador.System.AppConfig<DateTime> s_counterInitializedAt = 
		new Belrador.System.AppConfig<DateTime> ("TouchCounter.counterInitializedAt" , DateTime.MinValue , "Counter Start at");
	public static Belrador.System.AppConfig<string>   s_counter = 
		new Belrador.System.AppConfig<string> ("TouchCounter.counter" , string.Empty  , "Touch counter");

	private InternalTouchCounter m_counter;

	public FluctuationBuffer ()
	{
		// MinValue marks an anchor that has never been set, so the first construction fixes the
		// slot anchor for all later runs.
		if( s_counterInitializedAt.Value == DateTime.MinValue ) {
			s_counterInitializedAt.Value = ServerDate.Now;
		}
		// A saved counter is resumed as it is, even if its slot has passed; a new slot is only
		// started when nothing is saved.
		if( !string.IsNullOrEmpty( s_counter.Value ) ) {
			m_counter = Restore ();
		} else {
			Renewal();
		}
	}

	/**
	 * 計測期間を取得
	 */
	private TimeSlot GetCurrentTimeSlot ()
	{
		return new TimeSlot () {
			Start = SearchStartOfCurrentTimeSlot (), 
			  End = SearchEndOfCurrentTimeSlot ()
		};
	}

	/**
	 * サーバ時刻から計測開始時間を割出
	 */
	private DateTime SearchStartOfCurrentTimeSlot ()
	{
		DateTime initializedAt = s_counterInitializedAt.Value;
		DateTime serverDateTime = ServerDate.Now;
		// Worked case: an anchor of 09:30:00 and a server time of 14:10 give 09:30 today. The loop
		// then steps to 11:30 and 13:30 and stops at 15:30, returning 13:30, the last boundary
		// before now.
		DateTime startSlot = new DateTime (serverDateTime.Year , serverDateTime.Month , serverDateTime.Day , 
		                                   initializedAt.Hour , initializedAt.Minute , initializedAt.Second);
		// Before today's anchor time, the search starts from yesterday's anchor instead.
		if ( serverDateTime < startSlot ) {
			startSlot = startSlot.AddDays (-1);
		}
		DateTime cursor = startSlot;
		DateTime startSearch = DateTime.MinValue;
		while ( cursor < serverDateTime ) {
			startSearch = cursor;
			cursor = cursor.AddSeconds (RESET_INTERVAL);
		}
		if ( startSearch == DateTime.MinValue ) {
			startSearch = startSlot;
		}
		return startSearch;
	}

	/**
	 * サーバ時刻から計測終了時間を割出
	 */
	private DateTime SearchEndOfCurrentTimeSlot ()
	{
		DateTime initializedAt = s_counterInitializedAt.Value;
		DateTime serverDateTime = ServerDate.Now;
		DateTime tempoTimeSlot = new DateTime (
			serverDateTime.Year , serverDateTime.Month , serverDateTime.Day , 
			initializedAt.Hour , initializedAt.Minute , initializedAt.Second);
		tempoTimeSlot.AddDays (1);
		// With an anchor of 09:30 and now at 14:10, the anchor has passed, so the search starts at
		// 09:30 tomorrow. It steps back while still at or after now and ends on 15:30, the
		// earliest boundary not before now.
		if ( tempoTimeSlot < serverDateTime ) {
			tempoTimeSlot = tempoTimeSlot.AddDays (1);
		}
		DateTime cursor = tempoTimeSlot;
		DateTime endSearch = DateTime.MaxValue;
		while ( serverDateTime <= cursor ) {
			endSearch = cursor;
			cursor = cursor.AddSeconds (-RESET_INTERVAL);
		}
		if ( endSearch == DateTime.MaxValue ) {
			endSearch = tempoTimeSlot;
		}
		return endSearch;
	}

	/**
	 * カウンタ初期化日時
	 */
	public DateTime CounterInitializedAt
	{
		get {
			return s_counterInitializedAt.Value;
		}
	}

	/**
	 * 計測期間開始
	 */
	public DateTime CountStartAt 
	{
		get {
			return m_counter.TargetPeriod.Start;
		}
	}

	/**
	 * 計測期間終了
	 */
	public DateTime CountEndAt 
	{
		get {
			return m_counter.TargetPeriod.End;
		}
	}

	/**
	 * カウンタ
	 */
	public int Count 
	{
		get {
			return m_counter.Count;
		}
	}

	/**
	 * 蒐積した値
	 */
	public int UpdatedValue 
	{
		get {
			return m_counter.UpdatedValue;
		}
	}

	/**
	 * 計測期間外かどうか
	 */
	public bool IsExpired 
	{
		get {
			DateTime serverDateTime = ServerDate.Now;
			// The slot is half open: the start counts as inside and the end as outside.
			bool expired = (serverDateTime < m_counter.TargetPeriod.Start) || 
				(m_counter.TargetPeriod.End  <= serverDateTime);
			return expired;
		}
	}

	/**
	 * 期間切れかつ未消化の変動値があるかどうか
	 */
	public bool IsNeedRenewal
	{
		get {
			return ( IsExpired && (m_counter.UpdatedValue!=0) );
		}
	}

	/**
	 * <pre>
 	 * 変動値を追加
	 * 
	 * 追加しようとしたら期間が切れてた場合
	 * その変動値が消化されていない場合
	 * 新たな計測期間を作り直して変動値を積算
	 * 
	 * </pre>
	 */
	public void AddFluctuation (int value)
	{
		if ( IsExpired ) {
			if ( UpdatedValue != 0 ) {
				// An expired slot with unconsumed value throws, so the caller must take the value
				// and call ResetValue before more can be added; with nothing pending, a new slot
				// starts silently.
				throw new FluctuationBufferExpiredException (Count , UpdatedValue);
			}
			Renewal ();
		}
		// Past the cap, additions are dropped without error; ten additions of 5 leave Count at 10
		// and UpdatedValue at 50, and an eleventh changes nothing.
		if (Count >= COUNTER_MAX) {
			Debug.Log ("*** COUNTER MAX");
			return;
		}
		m_counter.Count += 1;
		m_counter.UpdatedValue += value;
	}

	/**
	 * <pre>
 	 * 溜めた変動値をリセット
	 * そのほか カウンタ やら 期間 とかはリセットしない
	 * </pre>
	 */
	public void ResetValue ()
	{
		m_counter.UpdatedValue = 0;
	}

	/**
	 * <pre>
 	 * 変動値 バッファ計測開始処理
 	 * 
	 * </pre>
	 */
	public void Renewal ()
	{
		// Count and UpdatedValue start at zero; the new counter is kept in memory only until Save.
		m_counter = new InternalTouchCounter () 
		{
			TargetPeriod = GetCurrentTimeSlot () ,
		};
	}

	/**
	 * 変動値セーブ
	 */
	public void Save ()
	{
		ObjectPacker packer = new ObjectPacker ( false );
		byte[] packed = packer.Pack ( m_counter );
		string encoded = Convert.ToBase64String( packed );
		s_counter.Value = encoded;
	}

	public InternalTouchCounter Restore ()
	{
		// Having nothing saved is an error here; the constructor checks for this before calling.
		if ( string.IsNullOrEmpty(s_counter.Value) ) {
			throw new NotSupportedException ();
		}
		string encoded = s_counter.Value;
		byte[] packed = Convert.FromBase64String ( encoded );
		ObjectPacker packer = new ObjectPacker ( false );
		m_counter = packer.Unpack<InternalTouchCounter>(packed);
		return m_counter;
	}

	public override string ToString ()
	{
		return string.Format ("[FluctuationBuffer: RESET_INTERVAL={0}, COUNTER_MAX={1}, m_counter={2}]" ,
			RESET_INTERVAL , COUNTER_MAX , m_counter);
	}		
}
