// Stand-in for the game's own server, its API table: one handler a path, over the one player kept in
// memory (see Program.cs). Not the game's real rules.
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

// The one player and the API paths. Field names on the wire are the field names of the client's
// Response classes and of the classes they hold (UnitInfo, WeaponInfo, User, Princess, ...).
static partial class GameServer
{
    static readonly Random Rand = new Random();
    static string Token, TransferCode, TransferPassword, TransferExpires;
    static bool Registered, TutorialDone, InviteUsed;
    static int NextId = 1000, BattleId, LoginBonusDay;
    static string LastLoginBonus = "";
    static Dictionary<string, object> User, Battle;
    static List<Dictionary<string, object>> Units, Weapons, Items, Presents;
    static Dictionary<string, int> Pieces, Materials, Cleared;
    static HashSet<string> Opened, Serials, ReportedSections;
    static HashSet<int> FriendIds, OfferIds, SentOffers, Protected, BoxObtained;
    static List<string> Payments;
    static int[][] Parties;
    static string PrincessCode;
    static int Temper;
    static Dictionary<string, int> PrincessSlots;

    static readonly string[] Slots = { "earing", "necklace", "hairband", "glasses", "headband", "broach", "hairstyle", "dress", "oparts" };
    static readonly string[] Elements = { "fire", "water", "thunder", "light", "dark" };

    // Other players: friends, offers and helpers. Their units are built from the masters.
    static readonly Dictionary<string, object>[] Others =
    {
        D("user_id", 2001, "name", "Alice", "knights_id", "200001", "lv", 12, "unit", "UNIT_003", "invite_code", "INVITE2001"),
        D("user_id", 2002, "name", "Bob", "knights_id", "200002", "lv", 8, "unit", "UNIT_002", "invite_code", "INVITE2002"),
        D("user_id", 2003, "name", "Carol", "knights_id", "200003", "lv", 20, "unit", "UNIT_005", "invite_code", "INVITE2003"),
    };

    static readonly Dictionary<string, Func<IDictionary, object>> Api = new Dictionary<string, Func<IDictionary, object>>
    {
        // users
        { "/api/users/init.mpac", d => D("new_play", !Registered, "user_token", Registered ? EncryptToken() : null, "url", Urls()) },
        { "/api/users/new_play.mpac", d => { NewPlayer(); return D("new_play", true, "user_token", EncryptToken(), "url", Urls()); } },
        { "/api/users/regist.mpac", Regist },
        { "/api/users/info.mpac", d => UserOut() },
        { "/api/users/login_bonus.mpac", d => LoginBonus() },
        { "/api/users/update.mpac", d => { User["name"] = S(d, "name") ?? User["name"]; User["comment"] = S(d, "comment") ?? ""; return null; } },
        // princesses
        { "/api/princesses/lord.mpac", d => Princess() },
        { "/api/princesses/storehouse.mpac", d => Items.FindAll(IsPrincessItem).ConvertAll(i => D("item_id", i["id"], "mst_item_code", i["mst_item_code"], "mst_skill_code", SkillOf(i), "equip_princess_id", PrincessSlots.ContainsValue((int)i["id"]) ? 1 : 0)) },
        { "/api/princesses/equip.mpac", d => PrincessEquip(M(d, "equip_items")) },
        { "/api/princesses/temper.mpac", d => { int before = Temper; foreach (IDictionary f in A(d, "fluctuate")) Temper += I(f, "count"); return D("temper", new[] { before, Temper }); } },
        // items
        { "/api/items/list.mpac", d => Items.ConvertAll(i => D("id", i["id"], "mst_item_code", i["mst_item_code"], "item_type", i["item_type"])) },
        { "/api/items/element_pieces.mpac", d => D("fire_num", Pieces["fire"], "water_num", Pieces["water"], "thunder_num", Pieces["thunder"], "light_num", Pieces["light"], "dark_num", Pieces["dark"]) },
        { "/api/items/evolve_materials.mpac", d => Materials.Where(m => m.Value > 0).Select(m => D("mst_evolve_material_code", m.Key, "num", m.Value)).ToList() },
        // masters
        { "/api/masters.mpac", d => D("masters", MastersZip) },
        { "/api/period_masters.mpac", d => D("masters", PeriodMastersZip) },
        // quests
        { "/api/quests/list.mpac", QuestList },
        { "/api/quests/start.mpac", d => QuestStart(S(d, "mst_quest_code"), I(d, "party_index"), I(d, "reinforcement_user_id"), null) },
        { "/api/quests/end.mpac", d => QuestEnd(d, true) },
        { "/api/quests/status.mpac", d => D("battle_history_id", Battle == null ? 0 : BattleId, "mst_quest_code", Battle == null ? null : Battle["mst_quest_code"], "status", Battle != null) },
        { "/api/quests/retire.mpac", d => QuestEnd(d, false) },
        { "/api/quests/resume.mpac", d => { CurrentBattle(d); return true; } },
        { "/api/quests/abort.mpac", d => { Battle = null; return null; } },
        { "/api/quests/reset.mpac", d => { var b = CurrentBattle(d); var r = QuestStart((string)b["mst_quest_code"], (int)b["party_index"], (int)b["reinforcement_user_id"], null); r["party_index"] = b["party_index"]; return r; } },
        { "/api/quests/continue.mpac", d => { CurrentBattle(d); Pay("crystal", 5); return true; } },
        { "/api/quests/lose.mpac", d => QuestEnd(d, false) },
        { "/api/quests/section_complete.mpac", d => SectionsComplete() },
        // parties and units
        { "/api/parties/list.mpac", d => Enumerable.Range(0, Parties.Length).Select(i => D("party_index", i + 1, "order1", Parties[i][0], "order2", Parties[i][1], "order3", Parties[i][2])).ToList() },
        { "/api/parties/organize.mpac", PartyOrganize },
        { "/api/units/list.mpac", d => D("unit_list", Units.ConvertAll(UnitOut)) },
        { "/api/units/equip.mpac", UnitEquip },
        { "/api/units/enhance.mpac", UnitEnhance },
        { "/api/units/retire.mpac", UnitRetire },
        { "/api/units/evolve.mpac", UnitEvolve },
        { "/api/units/protect.mpac", d => A(d, "targets").Cast<IDictionary>().Select(t => { FindUnit(I(t, "id"))["protect"] = B(t, "protect"); return D("unit_id", I(t, "id"), "protect", B(t, "protect")); }).ToList() },
        // reinforcements
        { "/api/reinforcements/list.mpac", d => D("reinforcements", Others.Select(Helper).ToList()) },
        { "/api/reinforcements/histories.mpac", d => Others.Select(o => D("fresh", false, "friend", FriendIds.Contains((int)o["user_id"]), "protect", Protected.Contains((int)o["user_id"]), "update_at", Now(-1), "support_user_parameters", FriendInfo(o))).ToList() },
        { "/api/reinforcements/set.mpac", d => { FindUnit(I(d, "unit_id")); User["reinforcement_unit_id"] = I(d, "unit_id"); return null; } },
        { "/api/reinforcements/protect.mpac", d => ProtectOthers(d, "support_user_id") },
        // weapons
        { "/api/weapons/list.mpac", d => D("weapons", Weapons.FindAll(w => (int)w["unit_id"] == 0)) },
        { "/api/weapons/equipped_list.mpac", d => D("weapons", Weapons.FindAll(w => (int)w["unit_id"] > 0)) },
        { "/api/weapons/enhance.mpac", WeaponEnhance },
        { "/api/weapons/sell.mpac", d => { int gold = 0; foreach (var id in Ints(d, "weapon_ids")) { var w = FindWeapon(id); gold += ItemGold((string)w["mst_item_code"]); Weapons.Remove(w); } User["gold"] = (int)User["gold"] + gold; return D("total_gold", gold); } },
        // gachas ("/api/gachas/{type}.mpac")
        { "/api/gachas/unit.mpac", Gacha },
        { "/api/gachas/friend.mpac", Gacha },
        { "/api/gachas/weapon.mpac", Gacha },
        { "/api/gachas/event.mpac", Gacha },
        { "/api/gachas/special.mpac", Gacha },
        { "/api/gachas/prize_rate_map.mpac", d => D("rate_map", new[] { D("rarity", 2, "rate", 70.0), D("rarity", 3, "rate", 25.0), D("rarity", 4, "rate", 5.0) }, "campaign_sequential_id", 0) },
        { "/api/gachas/box_prize_list.mpac", d => Box().Select((p, i) => D("prize_type", p.Item1, "prize_code", p.Item2, "prize_num", 1, "rarity", p.Item3, "obtain", BoxObtained.Contains(i))).ToList() },
        { "/api/gachas/reset_gained_box_prizes.mpac", d => { BoxObtained.Clear(); return new object[0]; } },
        // friends
        { "/api/friends/friends.mpac", d => FriendIds.Select(Other).Select(o => D("fresh", false, "user_parameters", FriendInfo(o), "created_at", Now(-1), "protect", Protected.Contains((int)o["user_id"]), "m_reinforcementData", Helper(o))).ToList() },
        { "/api/friends/offereds.mpac", d => OfferIds.Select(Other).Select(o => D("fresh", true, "user_parameters", FriendInfo(o), "created_at", Now(-1), "m_reinforcementData", Helper(o), "m_received", false)).ToList() },
        { "/api/friends/send_friend_offer.mpac", d => FriendAction(d, "offerer_id", u => { if (FriendIds.Contains(u) || !SentOffers.Add(u)) throw Fail(409, "already a friend or offered"); }) },
        { "/api/friends/approve_offer.mpac", d => FriendAction(d, "offerer_id", u => { if (!OfferIds.Remove(u)) throw Fail(404, "no such offer"); FriendIds.Add(u); }) },
        { "/api/friends/reject_offer.mpac", d => FriendAction(d, "offerer_id", u => { if (!OfferIds.Remove(u)) throw Fail(404, "no such offer"); }) },
        { "/api/friends/reject_friend.mpac", d => FriendAction(d, "friend_user_id", u => { if (!FriendIds.Remove(u)) throw Fail(404, "not a friend"); }) },
        { "/api/friends/search.mpac", d => FriendInfo(Others.FirstOrDefault(o => (string)o["knights_id"] == S(d, "knights_id")) ?? throw Fail(406, "no such knights id")) },
        { "/api/friends/protect.mpac", d => ProtectOthers(d, "friend_user_id") },
        { "/api/friends/invite_code.mpac", d => { var o = Others.FirstOrDefault(x => (string)x["invite_code"] == S(d, "invite_code")) ?? throw Fail(404, "no such invite code"); if (InviteUsed) throw Fail(409, "invite code already used"); InviteUsed = true; Present(8, "", 10, "Invite reward"); return null; } },
        // presents
        { "/api/present_boxes/list.mpac", d => Presents },
        { "/api/present_boxes/receive.mpac", d => Receive(FindPresent(I(d, "id"))) },
        { "/api/present_boxes/remove.mpac", d => { var p = FindPresent(I(d, "id")); Presents.Remove(p); return p; } },
        { "/api/present_boxes/bulk_receive_from_latest.mpac", d => Presents.ToList().ConvertAll(Receive) },
        { "/api/present_boxes/remove_all.mpac", d => { var ids = Presents.ConvertAll(p => (int)p["id"]); Presents.Clear(); return D("ids", ids); } },
        // shops
        { "/api/shops/list.mpac", d => Table("mst_shops") },
        { "/api/shops/purchase.mpac", ShopPurchase },
        { "/api/shops/prepare_payment.mpac", d => { var shop = Shop(S(d, "mst_shop_code")); if (I(d, "age") != 3 && Convert.ToInt32(shop["price"]) > 5000) throw Fail(610, "purchase limit reached"); Payments.Add((string)shop["code"]); return D("result", true, "payment_log_id", ++NextId); } },
        { "/api/shops/after_payment.mpac", AfterPayment },
        // transfers and options
        { "/api/transfers/info.mpac", d => D("transfer_code", TransferCode, "expired_at", TransferExpires, "exists", TransferCode != null) },
        { "/api/transfers/issue.mpac", d => { TransferPassword = Unzipped(d, "password"); TransferCode = Rand.Next(10000000, 99999999).ToString(); TransferExpires = Now(30); return D("transfer_code", TransferCode, "expired_at", TransferExpires); } },
        { "/api/transfers/transfer.mpac", d => { if (TransferCode == null || S(d, "transfer_code") != TransferCode || S(d, "password") != TransferPassword) throw Fail(404, "wrong transfer code or password"); TransferCode = null; Token = Guid.NewGuid().ToString("N"); return D("user_token", Token); } },
        { "/api/options/serial_code.mpac", d => { var code = S(d, "serial_code") ?? ""; if (!code.StartsWith("SERIAL")) throw Fail(404, "unknown serial code"); if (!Serials.Add(code)) throw Fail(409, "serial code already used"); Present(1, "", 1000, "Serial code reward"); return D(); } },
        { "/api/options/push.mpac", d => { User["push_require"] = B(d, "push_require"); return D("push_require", User["push_require"]); } },
        // tutorials
        { "/api/tutorials/add_ticket.mpac", d => { AddItem("ITEM_GACHA_TICKET"); return null; } },
        { "/api/tutorials/complete.mpac", d => { if (!TutorialDone) Present(8, "", 50, "Tutorial reward"); TutorialDone = true; return null; } },
        // debug
        { "/api/debugs/add_units.mpac", d => { foreach (IDictionary u in A(d, "supply_units")) for (int i = 0; i < Math.Max(1, I(u, "num")); i++) NewUnit(S(u, "mst_unit_code")); return null; } },
        { "/api/debugs/add_items.mpac", d => { foreach (IDictionary u in A(d, "supply_items")) for (int i = 0; i < Math.Max(1, I(u, "num")); i++) AddItem(S(u, "mst_item_code")); return null; } },
        { "/api/debugs/update_user.mpac", DebugUpdateUser },
        { "/api/debugs/add_element_pieces.mpac", d => { foreach (var e in Elements) Pieces[e] += I(M(d, "element_pieces"), e); return null; } },
        { "/api/debugs/open_all_quests.mpac", d => { foreach (Dictionary<string, object> q in Table("mst_quests")) if (Convert.ToInt32(q["quest_type"]) == I(d, "quest_type")) Opened.Add((string)q["code"]); return null; } },
        { "/api/debugs/set_units_lv.mpac", d => { foreach (IDictionary u in A(d, "units")) SetLv(FindUnit(I(u, "unit_id")), I(u, "lv")); return null; } },
        { "/api/debugs/set_weapons_lv.mpac", d => { foreach (IDictionary w in A(d, "weapons")) { var x = FindWeapon(I(w, "item_id")); x["lv"] = I(w, "lv"); x["attack"] = ItemPower((string)x["mst_item_code"]) + 5 * (I(w, "lv") - 1); } return null; } },
        { "/api/debugs/quest_start.mpac", d => QuestStart(S(d, "mst_quest_code"), 1, 0, Array.ConvertAll(A(d, "mst_unit_codes"), c => (string)c)) },
        { "/api/debugs/add_evolve_recipe_materials.mpac", d => { var r = Row("mst_evolve_recipes", S(d, "mst_evolve_recipe_code")) ?? throw Fail(404, "no such recipe"); foreach (var m in RecipeMaterials(r)) Materials[m.Key] = Materials.GetValueOrDefault(m.Key) + m.Value; return null; } },
        { "/api/debugs/add_evolve_materials.mpac", d => { foreach (IDictionary m in A(d, "evolve_materials")) Materials[S(m, "mst_evolve_material_code")] = Materials.GetValueOrDefault(S(m, "mst_evolve_material_code")) + I(m, "num"); return null; } },
    };

    #region player
    static void NewPlayer()
    {
        Token = Guid.NewGuid().ToString("N");
        Registered = TutorialDone = InviteUsed = false;
        Battle = null;
        TransferCode = null;
        LoginBonusDay = 0;
        LastLoginBonus = "";
        User = D("name", "", "comment", "", "knights_id", "100001", "lv", 1, "exp", 0, "gold", 10000, "crystal", 50,
            "stamina", 30, "max_stamina", 30, "stamina_recovered_at", Now(), "friend_point", 500, "present_box_count", 0,
            "max_units", 50, "max_weapons", 50, "max_friends", 20, "deck_cost", 30, "reinforcement_unit_id", 0,
            "push_require", false, "gacha_free_once_day", new List<string>());
        Units = new List<Dictionary<string, object>>();
        Weapons = new List<Dictionary<string, object>>();
        Items = new List<Dictionary<string, object>>();
        Presents = new List<Dictionary<string, object>>();
        Pieces = Elements.ToDictionary(e => e, e => 10);
        Materials = new Dictionary<string, int> { { "EM_STONE_01", 2 } };
        Cleared = new Dictionary<string, int>();
        Opened = new HashSet<string>();
        Serials = new HashSet<string>();
        ReportedSections = new HashSet<string>();
        FriendIds = new HashSet<int> { 2001 };
        OfferIds = new HashSet<int> { 2002 };
        SentOffers = new HashSet<int>();
        Protected = new HashSet<int>();
        BoxObtained = new HashSet<int>();
        Payments = new List<string>();
        Parties = Enumerable.Range(0, 5).Select(i => new int[3]).ToArray();
        PrincessSlots = new Dictionary<string, int>();
        Temper = 50;
    }

    static object Regist(IDictionary d)
    {
        string name = S(d, "name");
        if (string.IsNullOrEmpty(name) || name.Length > 10)
        {
            throw Fail(400, "The name must be 1 to 10 characters.");
        }
        var princess = Row("mst_princesses", S(d, "mst_princess_code")) ?? throw Fail(400, "unknown princess");
        if (!string.IsNullOrEmpty(S(d, "invite_code")) && !Others.Any(o => (string)o["invite_code"] == S(d, "invite_code")))
        {
            throw Fail(404, "unknown invite code");
        }
        User["name"] = name;
        PrincessCode = (string)princess["code"];
        foreach (var slot in new[] { "hairstyle", "dress" })
        {
            PrincessSlots[slot] = AddItem((string)princess[slot + "_code"]);
        }
        var first = new[] { NewUnit("UNIT_001"), NewUnit("UNIT_002"), NewUnit("UNIT_004") };
        for (int i = 0; i < 3; i++)
        {
            Parties[0][i] = (int)first[i]["id"];
        }
        NewWeapon("WP_SWORD_01")["unit_id"] = first[0]["id"];
        NewWeapon("WP_STAFF_01");
        PrincessSlots["oparts"] = AddItem("OP_001");
        AddItem("ITEM_AP_01");
        User["reinforcement_unit_id"] = first[0]["id"];
        Present(1, "", 5000, "Welcome gold");
        Present(8, "", 50, "Welcome crystals");
        Present(4, "WP_BOW_01", 1, "Welcome weapon");
        Registered = true;
        return null;
    }

    static byte[] EncryptToken()
    {
        using (var rsa = RSA.Create())
        {
            rsa.FromXmlString(File.ReadAllText(Path.Combine(Dir, "response_public_key.xml")));
            return rsa.Encrypt(Encoding.UTF8.GetBytes(Token), RSAEncryptionPadding.Pkcs1);
        }
    }

    static Dictionary<string, object> Urls()
    {
        const string site = "http://127.0.0.1/";
        return D("top", site, "announcement", site + "announcement", "policy", site + "policy", "faq", site + "faq",
            "specific_rule", site + "specific_rule", "settlement", site + "settlement", "gacha_proscout", site + "gacha/unit",
            "gacha_weapon", site + "gacha/weapon", "gacha_event", site + "gacha/event", "gacha_special", site + "gacha/special",
            "apple_store", site + "apple", "google_play_store", site + "google");
    }

    static Dictionary<string, object> UserOut()
    {
        if (!Registered)
        {
            throw Fail(403, "not registered");
        }
        User["present_box_count"] = Presents.Count;
        return User;
    }

    static object LoginBonus()
    {
        bool daily = LastLoginBonus != DateTime.Now.ToString("yyyy-MM-dd");
        var bonuses = Table("mst_login_bonuses");
        if (daily)
        {
            LastLoginBonus = DateTime.Now.ToString("yyyy-MM-dd");
            var row = (Dictionary<string, object>)bonuses[LoginBonusDay++ % bonuses.Count];
            Present(Convert.ToInt32(row["reward_type"]), (string)row["reward_code"], Convert.ToInt32(row["reward_num"]), (string)row["name"]);
        }
        // The day of the card (1 to its rows) and the rounds of the card completed before it.
        int day = Math.Max(0, LoginBonusDay - 1);
        var bonus = (Dictionary<string, object>)bonuses[day % bonuses.Count];
        return D("bonus_day", day % bonuses.Count + 1, "cycle_num", day / bonuses.Count, "daily", daily, "cycle", false, "bonuses", new[] { bonus["code"] });
    }

    static object DebugUpdateUser(IDictionary d)
    {
        var infos = M(d, "infos");
        foreach (var key in new[] { "gold", "lv", "stamina", "friend_point" })
        {
            if (infos != null && infos[key] != null)
            {
                User[key] = I(infos, key);
            }
        }
        if (infos != null && infos["charged_crystal"] != null)
        {
            User["crystal"] = I(infos, "charged_crystal") + I(infos, "no_charged_crystal");
        }
        if (infos != null && infos["total_login_days"] != null)
        {
            LoginBonusDay = I(infos, "total_login_days");
            LastLoginBonus = "";
        }
        return null;
    }

    // Below the maximum, stamina recovers a point each StaminaRecover; stamina_recovered_at is the
    // time of the next point. Run before each call, so that every answer shows it.
    static readonly TimeSpan StaminaRecover = TimeSpan.FromMinutes(5);

    static void RecoverStamina()
    {
        var at = DateTime.Parse((string)User["stamina_recovered_at"]);
        while ((int)User["stamina"] < (int)User["max_stamina"] && at <= DateTime.Now)
        {
            User["stamina"] = (int)User["stamina"] + 1;
            at += StaminaRecover;
        }
        User["stamina_recovered_at"] = Time(at);
    }

    static void Pay(string what, int amount)
    {
        if ((int)User[what] < amount)
        {
            throw Fail(701, "not enough " + what);
        }
        User[what] = (int)User[what] - amount;
    }

    static Dictionary<string, object> Present(int type, string code, int num, string title)
    {
        var p = D("id", ++NextId, "user_id", 1, "box_type", 1, "reward_code", code, "reward_type", type, "reward_category", 1,
            "reward_num", num, "title", title, "body", title, "received_at", null, "created_at", Now());
        Presents.Add(p);
        return p;
    }

    static Dictionary<string, object> FindPresent(int id)
    {
        return Presents.Find(p => (int)p["id"] == id) ?? throw Fail(404, "no such present");
    }

    static Dictionary<string, object> Receive(Dictionary<string, object> p)
    {
        Give((int)p["reward_type"], (string)p["reward_code"], (int)p["reward_num"]);
        p["received_at"] = Now();
        Presents.Remove(p);
        return p;
    }

    // Reward.RewardTypeEnum: 1 gold, 2 item, 3 element piece, 4 weapon, 5 oopart, 6 accessory,
    // 7 unit, 8 crystal, 9 evolve material, 10 friend point.
    static void Give(int type, string code, int num)
    {
        for (int i = 0; i < (type == 2 || type >= 4 && type <= 7 ? num : 1); i++)
        {
            switch (type)
            {
            case 1: User["gold"] = (int)User["gold"] + num; break;
            case 3: Pieces[code] += num; break;
            case 7: NewUnit(code); break;
            case 8: User["crystal"] = (int)User["crystal"] + num; break;
            case 9: Materials[code] = Materials.GetValueOrDefault(code) + num; break;
            case 10: User["friend_point"] = (int)User["friend_point"] + num; break;
            default: AddItem(code); break;
            }
        }
    }
    #endregion

    #region units, weapons, items
    static Dictionary<string, object> NewUnit(string code)
    {
        var m = Row("mst_units", code) ?? throw Fail(404, "no such unit: " + code);
        var u = D("id", ++NextId, "mst_unit_code", code, "lv", 1, "exp", 0, "hp", Convert.ToInt32(m["hp"]), "attack", Convert.ToInt32(m["attack"]),
            "defense", Convert.ToInt32(m["hp"]) / 5, "speed", 1.0, "element_lv", 1, "real_max_lv", 5, "ext_lv_count", 0,
            "job_skill_code", "SK_JOB_01", "leader_skill_code", "SK_LEADER_01", "protect", false, "created_at", Now());
        Units.Add(u);
        return u;
    }

    static Dictionary<string, object> UnitOut(Dictionary<string, object> u)
    {
        var o = new Dictionary<string, object>(u);
        o["weapon"] = Weapons.Find(w => (int)w["unit_id"] == (int)u["id"]);
        return o;
    }

    static Dictionary<string, object> FindUnit(int id)
    {
        return Units.Find(u => (int)u["id"] == id) ?? throw Fail(404, "no such unit: " + id);
    }

    static Dictionary<string, object> FindWeapon(int id)
    {
        return Weapons.Find(w => (int)w["id"] == id) ?? throw Fail(404, "no such weapon: " + id);
    }

    static Dictionary<string, object> NewWeapon(string code)
    {
        var m = Row("mst_items", code);
        var w = D("id", ++NextId, "unit_id", 0, "mst_item_code", code, "lv", 1, "exp", 0, "attack", ItemPower(code),
            "element_type", Convert.ToInt32(m["element_type"]), "element_lv", 1, "real_max_lv", 3, "ext_lv_count", 0,
            "mst_skill_code1", "", "created_at", Now());
        Weapons.Add(w);
        return w;
    }

    // Weapons go to the weapon list, everything else to the item list; returns the new id.
    static int AddItem(string code)
    {
        var m = Row("mst_items", code) ?? throw Fail(404, "no such item: " + code);
        if (Convert.ToInt32(m["item_type"]) == 3)
        {
            return (int)NewWeapon(code)["id"];
        }
        Items.Add(D("id", ++NextId, "mst_item_code", code, "item_type", Convert.ToInt32(m["item_type"])));
        return NextId;
    }

    static int ItemPower(string code) { return Convert.ToInt32(Row("mst_items", code)["power"]); }
    static int ItemGold(string code) { return Convert.ToInt32(Row("mst_items", code)["retire_gold"]); }
    static bool IsPrincessItem(Dictionary<string, object> i) { return (int)i["item_type"] == 2 || (int)i["item_type"] >= 4; }
    static string SkillOf(Dictionary<string, object> i) { return (int)i["item_type"] == 2 ? "SK_BLESS_01" : ""; }

    // Level from the growth table: the highest lv whose require_exp is reached.
    static int LevelFor(string growth, int exp, int max)
    {
        return Math.Min(max, Table("mst_growth_details").Cast<Dictionary<string, object>>()
            .Where(g => (string)g["mst_growth_code"] == growth && Convert.ToInt32(g["require_exp"]) <= exp)
            .Select(g => Convert.ToInt32(g["lv"])).DefaultIfEmpty(1).Max());
    }

    static void SetLv(Dictionary<string, object> u, int lv)
    {
        var m = Row("mst_units", (string)u["mst_unit_code"]);
        u["lv"] = lv;
        u["hp"] = Convert.ToInt32(m["hp"]) + 20 * (lv - 1);
        u["attack"] = Convert.ToInt32(m["attack"]) + 5 * (lv - 1);
        u["defense"] = (int)u["hp"] / 5;
    }

    static object PartyOrganize(IDictionary d)
    {
        int index = I(d, "index");
        if (index < 1 || index > Parties.Length)
        {
            throw Fail(400, "no such party");
        }
        Parties[index - 1] = new int[3];
        foreach (IDictionary m in A(d, "members"))
        {
            if (I(m, "unit_id") > 0)
            {
                FindUnit(I(m, "unit_id"));
            }
            Parties[index - 1][I(m, "order") - 1] = I(m, "unit_id");
        }
        return null;
    }

    static object UnitEquip(IDictionary d)
    {
        var u = FindUnit(I(d, "unit_id"));
        var was = Weapons.Find(w => (int)w["unit_id"] == (int)u["id"]);
        int weaponId = I(M(d, "equip_items"), "weapon");
        if (weaponId > 0)
        {
            var w = FindWeapon(weaponId);
            if (was != null)
            {
                was["unit_id"] = 0;
            }
            w["unit_id"] = u["id"];
        }
        else if (was != null)
        {
            was["unit_id"] = 0;
        }
        return D("unit", UnitOut(u), "eqip_was", was);
    }

    static object UnitEnhance(IDictionary d)
    {
        var u = FindUnit(I(d, "unit_id"));
        int exp = 0, count = 0;
        foreach (var id in Ints(d, "material_unit_ids"))
        {
            var m = FindUnit(id);
            if (id == (int)u["id"] || (bool)m["protect"])
            {
                throw Fail(400, "this unit cannot be used as material");
            }
            exp += Convert.ToInt32(Row("mst_units", (string)m["mst_unit_code"])["retire_exp"]);
            count++;
        }
        foreach (var e in Elements)
        {
            int n = I(M(d, "element_pieces"), e);
            if (Pieces[e] < n)
            {
                throw Fail(400, "not enough " + e + " pieces");
            }
            exp += 50 * n;
            count += n;
        }
        int gold = 100 * count;
        Pay("gold", gold);
        foreach (var id in Ints(d, "material_unit_ids"))
        {
            Units.Remove(FindUnit(id));
            foreach (var p in Parties)
            {
                Array.ForEach(Enumerable.Range(0, 3).Where(k => p[k] == id).ToArray(), k => p[k] = 0);
            }
        }
        foreach (var e in Elements)
        {
            Pieces[e] -= I(M(d, "element_pieces"), e);
        }
        int before = (int)u["lv"];
        u["exp"] = (int)u["exp"] + exp;
        SetLv(u, LevelFor("GR_UNIT", (int)u["exp"], (int)u["real_max_lv"]));
        var ups = Enumerable.Range(before + 1, (int)u["lv"] - before).Select(lv => D("hp", u["hp"], "attack", u["attack"], "lv", lv)).ToList();
        return D("expense_gold", gold, "limit_breaks", null, "skill_level_ups", new string[0],
            "level_ups", D("level_up", ups.Count > 0, "level_up_params", ups), "total_exp", u["exp"], "unit", UnitOut(u), "success", 1);
    }

    static object UnitRetire(IDictionary d)
    {
        var sold = new List<object>();
        int total = 0;
        foreach (var id in Ints(d, "unit_ids"))
        {
            var u = FindUnit(id);
            if ((bool)u["protect"] || Parties.Any(p => p.Contains(id)))
            {
                throw Fail(400, "a protected or party unit cannot be retired");
            }
            int gold = Convert.ToInt32(Row("mst_units", (string)u["mst_unit_code"])["retire_gold"]);
            total += gold;
            sold.Add(D("unit_id", id, "gold", gold));
        }
        foreach (var id in Ints(d, "unit_ids"))
        {
            Units.Remove(FindUnit(id));
            Weapons.FindAll(w => (int)w["unit_id"] == id).ForEach(w => w["unit_id"] = 0);
        }
        User["gold"] = (int)User["gold"] + total;
        return D("total_gold", total, "retire_units", sold);
    }

    static IEnumerable<KeyValuePair<string, int>> RecipeMaterials(Dictionary<string, object> r)
    {
        for (int i = 1; i <= 5; i++)
        {
            if (!string.IsNullOrEmpty(r["material_code" + i] as string))
            {
                yield return new KeyValuePair<string, int>((string)r["material_code" + i], Convert.ToInt32(r["material_num" + i]));
            }
        }
    }

    static object UnitEvolve(IDictionary d)
    {
        var u = FindUnit(I(d, "unit_id"));
        var r = Row("mst_evolve_recipes", S(d, "mst_evolve_recipe_code")) ?? throw Fail(404, "no such recipe");
        if ((string)r["origin_master_code"] != (string)u["mst_unit_code"] || RecipeMaterials(r).Any(m => Materials.GetValueOrDefault(m.Key) < m.Value))
        {
            throw Fail(400, "the recipe does not fit or materials are missing");
        }
        Pay("gold", Convert.ToInt32(r["gold"]));
        foreach (var m in RecipeMaterials(r))
        {
            Materials[m.Key] -= m.Value;
        }
        u["mst_unit_code"] = r["evolved_master_code"];
        SetLv(u, 1);
        u["exp"] = 0;
        return D("target", UnitOut(u));
    }

    static object WeaponEnhance(IDictionary d)
    {
        var w = FindWeapon(I(d, "weapon_id"));
        int exp = 0;
        foreach (var id in Ints(d, "material_weapon_ids"))
        {
            var m = FindWeapon(id);
            if (id == (int)w["id"] || (int)m["unit_id"] > 0)
            {
                throw Fail(400, "this weapon cannot be used as material");
            }
            exp += Convert.ToInt32(Row("mst_items", (string)m["mst_item_code"])["retire_exp"]);
        }
        foreach (var e in Elements)
        {
            if (Pieces[e] < I(M(d, "element_pieces"), e))
            {
                throw Fail(400, "not enough " + e + " pieces");
            }
            exp += 25 * I(M(d, "element_pieces"), e);
        }
        foreach (var id in Ints(d, "material_weapon_ids"))
        {
            Weapons.Remove(FindWeapon(id));
        }
        foreach (var e in Elements)
        {
            Pieces[e] -= I(M(d, "element_pieces"), e);
        }
        int before = (int)w["lv"];
        w["exp"] = (int)w["exp"] + exp;
        w["lv"] = LevelFor("GR_WEAPON", (int)w["exp"], (int)w["real_max_lv"]);
        w["attack"] = ItemPower((string)w["mst_item_code"]) + 5 * ((int)w["lv"] - 1);
        var ups = Enumerable.Range(before + 1, (int)w["lv"] - before).Select(lv => D("lv", lv, "attack", w["attack"])).ToList();
        return D("total_exp", w["exp"], "weapon", w, "limit_breaks", null, "level_ups", D("level_up", ups.Count > 0, "level_up_params", ups), "success", 1);
    }
    #endregion

    #region princess
    static Dictionary<string, object> Princess()
    {
        var p = D("princess_id", 1, "mst_princess_code", PrincessCode, "user_id", 1, "temper", Temper, "created_at", Now());
        foreach (var slot in Slots)
        {
            int id;
            var item = PrincessSlots.TryGetValue(slot, out id) ? Items.Find(i => (int)i["id"] == id) : null;
            p[slot] = item == null ? null : slot == "oparts"
                ? D("item_id", id, "mst_item_code", item["mst_item_code"], "mst_skill_code", SkillOf(item), "equip_princess_id", 1)
                : D("item_id", id, "mst_item_code", item["mst_item_code"], "equip_princess_id", 1);
        }
        return p;
    }

    static object PrincessEquip(IDictionary equip)
    {
        foreach (var slot in Slots)
        {
            int id = I(equip, slot);
            if (id > 0)
            {
                if (!Items.Exists(i => (int)i["id"] == id))
                {
                    throw Fail(404, "no such item: " + id);
                }
                PrincessSlots[slot] = id;
            }
            else if (slot != "hairstyle" && slot != "dress")
            {
                PrincessSlots.Remove(slot);
            }
        }
        return D("princess", Princess(), "coordination_diff", 0);
    }
    #endregion

    #region quests
    static object QuestList(IDictionary d)
    {
        var quests = Table("mst_quests").Cast<Dictionary<string, object>>()
            .Where(q => Convert.ToInt32(q["quest_type"]) == I(d, "quest_type") && IsOpen(q)).ToList();
        var last = quests.LastOrDefault();
        return D("chapter", last == null ? 1 : last["chapter"], "section", last == null ? 1 : last["section"], "next_chapter", false, "next_section", false,
            "quests", quests.ConvertAll(q => D("mst_quest_code", q["code"], "cleared_times", Cleared.GetValueOrDefault((string)q["code"]),
                "fresh", !Cleared.ContainsKey((string)q["code"]), "m_isOpened", true)));
    }

    static bool IsOpen(Dictionary<string, object> q)
    {
        string req = q["require_quest_code"] as string;
        return string.IsNullOrEmpty(req) || Cleared.ContainsKey(req) || Opened.Contains((string)q["code"]);
    }

    static Dictionary<string, object> CurrentBattle(IDictionary d)
    {
        if (Battle == null || I(d, "battle_history_id") != BattleId)
        {
            throw Fail(404, "no such battle");
        }
        return Battle;
    }

    static Dictionary<string, object> QuestStart(string code, int partyIndex, int helperId, string[] unitCodes)
    {
        var q = Row("mst_quests", code) ?? throw Fail(404, "no such quest");
        if (unitCodes == null && !IsOpen(q))
        {
            throw Fail(403, "the quest is not open");
        }
        int cost = Convert.ToInt32(q["cost"]);
        if ((int)User["stamina"] < cost)
        {
            throw Fail(702, "not enough stamina");
        }
        if ((int)User["stamina"] >= (int)User["max_stamina"])
        {
            User["stamina_recovered_at"] = Now(StaminaRecover.TotalDays);
        }
        User["stamina"] = (int)User["stamina"] - cost;
        var members = unitCodes != null ? unitCodes.Select(NewUnit).ToList()
            : Parties[Math.Clamp(partyIndex, 1, Parties.Length) - 1].Where(id => id > 0).Select(FindUnit).ToList();
        var helper = Others.FirstOrDefault(o => (int)o["user_id"] == helperId);
        var enemies = Table("mst_enemies").Cast<Dictionary<string, object>>().Where(e => (bool)q["boss"] || !((string)e["code"]).Contains("BOSS"))
            .Select((e, i) => D("placement_code", "P" + (i + 1), "mst_enemy_code", e["code"], "x", 2.0 * i, "y", 0.0, "z", 5.0,
                "enemy_parameters", D("mst_enemy_code", e["code"], "family", e["family"], "hp", 300, "attack", 50, "defense", 20, "speed", 1.0),
                "drops", D("exists", i == 0, "drop_type", 1, "drop_status_item", 0, "drop_gold", 50))).ToList();
        Battle = D("mst_quest_code", code, "party_index", partyIndex, "reinforcement_user_id", helperId, "units", members.ConvertAll(u => (int)u["id"]), "enemies", enemies);
        BattleId = ++NextId;
        return D("stamina", User["stamina"], "stamina_recovered_at", User["stamina_recovered_at"], "battle_history_id", BattleId,
            "mst_quest_code", code, "mst_stage_code", q["base_stage_code"], "enemies", enemies,
            "gimmicks", new[] { D("placement_id", 1, "mst_gimmick_code", "GIMMICK_001", "gimmick_action", "") },
            "party_members", members.Select((u, i) => D("party_order", i + 1, "unit", UnitOut(u))).ToList(),
            "reinforcement", helper == null ? null : Helper(helper), "princess", Princess(), "sands_of_time", false);
    }

    // End of a battle: won pays the quest's rewards and the drops that quests/start announced for
    // the defeated enemies that the request names (gold); retire and lose pay nothing.
    static object QuestEnd(IDictionary d, bool won)
    {
        var b = CurrentBattle(d);
        var q = Row("mst_quests", (string)b["mst_quest_code"]);
        Battle = null;
        var defeated = A(d, "defeated_enemies").OfType<string>().ToList();
        var drops = !won ? new List<Dictionary<string, object>>() : ((List<Dictionary<string, object>>)b["enemies"])
            .Where(e => defeated.Contains((string)e["placement_code"]) && (bool)((Dictionary<string, object>)e["drops"])["exists"])
            .Select(e => (Dictionary<string, object>)e["drops"])
            .Select(x => D("drop_type", x["drop_type"], "reward_type", 1, "code", "", "num", x["drop_gold"], "is_send_box", false)).ToList();
        int gold = won ? Convert.ToInt32(q["gold"]) : 0, userExp = won ? Convert.ToInt32(q["user_exp"]) : 0, unitExp = won ? Convert.ToInt32(q["unit_exp"]) : 0;
        var specials = new List<object>();
        if (won)
        {
            string code = (string)q["code"];
            if (!Cleared.ContainsKey(code) && Convert.ToInt32(q["first_clear_crystal"]) > 0)
            {
                specials.Add(D("special_reward_type", 1, "description", "First clear", "crystal", q["first_clear_crystal"]));
                User["crystal"] = (int)User["crystal"] + Convert.ToInt32(q["first_clear_crystal"]);
            }
            Cleared[code] = Cleared.GetValueOrDefault(code) + 1;
            User["gold"] = (int)User["gold"] + gold + drops.Sum(x => (int)x["num"]);
            foreach (int id in (List<int>)b["units"])
            {
                var u = Units.Find(x => (int)x["id"] == id);
                if (u != null)
                {
                    u["exp"] = (int)u["exp"] + unitExp;
                    SetLv(u, LevelFor("GR_UNIT", (int)u["exp"], (int)u["real_max_lv"]));
                }
            }
        }
        int lv = (int)User["lv"];
        User["exp"] = (int)User["exp"] + userExp;
        User["lv"] = LevelFor("user", (int)User["exp"], 99);
        bool up = (int)User["lv"] > lv;
        if (up)
        {
            User["max_stamina"] = 30 + (int)User["lv"];
            User["stamina"] = User["max_stamina"];
        }
        return D("mst_quest_code", q["code"],
            "rewards", D("total_gold", gold, "total_user_exp", userExp, "total_unit_exp", unitExp, "drops", drops, "specials", specials,
                "sole_reward", D("exists", false, "reward_type", 0, "code", "", "num", 0, "is_send_box", false), "quest_rewards", new object[0]),
            "level_ups", D("user", D("level", D("level_up", up, "level_up_params",
                up ? new[] { D("lv", User["lv"], "friends", User["max_friends"], "stamina", User["max_stamina"], "deck_cost", User["deck_cost"]) } : new Dictionary<string, object>[0]))));
    }

    static object SectionsComplete()
    {
        return Table("mst_quests").Cast<Dictionary<string, object>>().GroupBy(q => string.Format("{0}/{1}/{2}", q["quest_type"], q["chapter"], q["section"]))
            .Where(g => g.All(q => Cleared.ContainsKey((string)q["code"])) && ReportedSections.Add(g.Key))
            .Select(g => D("capter", g.First()["chapter"], "section", g.First()["section"])).ToList();
    }
    #endregion

    #region others
    static Dictionary<string, object> Other(int id)
    {
        return Others.FirstOrDefault(o => (int)o["user_id"] == id) ?? throw Fail(404, "no such user: " + id);
    }

    static Dictionary<string, object> Helper(Dictionary<string, object> o)
    {
        var m = Row("mst_units", (string)o["unit"]);
        return D("hp", Convert.ToInt32(m["hp"]) + 100, "unit_id", (int)o["user_id"] * 10, "attack", Convert.ToInt32(m["attack"]) + 20, "defense", 100, "speed", 1.0,
            "unit_lv", 5, "ext_lv_count", 0, "real_max_lv", 5, "element_lv", 1, "party_index", 1, "party_order", 1, "mst_unit_code", o["unit"],
            "job_skill_code", "SK_JOB_01", "leader_skill_code", "SK_LEADER_01", "user_id", o["user_id"], "user_lv", o["lv"], "user_name", o["name"],
            "comment", "Hello!", "friend", FriendIds.Contains((int)o["user_id"]), "friendpoint", 10, "last_action_at", Now(-0.1), "weapon", null);
    }

    static Dictionary<string, object> FriendInfo(Dictionary<string, object> o)
    {
        return D("user_id", o["user_id"], "name", o["name"], "reinforcement_unit", Helper(o));
    }

    static object FriendAction(IDictionary d, string otherKey, Action<int> change)
    {
        int id = I(d, "user_id");
        Other(id);
        change(id);
        return D("id", ++NextId, "user_id", 1, otherKey, id, "fresh", true, "created_at", Now(), "updated_at", Now());
    }

    static object ProtectOthers(IDictionary d, string idKey)
    {
        return A(d, "targets").Cast<IDictionary>().Select(t =>
        {
            int id = (int)Other(I(t, idKey))["user_id"];
            if (B(t, "protect")) Protected.Add(id); else Protected.Remove(id);
            return D(idKey, id, "protect", B(t, "protect"));
        }).ToList();
    }
    #endregion

    #region gacha and shop
    static readonly Tuple<int, string, int>[] BoxPrizes =
    {
        Tuple.Create(7, "UNIT_003", 4), Tuple.Create(7, "UNIT_002", 4), Tuple.Create(4, "WP_STAFF_01", 4), Tuple.Create(7, "UNIT_001", 3),
        Tuple.Create(7, "UNIT_004", 3), Tuple.Create(4, "WP_SWORD_01", 3), Tuple.Create(4, "WP_BOW_01", 3), Tuple.Create(4, "WP_MACE_01", 3),
    };

    static Tuple<int, string, int>[] Box() { return BoxPrizes; }

    static object Gacha(IDictionary d)
    {
        var g = Row("mst_gachas", S(d, "mst_gacha_code")) ?? throw Fail(404, "no such gacha");
        int type = Convert.ToInt32(g["gacha_type"]);
        int draws = I(d, "draw_type") <= 1 ? 1 : Convert.ToInt32(g["chain_count"]);
        var free = (List<string>)User["gacha_free_once_day"];
        if (B(d, "use_item"))
        {
            var ticket = Items.Find(i => (string)i["mst_item_code"] == (string)g["trade_item_code"]) ?? throw Fail(701, "no ticket");
            Items.Remove(ticket);
        }
        else if ((bool)g["free_once_day"] && draws == 1 && !free.Contains((string)g["code"]))
        {
            free.Add((string)g["code"]);
        }
        else
        {
            Pay(type == 1 ? "friend_point" : "crystal", I(d, "request_price"));
        }
        var prizes = new List<object>();
        for (int i = 0; i < draws; i++)
        {
            Tuple<int, string, int> prize;
            if (Convert.ToInt32(g["lottery_type"]) == 2)
            {
                var left = Enumerable.Range(0, BoxPrizes.Length).Where(x => !BoxObtained.Contains(x)).ToList();
                if (left.Count == 0)
                {
                    break;
                }
                int pick = left[Rand.Next(left.Count)];
                BoxObtained.Add(pick);
                prize = BoxPrizes[pick];
            }
            else
            {
                var pool = type == 4
                    ? Table("mst_items").Cast<Dictionary<string, object>>().Where(m => Convert.ToInt32(m["item_type"]) == 3).Select(m => Tuple.Create(4, (string)m["code"], Convert.ToInt32(m["rarity"])))
                    : Table("mst_units").Cast<Dictionary<string, object>>().Select(m => Tuple.Create(7, (string)m["code"], Convert.ToInt32(m["rarity"])));
                var all = pool.ToList();
                prize = all[Rand.Next(all.Count)];
            }
            Give(prize.Item1, prize.Item2, 1);
            prizes.Add(D("prize_type", prize.Item1, "prize_code", prize.Item2, "prize_num", 1, "rarity", prize.Item3, "is_send_box", false));
        }
        return D("gacha_prizes", prizes, "bonus_prizes", new object[0]);
    }

    static Dictionary<string, object> Shop(string code)
    {
        return Row("mst_shops", code) ?? throw Fail(404, "no such shop item");
    }

    // sale_type: 1 crystals (store), 2 stamina, 3/4/5 unit/weapon/friend slots, 6 an item.
    static object ShopPurchase(IDictionary d)
    {
        var shop = Shop(S(d, "mst_shop_code"));
        var keys = new[] { "max_units", "max_weapons", "max_friends", "stamina" };
        var before = keys.ToDictionary(k => k, k => (int)User[k]);
        string at = (string)User["stamina_recovered_at"];
        Pay("crystal", Convert.ToInt32(shop["price"]));
        int num = Convert.ToInt32(shop["sale_num"]);
        switch (Convert.ToInt32(shop["sale_type"]))
        {
        case 2: User["stamina"] = (int)User["stamina"] + (int)User["max_stamina"]; User["stamina_recovered_at"] = Now(); break;
        case 3: User["max_units"] = (int)User["max_units"] + num; break;
        case 4: User["max_weapons"] = (int)User["max_weapons"] + num; break;
        case 5: User["max_friends"] = (int)User["max_friends"] + num; break;
        case 6: for (int i = 0; i < num; i++) AddItem((string)shop["mst_item_code"]); break;
        default: throw Fail(400, "sold only in the store");
        }
        Func<string, int[]> pair = k => new[] { before[k], (int)User[k] };
        return D("max_units", pair("max_units"), "ext_max_units", new[] { 0, 0 }, "max_weapons", pair("max_weapons"), "ext_max_weapons", new[] { 0, 0 },
            "max_friends", pair("max_friends"), "ext_max_friends", new[] { 0, 0 }, "stamina", pair("stamina"),
            "stamina_recovered_at", new[] { at, (string)User["stamina_recovered_at"] }, "created_items", new object[0], "charged_crystal", new[] { 0, 0 });
    }

    // Credits only a payment that prepare_payment opened for the shop item, once.
    static object AfterPayment(IDictionary d)
    {
        var shop = Shop(Unzipped(d, "mst_shop_code"));
        if (!Payments.Remove((string)shop["code"]))
        {
            throw Fail(400, "no payment prepared for this shop item");
        }
        User["crystal"] = (int)User["crystal"] + Convert.ToInt32(shop["sale_num"]);
        return D("charged_crystal", shop["sale_num"], "no_charged_crystal", (int)User["crystal"] - Convert.ToInt32(shop["sale_num"]), "total_crystal", User["crystal"]);
    }

    class ZippedRequest
    {
        public Inner data;
        public class Inner { public byte[] zipped_data; }
    }

    // Reads one entry of the request's zipped_data, zipped by the client with the user token.
    static string Unzipped(IDictionary d, string entry)
    {
        var bytes = Packer.Unpack<ZippedRequest>(Body).data.zipped_data ?? throw Fail(400, "no zipped_data");
        using (var zip = new ZipInputStream(new MemoryStream(bytes)) { Password = Token })
        {
            for (var e = zip.GetNextEntry(); e != null; e = zip.GetNextEntry())
            {
                if (e.Name == entry)
                {
                    return new StreamReader(zip).ReadToEnd();
                }
            }
        }
        throw Fail(400, "missing " + entry);
    }
    #endregion
}
