/*
 * Estimates server time by adding a stored offset to the device clock. The offset is zero until
 * Adjust receives a server timestamp. Now and OffsetWday read the offset through a singleton that
 * is found in the scene or created on demand, then kept across scene loads.
 */
using System;
using UnityEngine;

/// <summary>
/// Stones2.0では、厳密な時刻取得は不可。
/// スクリプトから然るべき文脈のもとで呼び出されたAdjust()メソッドによる調整が必要。
/// </summary>
public class ServerDate : MonoBehaviour
{
    private static ServerDate m_instance;
    private TimeSpan m_adjuster = new TimeSpan(0, 0, 0, 0);  // 初めは、サーバと端末の間にズレは無し。

    private ServerDate()
    {
    }

    public static ServerDate Instance
    {
        get
        {
            // Looks for an existing component first and creates a new GameObject only when none is
            // found.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<ServerDate>();
                if (m_instance == null)
                {
                    var go = new GameObject("_Date (Generated)");
                    m_instance = go.AddComponent<ServerDate>();
                    DontDestroyOnLoad(go);
                }
            }

            return m_instance;
        }
    }

    /// <summary>
    /// サーバの日付。
    /// 端末の日付とサーバの日付のズレを考慮した値を返す。
    /// </summary>
    public static DateTime Now {
        get { return System.DateTime.Now.Add(ServerDate.Instance.Adjuster); }
    }

    /// <summary>
    /// サーバの日付を元にした曜日。
    /// </summary>
    public static int OffsetWday {
        get {
            // Shifting back by DATE_CHANGE_OFFSET moves the day boundary; with a four-hour shift,
            // Monday 02:00 would count as Sunday (0).
            System.DateTime dt = Now.Subtract(ClientInfo.DATE_CHANGE_OFFSET);
            return (int)dt.DayOfWeek;
        }
    }

    /// <summary>
    /// 端末の内蔵時計とサーバの時刻のズレ。
    /// </summary>
    public TimeSpan Adjuster
    {
        get
        {
            return m_adjuster;
        }
    }

    /// <summary>
    /// serverDateに基づいて時計のズレを調整する。
    /// </summary>
    public void Adjust(DateTime serverDate)
    {
        // Server time minus device time, e.g. server 10:05 and device 10:00 give +5 minutes for
        // Now to add; delay before this call is not accounted for.
        m_adjuster = serverDate - DateTime.Now;
    }
}
