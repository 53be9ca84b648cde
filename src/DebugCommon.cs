/*
 * Debug helpers: the Assert overloads throw AssertFailure with a fixed prefix when the condition
 * is false, and Trace writes a message, or '(null)', to the Unity log. Because of
 * ConditionalAttribute, calls to Assert are compiled only when DEBUG is defined and calls to Trace
 * only when TRACE is. Otherwise their arguments are not evaluated either.
 */
using Belrador.System.Exception;
using System.Diagnostics;
using System;

/// <summary>
/// デバッグ時に使われるユーティリティ
/// </summary>
public static class DebugCommon
{
    /// <summary>
    /// アサーション
    /// なにかがおかしいとき、例外を発生させます
    /// </summary>
    [Conditional("DEBUG")]
    public static void Assert(bool condition)
    {
        if (condition == false)
        {
            throw new AssertFailure("*** アサーション失敗 ***");
        }
    }

    /// <summary>
    /// アサーション
    /// なにかがおかしいとき、例外を発生させます
    /// </summary>
    [Conditional("DEBUG")]
    public static void Assert(bool condition, string message)
    {
        if (condition == false)
        {
            throw new AssertFailure(String.Format("*** アサーション失敗 ***:{0}", message));
        }
    }

    /// <summary>
    /// アサーション
    /// なにかがおかしいとき、例外を発生させます
    /// </summary>
    [Conditional("DEBUG")]
    public static void Assert(bool condition, Func<string> getMessage)
    {
        // getMessage runs only when the assertion fails, so building the text costs nothing
        // otherwise.
        if (condition == false)
        {
            throw new AssertFailure(String.Format("*** アサーション失敗 ***:{0}", getMessage()));
        }
    }

    /// <summary>
    /// トレース
    /// </summary>
    /// <param name="message">デバッグメッセージ</param>
    [Conditional("TRACE")]
    public static void Trace(object message)
    {
        // A null message is logged as '(null)' instead of calling ToString on it.
        if (message != null)
        {
            UnityEngine.Debug.Log(message.ToString());
        }
        else
        {
            UnityEngine.Debug.Log("(null)");
        }
    }
}
