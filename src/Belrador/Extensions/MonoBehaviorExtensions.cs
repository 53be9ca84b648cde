using System;
using System.Collections;
using UnityEngine;


namespace Belrador.Extensions
{
	/// <summary>
	/// MonoBehavior拡張メソッド
	/// </summary>
	internal static class MonoBehaviorExtensions
	{
		/// <summary>
		/// Calls the later.
		/// </summary>
		/// <returns>The later.</returns>
		/// <param name="mono">Mono.</param>
		/// <param name="callback">Callback.</param>
		public static IEnumerator CallLater(this MonoBehaviour mono, Action callback)
		{
			// A zero delay means the callback runs on the next frame.
			return CallLater(mono, 0.0F, callback);
		}

		/// <summary>
		/// Calls the later.
		/// </summary>
		/// <returns>The later.</returns>
		/// <param name="mono">Mono.</param>
		/// <param name="delaySec">Delay second.</param>
		/// <param name="callback">Callback.</param>
		public static IEnumerator CallLater(this MonoBehaviour mono, float delaySec, Action callback)
		{
			IEnumerator routine = Later(callback, delaySec);
			mono.StartCoroutine(routine);
			// The returned routine lets the caller stop it with StopCoroutine.
			return routine;
		}

		/// <summary>
		/// 指定秒数後にコールバックを呼び出すIEnumerator
		/// </summary>
		/// <returns>The later.</returns>
		/// <param name="callback">Callback.</param>
		/// <param name="delaySec">Delay sec.</param>
		static IEnumerator Later(Action callback, float delaySec)
		{
			// An exact zero waits one frame instead of using WaitForSeconds.
			if (delaySec == 0.0f)
			{
				// 1フレーム待つ
				yield return null;
			}
			else
			{
				yield return new WaitForSeconds(delaySec);
			}
			// The callback runs on the main thread, and only while the MonoBehaviour's coroutine
			// is still running.
			callback();
		}
	}
}
