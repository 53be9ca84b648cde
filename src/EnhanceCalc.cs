/*
 * Computes the experience a target gains from consuming materials and the gold it costs. GivenExp
 * and the bonus-free RawGivenExp are computed once and kept in fields where -1 means not yet
 * computed, so the materials must not change after the first read; SpendGold derives from the raw
 * value.
 */
using System;
using UnityEngine;
using Belrador.System.API.Common;

/// <summary>
/// 武器・防具等を、対象のぶきぼうぐ等のEXPを増やすために合成する時に用いる
/// </summary>
public class EnhanceCalc : IEnhanceCalc
{
    private IEnhanceable m_target;
    private IEnhanceable[] m_materials;
    private int m_givenExp = -1;
    private int m_rawGivenExp = -1;

    public EnhanceCalc( IEnhanceable target, IEnhanceable[] material )
    {
        m_target = target;
        m_materials = material;
    }

    /// <summary>
    /// 獲得経験値（素材分）
    /// </summary>
    public int GivenExp
    {
        get
        {
            if (m_givenExp >= 0) return m_givenExp;

            decimal total = new decimal(0);
            decimal exp;
            foreach (IEnhanceable elem in m_materials)
            {
                Debug.Log("retireExp: " + elem.RetireExp);
                // RetireExp × (1 + (Level − 1) × 0.5), rounded up per material; e.g. RetireExp 15
                // at Level 2 gives 22.5, so 23, or 27 with a matching element (22.5 × 1.2).
                exp = new decimal(elem.RetireExp) + new decimal(elem.RetireExp) * ((new decimal(elem.Level) - new decimal(1)) * new decimal(0.5));
                
                // Element type 0 or below never gets the bonus, even when the target has the same
                // value.
                if( 0 < elem.ElementType && elem.ElementType == m_target.ElementType )
                {   
                    exp = exp * new decimal( 1.2 ); // 属性一致なら、ボーナスが付く
                }
                exp = Math.Ceiling( exp );
                total += exp;
            }
            Debug.Log("total: " + total);

            m_givenExp = (int) total;
            return m_givenExp;
        }
    }

    /// <summary>
    /// 経験値（素材分）
    /// </summary>
    private int RawGivenExp
    {
        get
        {
            if (m_rawGivenExp >= 0) return m_rawGivenExp;

            decimal total = new decimal(0);
            decimal exp;
            foreach (IEnhanceable elem in m_materials)
            {
                exp = new decimal(elem.RetireExp) + new decimal(elem.RetireExp) * ((new decimal(elem.Level) - new decimal(1)) * new decimal(0.5));
                exp = Math.Ceiling( exp );
                total += exp;
            }
            
            m_rawGivenExp = (int) total;
            return m_rawGivenExp;
        }
       
    }

    /// <summary>
    /// 所持金減少
    /// </summary>
    public int SpendGold
    {
        // Uses the bonus-free total, so element matches never raise the cost: a raw 23 gives 23 /
        // 10 × 3 = 6.9, rounded up to 7.
        get { return (int)Math.Ceiling( (RawGivenExp / 10.0)*3.0 ); }
    }

    public override string ToString()
    {
        return string.Format("[EnhanceCalc: m_target={0}, m_materials={1}, m_givenExp={2}]", m_target, m_materials, m_givenExp);
    }

}
