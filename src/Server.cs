using Belrador.System.API;
using Belrador.System.API.Internal;
using Belrador.System.Crypt;
using Belrador.System.ServerStatus;
using MsgPack;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;
using Belrador.System.API.Common;
using Belrador.System.Exception;
using Debug = UnityEngine.Debug;


public class Server : MonoBehaviour
{
    #region Constants
    public const string GACHA_TYPE_UNIT = "unit";
    public const string GACHA_TYPE_FRIEND = "friend";
    public const string GACHA_TYPE_WEAPON = "weapon";
    public const string GACHA_TYPE_EVENT = "event";
    public const string GACHA_TYPE_SPECIAL = "special";

    public enum TutorialPhaseEnum
    {
        Phase18 = 18,
        Phase23 = 23
    }
    #endregion


    private static Server m_instance;
    private GameObject m_connecting;
    private readonly EmptyRequest EMPTY_REQUEST = new EmptyRequest();
    private readonly EmptyRequestWithSign EMPTY_REQUEST_WITH_SIGN = new EmptyRequestWithSign();
    private static Regex HTTP_ERROR_PATTERN = new Regex("([0-9]{3}):.*");

    protected Server()
    { }


    static Server()
    {
        SQLiteUtil.Init();
    }


    public static Server Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<Server>();

                if (m_instance == null)
                {
                    GameObject container = new GameObject("_Server (Generated)");
                    m_instance = container.AddComponent<Server>();
                    DontDestroyOnLoad(container);
                }
            }

            return m_instance;
        }
    }

    public static void SetInstance<T>() where T : Server
    {
        GameObject container = GameObject.Find("_Server (Generated)");
        m_instance = container.AddComponent<T>() as Server;
    }


    #region Web API

    // ゲーム起動時にユーザー情報を取得。ユーザー作成まで行う。
    public void UsersInit(Action<UserInitResponse> callbackFunc)
    {
        var coroutine = SendRequest<EmptyRequest, UserInitResponse>("/api/users/init.mpac", EMPTY_REQUEST,
            (UserInitResponse res) =>
            {
                if (!res.data.new_play)
                {
                    // ユーザートークンを保存
                    ClientInfo.UserToken.Value = res.data.DecryptedUserToken;
                }
                callbackFunc.Invoke(res);
            }
            , DefaultErrorFunc(() => { UsersInit(callbackFunc); }), true
        );
        StartCoroutine(coroutine);
    }

    // ユーザー作成開始
    public void UserNewPlay(Action<UserNewPlayResponse> callbackFunc)
    {
        var coroutine = SendRequest<EmptyRequest, UserNewPlayResponse>("/api/users/new_play.mpac", EMPTY_REQUEST,
            (UserNewPlayResponse res) =>
            {
                // ユーザートークンを保存
                ClientInfo.UserToken.Value = res.data.DecryptedUserToken;
                callbackFunc.Invoke(res);
            }
            , DefaultErrorFunc(() => { UserNewPlay(callbackFunc); }), true
        );
        StartCoroutine(coroutine);
    }

    // ユーザー作成完了 (プレイヤ名, 姫コードを選択して送る)
    public void UserRegist(string name, string mstPrincessCode, string inviteCode, Action<UserRegistResponse> callbackFunc, Action<string, int> errorFunc)
    {
        var request = new UserRegistRequest();
        request.SetParam(name, mstPrincessCode, inviteCode);

        var coroutine = SendRequest<UserRegistRequest, UserRegistResponse>("/api/users/regist.mpac", request,
            callbackFunc
            , errorFunc
        );
        StartCoroutine(coroutine);
    }

    // ユーザー情報取得
    public void UserInfo(Action<UserInfoResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, UserInfoResponse>("/api/users/info.mpac", EMPTY_REQUEST_WITH_SIGN,
            (UserInfoResponse res) => { callbackFunc.Invoke(res); }
            , RetryOrAbortFunc(() => { UserInfo(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    // ログインボーナス取得
    public void UserLoginBonus(Action<UserLoginBonusResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, UserLoginBonusResponse>("/api/users/login_bonus.mpac", EMPTY_REQUEST_WITH_SIGN,
            (UserLoginBonusResponse res) =>
            {
                DataManager.Instance.ClearPrincessStorehouseCache();
                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { UserLoginBonus(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    // ユーザー情報変更
    public void UserUpdate(string userName, string userComment, Action<EmptyResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new UserUpdateRequest();
        request.SetParam(userName, userComment);

        var coroutine = SendRequest<UserUpdateRequest, EmptyResponse>("/api/users/update.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { UserUpdate(userName, userComment, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    // 陣営ボーナス取得
    public void PrincessesLord(Action<PrincessesLordResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, PrincessesLordResponse>("/api/princesses/lord.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { PrincessesLord(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    // 保持姫一覧取得
    public void PrincessesStorehouse(Action<PrincessesStorehouseResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, PrincessesStorehouseResponse>("/api/princesses/storehouse.mpac", EMPTY_REQUEST_WITH_SIGN,
            (PrincessesStorehouseResponse res) =>
            {
                // 姫装備取得
                if (EquipmentHistory.Count == 0)
                {
                    var itemCodes = Array.ConvertAll(res.Data,
                        (PrincessesStorehouseResponse.PrincessItemInfo info) => { return info.MstItemCode; });

                    EquipmentHistory.AddEquipped(itemCodes);
                }

                DataManager.Instance.SetPrincessStorehouseCache(res.Data);

                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { PrincessesStorehouse(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    // 姫装備変更
    public void PrincessesEquip(PrincessEquipment equipment, Action<PrincessesEquipResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new PrincessesEquipRequest();
        request.SetParam(equipment);

        var coroutine = SendRequest<PrincessesEquipRequest, PrincessesEquipResponse>("/api/princesses/equip.mpac", request,
            (PrincessesEquipResponse res) =>
            {
                DataManager.Instance.User.Princess = res.Data.Princess;
                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { PrincessesEquip(equipment, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void PrincessTemper(MstPrincess.FluctuationCause cause, int count, Action<PrincessesTemperResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new PrincessesTemperRequest();
        request.SetParam(cause, count);

        var coroutine = SendRequest<PrincessesTemperRequest, PrincessesTemperResponse>("/api/princesses/temper.mpac", request,
            (PrincessesTemperResponse res) =>
            {
                if (DataManager.Instance.User != null && DataManager.Instance.User.Princess != null)
                {
                    DataManager.Instance.User.Princess.Temper = res.Data.Temper[1];
                }

                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { PrincessTemper(cause, count, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    // 所持アイテム一覧取得
    public void ItemList(Action<ItemListResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, ItemListResponse>("/api/items/list.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { ItemList(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    // 属性のかけらの個数一覧取得
    public void ItemsElementPieces(Action<ItemElementPiecesResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, ItemElementPiecesResponse>("/api/items/element_pieces.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { ItemsElementPieces(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    // 所持進化素材一覧取得
    public void ItemsEvolveMaterials(Action<ItemEvolveMaterialsResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, ItemEvolveMaterialsResponse>("/api/items/evolve_materials.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { ItemsEvolveMaterials(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    // マスタデータ取得
    public void Master(Action prepareFunc, Action<MasterResponse> callbackFunc, Action<string, float> progressFunc = null)
    {
        RuntimeInfo.Init();
        
        Action<MasterResponse> successFunc = (MasterResponse res) =>
        {
            prepareFunc.Invoke();

            Loom.RunAsync(() =>
                {
                    var unzipped = res.Data.Unzip();
                    MasterManager.Instance.Load(unzipped,
                        (title, progress) => { 
                            Loom.QueueOnMainThread(() => { if (progressFunc != null) progressFunc(title, progress); });
                        }
                    );

                    Loom.QueueOnMainThread(() =>
                    {
                        if(res.head.version != null) {
                            ClientInfo.MasterVersion.Value = unzipped.Version;                            
                        }
                        ClientInfo.IsMasterDownloaded.Value = true;
                        callbackFunc.Invoke(res);
                    });
                }
            );
        };

        var coroutine = SendRequest<EmptyRequestWithSign, MasterResponse>("/api/masters.mpac", EMPTY_REQUEST_WITH_SIGN,
            successFunc
            , DefaultErrorFunc(() => { Master(prepareFunc, callbackFunc, progressFunc); })
        );
        StartCoroutine(coroutine);
    }

    // 期間限定マスタデータ取得
    public void PeriodMaster(Action prepareFunc, Action<PeriodMasterResponse> callbackFunc, Action<string, float> progressFunc = null)
    {
        Action<PeriodMasterResponse> successFunc = (PeriodMasterResponse res) =>
        {
            prepareFunc.Invoke();

            Loom.RunAsync(() =>
                {
                    var unzipped = res.Data.Unzip();
                    PeriodMasterManager.Instance.Load(unzipped,
                        (title, progress) => { 
                            Loom.QueueOnMainThread(() => { if (progressFunc != null) progressFunc(title, progress); });
                        }
                    );

                    Loom.QueueOnMainThread(() =>
                    {
                        ClientInfo.PeriodMasterVersion.Value = unzipped.Version;
                        callbackFunc.Invoke(res);
                    });
                }
            );
        };

        var coroutine = SendRequest<EmptyRequestWithSign, PeriodMasterResponse>("/api/period_masters.mpac", EMPTY_REQUEST_WITH_SIGN,
            successFunc
            , DefaultErrorFunc(() => { PeriodMaster(prepareFunc, callbackFunc, progressFunc); })
        );
        StartCoroutine(coroutine);
    }

    public void CurrentQuestList(int type, Action<QuestListResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new QuestCurrentListRequest();
        request.SetParam(type);

        var coroutine = SendRequest<QuestCurrentListRequest, QuestListResponse>("/api/quests/list.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { CurrentQuestList(type, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void QuestsStart(string questCode, int partyIndex, int reinforcementUserId, Action<QuestStartResponse> callbackFunc, Action noAPPoint, Action abortFunc = null)
    {
        var request = new QuestStartRequest();
        request.SetParam(questCode, partyIndex, reinforcementUserId);

        var coroutine = SendRequest<QuestStartRequest, QuestStartResponse>("/api/quests/start.mpac", request,
            (QuestStartResponse res) =>
            {
                DataManager.Instance.ClearPartyListCache();
				DataManager.Instance.ClearUnitListCache();
                DataManager.Instance.ClearRumorQuestCache();
                DataManager.Instance.ClearPrincessStorehouseCache();
                DataManager.Instance.ClearWeaponListCache();

                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { QuestsStart(questCode, partyIndex, reinforcementUserId, callbackFunc, noAPPoint, abortFunc); }, abortFunc, noAPPoint, 702)
        );
        StartCoroutine(coroutine);

    }

    public void QuestsEnd(
        int battleHistoryId, bool bonusSpeed, bool bonusNoDie, bool bonusMassDefeat, bool bonusSkillFinish, int clearedTime, string[] defeatedEnemies,
        Action<QuestEndResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new QuestEndRequest();
        request.SetParam(battleHistoryId, bonusSpeed, bonusNoDie, bonusMassDefeat, bonusSkillFinish, clearedTime, defeatedEnemies);

        var coroutine = SendRequest<QuestEndRequest, QuestEndResponse>("/api/quests/end.mpac", request,
            (QuestEndResponse res) =>
            {             
                callbackFunc.Invoke(res);                
            }
            , 
            RetryOrAbortFunc(() => { QuestsEnd(battleHistoryId, bonusSpeed, bonusNoDie, bonusMassDefeat, bonusSkillFinish, clearedTime, defeatedEnemies, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void QuestsStatus(Action<QuestStatusResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, QuestStatusResponse>("/api/quests/status.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { QuestsStatus(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void QuestsRetire(int battleHistoryId, bool exp, Action<QuestsRetireResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new QuestsBattleHistoryRequest();
        request.SetParam(battleHistoryId, exp);

        var coroutine = SendRequest<QuestsBattleHistoryRequest, QuestsRetireResponse>("/api/quests/retire.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { QuestsRetire(battleHistoryId, exp, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void QuestsResume(int battleHistoryId, Action<QuestsContinueResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new QuestsBattleHistoryRequest();
        request.SetParam(battleHistoryId, false);

        var coroutine = SendRequest<QuestsBattleHistoryRequest, QuestsContinueResponse>("/api/quests/resume.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { QuestsResume(battleHistoryId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void QuestsAbort(Action<EmptyResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, EmptyResponse>("/api/quests/abort.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { QuestsAbort(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void QuestsReset(int battleHistoryId, Action<QuestsResetResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new QuestsBattleHistoryRequest();
        request.SetParam(battleHistoryId, false);

        var coroutine = SendRequest<QuestsBattleHistoryRequest, QuestsResetResponse>("/api/quests/reset.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { QuestsReset(battleHistoryId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void QuestsContinue(int battleHistoryId, Action<QuestsContinueResponse> callbackFunc, Action notCrystalFunc, Action abortFunc = null)
    {
        var request = new QuestsBattleHistoryRequest();
        request.SetParam(battleHistoryId, false);

        var coroutine = SendRequest<QuestsBattleHistoryRequest, QuestsContinueResponse>("/api/quests/continue.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { QuestsContinue(battleHistoryId, callbackFunc, notCrystalFunc, abortFunc); }, abortFunc, notCrystalFunc, 701)
        );
        StartCoroutine(coroutine);
    }

    public void QuestsLose(int battleHistoryId, Action<QuestsLoseResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new QuestsBattleHistoryRequest();
        request.SetParam(battleHistoryId, false);

        var coroutine = SendRequest<QuestsBattleHistoryRequest, QuestsLoseResponse>("/api/quests/lose.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { QuestsLose(battleHistoryId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }
    
    public void QuestsSectionComplete(Action<QuestsSectionCompleteResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, QuestsSectionCompleteResponse>("/api/quests/section_complete.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { QuestsSectionComplete(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void PartyInfoAll(Action<Party[]> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, UnitListResponse>("/api/units/list.mpac", EMPTY_REQUEST_WITH_SIGN,
            (UnitListResponse unitRes) =>
            {
                Unit[] units = unitRes.Data.UnitList.ToUnits();

                PartyList(
                    (PartyListResponse partyRes) =>
                    {
                        Party[] parties = partyRes.Data.ToParties(
                            (int unitId) => { return Array.Find(units, u => u.ID == unitId); }
                        );

                        callbackFunc.Invoke(parties);
                    }
                );
            }

            , RetryOrAbortFunc(() => { PartyInfoAll(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void PartyList(Action<PartyListResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, PartyListResponse>("/api/parties/list.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { PartyList(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void PartyOrganize(Party party, Action<PartyOrganizeResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new PartyOrganizeRequest();
        request.SetParam(party.Index, party.GetMemberIDs());

        var coroutine = SendRequest<PartyOrganizeRequest, PartyOrganizeResponse>("/api/parties/organize.mpac", request,
            (PartyOrganizeResponse res) =>
            {
                callbackFunc.Invoke(res);

                DataManager.Instance.ClearPartyListCache();
				DataManager.Instance.ClearUnitListCache();
            }
            , RetryOrAbortFunc(() => { PartyOrganize(party, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void UnitList(Action<UnitListResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, UnitListResponse>("/api/units/list.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { UnitList(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void UnitEquip(int unitId, int itemId, Action<UnitEquipResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new UnitEquipRequest();
        request.SetParam(unitId, itemId);

        var coroutine = SendRequest<UnitEquipRequest, UnitEquipResponse>("/api/units/equip.mpac", request,
            (UnitEquipResponse res) =>
            {
                var unitInfo = res.Data.Unit;
                if (unitInfo.WeaponInfo.UnitId <= 0)
                {
                    if (unitInfo.Id <= 0)
                    {
                        throw new ApplicationError( "ユニットIDが取得できませんでした。" + " id: " + unitInfo.Id);
                    }

                    unitInfo.WeaponInfo.UpdateUnitId(unitInfo.Id);
                }

                callbackFunc.Invoke(res);

                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();
                DataManager.Instance.ClearWeaponListCache();
            }
            , RetryOrAbortFunc(() => { UnitEquip(unitId, itemId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void UnitUnequip(int unitId, Action<UnitEquipResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new UnitEquipRequest();
        request.SetParam(unitId, null);

        var coroutine = SendRequest<UnitEquipRequest, UnitEquipResponse>("/api/units/equip.mpac", request,
            (UnitEquipResponse res) =>
            {
                callbackFunc.Invoke(res);

                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();
                DataManager.Instance.ClearWeaponListCache();
            }
            , RetryOrAbortFunc(() => { UnitUnequip(unitId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void UnitEnhanceWithUnits(int targetUnitID, int[] materialUnitIDs,
        Action<UnitEnhanceResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new UnitEnhanceRequest();
        request.SetParam(targetUnitID, 1, materialUnitIDs, null);
        
        var coroutine = SendRequest<UnitEnhanceRequest, UnitEnhanceResponse>("/api/units/enhance.mpac", request,
            (UnitEnhanceResponse res) =>
            {
                callbackFunc.Invoke(res);

                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();
            }
            , RetryOrAbortFunc(() => { UnitEnhanceWithUnits(targetUnitID, materialUnitIDs, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void UnitEnhanceWithElements(int targetUnitID, ElementPieces elements, 
        Action<UnitEnhanceResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new UnitEnhanceRequest();
        request.SetParam(targetUnitID, 2, null, elements);

        var coroutine = SendRequest<UnitEnhanceRequest, UnitEnhanceResponse>("/api/units/enhance.mpac", request,
            (UnitEnhanceResponse res) =>
            {
                callbackFunc.Invoke(res);

                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();
            }
            , RetryOrAbortFunc(() => { UnitEnhanceWithElements(targetUnitID, elements, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void UnitRetire(int[] retireUnitIDs, int gold , Action<UnitRetireResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new UnitRetireRequest();
        request.SetParam(retireUnitIDs, gold);
        
        var coroutine = SendRequest<UnitRetireRequest, UnitRetireResponse>("/api/units/retire.mpac", request,
            (UnitRetireResponse res) =>
            {
                callbackFunc.Invoke(res);

                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();
            }
            , RetryOrAbortFunc(() => { UnitRetire(retireUnitIDs, gold, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void UnitEvolve(int unitId, string mstEvolveRecipeCode
        , Action<UnitEvolveResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new UnitEvolveRequest();
        request.SetParam(unitId, mstEvolveRecipeCode);

        var coroutine = SendRequest<UnitEvolveRequest, UnitEvolveResponse>("/api/units/evolve.mpac", request,
            (UnitEvolveResponse res) =>
            {
                callbackFunc.Invoke(res);

                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();
            }
            , RetryOrAbortFunc(() => { UnitEvolve(unitId, mstEvolveRecipeCode, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void UnitProtect(int unitId, bool isProtect, Action<UnitProtectResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new UnitProtectRequest();
        request.SetParam(unitId, isProtect);

        var coroutine = SendRequest<UnitProtectRequest, UnitProtectResponse>("/api/units/protect.mpac", request,
            (UnitProtectResponse res) =>
            {
                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();

                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { UnitProtect(unitId, isProtect, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void ReinforcementsList(Action<ReinforcementsListResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, ReinforcementsListResponse>("/api/reinforcements/list.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { ReinforcementsList(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void ReinforcementsHistories(Action<ReinforcementsHistoriesResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, ReinforcementsHistoriesResponse>("/api/reinforcements/histories.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { ReinforcementsHistories(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void ReinforcementsSet(int unitId, Action<ReinforcementsSetResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new ReinforcementsSetRequest();
        request.SetParam(unitId, null);

        var coroutine = SendRequest<ReinforcementsSetRequest, ReinforcementsSetResponse>("/api/reinforcements/set.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { ReinforcementsSet(unitId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void ReinforcementsProtect(int supportUserId, bool isProtect, Action<ReinforcementsProtectResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new ReinforcementsProtectRequest();
        request.SetParam(supportUserId, isProtect);

        var coroutine = SendRequest<ReinforcementsProtectRequest, ReinforcementsProtectResponse>("/api/reinforcements/protect.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { ReinforcementsProtect(supportUserId, isProtect, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void WeaponsList(Action<WeaponsListResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, WeaponsListResponse>("/api/weapons/list.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { WeaponsList(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void WeaponsEquippedList(Action<WeaponsEquippedListResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, WeaponsEquippedListResponse>("/api/weapons/equipped_list.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { WeaponsEquippedList(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void WeaponsEnhanceWithWeapons(int targetWeaponID, int[] materialWeaponIDs,
        Action<WeaponsEnhanceResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new WeaponsEnhanceRequest();
        request.SetParam(targetWeaponID, 1, materialWeaponIDs, null);

        var coroutine = SendRequest<WeaponsEnhanceRequest, WeaponsEnhanceResponse>("/api/weapons/enhance.mpac", request,
            (WeaponsEnhanceResponse res) =>
            {
                callbackFunc.Invoke(res);

                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();
                DataManager.Instance.ClearWeaponListCache();
            }
            , RetryOrAbortFunc(() => { WeaponsEnhanceWithWeapons(targetWeaponID, materialWeaponIDs, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }
    
    public void WeaponsEnhanceWithElements(int targetWeaponID, ElementPieces elementPieces,
        Action<WeaponsEnhanceResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new WeaponsEnhanceRequest();
        request.SetParam(targetWeaponID, 2, null, elementPieces);

        var coroutine = SendRequest<WeaponsEnhanceRequest, WeaponsEnhanceResponse>("/api/weapons/enhance.mpac", request,
            (WeaponsEnhanceResponse res) =>
            {
                callbackFunc.Invoke(res);
                
                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();
                DataManager.Instance.ClearWeaponListCache();
            }
            , RetryOrAbortFunc(() => { WeaponsEnhanceWithElements(targetWeaponID, elementPieces, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }
    
    public void WeaponsSell(int[] targetWeaponIDs, int gold, Action<WeaponsSellResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new WeaponsSellRequest();
        request.SetParam(targetWeaponIDs, gold);

        var coroutine = SendRequest<WeaponsSellRequest, WeaponsSellResponse>("/api/weapons/sell.mpac", request,
            (WeaponsSellResponse res) =>
            {
                DataManager.Instance.ClearWeaponListCache();

                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { WeaponsSell(targetWeaponIDs, gold, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void Gacha(
        string gachaType, string mstGachaCode, int drawType, int request_price, bool useItem, 
        Action<GachaResponse> callbackFunc, Action notCrystalFunc, Action abortFunc = null
        )
    {
        var request = new GachaRequest();
        request.SetParam(mstGachaCode, drawType, request_price, useItem);

        // url を実行する gachaType によって変更 "unit", "friend", "weapon", "event", "special"
        string url = string.Format("/api/gachas/{0}.mpac", gachaType);

        var coroutine = SendRequest<GachaRequest, GachaResponse>(url, request,
            (GachaResponse res) =>
            {
                callbackFunc.Invoke(res);

                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();
                DataManager.Instance.ClearWeaponListCache();
            }
            , RetryOrAbortFunc(() => { this.Gacha(gachaType, mstGachaCode, drawType, request_price, useItem, callbackFunc, notCrystalFunc, abortFunc); }, abortFunc,
            notCrystalFunc, 701)
        );
        StartCoroutine(coroutine);
    }

    public void GachasPrizeRateMap(string gachaCode, Action<GachasPrizeRateMapResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new GachasPrizeRateMapRequest();
        request.SetParam(gachaCode);

        var coroutine = SendRequest<GachasPrizeRateMapRequest, GachasPrizeRateMapResponse>("/api/gachas/prize_rate_map.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { GachasPrizeRateMap(gachaCode, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void GachasBoxPrizeList(string gachaCode, Action<GachasBoxPrizeListResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new GachasBoxPrizeListRequest();
        request.SetParam(gachaCode);

        var coroutine = SendRequest<GachasBoxPrizeListRequest, GachasBoxPrizeListResponse>("/api/gachas/box_prize_list.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { GachasBoxPrizeList(gachaCode, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void GachasResetGainedBoxPrize(string gachaCode, Action<GachasResetGainedBoxPrizesResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new GachasBoxPrizeResetRequest();
        request.SetParam(gachaCode);

        var coroutine = SendRequest<GachasBoxPrizeResetRequest, GachasResetGainedBoxPrizesResponse>("/api/gachas/reset_gained_box_prizes.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { GachasResetGainedBoxPrize(gachaCode, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void FriendsFriends(Action<FriendsFriendsResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, FriendsFriendsResponse>("/api/friends/friends.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { FriendsFriends(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void FriendsOffereds(Action<FriendsOfferedsResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, FriendsOfferedsResponse>("/api/friends/offereds.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { FriendsOffereds(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void FriendsSendFriendOffer(int targetUserId, Action<FriendsSendFriendOfferResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new FriendsActionRequest();
        request.SetParam(targetUserId);

        var coroutine = SendRequest<FriendsActionRequest, FriendsSendFriendOfferResponse>("/api/friends/send_friend_offer.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { FriendsSendFriendOffer(targetUserId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void FriendsApproveOffer(int offeredUserId, Action<FriendsApproveOfferResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new FriendsActionRequest();
        request.SetParam(offeredUserId);

        var coroutine = SendRequest<FriendsActionRequest, FriendsApproveOfferResponse>("/api/friends/approve_offer.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { FriendsApproveOffer(offeredUserId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void FriendsRejectOffer(int offeredUserId, Action<FriendsRejectOfferResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new FriendsActionRequest();
        request.SetParam(offeredUserId);

        var coroutine = SendRequest<FriendsActionRequest, FriendsRejectOfferResponse>("/api/friends/reject_offer.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { FriendsRejectOffer(offeredUserId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void FriendsRejectFriend(int friendUserId, Action<FriendsRejectFriendResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new FriendsActionRequest();
        request.SetParam(friendUserId);

        var coroutine = SendRequest<FriendsActionRequest, FriendsRejectFriendResponse>("/api/friends/reject_friend.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { FriendsRejectFriend(friendUserId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void FriendsSearch(string knightsId, Action<FriendsSearchResponse> callbackFunc, Action notFoundFunc, Action abortFunc = null)
    {
        var request = new FriendsSearchRequest();
        request.SetParam(knightsId);

        var coroutine = SendRequest<FriendsSearchRequest, FriendsSearchResponse>("/api/friends/search.mpac", request,
            (FriendsSearchResponse res) =>
            {
                res.Data.UserId = res.Data.ReinforcementUnit.UserId;
                callbackFunc.Invoke(res);
            }
            ,
            (string errMsg, int errCode) =>
            {
                // 存在しないknightID
                if (errCode == 406)
                {
                    notFoundFunc.Invoke();
                }
                else
                {
                    Action<string, int> retry = RetryOrAbortFunc(() => { FriendsSearch(knightsId, callbackFunc, notFoundFunc, abortFunc); }, abortFunc);
                    retry.Invoke(errMsg, errCode);
                }
            }
            , false
        );
        StartCoroutine(coroutine);
    }

    public void FriendsProtect(int friendUserId, bool isProtect, Action<FriendsProtectResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new FriendsProtectRequest();
        request.SetParam(friendUserId, isProtect);

        var coroutine = SendRequest<FriendsProtectRequest, FriendsProtectResponse>("/api/friends/protect.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { FriendsProtect(friendUserId, isProtect, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void FriendsInviteCode(string inviteCode, Action<EmptyResponse> callbackFunc, Action<string, int> notFoundFunc, Action abortFunc = null)
    {
        var request = new FriendsInviteCodeRequest();
        request.SetParam(inviteCode);

        var coroutine = SendRequest<FriendsInviteCodeRequest, EmptyResponse>("/api/friends/invite_code.mpac", request,
            callbackFunc,
            (string errMsg, int errCode) =>
            {
                // 存在しないinviteCode
                if (400 <= errCode && errCode <= 499)
                {
                    notFoundFunc(errMsg, errCode);
                }
                else
                {
                    Action<string, int> retry = RetryOrAbortFunc(() => { FriendsInviteCode(inviteCode, callbackFunc, notFoundFunc, abortFunc); }, abortFunc);
                    retry.Invoke(errMsg, errCode);
                }
            }
            , false
        );
        StartCoroutine(coroutine);
    }

    public void PresentBoxesList(Action<PresentBoxesListResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, PresentBoxesListResponse>("/api/present_boxes/list.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { PresentBoxesList(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void PresentBoxesReceive(int presentId, Action<PresentBoxesReceiveResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new PresentBoxesReceiveRequest();
        request.SetParam(presentId);

        var coroutine = SendRequest<PresentBoxesReceiveRequest, PresentBoxesReceiveResponse>("/api/present_boxes/receive.mpac", request,
            (PresentBoxesReceiveResponse res) =>
            {
                DataManager.Instance.ClearPrincessStorehouseCache();
                DataManager.Instance.ClearWeaponListCache();

                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { PresentBoxesReceive(presentId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void PresentBoxesRemove(int presentId, Action<PresentBoxesRemoveResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new PresentBoxesRemoveRequest();
        request.SetParam(presentId);

        var coroutine = SendRequest<PresentBoxesRemoveRequest, PresentBoxesRemoveResponse>("/api/present_boxes/remove.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { PresentBoxesRemove(presentId, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }


    public void PresentBoxesBulkReceiveFromLatest(Action<PresentBoxesBulkReceiveFromLatestResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, PresentBoxesBulkReceiveFromLatestResponse>("/api/present_boxes/bulk_receive_from_latest.mpac", EMPTY_REQUEST_WITH_SIGN,
            (PresentBoxesBulkReceiveFromLatestResponse res) =>
            {
                DataManager.Instance.ClearPrincessStorehouseCache();

                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { PresentBoxesBulkReceiveFromLatest(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void PresentBoxesRemoveAll(Action<PresentBoxesRemoveAllResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, PresentBoxesRemoveAllResponse>("/api/present_boxes/remove_all.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { PresentBoxesRemoveAll(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void ShopsList(Action<ShopsListResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, ShopsListResponse>("/api/shops/list.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { ShopsList(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void ShopsPurchase(string shopItemCode, Action<ShopsPurchaseResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new ShopsPurchaseRequest();
        request.SetParam(shopItemCode);

        var coroutine = SendRequest<ShopsPurchaseRequest, ShopsPurchaseResponse>("/api/shops/purchase.mpac", request,
            (ShopsPurchaseResponse res) =>
            {
                DataManager.Instance.ClearPrincessStorehouseCache();

                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { ShopsPurchase(shopItemCode, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void ShopsPreparePayment(string mstShopCode, int age, Action<ShopsPreparePaymentResponse> callbackFunc, Action<string, int> limitOverFunc, Action abortFunc = null)
    {
        var request = new ShopsPreparePaymentRequest();
        request.SetParam(mstShopCode, age);

        var coroutine = SendRequest<ShopsPreparePaymentRequest, ShopsPreparePaymentResponse>("/api/shops/prepare_payment.mpac", request,
            callbackFunc,
            (string errMsg, int errCode) =>
            {
                // 購入回数が上限に達している
                if (errCode == 610)
                {
                    limitOverFunc(errMsg, errCode);
                }
                else
                {
                    Action<string, int> retry = RetryOrAbortFunc(() => { ShopsPreparePayment(mstShopCode, age, callbackFunc, limitOverFunc, abortFunc); }, abortFunc);
                    retry.Invoke(errMsg, errCode);
                }
            }
            , false
        );
        StartCoroutine(coroutine);
    }

    public void ShopsAfterPayment(string mstShopCode, string purchaseToken, byte[] reciptDataIOS
        , string reciptDataAndroid, Action<ShopsAfterPaymentResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new ShopsAfterPaymentRequest();
        request.SetParam(mstShopCode, purchaseToken, reciptDataIOS, reciptDataAndroid);

        var coroutine = SendRequest<ShopsAfterPaymentRequest, ShopsAfterPaymentResponse>("/api/shops/after_payment.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { ShopsAfterPayment(mstShopCode, purchaseToken, reciptDataIOS, reciptDataAndroid, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void TransfersInfo(Action<TransfersInfoResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, TransfersInfoResponse>("/api/transfers/info.mpac", EMPTY_REQUEST_WITH_SIGN,
            callbackFunc
            , RetryOrAbortFunc(() => { TransfersInfo(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void TransfersIssue(string password, Action<TransfersIssueResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new TransfersIssueRequest();
        request.SetParam(password);

        var unziped = Zip.Unzip(request.Data.ZippedData, (string)ClientInfo.UserToken);
        var coroutine = SendRequest<TransfersIssueRequest, TransfersIssueResponse>("/api/transfers/issue.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { TransfersIssue(password, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void TransfersTransfer(string transferCode, string password, Action<TransfersTransferResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new TransfersTransferRequest();
        request.SetParam(transferCode, password);

        var coroutine = SendRequest<TransfersTransferRequest, TransfersTransferResponse>("/api/transfers/transfer.mpac", request,
            (TransfersTransferResponse res) =>
            {
                UnityEngine.Debug.Log("*** Update UserToken");
                ClientInfo.UserToken.Value = res.Data.UserToken;
                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { TransfersTransfer(transferCode, password, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void OptionsSerialCode(string serialCode, Action<OptionsSerialCodeResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new OptionsSerialCodeRequest();
        request.SetParam(serialCode);

        var coroutine = SendRequest<OptionsSerialCodeRequest, OptionsSerialCodeResponse>("/api/options/serial_code.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { OptionsSerialCode(serialCode, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void OptionsPush(bool isPushRequire, string pushToken, Action<OptionsPushResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new OptionsPushRequest();
        request.SetParam(isPushRequire, pushToken);

        var coroutine = SendRequest<OptionsPushRequest, OptionsPushResponse>("/api/options/push.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { OptionsPush(isPushRequire, pushToken, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }
    
    public void TutorialsAddTicket(Tutorial.Phase phase, Action<TutorialsAddTicketResponse> callbackFunc, Action abortFunc = null)
    {
        var request = new TutorialsAddTicketRequest();
        request.SetParam(phase);  // ピックアップガチャ（奇跡の欠片10回引き＝18）or（女王の箱11回引き＝23）のステート

        var coroutine = SendRequest<TutorialsAddTicketRequest, TutorialsAddTicketResponse>("/api/tutorials/add_ticket.mpac", request,
            callbackFunc
            , RetryOrAbortFunc(() => { TutorialsAddTicket(phase, callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    public void TutorialsComplete(Action<TutorialsCompleteResponse> callbackFunc, Action abortFunc = null)
    {
        var coroutine = SendRequest<EmptyRequestWithSign, TutorialsCompleteResponse>("/api/tutorials/complete.mpac", EMPTY_REQUEST_WITH_SIGN,
            (TutorialsCompleteResponse res) =>
            {
                DataManager.Instance.ClearRumorQuestCache();

                callbackFunc.Invoke(res);
            }
            , RetryOrAbortFunc(() => { TutorialsComplete(callbackFunc, abortFunc); }, abortFunc)
        );
        StartCoroutine(coroutine);
    }

    #endregion


    #region Web API [DEBUG]

    public void DebugAddUnits(string unitCode, Action<DebugAddUnitsResponse> callbackFunc)
    {
        var request = new DebugAddUnitsRequest();
        request.SetParam(unitCode);

        var coroutine = SendRequest<DebugAddUnitsRequest, DebugAddUnitsResponse>("/api/debugs/add_units.mpac", request,
            callbackFunc
            , (string msg, int code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "ユニットが付与できませんでした。", null); }
            , false
        );
        StartCoroutine(coroutine);
    }

    public void DebugAddItem(string itemCode, Action<DebugAddItemsResponse> callbackFunc)
    {
        var request = new DebugAddItemsRequest();
        request.SetParam(itemCode);

        var coroutine = SendRequest<DebugAddItemsRequest, DebugAddItemsResponse>("/api/debugs/add_items.mpac", request,
            (DebugAddItemsResponse res) =>
            {
                callbackFunc.Invoke(res);

                DataManager.Instance.ClearWeaponListCache();
            }
            , (string msg, int code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "Itemが付与できませんでした。", null); }
            , false
        );
        StartCoroutine(coroutine);
    }

    public void DebugUpdateUser(int gold, int level, int stamina, int purchasedCrystal, int nonPurchasedCrystal, int eventPoint, int friendPoint, Action<DebugUpdateUserResponse> callbackFunc)
    {
        var request = new DebugUpdateUserRequest();
        request.SetParam(gold, level, stamina, purchasedCrystal, nonPurchasedCrystal, eventPoint, friendPoint);

        var coroutine = SendRequest<DebugUpdateUserRequest, DebugUpdateUserResponse>("/api/debugs/update_user.mpac", request,
            callbackFunc
            , (string msg, int code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "ユーザ情報が更新できませんでした。", null); }
            , false
        );
        StartCoroutine(coroutine);
    }

    public void DebugUpdateUserLoginBonus(int loginDays, Action<DebugUpdateUserResponse> callbackFunc)
    {
        var request = new DebugUpdateUserLoginBonusRequest();
        request.SetParam(loginDays);

        var coroutine = SendRequest<DebugUpdateUserLoginBonusRequest, DebugUpdateUserResponse>("/api/debugs/update_user.mpac", request,
            callbackFunc
            ,
            (string msg, int code) =>
            {
                ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "ユーザ情報が更新できませんでした。", null);
            }, false
        );
        StartCoroutine(coroutine);
    }

    public void DebugAddElementPieces(ElementPieces elementPieces, Action<EmptyResponse> callbackFunc)
    {
        var request = new DebugAddElementPiecesRequest();
        request.SetParam(elementPieces);

        var coroutine = SendRequest<DebugAddElementPiecesRequest, EmptyResponse>("/api/debugs/add_element_pieces.mpac", request,
            callbackFunc
            ,
            (string msg, int code) =>
            {
                ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "属性のかけらが付与できませんでした。", null);
            }, false
        );
        StartCoroutine(coroutine);
    }

    public void DebugOpenAllQuests(int questType, Action<DebugOpenAllQuestsResponse> callbackFunc)
    {
        var request = new DebugOpenAllQuestsRequest();
        request.SetParam(questType);

        var coroutine = SendRequest<DebugOpenAllQuestsRequest, DebugOpenAllQuestsResponse>("/api/debugs/open_all_quests.mpac", request,
            callbackFunc
            ,
            (string msg, int code) =>
            {
                ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "クエストが更新できませんでした。", null);
            }, false
        );
        StartCoroutine(coroutine);
    }

    public void DebugSetUnitsLv(int unitId, int level, Action<DebugSetUnitsLvResponse> callbackFunc)
    {
        var request = new DebugSetUnitsLvRequest();
        request.SetParam(unitId, level);

        var coroutine = SendRequest<DebugSetUnitsLvRequest, DebugSetUnitsLvResponse>("/api/debugs/set_units_lv.mpac", request,
            (DebugSetUnitsLvResponse res) =>
            {
                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();

                callbackFunc.Invoke(res);
            }
            ,
            (string msg, int code) =>
            {
                ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "クエストが更新できませんでした。", null);
            }, false
        );
        StartCoroutine(coroutine);
    }

    public void DebugSetWeaponsLv(int unitId, int level, Action<DebugSetWeaponsLvResponse> callbackFunc)
    {
        var request = new DebugSetWeaponsLvRequest();
        request.SetParam(unitId, level);

        var coroutine = SendRequest<DebugSetWeaponsLvRequest, DebugSetWeaponsLvResponse>("/api/debugs/set_weapons_lv.mpac", request,
            (DebugSetWeaponsLvResponse res) =>
            {
                DataManager.Instance.ClearPartyListCache();
                DataManager.Instance.ClearUnitListCache();
                DataManager.Instance.ClearWeaponListCache();

                callbackFunc.Invoke(res);
            }
            ,
            (string msg, int code) =>
            {
                ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "武器が更新できませんでした。", null);
            }, false
        );
        StartCoroutine(coroutine);
    }

    public void DebugQuestStart(string[] mstUnitCodes, string reinforcementCode, string mstQuestCode
 , Action<QuestStartResponse> callbackFunc)
    {
        var request = new DebugQuestStartRequest();
        request.SetParam(mstUnitCodes, reinforcementCode, mstQuestCode);

        var coroutine = SendRequest<DebugQuestStartRequest, QuestStartResponse>("/api/debugs/quest_start.mpac", request,
            callbackFunc
            ,
            (string msg, int code) =>
            {
                ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "クエスト開始できませんでした。", null);
            }, false
        );
        StartCoroutine(coroutine);
    }

    public void DebugAddEvolveRecipeMaterials(string mstEvolveRecipeCode, Action<EmptyResponse> callbackFunc)
    {
        var request = new DebugAddEvolveRecipeMaterialsRequest();
        request.SetParam(mstEvolveRecipeCode);

        var coroutine = SendRequest<DebugAddEvolveRecipeMaterialsRequest, EmptyResponse>("/api/debugs/add_evolve_recipe_materials.mpac", request,
            callbackFunc
          , (string msg, int code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "進化素材が付与できませんでした", null); }, false);

        StartCoroutine(coroutine);
    }

    public void DebugAddEvolveMaterials(EvolveMaterials materials, Action<EmptyResponse> callbackFunc)
    {
        var request = new DebugAddEvolveMaterialsRequest();
        request.SetParam(materials);

        var coroutine = SendRequest<DebugAddEvolveMaterialsRequest, EmptyResponse>("/api/debugs/add_evolve_materials.mpac", request,
              callbackFunc
          , (string msg, int code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "進化素材が付与できませんでした", null); }, false);
        StartCoroutine(coroutine);
    }

    #endregion


    #region Network

    private Action<string, int> DefaultErrorFunc(Action retryFunc = null)
    {
        return (errorMessage, code) =>
        {
            ErrorDialog.OpenErrorDialog(
                gameObject,
                System.Uri.UnescapeDataString("%E3%82%B5%E3%83%BC%E3%83%90%E3%83%BC%E3%82%A8%E3%83%A9%E3%83%BC"),
                string.Format(System.Uri.UnescapeDataString("%E3%82%B5%E3%83%BC%E3%83%90%E3%81%A8%E3%81%AE%E9%80%9A%E4%BF%A1%E3%81%A7%E3%82%A8%E3%83%A9%E3%83%BC%E3%81%8C%E7%99%BA%E7%94%9F%E3%81%97%E3%81%BE%E3%81%97%E3%81%9F%E3%80%82%0A%E3%82%A8%E3%83%A9%E3%83%BC%E5%86%85%E5%AE%B9%3A%20%7B0%7D%0A(%E3%82%B3%E3%83%BC%E3%83%89%3A%20%7B1%7D)"), errorMessage, code),
                retryFunc
            );
        };
    }

    private Action<string, int> RetryOrAbortFunc(Action retryFunc, Action abortFunc)
    {
        return (errorMessage, code) =>
        {
            ErrorDialog.OpenRetryOrAbortDialog(
                gameObject,
                System.Uri.UnescapeDataString("%E3%82%B5%E3%83%BC%E3%83%90%E3%83%BC%E3%82%A8%E3%83%A9%E3%83%BC"),
                string.Format(System.Uri.UnescapeDataString("%E3%82%B5%E3%83%BC%E3%83%90%E3%81%A8%E3%81%AE%E9%80%9A%E4%BF%A1%E3%81%A7%E3%82%A8%E3%83%A9%E3%83%BC%E3%81%8C%E7%99%BA%E7%94%9F%E3%81%97%E3%81%BE%E3%81%97%E3%81%9F%E3%80%82%0A%E3%82%A8%E3%83%A9%E3%83%BC%E5%86%85%E5%AE%B9%3A%20%7B0%7D%0A(%E3%82%B3%E3%83%BC%E3%83%89%3A%20%7B1%7D)"), errorMessage, code),
                retryFunc,
                abortFunc
            );
        };
    }

    private Action<string, int> RetryOrAbortFunc(Action retryFunc, Action abortFunc, Action ErrorFunc, int errorno)
    {
        return (errorMessage, code) =>
        {
            if (errorno == code)
            {
                ErrorFunc();
            }
            else
            {
                ErrorDialog.OpenRetryOrAbortDialog(
                    gameObject,
                    System.Uri.UnescapeDataString("%E3%82%B5%E3%83%BC%E3%83%90%E3%83%BC%E3%82%A8%E3%83%A9%E3%83%BC"),
                    string.Format(System.Uri.UnescapeDataString("%E3%82%B5%E3%83%BC%E3%83%90%E3%81%A8%E3%81%AE%E9%80%9A%E4%BF%A1%E3%81%A7%E3%82%A8%E3%83%A9%E3%83%BC%E3%81%8C%E7%99%BA%E7%94%9F%E3%81%97%E3%81%BE%E3%81%97%E3%81%9F%E3%80%82%0A%09%E3%82%A8%E3%83%A9%E3%83%BC%E5%86%85%E5%AE%B9%3A%20%7B0%7D%0A%09(%E3%82%B3%E3%83%BC%E3%83%89%3A%20%7B1%7D)"), errorMessage, code),
                    retryFunc,
                    abortFunc
                    );
            }
        };
    }

    // TReq: Request Type
    protected virtual IEnumerator SendRequest<TReq, TRes>(string path, TReq param, Action<TRes> callback, Action<string, int> errorFunc, bool silently = false)
        where TReq : APIRequest
        where TRes : APIResponse
    {
        if (!silently)
        {
            ShowConnecting();
        }

        string stackTrace = Environment.StackTrace;


        // create request param
        if (param is APIRequestWithSign)
        {
            (param as APIRequestWithSign).SetSignature();
        }

        ObjectPacker packer = new ObjectPacker(true);
        byte[] body = packer.Pack(param);

        var headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/x-mpac";

        string requestUrl = ServerInfo.APIHost + path;


        byte[] bytes = null;
        string errorMsg = string.Empty;
        int errorCount = 0;
        int MAX_ERROR_COUNT = 3;

        TRes res = null;
        while (true) {
            using (WWW www = new WWW(requestUrl, body, headers))
            {
                Debug.Log(string.Format("API call url: {0}, param = {1}", requestUrl, headers));

                yield return www;

                while (!www.isDone)
                {
                    yield return www;
                }

                if (!string.IsNullOrEmpty(www.error))
                {
                    errorCount++;
                    errorMsg = www.error;
                    
                    // The status request blocks, so it runs on a worker thread while frames go on.
                    int http_error_status = 0;
                    bool statusDone = false;
                    Loom.RunAsync(() => { http_error_status = GetHttpErrorStatus(www); statusDone = true; });
                    while (!statusDone)
                    {
                        yield return null;
                    }
                    if (http_error_status == 599)
                    {
                        CommonUIMain.GotoNextScene("Maintenance");
                        if (!silently)
                        {
                            HideConnecting();
                        }

                        yield break;
                    }

                    if (errorCount >= MAX_ERROR_COUNT)
                    {
                        break;
                    }

                    Debug.LogWarning("API Error(network) url: " + requestUrl + " error count: " + errorCount);
                    yield return new WaitForSeconds((float)((5 * (errorCount - 1))));
                    continue;
                }

                bytes = www.bytes;
            
                res = packer.Unpack<TRes>(bytes);

                if (res.head.status != 1 && 1000 <= res.head.error_code)
                {
                    errorCount++;
                    errorMsg = res.head.message;
                    if (errorCount >= MAX_ERROR_COUNT)
                    {
                        break;
                    }

                    Debug.LogWarning("API Error(network) url: " + requestUrl + " error count: " + errorCount);
                    yield return new WaitForSeconds((float)((5 * (errorCount - 1))));
                    continue;
                }

                break;
            }
        }

        if (errorCount >= MAX_ERROR_COUNT)
        {
            if (!silently)
            {
                HideConnecting();
            }
            string url = string.Format("{0}statuses/default_status.json?q={1}", ServerInfo.CDNHost, DateTime.Now.Ticks); ;
            SysLoad.Instance.DownloadText(url, (string json) =>
            {
                var serverState = new DefaultServerStatus(json);
                switch (serverState.server.status)
                {
                    case ServerStatus.Statuses.Running:
                        {
                            Debug.LogError(errorMsg);
                            Debug.LogError("*************************\n" +
                                           " API URL  : " + requestUrl + "\n" +
                                           " API Error : " + errorMsg + "\n" +
                                           "************************\n");

                            print("stack trace: " + stackTrace);
                            if (errorFunc != null)
                            {
                                errorFunc(errorMsg, -1);
                            }
                            else
                            {
                                print("stack trace: " + stackTrace);
                                throw new APIError("サーバがエラーを返しました。 path: " + path);
                            }
                        }
                        break;

                    case ServerStatus.Statuses.Maintenance:
                        {
                            // サーバーメンテナンス中はタイトルへと戻す
                            OkDialog.Open(
                                gameObject,
                                System.Uri.UnescapeDataString("%E3%82%B5%E3%83%BC%E3%83%90%E3%83%BC%E3%83%A1%E3%83%B3%E3%83%86%E3%83%8A%E3%83%B3%E3%82%B9%E4%B8%AD"),
                                System.Uri.UnescapeDataString("%E3%82%B5%E3%83%BC%E3%83%90%E3%83%BC%E3%83%A1%E3%83%B3%E3%83%86%E3%83%8A%E3%83%B3%E3%82%B9%E4%B8%AD%E3%81%A7%E3%81%99%E3%80%82%0A%E3%82%BF%E3%82%A4%E3%83%88%E3%83%AB%E7%94%BB%E9%9D%A2%E3%81%AB%E6%88%BB%E3%82%8A%E3%81%BE%E3%81%99%E3%80%82"),
                                () => { CommonUIMain.GotoNextScene("Title"); });
                        }
                        break;
                }
            }, null, 1, 5);

            yield break;
        }

        if (res.head.status != 1)
        {
            if (!silently)
            {
                HideConnecting();
            }

            Debug.Log( "*************************\n" +
                       " API URL  : " + requestUrl + "\n" +
                       " status : " + res.head.status + "\n" +
                       " error_code : " + res.head.error_code + "\n" +
                       " message : " + res.head.message + "\n" +
                       "************************\n");

            print("stack trace: " + stackTrace);

            if (res.head.error_code == 801)
            {
                #if !DEBUG

                // 新しいバージョンが配布された時はストアを開いてタイトルへ戻す
                Application.OpenURL((string)ServerInfo.URLs.GooglePlayStore);
                CommonUIMain.GotoNextScene("Title");
                if (!silently)
                {
                    HideConnecting();
                }

                yield break;
                #endif
            }

            if (errorFunc != null)
            {
                errorFunc(res.head.message, res.head.error_code);
                yield break;
            }

            throw new APIError("サーバがエラーを返しました。 path: " + path);
        }

        if (!silently)
        {
            HideConnecting();
        }

        if (res.head.server_time != null)
        {
            ServerDate.Instance.Adjust(res.head.server_time.ToDateTime());
        }

        // apiがバージョンを返却したら更新
        if(res.head.version != null) {
            ServerInfo.MasterVersion = res.head.version.master_version;
            ServerInfo.PeriodMasterVersion = res.head.version.period_master_version;
        }

        callback(res);
    }

    private int GetHttpErrorStatus(WWW www)
    {
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(ServerInfo.APIHost + "/" + "alive");
        req.Method = "GET";
        try
        {
            using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
            {
                int errorStatus = (int)response.StatusCode;
                Debug.Log("HTTP status code: " + errorStatus);

                return errorStatus;
            }
        }
        catch (WebException ex)
        {
            if (ex.Status == WebExceptionStatus.ProtocolError)
            {
                var response = ex.Response as HttpWebResponse;

                int errorStatus = (int)response.StatusCode;
                Debug.Log("HTTP exception http status: " + errorStatus);

                return errorStatus;
            }

            return -1;
        }
    }

    [Conditional("DEBUG")]
    private void SaveData(string apiDirection, string apiName, byte[] data)
    {
        // apiName編集
        apiName = apiName.Replace("/", "_");

        // save path編集
        string save_path = Application.temporaryCachePath + "/" + apiDirection + apiName + ".bin";

        // save開始
        using (FileStream stm = new FileStream(save_path, FileMode.Create))
        {
            stm.Write(data, 0, data.Length);
            stm.Close();
        }
    }

    private void ShowConnecting()
    {
        if (m_connecting == null)
        {
            var prefab = Resources.Load<GameObject>("UI/Common/Connecting/ConnectionPanel");
            m_connecting = Instantiate(prefab) as GameObject;
            m_connecting.transform.parent = gameObject.transform;
        }

        TweenManager.PlayTween(m_connecting, true, false);
    }

    private void HideConnecting()
    {
        m_connecting.SetActive(false);
    }

    #endregion
}
