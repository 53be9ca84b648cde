/*
 * Checks with the server whether a quest was left unfinished, then resumes it from locally saved
 * battle data or retires it. CheckReturn calls QuestsStatus. If a quest is pending, it hides the
 * common UI and, depending on ContinueType, either asks the player or retires the quest silently.
 * Every path ends by raising OnFinished or loading another scene. BattleStart checks the local
 * save against the server's history ID before resuming, and missing or mismatched data falls back
 * to BattleAbortEnd. Every server error callback sends the player to the Title scene.
 */
using System;
using UnityEngine;
using Belrador.System.API;
using Belrador.System.API.Common;

public class BattleLoad
{
    #region properties ----------
    /// <summary>
    /// Raised when the check ends without resuming a battle; each call site skips it when it is
    /// null.
    /// </summary>
    public System.Action OnFinished { get; set; }
    #endregion

    #region Content Enum
    /// <summary>
    /// Chooses how CheckReturn treats a pending quest: Start lets the player choose to resume, End
    /// retires it with no dialog.
    /// </summary>
    public enum ContinueType
    {
        Start,
        End,
    }
    #endregion

    #region method ----------
    public void CheckReturn(GameObject obj, ContinueType continueType = ContinueType.Start) {
        // The first delegate handles a successful reply; the second runs on failure and leaves for
        // the Title scene.
        Server.Instance.QuestsStatus(
            delegate(QuestStatusResponse res) {
            // A false Status means no quest is pending, so OnFinished fires at once with no UI
            // change.
            if(res.Data.Status) {
                CommonUIMain.Instance.HideCommonUI(true,true,true,true);
                switch(continueType) {
                case ContinueType.Start:
                    // Yes resumes from the pending history ID; No retires the quest and shows a
                    // confirmation dialog before OnFinished.
                    YesNoDialog.Open(obj,
                                     "クエスト再開",
                                     "予期せぬエラーによりクエストが\n中断されてしまいました。\n\n中断箇所からクエストを再開しますか？\n\n「いいえ」を選んだ場合はクエストを終了します。",
                                     () => {
                        BattleStart(res.Data.BattleHistoryId, obj);
                    },
                                     () => {
                        BattleEnd(res.Data.BattleHistoryId, obj, false);
                    }
                                     );
                    break;

                case ContinueType.End:
                    BattleEnd(res.Data.BattleHistoryId, obj, true);
                    break;

                default:
                    // Reachable only if a value outside the two members is cast into ContinueType.
                    throw new NotSupportedException();
                }
            }
            else {
                if(OnFinished!=null) {
                    OnFinished();
                }
            }
        }, 
            delegate() {
            CommonUIMain.GotoNextScene("Title");
        }
        );
    }

    /// <summary>
    /// Retires the quest for historyid through QuestsRetire. With isSilently true, OnFinished runs
    /// as soon as the server replies; otherwise it runs only after the player closes the OK dialog.
    /// </summary>
    private void BattleEnd(int historyid, GameObject obj, bool isSilently=false) {
        Server.Instance.QuestsRetire(historyid, false, (QuestsRetireResponse res) => 
                                     {
            if(!isSilently) {
                OkDialog.Open(obj,
                              "クエスト終了",
                              "進行中のクエストを終了しました。",
                              () => {
                    if(OnFinished!=null) {
                        OnFinished();
                    }
                }
                              );
            }
            else {
                if(OnFinished!=null) {
                    OnFinished();
                }	
            }
        }, 
                                     delegate() {
            CommonUIMain.GotoNextScene("Title");
        }
                                     );
    }

    /// <summary>
    /// Used when local save data cannot back a resume; QuestsAbort takes no history ID, and
    /// OnFinished waits for the OK dialog.
    /// </summary>
    private void BattleAbortEnd(GameObject obj) {
        Server.Instance.QuestsAbort((EmptyResponse res) => 
                                    {
            OkDialog.Open(obj,
                          "クエスト終了",
                          "進行中のクエストを終了しました。",
                          () => {
                if(OnFinished!=null) {
                    OnFinished();
                }
            }
                          );
        }, 
                                    delegate() {
            CommonUIMain.GotoNextScene("Title");
        }
                                    );
    }

    /// <summary>
    /// Resumes only when the save matches the server's pending quest: with server history 42, saved
    /// InfoData.ID 42 resumes, while 41 shows the mismatch dialog and aborts.
    /// </summary>
    private void BattleStart(int historyid, GameObject obj) {
        BattleSave save = new BattleSave();
        // A null result means no save exists, which is treated as unrecoverable and ends the
        // quest.
        BattleSaveData data = save.DataLoad();

        if(data == null) {
            OkDialog.Open(obj,
                          "データロード失敗",
                          "クエストのデータが見つかりません。\nクエストを終了します。",
                          () => {
                BattleAbortEnd(obj);
            }
                          );
        }
        else if(historyid == data.InfoData.ID) {
            // Sound stops and the fade to black starts first; QuestsResume is sent only from the
            // fade's completion callback.
            SoundManager.Instance.StopBGM();
            SoundManager.Instance.PlaySE(SoundManager.SE_05, false);
            Fade.StartAlphaFade(Color.black, 0, 1.0f, 0.0f,
                                new System.Action(() => {
                Server.Instance.QuestsResume(data.InfoData.ID,
                                             (QuestsContinueResponse res) => {
                    // The save is handed to BattleDataLoader before the common UI is destroyed and
                    // Battleloading starts; OnFinished is never raised on this path.
                    BattleDataLoader.RestartLoardData(data);
                    CommonUIMain.Destroy();
                    SysLoad.SceneLoad("Battleloading");
                }, 
                                             delegate() {
                    CommonUIMain.GotoNextScene("Title");
                }
                                             );
            })
                                );
        }
        else {
            // Same message as the missing-data case under a different title; both end through
            // BattleAbortEnd.
            OkDialog.Open(obj,
                          "データ不一致",
                          "クエストのデータが見つかりません。\nクエストを終了します。",
                          () => {
                BattleAbortEnd(obj);
            }
                          );
        }
    }
    #endregion
}
