using System.Linq;
using Belrador.System.API;
using UnityEngine;
using Xunit;

/// <summary>The short story that a quest names, opened at Battleloading from the served package.</summary>
public class ShortStoryTests : ScreenTests
{
    [Fact]
    public void TheQuestsStoryOpensAtBattleloadingWithTheParty()
    {
        Host.Player(999);
        Login.Call<DebugOpenAllQuestsResponse>(cb => Server.Instance.DebugOpenAllQuests(1, cb));
        Party party = Login.Call<Party[]>(cb => DataManager.Instance.GetPartyList(cb)).First(p => p.Index == ClientInfo.CurrentPartyIndex.Value);
        QuestStartResponse start = Login.Call<QuestStartResponse>(cb => Server.Instance.QuestsStart("Q_1_1_2", party.Index, 2001, cb, null));
        BattleDataLoader.LoardData(party, start);
        SysLoad.SceneLoad("Battleloading");
        Login.Wait(() => Application.loadedLevelName == "Battleloading");

        Loading loading = Host.Object<Loading>("Loading");
        GameObject backdrop = Host.Get<GameObject>(loading, "m_Buck");
        backdrop.SetActive(false);
        loading.gameObject.SetActive(true);
        ShortStory story = null;
        Login.Wait(() => (story = UnityEngine.Object.FindObjectOfType<ShortStory>()) != null && story.GetComponentInChildren<UICharacterMain>() != null);

        Assert.Equal("SS_STORY_01", MstQuest.FindByCode("Q_1_1_2").UIShortStoryCode);
        Assert.NotNull(story.transform.Find("SerifWindow").GetComponentInChildren<SerifFrame>());
        Assert.NotNull(story.transform.Find("Ruru").GetComponentInChildren<UICharacterMotion>());
        // The party's three units and the helper take their places.
        Assert.All(new[] { "Character1", "Character2", "Character3", "Character4" }, c => Assert.NotNull(story.transform.Find(c).GetComponentInChildren<UICharacterMain>()));
        Assert.True(Host.Playing(SoundManager.BGM_02_MAIN));
        Assert.False(backdrop.activeSelf);
    }

    [Fact]
    public void TheBattlesTrackKeepsPlayingWhenTheStoryEndsDuringItsBgmCrossfade()
    {
        Host.Player(999);
        SoundManager sound = SoundManager.Instance;
        sound.StopBGM();
        sound.PlayBGM(SoundManager.BGM_12_HOME, true);
        // The story's BGM fades in over the screen's; the story ends (StopBGM) before the fade does.
        sound.PlayBGM(SoundManager.BGM_02_MAIN, true);
        FrameLoop.Step();
        sound.StopBGM();
        sound.PlayBGM(SoundManager.BGM_04_RUMOR_BATTLE, true);
        // Past the half second that the stopped crossfade took.
        FrameLoop.Run(40);
        Assert.True(Host.Playing(SoundManager.BGM_04_RUMOR_BATTLE));
    }
}
