/*
 * Defines four fixed rarity tiers, each with a display name and a retire gold rate, and finds a
 * tier by its numeric value.
 */
using System;

public class RarityInfo
{
    public int Value;
    public string Name;
    public int RetireGoldRate;

    public static RarityInfo Normal = new RarityInfo() { Value = 1, Name = "ノーマル", RetireGoldRate = 100 };
    public static RarityInfo Rare = new RarityInfo() { Value = 2, Name = "レア", RetireGoldRate = 200 };
    public static RarityInfo HighRare = new RarityInfo() { Value = 3, Name = "ハイレア", RetireGoldRate = 400 };
    public static RarityInfo SuperRare = new RarityInfo() { Value = 4, Name = "スーパーレア", RetireGoldRate = 500 };

    /// <summary>
    /// Lookup table for FindByValue; a new tier must also be added here.
    /// </summary>
    private static RarityInfo[] rarities = { Normal, Rare, HighRare, SuperRare };

    public static RarityInfo FindByValue(int rarity)
    {
        // FindByValue(3) returns HighRare with rate 400; FindByValue(0) finds nothing and throws
        // InvalidOperationException.
        RarityInfo info = Array.Find(rarities, r => r.Value == rarity);
        if (info == null)
        {
            throw new InvalidOperationException();
        }
        return info;
    }
}
