/*
 * Requests user info and then builds one table of the User type's members from the response file
 * cached on disk. The server reply itself is not read.
 */
using System.Reflection;
using UnityEngine;
using Belrador.System.API;
using Belrador.System.API.Common;

public class Debug_API_UserInfo : MonoBehaviour
{
    User m_user = null;

    void Start()
    {
        GetUserInfo();
    }

    void Update ()
    {
    }

    //APIビューワメニューに戻る
    public void ReturnToAPIViewerMenu()
    {
        Application.LoadLevel("Debug_API_Menu");
    }

    /// <summary>
    /// リクエストパラメータ
    /// </summary>
    public void GetUserInfo()
    {
        //条件：無し

        Server.Instance.UserInfo(
            (res) =>
            {
                // Reads the cached response file instead of res, and keeps only its Data.
                m_user = DebugAPI.ReadAPIFileData<UserInfoResponse>(Application.temporaryCachePath + "/response_api_users_info.mpac.bin").Data;

                var dType = typeof(User);
                // Includes non-public instance members, so the table lists private fields of User
                // as well.
                MemberInfo[] members = dType.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                DebugAPI.TableView<User>(dType, members, m_user, "Table", "Label_Attr_Main", "Label_Value_Main", null);
            }, null);
    }
}
