/*
 * Checks that two master tables keep imported values exactly: each battle AI column lands in its
 * own pattern slot, and a level calculation keeps an experience total too large for a float.
 */
using Xunit;

public class DataFaultTests
{
    [Fact]
    public void BattleAIPatternTakesEachColumnIntoItsOwnSlot()
    {
        MstBattleAI.CreateTable();
        MstBattleAI.ImportTable(new[] { new MstBattleAI("T_AI_SLOTS", 1, 2, 3, 4, 5, 6, 7, 8) }, null);
        AIPatten pattern = MstBattleAI.GetAIPattern("T_AI_SLOTS");
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 },
            new[] { pattern.Normal, pattern.Attack, pattern.Defence, pattern.Help, pattern.Evasionl, pattern.Heal, pattern.Seach, pattern.SpSkill });
    }

    [Fact]
    public void LevelCalcKeepsLargeExpExact()
    {
        MstGrowthDetail.CreateTable();
        MstGrowthDetail.ImportTable(new[] { new MstGrowthDetail("T_LONG_GROWTH", 1, 0, 100000000) }, null);
        // 16777217 is 2^24 + 1, the first integer a float cannot hold; a float on the path would
        // round it to 16777216.
        var calc = new LevelCalc("T_LONG_GROWTH", 16777217);
        Assert.Equal(16777217d, calc.CurrentExp);
        Assert.Equal(100000000 - 16777217, (int)(calc.NextTotalExp - calc.CurrentExp));
    }
}
