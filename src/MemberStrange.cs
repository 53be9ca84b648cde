/*
 * Runs the unit-enhancement scene. After the base class's Start coroutine finishes and tutorial
 * events are redirected here, a one-shot state run from Update shows the base-selection panel,
 * hides the member-selection panel, and shows the common UI once that panel calls back. BaseUnit
 * carries the chosen unit between the two panels.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Belrador.System.API;

/// <summary>
/// 団員強化シーンコントロールクラス
/// </summary>
public class MemberStrange : BelradorUIMain
{
    public static readonly string SceneName = "MemberStrange";

    [SerializeField] MemberStrangeBaseSelect m_BaseSelect;  // 団員強化ベース選択パネル
    [SerializeField] GameObject m_MemberSelect;             // 団員強化選択パネル

    private Unit m_BaseUnit;    // 強化する団員
    public Unit BaseUnit { get { return m_BaseUnit; } set { m_BaseUnit = value; } }
    private System.Action m_state;

    protected override void Awake()
    {
        base.Awake();
    }

    // Update is called once per frame
    void Update()
    {
        if (null != m_state)
        {
            m_state();
        }
    }

    /// <summary>
    /// スタート
    /// </summary>
    protected override IEnumerator Start()
    {
        yield return StartCoroutine (base.Start ());

        m_tutorialPhaseCtrl.OverrideEvent<MemberStrange> (this, null);

        // Set only after the base Start completes, so Update runs nothing before then.
        m_state = StateInitialize;
    }

    /// <summary>
    /// 処理：初期化
    /// パネル有効化
    /// コモンUI表示
    /// ステート有効化
    /// </summary>
    private void StateInitialize()
    {
        m_BaseSelect.StartActive (() => {
            CommonUI.ShowCommonUI(true, true, true, false);
        });
        m_MemberSelect.SetActive(false);
        // Cleared so the initialization runs on a single frame only.
        m_state = null;
    }
}
