/*
 * Computes experience and gold for feeding element pieces to a target: each piece is worth 10
 * experience and 3 gold, with types 1 to 5 mapped to fire, water, thunder, light and dark, and a
 * 1.2 bonus on a matching element. Values are recomputed on every read.
 */
using System;
using UnityEngine;
using Belrador.System.API.Common;

/// <summary>
/// エンハンス画面での強化計算を行う
/// </summary>
public class EnhanceWithElementCalc : IEnhanceCalc
{
    IEnhanceable m_target;
    ElementPieces m_elements;

    public EnhanceWithElementCalc( IEnhanceable targetUnit, ElementPieces elements )
    {
        m_target = targetUnit;
        m_elements = elements;
    }

    /// <summary>
    /// 獲得経験値（素材分）
    /// </summary>
    public int GivenExp
    {
        get
        {
            int totalExp = 0;
            totalExp += CalcAddExp( 1, m_elements.fire );
            totalExp += CalcAddExp( 2, m_elements.water );
            totalExp += CalcAddExp( 3, m_elements.thunder );
            totalExp += CalcAddExp( 4, m_elements.light );
            totalExp += CalcAddExp( 5, m_elements.dark );

            return totalExp;
        }
    }

    /// <summary>
    /// 所持金減少
    /// </summary>
    public int SpendGold
    {
        get
        {
            int totalGold = 0;

            totalGold += m_elements.fire * 3;
            totalGold += m_elements.water * 3;
            totalGold += m_elements.thunder * 3;
            totalGold += m_elements.light * 3;
            totalGold += m_elements.dark * 3;

            return totalGold;
        }
    }

    private int CalcAddExp(decimal addElementType, decimal amount)
    {

        if (m_target.ElementType == addElementType)
        {
            // Rounded up only in this branch, e.g. 3 water pieces on a type-2 target give 30 × 1.2
            // = 36; without a match they give 30.
            return (int)Math.Ceiling(amount * 10 * new decimal(1.2)); // 属性一致なら、ボーナスが付く
        }
        else
        {
            return (int)(amount * 10);
        }
    }
}
