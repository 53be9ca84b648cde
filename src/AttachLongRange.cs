using UnityEngine;

public class AttachLongRange : MonoBehaviour {
	/** 攻撃オブジェクト */
	public GameObject m_Object = null;

	/** 飛ぶ方向種別 */
	public LONGRANGE_TYPE m_Type = 0;

	/** 作る数 */
	public int m_Number = 0;
	
	/** 飛ぶ速度 */
	public float m_Speed = 0.0f;
	
	/** 作る間隔 */
	public Vector3 m_Space = Vector3.zero;
	
	/** ランダム距離 */
	public float m_Random = 0.0f;
	
	/** ランダムの場合の変更距離 */
	public Vector3[] m_Appoint;

	/** 自動で回転を無しにする軸 */
	public Vector3 m_PointAngle = Vector3.zero;
	
	/** 爆発エフェクト */
	public GameObject m_Explosion = null;
	
	/** 貫通 */
	public bool m_Pierce = false;
	
	/** アクティブ */
	public bool m_Start = false;

	/** 飛ぶ方向種別 */
	public enum LONGRANGE_TYPE
	{
		/// <summary>
		/// Unity stores enum fields as ints, so reordering these changes the type saved on existing
		/// objects.
		/// </summary>
		STRAIGHT,			// 直進
		TARGET_STRAIGHT,	// ターゲット直進
		TARGET_CAVE,		// ターゲット放物線
		TARGET_RANDOM,		// ランダムターゲット放物線
		TARGET_APPOINT,		// 指定ポイントターゲット放物線
		FIRE_BALL,			// ファイヤーボール(放物線直撃・範囲単体攻撃)
		HYDRO_PRESSURE,		// ハイドロプレッシャー       （直進直撃・範囲単体攻撃）
	}

	/** 生成関数 */
	void Awake() {
		// Every Awake adds a fresh LongRangeAttack. AddComponent does not check for an existing
		// one.
		this.gameObject.AddComponent<LongRangeAttack> ();
	}
}
