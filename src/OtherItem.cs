/*
 * Represents non-unit items, such as currencies, slot extensions, stamina recovery, messages and
 * element fragments, as shared static instances, each identified by a code string. Icon and image
 * textures are loaded from PersistentAssetLoader by that code on first access and cached per
 * instance. The numeric members of the icon interfaces are fixed at zero.
 */
using System;
using UnityEngine;
using Enum = System.Enum;

public class OtherItem : INamable, IIconSource, IIconTexture {
    /// <summary>
    /// The code string is the key passed to PersistentAssetLoader for both textures.
    /// </summary>
    private string m_dummyItemCode;
    private string m_name;
    private Texture m_cachedIconTexture = null;
    private Texture m_cachedImageTexture = null;

    public OtherItem(string code, string name)
    {
        m_dummyItemCode = code;
        m_name = name;
    }

    /// <summary>
    /// Instances are shared process-wide; for example, MessageBoxItem returns Message as its icon.
    /// Because the cache lives in each instance, a texture is loaded once per item unless the
    /// loader returns null.
    /// </summary>
    public static OtherItem Crystal = new OtherItem("CRYSTAL", "クリスタル");
    public static OtherItem Gold = new OtherItem("GOLD", "ゴールド");
    public static OtherItem FriendPoint = new OtherItem("FRIEND_POINT", "フレンドポイント");
    public static OtherItem ExtMaxUnits = new OtherItem("MAX_UNIT", "団員枠拡張");
    public static OtherItem ExtMaxWeapons = new OtherItem("MAX_WEAPON", "武器枠拡張");
    public static OtherItem ExtMaxFriend = new OtherItem("MAX_FRIEND", "フレンド枠拡張");
    public static OtherItem RecoverStamina = new OtherItem("RECOVER_STAMINA", "スタミナ回復");
    public static OtherItem Message = new OtherItem("MESSAGE", "メッセージ");
    public static OtherItem MsgWithPresent = new OtherItem("MESSAGE_PRESENT", "プレゼント付きメッセージ");
    public static OtherItem ElementFire = new OtherItem("ELEMENT_FIRE", "火のかけら");
    public static OtherItem ElementWater = new OtherItem("ELEMENT_WATER", "水のかけら");
    public static OtherItem ElementThunder = new OtherItem("ELEMENT_THUNDER", "雷のかけら");
    public static OtherItem ElementLight = new OtherItem("ELEMENT_LIGHT", "光のかけら");
    public static OtherItem ElementDark = new OtherItem("ELEMENT_DARK", "闇のかけら");

    /* methods */
    public Texture ImageTexture {
        get {
            // A null result from the loader is not cached, so the next read calls the loader
            // again.
            if (m_cachedImageTexture == null) {
                m_cachedImageTexture = PersistentAssetLoader.GetOtherItemImage(m_dummyItemCode);
            }
            return m_cachedImageTexture;
        }
    }

    public string Name { get { return m_name; } }
    public Texture IconTexture {
        get {
            if (m_cachedIconTexture == null) {
                m_cachedIconTexture = PersistentAssetLoader.GetOthertemIcon(m_dummyItemCode);
            }
            return m_cachedIconTexture;
        }
    }
    /// <summary>
    /// Zero and false stand in for the unit-only values the icon interfaces require.
    /// </summary>
    public int ElementType { get { return 0; } }
    public int Rarity { get { return 0; } }
    public int Level { get { return 0; } }
    public int Job { get { return 0; } }
    public bool IsProtected { get { return false; } }
}
