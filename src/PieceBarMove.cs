/*
 * Turns a vertical drag handle into a count of one element's pieces and keeps the bar, labels and
 * text input in step with it. The handle travels between local y 80 and 240, and its position maps
 * linearly onto a fraction of the maximum given through SetPieceType. Dragging converts position
 * to count, while SetPieceInput converts a typed count back to position. Both then pass the count
 * to the assigned selection panel for the element whose flag is set, and drags do nothing until
 * the tutorial controller has been received.
 */
using UnityEngine;

public class PieceBarMove : MonoBehaviour {

	[SerializeField] PieceSelect m_PieceSelect;
	[SerializeField] WeaponPieceSelect m_WeaponPieceSelect;
	[SerializeField] UILabel m_PieceLabel;
	[SerializeField] UILabel m_PieceLabelMax;
	[SerializeField] UIInput m_PieceInput;

	[SerializeField] UIProgressBar m_Bar;
	[SerializeField] GameObject m_UpArrow;
	[SerializeField] GameObject m_DownArrow;

	/// <summary>
	/// Element flags are checked in the order fire, water, thunder, so only the first flag that is
	/// set decides which setter receives the count.
	/// </summary>
	[SerializeField] bool m_Fire;
	[SerializeField] bool m_Water;
	[SerializeField] bool m_Thunder;

	int m_PieceNumber = 0;
	int m_PieceMax = 0;

	private TutorialPhaseController m_tutorialPhaseCtl;
	private bool m_init = false;

	void Start() {
		TutorialPhaseController.GetInstanceAsync(this, (ctl) => {
			m_tutorialPhaseCtl = ctl;
			m_init = true;
		});
		ResetBar();
	}

	// バーの初期化
	public void ResetBar() {
		m_PieceNumber = 0;
		m_PieceLabel.text = m_PieceNumber.ToString();
		m_Bar.value = 0;
		m_UpArrow.SetActive(true);
		m_DownArrow.SetActive(false);
		this.transform.localPosition = new Vector3(-2, 80f, 0);
	}
	// かけらの所持数をセット
	public void SetPieceType(int num) {
		// This is the upper bound for every later count; ResetBar does not change it, so a reset
		// bar keeps the previous maximum.
		m_PieceMax = num;
	}
	// スライドバーでドラッグ操作
	void OnDrag(Vector2 delta) {
		if (!m_init) {
			return;
		}

		this.transform.localPosition += new Vector3(0, delta.y, 0);

		if (80f > this.transform.localPosition.y) {
			this.transform.localPosition = new Vector3(-2f, 80f, 0);
			m_UpArrow.SetActive(true);
			m_DownArrow.SetActive(false);
		}
		else if (240f < this.transform.localPosition.y){
			this.transform.localPosition = new Vector3(-2f, 240f, 0);
			m_UpArrow.SetActive(false);
			m_DownArrow.SetActive(true);
		}
		else {
			m_UpArrow.SetActive(true);
			m_DownArrow.SetActive(true);
		}

		// Maps 80..240 onto 0..1. Example: y 160 gives 0.5, and with a maximum of 7 the cast
		// truncates 3.5 to 3, so the remaining label shows 4.
		float BarValue = (this.transform.localPosition.y - 80) / 160;
		m_PieceNumber = (int)((float)m_PieceMax * BarValue);
		if (m_PieceMax < m_PieceNumber) {
			m_PieceNumber = m_PieceMax;
		}
		else if (0 > m_PieceNumber) {
			m_PieceNumber = 0;
		}

		m_PieceLabel.text = m_PieceNumber.ToString();
		m_PieceLabelMax.text = string.Format("{0}", m_PieceMax - m_PieceNumber);
		m_Bar.value = BarValue;
		m_PieceInput.value = m_PieceNumber.ToString();

		// The piece panel takes precedence over the weapon panel when both are assigned.
		if (null != m_PieceSelect) {
			if (m_Fire)
			{
				m_PieceSelect.SetFirePiece(m_PieceNumber);
			}
			else if (m_Water)
			{
				m_PieceSelect.SetWaterPiece(m_PieceNumber);
			}
			else if (m_Thunder)
			{
				m_PieceSelect.SetThunderPiece(m_PieceNumber);
			}
		} else if (null != m_WeaponPieceSelect) {
			if (m_Fire)
			{
				m_WeaponPieceSelect.SetFirePiece(m_PieceNumber);
			}
			else if (m_Water)
			{
				m_WeaponPieceSelect.SetWaterPiece(m_PieceNumber);
			}
			else if (m_Thunder)
			{
				m_WeaponPieceSelect.SetThunderPiece(m_PieceNumber);
			}
		}
	}
	private void OnDragEnd()
	{
		// Only a drag that ends with at least one piece selected moves the tutorial on.
		if (m_tutorialPhaseCtl.IsShown && m_PieceNumber > 0) {
			m_tutorialPhaseCtl.ShowNextStep(false);
		}
	}

	// 数値をInput
	public void SetPieceInput() {
		// 変換できなかった場合抜ける
		if (! int.TryParse(m_PieceLabel.text, out m_PieceNumber)) {
			// On a failed parse, TryParse has already set the count to 0, but nothing on screen is
			// updated.
			return;
		}
		// 0以下の場合、０でバーをセット
		if (0 > m_PieceNumber) {
			m_PieceNumber = 0;
		}

		// かけらの個数マックスの場合
		if (m_PieceMax < m_PieceNumber) {
			m_PieceNumber = m_PieceMax;
			m_PieceLabel.text = m_PieceNumber.ToString();
			m_PieceInput.value = m_PieceLabel.text;
		}
		// 残りの表示の処理
		m_PieceLabelMax.text = string.Format("{0}", m_PieceMax - m_PieceNumber);

		// Inverse of the drag mapping: a count of 3 out of 12 gives 0.25, which the final branch
		// below places at y = 0.25 * 160 + 80 = 120.
		float BarValue = (float)m_PieceNumber / (float)m_PieceMax;
		// バー表示と座標処理
		m_Bar.value = BarValue;
		if (0 == m_PieceNumber) {
			this.transform.localPosition = new Vector3(-2f, 80f, 0);
			m_UpArrow.SetActive(true);
			m_DownArrow.SetActive(false);
		}
		else if (m_PieceMax <= m_PieceNumber) {
			this.transform.localPosition = new Vector3(-2f, 240f, 0);
			m_UpArrow.SetActive(false);
			m_DownArrow.SetActive(true);
		}
		else {
			this.transform.localPosition = new Vector3(-2f, (BarValue * 160) + 80, 0);
			m_UpArrow.SetActive(true);
			m_DownArrow.SetActive(true);
		}

		if (null != m_PieceSelect) {
			if (m_Fire)
			{
				m_PieceSelect.SetFirePiece(m_PieceNumber);
			}
			else if (m_Water)
			{
				m_PieceSelect.SetWaterPiece(m_PieceNumber);
			}
			else if (m_Thunder)
			{
				m_PieceSelect.SetThunderPiece(m_PieceNumber);
			}
		} else if (null != m_WeaponPieceSelect) {
			if (m_Fire)
			{
				m_WeaponPieceSelect.SetFirePiece(m_PieceNumber);
			}
			else if (m_Water)
			{
				m_WeaponPieceSelect.SetWaterPiece(m_PieceNumber);
			}
			else if (m_Thunder)
			{
				m_WeaponPieceSelect.SetThunderPiece(m_PieceNumber);
			}
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
	}
}
