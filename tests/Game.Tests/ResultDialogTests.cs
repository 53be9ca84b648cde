using System;
using System.Linq;
using Belrador.System.API;
using UnityEngine;
using Xunit;

/// <summary>
/// The dialogs the result screen opens on the shipped dialog views: the first clear's reward,
/// then the friend request for a helper who is not a friend.
/// </summary>
public class ResultDialogTests : ScreenTests
{
    /// <summary>
    /// A first clear of Q_1_1_1 with helper 2002, who is not a friend: the quest started and its
    /// battle data loaded as the party select does, the battle won as BattleMain ends it, and the
    /// Result scene's objects built, with the enemies defeated; steps frames until the result's
    /// first dialog is up.
    /// </summary>
    static (Result, OkDialog) FirstClear(params string[] defeated)
    {
        Host.Player(999);
        Party party = Login.Call<Party[]>(cb => DataManager.Instance.GetPartyList(cb)).First(p => p.Index == ClientInfo.CurrentPartyIndex.Value);
        QuestStartResponse start = Login.Call<QuestStartResponse>(cb => Server.Instance.QuestsStart("Q_1_1_1", party.Index, 2002, cb, null));
        BattleDataLoader.LoardData(party, start);
        Array.ForEach(defeated, BattleData.GetBattleInfo().AddEnemyCode);
        BattleData.GetResultData().SetResultData(BattleData.GetBattleInfo());
        SysLoad.SceneLoad("Result");
        Login.Wait(() => Application.loadedLevelName == "Result");

        Host.CommonUI();
        Result result = Host.Object<Result>("Result", typeof(UIRoot));
        Host.Get<CompleteBonus>(result, "m_CompleteBonusDialog").gameObject.AddComponent<UIRoot>();
        GameObject levelUp = Host.Get<GameObject>(result, "m_UserLevelUpObj");
        levelUp.SetActive(false);
        result.gameObject.SetActive(true);
        OkDialog dialog = null;
        Login.Wait(() =>
        {
            if (levelUp.activeSelf)
            {
                // The level-up popup's button.
                result.OnUserLevelUpFix();
            }
            return (dialog = UnityEngine.Object.FindObjectOfType<OkDialog>()) != null;
        });
        return (result, dialog);
    }

    [Fact]
    public void TheFirstClearRewardOpensWithItsCrystalInTheWindow()
    {
        (Result result, OkDialog dialog) = FirstClear();
        Assert.Equal("First clear", dialog.Title);
        Assert.Contains("クリスタルを5個", dialog.Description);
        Transform window = dialog.transform.Find("Container/Window");
        Assert.Equal(0, window.GetComponent<UISprite>().depth);
        Assert.Equal(-1, dialog.transform.Find("Container/Cover").GetComponent<UISprite>().depth);
        Assert.NotNull(window.GetComponentInChildren<ItemIcon>());
    }

    [Fact]
    public void AfterTheRewardsATapOffersTheHelperAFriendRequest()
    {
        (Result result, OkDialog reward) = FirstClear();
        Host.Click(reward, "OkButton");
        YesNoDialog request = null;
        Login.Wait(() =>
        {
            Host.Tap();
            return (request = UnityEngine.Object.FindObjectOfType<YesNoDialog>()) != null;
        });
        FriendRequestIsUp(request);
    }

    [Fact]
    public void AWinWithTheDropAnnouncedForADefeatedEnemyGoesOnToTheItemResult()
    {
        (Result result, OkDialog reward) = FirstClear("P1");
        Host.Click(reward, "OkButton");
        Login.Wait(() =>
        {
            Host.Tap();
            return Application.loadedLevelName == "ItemResult";
        });
        Assert.Single(BattleData.GetResultData().Drop);
    }

    [Fact]
    public void TappingAHelperWhoIsNotAFriendInTheHistoryOffersAFriendRequest()
    {
        Host.Player(999);
        Host.CommonUI();
        CommonUIMain.CurrentParameter = Login.Call<ReinforcementsHistoriesResponse>(cb => Server.Instance.ReinforcementsHistories(cb)).Data;
        // The list's row prefab: a friend row with its unit icon.
        GameObject template = new GameObject("FriendRow");
        FriendRow row = template.AddComponent<FriendRow>();
        UnitIcon icon = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/Common/UnitIcon/UnitIcon"))).GetComponent<UnitIcon>();
        icon.transform.parent = template.transform;
        Host.Set(row, "m_UnitIcon", icon);
        Host.Fill(row);
        Helperhistory history = Host.Object<Helperhistory>("Helperhistory", typeof(UIRoot));
        Host.Set(history, "m_listItemPrefab", template);
        history.gameObject.SetActive(true);
        UIGrid grid = Host.Get<UIGrid>(history, "m_grid");
        Login.Wait(() => grid.transform.childCount == 3);

        FriendRow guest = grid.GetComponentsInChildren<FriendRow>().First(r => Host.Get<GameObject>(r, "m_Guest").activeSelf);
        guest.RowSelected();
        FriendRequestIsUp(UnityEngine.Object.FindObjectOfType<YesNoDialog>());
    }

    /// <summary>The friend request dialog, with the helper's unit icon in its tweened window.</summary>
    internal static void FriendRequestIsUp(YesNoDialog request)
    {
        Assert.Equal("フレンド申請", request.Title);
        Assert.Equal(0, request.transform.Find("Container/DialogWindow").GetComponent<UISprite>().depth);
        Assert.Equal(-1, request.transform.Find("Container/Cover").GetComponent<UISprite>().depth);
        Assert.NotNull(request.GetComponentInChildren<Tweener>().GetComponentInChildren<UnitIcon>());
    }
}
