/*
 * Tracks experience against a growth table loaded by code. It finds the current level row from the
 * floored experience, both after construction and after each AddExp.
 */
using System;
using UnityEngine;

public class LevelCalc
{
    private MstGrowthDetail[] m_userGrowthTable;

    private double m_currentExp;
    private MstGrowthDetail m_currentGrowth;

    public LevelCalc(string growthCode, double exp)
    {
        this.m_userGrowthTable = MstGrowthDetail.FindByCode(growthCode);

        this.m_currentExp = exp;
        this.m_currentGrowth = m_userGrowthTable.FindByExp((int)Math.Floor(this.m_currentExp));
    }

    public MstGrowthDetail currentGrowth
    {
        get { return this.m_currentGrowth; }
    }

    public double CurrentExp
    {
        get { return this.m_currentExp; }
    }

    public int CurrentLevel
    {
        get
        {
            // Every level figure falls back to 0 when no growth row matched.
            if (this.m_currentGrowth == null)
            {
                return 0;
            }
            return this.m_currentGrowth.Lv;
        }
    }

    public double NextTotalExp
    {
        get
        {
            if (this.m_currentGrowth == null)
            {
                return 0;
            }
            // Sum of the current row's RequireExp and NextExp; with 100 and 50, this returns 150.
            return this.m_currentGrowth.RequireExp + this.m_currentGrowth.NextExp;
        }
    }

    public float ExpRatio
    {
        get
        {
            if(this.m_currentGrowth == null)
            {
                return 0;
            }
            // Progress within the level: with RequireExp 100, NextExp 50 and 130 experience, the
            // ratio is 30 / 50 = 0.6.
            float ratio = (float)(m_currentExp - this.m_currentGrowth.RequireExp);
            return ratio / ((float)this.m_currentGrowth.NextExp);
        }
    }

    public void AddExp(double addExp)
    {
        this.m_currentExp += addExp;
        // The row is looked up again, so a gain that crosses several thresholds lands on the
        // matching level in one call.
        this.m_currentGrowth = m_userGrowthTable.FindByExp((int)Math.Floor(this.m_currentExp));
    }

    public int GrowthTableMax
    {
        get
        {
            if (m_userGrowthTable == null) return 0;
            return this.m_userGrowthTable.Length;
        }
    }
}
