using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ClientFaultTests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    [Fact]
    public void AFailedWeaponListReachesTheCallersAbort()
    {
        Login.Player();
        int phase = TutorialProgress.CurrentPhaseNo.Value;
        string token = ClientInfo.UserToken.Value;
        try
        {
            // The tutorial is finished and the token is replaced so the weapon request fails.
            // Clearing the cache forces a request instead of a cached answer.
            TutorialProgress.Finish();
            ClientInfo.UserToken.Value = "not the user's token";
            DataManager.Instance.ClearWeaponListCache();
            bool aborted = false;
            DataManager.Instance.GetWeaponList(w => Assert.Fail("listed"), () => aborted = true);
            YesNoDialog shown = null;
            Login.Wait(() => (shown = UnityEngine.Object.FindObjectOfType<YesNoDialog>()) != null);
            // The token is set back before No is pressed, so anything sent after the dialog uses a
            // valid token.
            ClientInfo.UserToken.Value = token;
            EventDelegate.Execute(((UIButton)typeof(YesNoDialog).GetField("m_noButton", Private).GetValue(shown)).onClick);
            Login.Wait(() => aborted);
        }
        finally
        {
            // Token and tutorial phase are global, so they are restored even when a wait or
            // assertion fails.
            ClientInfo.UserToken.Value = token;
            TutorialProgress.CurrentPhaseNo.Value = phase;
        }
    }
}
