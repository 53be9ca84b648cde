/*
 * Stores greeting lines on an asset, grouped by time-of-day ranges. GetSerifByCurrentTime reads
 * the device clock as an HHmm integer and scans the ranges of the first span group in order. It
 * returns a random line from the first range that contains the current time, and handles ranges
 * that cross midnight. It returns null when no range matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SerifTable : ScriptableObject {
	/// <summary>
	/// This initializer gives a new asset its starting data; Unity then loads the serialized asset
	/// values in its place.
	/// </summary>
	[SerializeField]
	private List<SerifEntriesByTimeSpan> m_serifEntryiesByTimeSpanList =
		new List<SerifEntriesByTimeSpan>(new [] {
			new SerifEntriesByTimeSpan() {
				TimeSpan = 2,
				SerifEntriesByTimeRange = new List<SerifEntriesByTimeRange>(new [] {
					new SerifEntriesByTimeRange() {
						// Times are four-digit HHmm strings with both ends inclusive; a start
						// later than its end, like 2200 to 0359, wraps past midnight.
						TimeStart = "0400",
						TimeEnd = "0959",
						SerifEntries = new List<SerifEntry>(new [] {
							new SerifEntry() { Serif = "おはよっ！起きたわよね？\n寝坊しちゃ、駄目なんだからねっ！", MotionCode = string.Empty },
							new SerifEntry() { Serif = "おはよっ！起きたわよね？\n私のためにお目覚めの時間よっ！", MotionCode = string.Empty },
							new SerifEntry() { Serif = "おはよっ！起きたわよね？\n今日も朝から私は絶好調よっ！", MotionCode = string.Empty }
						}),
					},
					new SerifEntriesByTimeRange() {
						TimeStart = "1000",
						TimeEnd = "1559",
						SerifEntries = new List<SerifEntry>(new [] {
							new SerifEntry() { Serif = "今日も探索日和よねっ！\nどこに探しにいこうかしら！？", MotionCode = string.Empty },
							new SerifEntry() { Serif = "今日も探索日和よねっ！\nテンションあげていくわよ～！！", MotionCode = string.Empty },
							new SerifEntry() { Serif = "今日も探索日和よねっ！\n格好いいところ見せてくれるかしら！？", MotionCode = string.Empty }
						}),
					},
					new SerifEntriesByTimeRange() {
						TimeStart = "1600",
						TimeEnd = "2159",
						SerifEntries = new List<SerifEntry>(new [] {
							new SerifEntry() { Serif = "準備はいいっ！？探索の時間よねっ！\n探索の後のご飯は美味しいのよっ！", MotionCode = string.Empty },
							new SerifEntry() { Serif = "準備はいいっ！？探索の時間よねっ！\n日が暮れてからもチャンスはあるわよっ！", MotionCode = string.Empty },
							new SerifEntry() { Serif = "準備はいいっ！？探索の時間よねっ！\nうれしくてテンション上がってきたわ～！", MotionCode = string.Empty }
						}),
					},
					new SerifEntriesByTimeRange() {
						TimeStart = "2200",
						TimeEnd = "0359",
						SerifEntries = new List<SerifEntry>(new [] {
							new SerifEntry() { Serif = "あらなんか探索にはいい夜みたいねっ！\nあんたを信頼してるわ。準備いいわよっ！", MotionCode = string.Empty },
							new SerifEntry() { Serif = "あらなんか探索にはいい夜みたいねっ！\n夜遅いからあんたも体には気をつけるのよっ！", MotionCode = string.Empty },
							new SerifEntry() { Serif = "あらなんか探索にはいい夜みたいねっ！\nでもあまり夜無理しちゃダメだからねっ！", MotionCode = string.Empty }
						}),
					}
				})
			}
		});

	[Serializable]
	public class SerifEntry {
		public string Serif;
		public string MotionCode;
	}

	[Serializable]
	public class SerifEntriesByTimeRange {
		public string TimeStart;
		public string TimeEnd;
		public List<SerifEntry> SerifEntries;
	}

	[Serializable]
	public class SerifEntriesByTimeSpan {
		public int TimeSpan;
		public List<SerifEntriesByTimeRange> SerifEntriesByTimeRange;
	}

	public SerifEntry GetSerifByCurrentTime() {
		// Local device time, not ServerDate; 07:05 formats as "0705" and becomes 705.
		var time = Convert.ToInt32(DateTime.Now.ToString("HHmm"));
		// Only the first group is consulted, and an empty list throws here.
		var serifEntryiesByTimeSpan = m_serifEntryiesByTimeSpanList[0];
		// A new Random is created on each call.
		var random = new System.Random();

		foreach (var serifEntriesByTimeRange in serifEntryiesByTimeSpan.SerifEntriesByTimeRange){
			// "0400" becomes 400; a non-numeric string throws FormatException.
			var timeStart = Convert.ToInt32(serifEntriesByTimeRange.TimeStart);
			var timeEnd = Convert.ToInt32(serifEntriesByTimeRange.TimeEnd);

			// A start greater than the end marks a range that wraps past midnight: 2200 to 0359 at
			// 01:30 (130) matches through the time <= timeEnd branch.
			if (timeStart > timeEnd){
				// ex. 2200-0359
				if (timeStart <= time && time <= 2359 || 0 <= time && time <= timeEnd) {
					// The upper bound is exclusive; an empty entry list gives Next(0, 0) = 0, and
					// indexing then throws ArgumentOutOfRangeException.
					var i = random.Next(0, serifEntriesByTimeRange.SerifEntries.Count);
					return serifEntriesByTimeRange.SerifEntries[i];
				}
			} else {
				// ex. 0400-0559
				if (timeStart <= time && time <= timeEnd) {
					var i = random.Next(0, serifEntriesByTimeRange.SerifEntries.Count);
					return serifEntriesByTimeRange.SerifEntries[i];
				}
			}
		}

		// The four default ranges cover every minute, so null arises only from edited data that
		// leaves gaps.
		return null;
	}
}
