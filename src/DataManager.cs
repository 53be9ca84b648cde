/*
 * Holds a scene-persistent singleton that fetches game data from Server.Instance and keeps it in
 * memory caches, so screens and popups can reuse results instead of requesting them again. Most
 * getters follow one pattern: if the cache field is null, chain one or more server requests, store
 * the result and invoke the callback; otherwise pass the cached value to the callback through
 * CallLater. Callers reset a cache with its Clear method to force a fresh fetch on the next getter
 * call. Rumor quests are kept per chapter and section in a RumorQuestCache, which
 * GetRumorQuestSectionList must fill before GetOriginalRumorQuestList can read it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Belrador.System.API;
using Belrador.System.API.Common;
using Belrador.System.Exception;
using Belrador.Extensions;


/// <summary>
/// Keeps quests grouped by section under a chapter/section string key, so rumor-quest lists can be
/// rebuilt without another server request.
/// </summary>
public class RumorQuestCache
{
    /// <summary>
    /// Each value is the array for one section as yielded by SectionEnumerator, keyed by GetKey.
    /// </summary>
    private Dictionary<string, Quest[]> m_cache = new Dictionary<string, Quest[]>();
    
    public RumorQuestCache()
    {
    }

    public bool Exist(int chapter, int section)
    {
        string key = GetKey(chapter, section);
        bool ret = m_cache.ContainsKey(key);
        return ret;
    }

    public bool Exist()
    {
        // True once at least one section has been saved; Clear makes it false again.
        return m_cache != null && 0 < m_cache.Count;
    }

    /// <summary>
    /// Splits the quests into sections and stores each under the key of its first quest; an
    /// existing key is overwritten after a warning is logged, so a repeated Save keeps the latest
    /// data.
    /// </summary>
    public void Save(Quest[] allQuests)
    {
        foreach (Quest[] section in allQuests.SectionEnumerator())
        {
            // The key comes from the first quest only, so every quest in one yielded section is
            // filed under that quest's chapter and section.
            Quest q = section[0];
            string key = GetKey(q.mstQuest.Chapter, q.mstQuest.Section);
            if(m_cache.ContainsKey(key) )
            {
                Debug.LogWarning("cache override : key = " + key + " value = " + section.ToStrings().Join(","));
            }
            m_cache[key] = section;
        }
    }

    public Quest[] Load(int chapter, int section)
    {
        string key = GetKey(chapter, section);
        // The dictionary indexer throws KeyNotFoundException for an uncached key, so callers check
        // Exist(chapter, section) first; the stored array itself is returned.
        return m_cache[key];
    }

    /// <summary>
    /// Concatenates every cached section into one new array, in the dictionary's enumeration order
    /// rather than sorted; gives an empty array when nothing is cached.
    /// </summary>
    public Quest[] Load()
    {
        List<Quest> quests = new List<Quest>();
        foreach (Quest[] section in m_cache.Values)
        {
            quests.AddRange(section);
        }
        return quests.ToArray();
    }

    public void Clear()
    {
        m_cache.Clear();
    }

    /// <summary>
    /// Pads both numbers to at least two digits and joins them with '#', e.g. chapter 3, section 7
    /// gives "03#07"; values above 99 keep all their digits.
    /// </summary>
    private string GetKey(int chapter, int section)
    {
        return string.Format("{0:00}#{1:00}", chapter, section);
    }
}



public class DataManager : MonoBehaviour
{
#region シングルトン実装
    static DataManager m_instance = null;

    private DataManager()
    {
    }

    public static DataManager Instance
    {
        get
        {
            // Looks first for an existing DataManager in the loaded scenes; only if none exists is
            // a new GameObject created and marked DontDestroyOnLoad so its caches survive scene
            // changes.
            if (m_instance == null)
            {
                m_instance = (DataManager)FindObjectOfType(typeof(DataManager));
                if (m_instance == null)
                {
                    GameObject gameObj = new GameObject ("_DataManager (Generated)");
                    m_instance = gameObj.AddComponent<DataManager>();
                    DontDestroyOnLoad (gameObj);
                }
            }
            return m_instance;
        }
    }
#endregion

#region キャッシュ
    public void ClearCacheTables()
    {
        // The create step must follow the drop so every local table exists again, now empty, for
        // later reads.
        LocalTableManager.Instance.DropAllTables();
        LocalTableManager.Instance.CreateAllTables();
    }
#endregion

#region ユーザー情報の取得
    private User m_user;         // ユーザー情報
    /// <summary>
    /// Filled by ReloadUser and read by GetTicketsCount; null until the first reload finishes.
    /// </summary>
    private Item[] m_items;

    public User User
    {
        get { return m_user; }
    }

    /// <summary>
    /// Chains three requests, user info, then the user's princess, then the item list, each started
    /// from the previous success callback. m_user is merged through User.UpdateInfo with its
    /// previous value, callback runs only after all three return, and abortFunc goes to every
    /// request.
    /// </summary>
    public void ReloadUser(Action<User> callback, Action abortFunc=null)
    {
        Server.Instance.UserInfo((
            (UserInfoResponse userRes) => {
                m_user = User.UpdateInfo(m_user, userRes.Data);
                Debug.Log("*** Updated user : " + m_user);

                Server.Instance.PrincessesLord((
                    (PrincessesLordResponse res) => {
                        Debug.Log("*** User's Princess : " + res.Data);
                        m_user.Princess = res.Data;

                        Server.Instance.ItemList((
                            (ItemListResponse itemRes) => {
                                Debug.Log("*** User's Item : " + itemRes.Data.ToStrings().Join(","));
                                m_items = itemRes.Data.ToItems();

                                // データが更新されたとき
                                callback(m_user);
                            }
                        ), abortFunc);
                    }
                    ), abortFunc);
            }
        ), abortFunc);

    }
#endregion

#region 回復アイテムポップアップで利用する
    /// <summary>
    /// Written only through SetPrincessStorehouseCache; GetPrincessStorehouse reads it but never
    /// fills it.
    /// </summary>
    private PrincessesStorehouseResponse.PrincessItemInfo[] m_princessStorehouseCache;

    public void ClearPrincessStorehouseCache()
    {
        m_princessStorehouseCache = null;
    }

    public void SetPrincessStorehouseCache(PrincessesStorehouseResponse.PrincessItemInfo[] items)
    {
        m_princessStorehouseCache = items;
    }

    /// <summary>
    /// Without a cache every call asks the server again and passes res.Data straight to the
    /// callback without storing it.
    /// </summary>
    public void GetPrincessStorehouse(Action<PrincessesStorehouseResponse.PrincessItemInfo[]> callback, Action abortFunc = null)
    {
        if( m_princessStorehouseCache == null )
        {
            Server.Instance.PrincessesStorehouse(
                (res) => {
                    callback(res.Data);
                }, abortFunc
            );
        }
        else
        {
            this.CallLater(
                () => {
                    callback(m_princessStorehouseCache);
                }
            );
        }
    }
#endregion

#region updatepartyポップアップで利用する

    // GetUnitsWithWeaponList() で使われるキャッシュ
    private Unit[] m_unitsWithWeaponCache;

    // GetWeaponList() で使われるキャッシュ
    private Weapon[] m_weaponListCache;

    /// <summary>
    /// camp画面でユニット情報を取得する際に使う。装備中の武器内容も含まれる
    /// </summary>
    public void GetUnitsWithWeaponList(Action<Unit[]> callback,Action abortFunc=null)
    {
        // GetCachedUnitsWithWeaponList already writes m_unitsWithWeaponCache before calling back,
        // so this assigns the same array.
        if( m_unitsWithWeaponCache == null  )
        {
            GetCachedUnitsWithWeaponList( (units) => {
                m_unitsWithWeaponCache = units;
                callback(m_unitsWithWeaponCache);
            },
            abortFunc );
        }
        else
        {
            this.CallLater(() => { callback(m_unitsWithWeaponCache); });
        }
    }

    /// <summary>
    /// 武器一覧ポップアップを使用した後に、キャッシュの掃除をするために使用する
    /// </summary>
    public void ClearUnitListCache()
    {
        // Also clears party info so the next unit or party fetch requests PartyList again; the
        // weapon list and party list caches are left untouched.
        m_unitsWithWeaponCache = null;
        ClearPartyInfoCache();
    }

    /// <summary>
    /// キャッシュを使って、ユニット情報（装備中の武器情報付き）を取得する。
    /// 呼び出しもとでキャッシュ処理をしない！
    /// </summary>
    private void GetCachedUnitsWithWeaponList(Action<Unit[]>callback, Action abortFunc)
    {
        // Runs unit list, equipped weapons and party info in sequence. Each unit gets the equipped
        // weapon whose UnitId equals its ID; units without a match keep their current Weapon. The
        // result is written to m_unitsWithWeaponCache even when GetPartyList is the caller.
        Server.Instance.UnitList(
            (res) => {
                Unit[] units = res.Data.UnitList.ToUnits();
                Server.Instance.WeaponsEquippedList(
                    (equippedRes) => {
                        GetPartyInfo(
                            (partyInfo) =>
                            {
                                foreach (var unit in units)
                                {
                                    var weaponInfo = Array.Find(equippedRes.Data.Weapons, (w) => w.UnitId == unit.ID);
                                    if (weaponInfo != null)
                                        unit.Weapon = weaponInfo.ToWeapon();
                                }

                                partyInfo.ToParties((partyUnitId) =>
                                    {
                                        return Array.Find(units, (u) => u.ID == partyUnitId);
                                    });

                                m_unitsWithWeaponCache = units;
                                callback(units);
                            }, abortFunc
                        );
                    }, abortFunc
                );
            }, abortFunc
        );
    }

    // GetPartyList() で使われるキャッシュ
    private Party[] m_partyCache;

    /// <summary>
    /// camp画面でユニット情報を取得する際に使う。装備中の武器内容、パーティー情報も含まれる
    /// </summary>
    public void GetPartyList(Action<Party[]> callback, Action abortFunc = null)
    {
        // Builds parties from a fresh unit fetch rather than from m_unitsWithWeaponCache, so units
        // are requested again whenever m_partyCache is null.
        if(m_partyCache == null)
        {
            GetCachedUnitsWithWeaponList(
                (units) =>
                {
                    GetPartyInfo((partyInfo) =>
                        {
                            // Each party unit ID is resolved through this lookup; an ID matching
                            // no unit yields null from Array.Find.
                            m_partyCache = partyInfo.ToParties((partyUnitId) =>
                                    {
                                        return Array.Find(units, (u) => u.ID == partyUnitId);
                                    });

                            callback(m_partyCache);
                        }, abortFunc);
                }, abortFunc);
        }
        else
        {
            this.CallLater(() => { callback(m_partyCache); });
        }
    }

    /// <summary>
    /// 装備変更をする際に強化画面に行く場合、呼び出し前にキャッシュを削除する
    /// </summary>
    public void ClearPartyListCache()
    {
        // Clearing party info too makes the rebuilt list use fresh PartyList data.
        m_partyCache = null;
        ClearPartyInfoCache();
    }

    // GetPartyInfo( callback ) で使われるキャッシュ
    PartyListResponse.PartyInfo[] m_partyInfoCache;

    /// <summary>
    /// PartyListAPIの情報を取得する
    /// </summary>
    private void GetPartyInfo(Action<PartyListResponse.PartyInfo[]> callback, Action abortFunc = null)
    {
        // Shared by the unit and party getters; stays cached until ClearUnitListCache or
        // ClearPartyListCache resets it.
        if (m_partyInfoCache == null)
        {
            Server.Instance.PartyList((partyListRes)=>
                {
                    m_partyInfoCache = partyListRes.Data;
                    callback(m_partyInfoCache);
                }, abortFunc);
        }
        else
        {
            this.CallLater(()=> { callback(m_partyInfoCache); });
        }
    }


    private void ClearPartyInfoCache()
    {
        m_partyInfoCache = null;
    }

    /// <summary>
    /// ユニットが保持している武器を一覧で取得する
    ///  { 未装備武器　＋ 装備中武器 }　を取得する
    /// </summary>
    public void GetWeaponList(Action<Weapon[]> callback, Action abortFunc = null)
    {
        // Reset only by ClearWeaponListCache; the unit and party Clear methods leave it in place.
        if (m_weaponListCache == null)
        {
            // Inventory weapons come first and equipped weapons second.
            Server.Instance.WeaponsList(
                    (res) =>
                    {
                        Weapon[] weaponsInInventory = Extensions.Convert(res.Data.Weapons, (
                            (WeaponInfo weaponInfo) =>
                            {
                                return weaponInfo.ToWeapon();
                            }));

                        Server.Instance.WeaponsEquippedList(
                            ( res2 ) =>
                            {
                                Weapon[] weaponsEquipped = Extensions.Convert(res2.Data.Weapons, (
                                    (WeaponInfo weaponInfo) =>
                                    {
                                        return weaponInfo.ToWeapon();
                                    }));

                                // Capacity is preset to the combined length; e.g. 5 inventory and
                                // 3 equipped weapons give indexes 0–4 from inventory and 5–7
                                // equipped.
                                var merged = new List<Weapon>(weaponsInInventory.Length + weaponsEquipped.Length);
                                merged.AddRange(weaponsInInventory);
                                merged.AddRange(weaponsEquipped);
                                m_weaponListCache = merged.ToArray();

                                callback(m_weaponListCache);
                            }, abortFunc
                        );
                    }
                    , abortFunc
                    );
        }
        else
        {
            this.CallLater(( )=> { callback(m_weaponListCache); });
        }
    }

    public void ClearWeaponListCache()
    {
        m_weaponListCache = null;
    }
#endregion

#region 引数で渡した code をキーにチケットの所有枚数を取得
    public int GetTicketsCount(string code)
    {
        if( m_items == null ) return 0;
        // Counts matching item entries, not a quantity field: three items with this code give 3,
        // and 0 is returned before ReloadUser loads items.
        var tickets = Array.FindAll(m_items, (i) => i.MstItemCode == code);
        return tickets.Length;
    }
#endregion

#region 噂クエスト挑戦ポップアップで利用する
    private RumorQuestCache m_rumorQuestCache = new RumorQuestCache();

    public bool IsRumorQuestCacheExist()
    {
        return m_rumorQuestCache.Exist();
    }

    public Quest[] GetRumorQuestCache()
    {
        return m_rumorQuestCache.Load();
    }

    public void ClearRumorQuestCache()
    {
        m_rumorQuestCache.Clear();
    }

    // 各クエスト画面から',< 噂クエスト >'が選らされた時、通信を省くためにキャッシュを確認する
    public void GetOriginalRumorQuestList(int chapterIndex, int sectionIndex, Action<int, int, Quest[]> callback)
    {
        // The check runs before CallLater, so a missing section throws to the caller synchronously
        // instead of reaching the callback.
        if(!m_rumorQuestCache.Exist(chapterIndex, sectionIndex))
        {
            throw new ApplicationError("クエスト一覧のキャッシュが取得できませんでした。");
        }

        this.CallLater(
            () =>
            {
                Debug.Log("*** load from chace");
                Quest[] quests = m_rumorQuestCache.Load(chapterIndex, sectionIndex);

                // Load returns the stored array, so this in-place sort also leaves the cache
                // sorted.
                Array.Sort(quests);

                var list = new List<Quest>();
                // Keeps whole subsections that HasOpened accepts and drops the rest, preserving
                // the sorted order.
                foreach (Quest[] subSection in quests.SubSectionEnumerator())
                {
                    if (subSection.HasOpened())
                    {
                        list.AddRange(subSection);
                    }
                }
                callback(chapterIndex, sectionIndex, list.ToArray()); // 破壊的メソッド。実行順に注意
            }
        );
    }

    public void GetRumorQuestSectionList(Action<QuestSection[]> callback)
    {
        // Both branches build sections the same way, master sections for all quest codes then
        // Matching against the quests; only where the quests come from differs.
        if(m_rumorQuestCache.Exist())
        {
            this.CallLater(
                () =>
                {
                    Debug.Log("*** load from chace");
                    Quest[] allQuests = m_rumorQuestCache.Load();

                    string[] allCodes = Extensions.Convert( allQuests, (q)=>{ return q.MstQuestCode; });
                    QuestSection[] sections = MstQuest.FindAvailableSections(allCodes);
                    sections.Matching(allQuests);
                    callback(sections);
                }
            );
        }
        else
        {
            Server.Instance.CurrentQuestList( 1, (res) => {

                Debug.Log("*** load from API");

                Quest[] allQuests = res.Data.Quests;
                // Only server-returned quests are marked opened; the unavailable master quests
                // appended afterwards keep their own IsOpened value.
                foreach (Quest q in allQuests )
                {
                    q.IsOpened = true; // もし <currentQuset> が返却しなかったら <IsOpened> がFalseでも < 挑戦する > ボタンが押せる（練習モード扱いになる）ので注意！
                }

                var unavailableRumorEventQuest = MstQuest.FindUnavailableQuests(allQuests);
                var merged = new List<Quest>();
                merged.AddRange(allQuests);
                merged.AddRange(unavailableRumorEventQuest);
                // Saving the merged set means a later cached call sees the unavailable quests too.
                m_rumorQuestCache.Save(merged.ToArray());

                string[] allCodes = merged.ConvertAll((q)=>{ return q.MstQuestCode; }).ToArray();
                QuestSection[] sections = MstQuest.FindAvailableSections(allCodes);
                sections.Matching(merged.ToArray());
                callback(sections);
            }, null);
        }
    }
#endregion

#region 噂クエスト以外の挑戦ポップアップで利用する
    /// <summary>
    /// Requests list 3 then list 2 in sequence, merges and marks them opened, adds unavailable
    /// master quests, and builds subsections; nothing is cached.
    /// </summary>
    public void GetEventQuestList(Action<QuestSubSection[]> callback)
    {
        // ここの並び方はAPIのケースによって並び方が違う場合があるので
        // 何かしらの整理を行ってから呼び出し元に戻す必要がある
        // CurrentQuestList APIはマスタを開放していない時を除いて、現在挑戦可能なクエストだけ返却するので、
        // ここでフィルタリングを行う必要はない
        Server.Instance.CurrentQuestList(3, (resEv) => {
            List<Quest> quests = new List<Quest>( resEv.Data.Quests );
            Server.Instance.CurrentQuestList(2, (resDaily) => {
                quests.AddRange(resDaily.Data.Quests);
                foreach (Quest q in quests)
                {
                    q.IsOpened = true; // もし <currentQuset> が返却しなかったら <IsOpened> がFalseでも < 挑戦する > ボタンが押せる（練習モード扱いになる）ので注意！
                }
                // Added after the opened loop, so these keep their own IsOpened value.
                var unavailableQuests = MstQuest.FindUnavailableEventQuests(quests.ToArray());
                quests.AddRange(unavailableQuests);             // 情報を混ぜ合わせる

                QuestSubSection[] eventQuests = MstQuest.FindAvailableEventSubSections(quests.ToArray());
                eventQuests.Matching(quests.ToArray());   // エラー検査のためパフォーマンスを落としてでも実行するべき
                callback( eventQuests.ToArray() ); // 破壊的メソッド
            }, null);
        }, null);
    }

    /// <summary>
    /// Returns only the merged, sorted server quests, with no opened flag, unavailable quests or
    /// subsection grouping.
    /// </summary>
    [Obsolete("callbackはAction<QuestSubSection[]>に変更")]
    public void GetEventQuestList(Action<Quest[]> callback)
    {
        // ここの並び方はAPIのケースによって並び方が違う場合があるので
        // 何かしらの整理を行ってから呼び出し元に戻す必要がある
        // CurrentQuestList APIはマスタを開放していない時を除いて、現在挑戦可能なクエストだけ返却するので、
        // ここでフィルタリングを行う必要はない
        Server.Instance.CurrentQuestList(3, (resEv) => {
            List<Quest> quests = new List<Quest>( resEv.Data.Quests );
            Server.Instance.CurrentQuestList(2, (resDaily) => {
                quests.AddRange(resDaily.Data.Quests);      // 情報を混ぜ合わせる
                quests.Sort();                              // デイリーと通常のクエストが混ざるため
                callback( quests.ToArray() ); // 破壊的メソッド
            }, null);
        }, null);
    }
#endregion

#region 盾役選択のために、フレンドの一時キャッシュ
    Belrador.System.API.FriendsOfferedsResponse.ResponseData[] m_friendOfferCache;  // GetFriendOffers() で使われるキャッシュ

    /// <summary>
    /// 盾役要請ポップアップを使用した後に、キャッシュの掃除をするために使用する
    /// </summary>
    public void ClearFriendOfferCache()
    {
        m_friendOfferCache = null;
    }


    /// <summary>
    /// フレンド情報を取得する
    /// 盾役候補を一覧で作ったので、処理を分離。ユニット一覧で取ってもらった方が良かったかもしれない。
    /// </summary>
    public void GetFriendOffers(Action<Belrador.System.API.FriendsOfferedsResponse.ResponseData[]> callback, Action abortFunc)
    {
        // Cached until ClearFriendOfferCache, and callers receive the same array each time, so
        // flags set by UpdateFriendOfferReceived appear in later calls.
        if (m_friendOfferCache == null)
        {
            Server.Instance.FriendsOffereds(
                    (res) =>
                    {
                        // フレンドユニット情報をキャッシュしておく
                        m_friendOfferCache = res.Data;
                        callback(m_friendOfferCache);
                    }
                    , abortFunc
                    );
        }
        else
        {
            this.CallLater(( )=> { callback(m_friendOfferCache); });
        }
    }

    /// <summary>
    /// Changes the shared cached objects in place and does nothing when nothing is cached, so
    /// offers fetched later arrive with their server values.
    /// </summary>
    public void UpdateFriendOfferReceived()
    {
        if (m_friendOfferCache == null)
            return;

        foreach(var offer in m_friendOfferCache)
        {
            offer.Received = true;
        }
    }
#endregion

#region チュートリアル
    /// <summary>
    /// チュートリアルのスキップを捗らせるためにPointを定義して、
    /// 一つ前のシーンの文言に対して、該当しない場合はシーンのスキップを行いたい
    /// 一つ前のシーン(pointをキーにしている）に対して該当しない場合はスキップを行うのに使われている。
    /// </summary>
    public int PreviousTutorialPhase { set; get; }
#endregion
}
