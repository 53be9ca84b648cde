using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ClientFaultTests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    /// <summary>The retry-or-abort dialog that Resources has no prefab for, with its labels and buttons.</summary>
    static GameObject RetryOrAbortDialog()
    {
        GameObject prefab = new GameObject("RetryOrAbortDialog");
        prefab.AddComponent<UIRoot>();
        prefab.AddComponent<TweenScale>();
        YesNoDialog dialog = prefab.AddComponent<YesNoDialog>();
        typeof(CommonDialogBase).GetField("m_titleLable", Private).SetValue(dialog, Child<UILabel>(prefab, "Title"));
        typeof(CommonDialogBase).GetField("m_descriptionLable", Private).SetValue(dialog, Child<UILabel>(prefab, "Description"));
        typeof(YesNoDialog).GetField("m_yesButton", Private).SetValue(dialog, Child<UIButton>(prefab, "Yes"));
        typeof(YesNoDialog).GetField("m_noButton", Private).SetValue(dialog, Child<UIButton>(prefab, "No"));
        return prefab;
    }

    [Fact]
    public void AFailedWeaponListReachesTheCallersAbort()
    {
        Login.Player();
        var cache = (Dictionary<string, UnityEngine.Object>)typeof(Resources).GetField("s_Cache", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        GameObject prefab = RetryOrAbortDialog();
        cache["UI/Common/Dialog/RetryOrAbortDialog"] = prefab;
        int phase = TutorialProgress.CurrentPhaseNo.Value;
        string token = ClientInfo.UserToken.Value;
        try
        {
            TutorialProgress.Finish();
            ClientInfo.UserToken.Value = "not the user's token";
            DataManager.Instance.ClearWeaponListCache();
            bool aborted = false;
            DataManager.Instance.GetWeaponList(w => Assert.Fail("listed"), () => aborted = true);
            YesNoDialog shown = null;
            Login.Wait(() => (shown = Array.Find(UnityEngine.Object.FindObjectsOfType<YesNoDialog>(), d => d.gameObject != prefab)) != null);
            ClientInfo.UserToken.Value = token;
            EventDelegate.Execute(((UIButton)typeof(YesNoDialog).GetField("m_noButton", Private).GetValue(shown)).onClick);
            Login.Wait(() => aborted);
        }
        finally
        {
            cache.Remove("UI/Common/Dialog/RetryOrAbortDialog");
            ClientInfo.UserToken.Value = token;
            TutorialProgress.CurrentPhaseNo.Value = phase;
        }
    }
}
