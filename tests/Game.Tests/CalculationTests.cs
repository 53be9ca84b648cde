using System;
using Xunit;

public class CalculationTests
{
    [Fact]
    public void RarityInfoFindsTierAndRejectsUnknown()
    {
        Assert.Same(RarityInfo.HighRare, RarityInfo.FindByValue(3));
        Assert.Equal(400, RarityInfo.FindByValue(3).RetireGoldRate);
        Assert.Throws<InvalidOperationException>(() => RarityInfo.FindByValue(5));
    }
}
