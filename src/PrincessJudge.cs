/*
 * Opens the quest's type 1 drops one box at a time, with the princess character speaking before
 * and after each. Start copies those drops into m_Drop, then either shows a tutorial first or
 * calls StartBoxActive directly. Each box runs StartBoxActive, StartJudgePrincessWord, then
 * StateInitialize, which spawns the reward effect through JudgeDrop. Next comes the public
 * OnFinished, which counts the box and plays the reaction, then StartBoxActive again; m_BoxCount
 * is the shared index each step reads. When every box is done, a friend request dialog or FadeWait
 * leads to the next scene.
 */
using System;
using System.Collections;

using UnityEngine;

using static Belrador.System.API.Common.Rewards;
using Belrador.System.API;

public class PrincessJudge : BelradorUIMain
{
    #region EditorField

    [SerializeField]
    private GameObject m_Window;
    [SerializeField]
    private UITexture m_Treasurebox;
    [SerializeField]
    private SerifFrame m_SerifFrame;
    [SerializeField]
    private GameObject m_SkipButton;
    [SerializeField]
    private GameObject m_NextButton;
    [SerializeField]
    private GameObject m_Princess;

    #endregion

    #region BelradorUIMain interface

    protected override void Awake()
    {
        base.Awake();
    }
    #endregion

    #region NGUI interface

    protected override IEnumerator Start()
    {
        // The Live2D model is looked up among the princess object's children so every speech step
        // can play a motion on it.
        m_live2DModel = m_Princess.GetComponentInChildren<Live2DModel>();
        //宝箱だけ抽出しています
        int cnt = 0;
        // Two passes. The first counts type 1 drops to size the array, and the second copies them
        // in their original order. With no such drops, the array is empty and StartBoxActive goes
        // straight to the end-of-result path.
        foreach(var row in BattleData.GetResultData().Drop)
        {
            if(1 == row.drop_type)
            {
                cnt++;
            }
        }
        m_Drop = new Drop[cnt];
        cnt = 0;
        foreach(var row in BattleData.GetResultData().Drop)
        {
            if(1 == row.drop_type)
            {
                m_Drop[cnt] = row;
                cnt++;
            }
        }

        // Reset before any box is shown; StartBoxActive compares it with m_Drop.Length.
        m_BoxCount = 0;
        yield return StartCoroutine(base.Start());

        // When the named tutorial has not finished, box opening waits for the tutorial's callback;
        // otherwise it begins at once.
        if( !string.IsNullOrEmpty( "Tutorial31_01_Result" ) && !TutorialStatus.IsFinished( "Tutorial31_01_Result" ) )
        {
            // 宝箱タップ前に傷顔立ち絵を表示
            TutorialController.ShowTutorial( "Tutorial31_01_Result", () =>
            {
                StartBoxActive(); //宝箱タップ開始
            }, true );
        }
        else
        {
            StartBoxActive(); //宝箱タップ開始
        }
    }
    #endregion
    #region MoneFunction

    private void Update()
    {
        if (null != m_state)
        {
            m_state();
        }
    }
    #endregion


    #region Method
    //宝箱を開いた時の判定処理、演出生成
    private void JudgeDrop()
    {
        // Chooses an effect prefab and an icon texture from the current box's reward type, then
        // places the effect at the centre of m_Window and hides the closed box. Gold and Magic use
        // the Goldeffect prefab, Oopart has its own prefab, and the other listed types use
        // Othereffect.
        UnityEngine.Object prefab = null;
        Texture texture = null;
        if (Drop.RewardType.Gold == m_Drop[m_BoxCount].reward_type)
        {
            prefab = Resources.Load("UI/Result/Goldeffect");
            texture = OtherItem.Gold.ImageTexture;
        }
        else if (Drop.RewardType.Item == m_Drop[m_BoxCount].reward_type)
        {
            prefab = Resources.Load("UI/Result/Othereffect");
            texture = MstItem.FindByCode(m_Drop[m_BoxCount].code).Image;
        }
        else if (Drop.RewardType.Magic == m_Drop[m_BoxCount].reward_type)
        {
            prefab = Resources.Load("UI/Result/Goldeffect");
            // Magic rewards pick an element icon from the code string; a code other than the five
            // listed leaves the texture null.
            if ("fire" == m_Drop[m_BoxCount].code)
            {
                texture = OtherItem.ElementFire.ImageTexture;
            }
            else if ("water" == m_Drop[m_BoxCount].code)
            {
                texture = OtherItem.ElementWater.ImageTexture;
            }
            else if ("thunder" == m_Drop[m_BoxCount].code)
            {
                texture = OtherItem.ElementThunder.ImageTexture;
            }
            else if ("light" == m_Drop[m_BoxCount].code)
            {
                texture = OtherItem.ElementLight.ImageTexture;
            }
            else if ("dark" == m_Drop[m_BoxCount].code)
            {
                texture = OtherItem.ElementDark.ImageTexture;
            }
        }
        else if (Drop.RewardType.JobItem == m_Drop[m_BoxCount].reward_type)
        {
            prefab = Resources.Load("UI/Result/Othereffect");
            texture = MstItem.FindByCode(m_Drop[m_BoxCount].code).Image;
        }
        else if (Drop.RewardType.Oopart == m_Drop[m_BoxCount].reward_type)
        {
            prefab = Resources.Load("UI/Result/Oopartseffect");
            texture = MstItem.FindByCode(m_Drop[m_BoxCount].code).Image;
        }
        else if (Drop.RewardType.BattleCoin == m_Drop[m_BoxCount].reward_type)
        {
            prefab = Resources.Load("UI/Result/Othereffect");
            texture = MstItem.FindByCode(m_Drop[m_BoxCount].code).Image;
        }
        else if (Drop.RewardType.Unit == m_Drop[m_BoxCount].reward_type)
        {
            prefab = Resources.Load("UI/Result/Othereffect");
            texture = MstUnit.FindByCode(m_Drop[m_BoxCount].code).Image;
        }
        else if (Drop.RewardType.EvolveMaterial == m_Drop[m_BoxCount].reward_type)
        {
            prefab = Resources.Load("UI/Result/Othereffect");
            texture = MstEvolveMaterial.FindByCode(m_Drop[m_BoxCount].code).IconTexture;
        }
            
        m_InstanceEffect = Instantiate(prefab) as GameObject;
        m_InstanceEffect.transform.parent = m_Window.transform;
        m_InstanceEffect.transform.localScale = Vector3.one;
        m_InstanceEffect.transform.localPosition = Vector3.zero;

        // The effect receives this object and the texture; only Gold and Magic rewards also
        // receive the amount as text.
        m_InstanceEffect.GetComponent<ResultTween>().SendObj = gameObject;
        m_InstanceEffect.GetComponent<ResultTween>().Tex = texture;

        if(Drop.RewardType.Gold == m_Drop[m_BoxCount].reward_type || Drop.RewardType.Magic == m_Drop[m_BoxCount].reward_type)
        {
            m_InstanceEffect.GetComponent<ResultTween>().Gold = m_Drop[m_BoxCount].num.ToString();
        }

        m_InstanceEffect.SetActive(true);
        m_Treasurebox.gameObject.SetActive(false);
        SoundManager.Instance.PlaySE("SE_082");
        SoundManager.Instance.PlaySE(SoundManager.SE_27, true);
    }

    //アイテムだった時のプリンセスが喋る処理
    private void EndJudgePrincessWord(MstPrincessWord.CuratorEnum no,bool box)
    {
        // After a box opens, shows the buttons and plays the reaction line. Skipping and reaching
        // the last line both lead back to StartBoxActive. When box is true, a notice dialog about
        // the item going to the message box is shown first.
        m_SkipButton.SetActive(true);
        m_NextButton.SetActive(true);
        m_SerifFrame.SetSkipFunc(() =>
        {
            if (box)
            {
                OkDialog.Open(gameObject, "アイテム", "※所持数が限度枠を超えたので\nアイテムをメッセージボックスへ送りました。", () =>
                {
                    StartBoxActive();
                });
            }
            else
            {
                StartBoxActive();
            }
        });

        var princessWord = DataManager.Instance.User.Princess.GetCurationWord(no);
        // The word text holds several lines joined by a full-width separator, and WordNext shows
        // each piece in turn.
        string[] text = princessWord.Text.Split(new string[] { "＠＠＠" }, StringSplitOptions.None);

        // サウンド再生
        SoundManager.Instance.PlayVoice(princessWord.Voice);

        WordNext(0, text, () =>
        {
            if (box)
            {
                OkDialog.Open(gameObject, "アイテム", "※所持数が限度枠を超えたので\nアイテムをメッセージボックスへ送りました。", () =>
                {
                    StartBoxActive();
                });
            }
            else
            {
                StartBoxActive();
            }
        });

        m_live2DModel.PlayMotion(princessWord.MotionType, false);
    }

    //宝箱を開ける前にプリンセスが喋る処理
    private void StartJudgePrincessWord(MstPrincessWord.CuratorEnum no)
    {
        // Shows the closed box and the lines said before opening; both skip and the end of the
        // lines call StateInitialize, which opens the box.
        m_Treasurebox.gameObject.SetActive(true);
        m_SkipButton.SetActive(true);
        m_NextButton.SetActive(true);
        m_SerifFrame.SetSkipFunc(()=> {
            StateInitialize();
        });

        var princessWord = DataManager.Instance.User.Princess.GetCurationWord(no);
        string[] text = princessWord.Text.Split(new string[]{ "＠＠＠" }, StringSplitOptions.None);

        // サウンド再生
        SoundManager.Instance.PlayVoice( princessWord.Voice );

        WordNext(0, text, () =>
        {
            StateInitialize();
        });

        m_live2DModel.PlayMotion(princessWord.MotionType, false);
    }

    //セリフを次に進める処理
    private void WordNext(int cnt, string[] text, Action callback)
    {
        // Shows text[cnt] and, when that line is done, calls itself with cnt + 1; after the piece
        // where cnt + 1 equals the length, it runs the callback. With three pieces it shows
        // indexes 0, 1 and 2 and then calls back. Split on a non-null string always returns at
        // least one piece.
        m_SerifFrame.PutSerif(DataManager.Instance.User.Princess.Name,text[cnt], () => 
        {
            if(cnt + 1 == text.Length)
            {
                callback();
            }
            else
            {
                WordNext(cnt + 1, text, callback);
            }
        });
    }

    //宝箱を開けられるように制御｜制御系は大体ここ
    private void StartBoxActive()
    {
        // Stops any voice still playing from the previous line before the next step.
        SoundManager.Instance.StopVoice();

        m_SerifFrame.TouchLayerInFrame = false;
        // While boxes remain, the previous box's effect is removed and the next box is introduced.
        // m_state is cleared because the dialogue callbacks, not Update, move things on.
        if (m_BoxCount < m_Drop.Length)
        {
            if(null != m_InstanceEffect)
            {
                Destroy(m_InstanceEffect);
            }

            m_Treasurebox.gameObject.SetActive(true);
            StartJudgePrincessWord(MstPrincessWord.CuratorEnum.BeforeJudge);
            m_state = null;
        }
        else
        {
            // With all boxes done, a helper who is not yet a friend gets a request dialog, and
            // either dialog button leads to FadeWait. Otherwise FadeWait runs on the next Update.
            if(false == BattleData.GetHelperUnitData().Friend)
            {
                m_SerifFrame.gameObject.SetActive(false);
                FriendDialog.Open(gameObject, BattleData.GetHelperUnitData(), BattleData.GetBattleInfo().HelperUserID, () =>
                {
                    OnFriendRequest();
                }, () =>
                {
                    OnFriendRequest();
                });
                m_state = null;
            }
            else
            {
                m_state = FadeWait;
            }
        }
    }

    private void OnFriendRequest()
    {
        m_state = FadeWait;
    }

    private void StateInitialize()
    {
        // Ends the pre-opening dialogue and hides its buttons before JudgeDrop spawns the effect
        // for the current box.
        SoundManager.Instance.StopVoice();
        m_SkipButton.SetActive(false);
        m_NextButton.SetActive(false);
        m_SerifFrame.TouchLayerInFrame = false;
        JudgeDrop();
        m_state = null;
    }

    //画面遷移
    private void FadeWait()
    {
        // The after-battle story plays only when an Oopart reward was opened and the battle info
        // has an after-story code; otherwise the player returns Home.
        if (m_OopartsGet && null != BattleData.GetBattleInfo().AfterShortStoryCode)
        {
            CommonUIMain.GotoNextScene("AfterShortStory");
        }
        else
        {
            CommonUIMain.GotoNextScene("Home");
        }
        m_state = null;
    }

    /// <summary>
    /// 宝箱タップ時の処理
    /// </summary>
    public void OnFinished()
    {
        // Reads the box at m_BoxCount before incrementing it. An Oopart reward counts as success
        // and any other as failure, which chooses the princess's line and the sound. The increment
        // makes the next StartBoxActive check the following box or the end.
        if (Drop.RewardType.Oopart == m_Drop[m_BoxCount].reward_type)
        {
            m_OopartsGet = true;
            //プリンセスが喋る
            EndJudgePrincessWord(MstPrincessWord.CuratorEnum.Success, m_Drop[m_BoxCount].is_send_box);
            SoundManager.Instance.PlaySE(SoundManager.SE_18);
        }
        else
        {
            //プリンセスが喋る
            EndJudgePrincessWord(MstPrincessWord.CuratorEnum.Failure, m_Drop[m_BoxCount].is_send_box);
            SoundManager.Instance.PlaySE(SoundManager.SE_17);
        }

        m_BoxCount++;
    }


    #endregion
    #region Field

    private Drop[] m_Drop;
    private Action m_state;
    private Live2DModel m_live2DModel;
    /// <summary>
    /// Index into m_Drop of the box being handled; it equals m_Drop.Length once all are opened.
    /// </summary>
    private int m_BoxCount;
    /// <summary>
    /// Set when any opened box held an Oopart; FadeWait uses it to choose the scene.
    /// </summary>
    private bool m_OopartsGet;
    private GameObject m_InstanceEffect;
    #endregion

}
