/*
 * Turns a server reward type number and code into a RewardItem for display. CreateRewardItem looks
 * up items, units and evolve materials by code. Gold, crystal and friend points use fixed
 * OtherItem sources and ignore the code. Elements are chosen by a code string. Each item gets a
 * counter suffix in Denomination. RewardItem forwards its members to the wrapped source and falls
 * back to null, 0 or false when that source is null.
 */
using System;

/// <summary>
/// 転送される報酬の情報。
/// </summary>
public class Reward
{
    /// <summary>
    /// 転送される報酬の種類。
    /// </summary>
    public enum RewardTypeEnum : int
    {
        Gold             = 1,   //  Gold,
        NormalItem       = 2,   //  NormalItem,
        Element          = 3,   //  Element,
        Weapon           = 4,   //  Weapon,
        Ooparts          = 5,   //  Ooparts,
        Accessory        = 6,   //  Accessory,
        Unit             = 7,   //  Unit,
        Crystal          = 8,   //  Crystal,
        EvolveMaterial   = 9,   //  EvolveMaterial,
        FriendPoint      = 10,  //  FriendPoint,
    }

    /// <summary>
    /// 報酬の発生源。
    /// </summary>
    public enum RewardCategoryEnum : int
    {
        GameMaster  = 1,            
        Gacha       = 2,            
        LoginBonus  = 3,            
        Treasure    = 4,            
        ClearReward = 5,            
        SerialReward= 6,            
        InviteReward= 7
    }

    // リワードタイプ、リワードコード から 表示用リワードクラスを作る
    public static RewardItem CreateRewardItem(int rewardType, string rewardCode)
    {
        switch (rewardType) 
        {
        // The code is not read for gold; the amount is shown with "G".
        case (int)RewardTypeEnum.Gold:
            return new RewardItem(OtherItem.Gold){ Denomination = "G"};
                
        case (int)RewardTypeEnum.NormalItem:
        case (int)RewardTypeEnum.Weapon:
        case (int)RewardTypeEnum.Ooparts:
        case (int)RewardTypeEnum.Accessory:
            {
                // The lookup runs before the ticket test, for all four item-like types.
                MstItem item = MstItem.FindByCode(rewardCode);
                // A case-sensitive substring match: a code containing "TICKET" is counted with
                // "枚", and any other code with "個".
                if (rewardCode.IndexOf("TICKET") >= 0)
                {
                    return new RewardItem(item) { Denomination = "枚" };
                }
                else
                {
                    return new RewardItem(item) { Denomination = "個" };
                }
            }
                
        case (int)RewardTypeEnum.Unit:
            {
                // Unit rewards are looked up by code and counted with "人".
                MstUnit unit = MstUnit.FindByCode(rewardCode);
                return new RewardItem(unit) { Denomination = "人" };
            }
                
        case (int)RewardTypeEnum.Crystal:
            return new RewardItem(OtherItem.Crystal) { Denomination = "個" };
                
        case (int)RewardTypeEnum.EvolveMaterial:
            {
                MstEvolveMaterial material = MstEvolveMaterial.FindByCode(rewardCode);
                return new RewardItem(material) { Denomination = "個" };
            }
                
        case (int)RewardTypeEnum.FriendPoint:
            return new RewardItem(OtherItem.FriendPoint) { Denomination = "pt" };
                
        // Only the five exact lowercase codes match; "Fire" or a null code falls to default and
        // throws NotSupportedException.
        case (int)RewardTypeEnum.Element:
            // 属性
            switch (rewardCode)
            {
            case "fire":  return new RewardItem(OtherItem.ElementFire)  { Denomination = "個" };
            case "water": return new RewardItem(OtherItem.ElementWater) { Denomination = "個" };
            case "thunder": return new RewardItem(OtherItem.ElementThunder) { Denomination = "個" };
            case "light": return new RewardItem(OtherItem.ElementLight) { Denomination = "個" };
            case "dark":  return new RewardItem(OtherItem.ElementDark)  { Denomination = "個" };
            default:
                throw new System.NotSupportedException("サポート対象外の属性:" + rewardCode);
            }
        }
        // Reached only for type numbers that no case handles, e.g. 0 or 11.
        throw new System.NotSupportedException("サポート対象外の報酬タイプ：" + rewardType);
    }

    /// <summary>
    /// 報酬１件に含まれる詳細情報。
    /// </summary>
    public class RewardItem : IIconSource, IIconTexture
    {
        private IIconSource m_iconSource;
        private INamable m_namable;

        /// <summary>
        /// The `as` cast leaves m_namable null when the source is not INamable, so Name returns
        /// null while the other members still work.
        /// </summary>
        public RewardItem(IIconSource iconSource)
        {
            m_iconSource = iconSource;
            m_namable = iconSource as INamable;
        }

        public string Name
        {
            get { if (m_namable != null) return m_namable.Name; return null; }
        }

        /// <summary>
        /// Not taken from the source; CreateRewardItem sets it through an object initializer.
        /// </summary>
        public string Denomination
        {
            get; set;
        }

        public int ElementType
        {
            get { if (m_iconSource != null) return m_iconSource.ElementType; return 0; }
        }

        public int Rarity
        {
            get { if (m_iconSource != null) return m_iconSource.Rarity; return 0; }
        }

        public int Level
        {
            get { if (m_iconSource != null) return m_iconSource.Level; return 0; }
        }

        public int Job
        {
            get { if (m_iconSource != null) return m_iconSource.Job; return 0; }
        }

        // 譲渡禁止情報
        public bool IsProtected
        {
            get {  if (m_iconSource != null) return m_iconSource.IsProtected; return false; }
        }

        public UnityEngine.Texture IconTexture
        {
            get {  if (m_iconSource != null) return m_iconSource.IconTexture; return null; }
        }
    }

}
