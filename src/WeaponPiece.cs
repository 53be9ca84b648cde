/*
 * Hosts the weapon piece screen. After the base class Start, Update runs StateInitialize once,
 * which activates the base-weapon selector and hides the piece-selection panel. The common UI is
 * shown when the selector finishes loading its list. BaseWeapon holds the weapon chosen on the
 * selector.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 武器ピース化一覧UI制御クラス
/// </summary>
public class WeaponPiece : BelradorUIMain {

    // WeaponPieceのベース選択画面
    [SerializeField] private WeaponPieceBase m_BaseSelect;
    // WeaponPieceの強化武器選択
    [SerializeField] private GameObject m_PieceSelect;

    // ステート
    private System.Action m_state;

    // 現ベース武器
    public Weapon BaseWeapon { get; set; }

    // Awake
    protected override void Awake()
    {
        base.Awake();
    }

    // Update
    private void Update()
    {
        if (m_state != null)
        {
            m_state();
        }
    }

    // Use this for initialization
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        m_state = StateInitialize;
    }

    // 状態、初期化
    private void StateInitialize()
    {
        m_BaseSelect.StartActive(() =>
        {
            CommonUI.ShowCommonUI(true, true, true);
        });
        m_PieceSelect.SetActive(false);

        m_state = null;
    }
}
