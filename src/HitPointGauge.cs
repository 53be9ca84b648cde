/*
 * Keeps a separate HP bar object on this object's position every frame and resizes the bar's
 * "Gauge" child, and the bar is destroyed together with this component. SetHpBarType supplies the
 * bar and a length index and must be called first, because SetHp does nothing until a gauge is
 * known.
 */
using UnityEngine;

public class HitPointGauge : MonoBehaviour
{
	private enum DIRECTION
	{
		LEFT			= 0,
		RIGHT			= 1,
	}

	// Bar kinds, indexing length.
	public enum HPTYPE { CHARACTER, ENEMY01, ENEMY02 }

	private int m_LengthType;
	private GameObject m_BarObj;
	private GameObject m_GaugeObj;
		
	// ゲージの長さを変えるためのふれ幅
	private float[] length = new float[]{
		1.0f,
		0.7f,
		2.1f,
	};

	void Start () 
	{
		m_BarObj	= null;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( null == m_BarObj )
		{
			return;
		}
		m_BarObj.transform.position = new Vector3( transform.position.x, transform.position.y, transform.position.z );
	}

	void OnDestroy()
	{
		Destroy( m_BarObj );
	}

	public void SetHp( float  hp)
	{
		if( null == m_GaugeObj )
		{
			return;
		}
		m_GaugeObj.transform.localScale    = new Vector3( hp, m_GaugeObj.transform.localScale.y, m_GaugeObj.transform.localScale.z );
		float x;
		float ratio = length[m_LengthType];
		x = hp * ratio;	
		// x = ratio*(hp-1)/2, so ratio 0.7 with hp 0.5 gives -0.175, which shifts the shrunken
		// gauge to the left.
		x = ( x - ratio) * 0.5f;

		m_GaugeObj.transform.localPosition = new Vector3( x, m_GaugeObj.transform.localPosition.y, m_GaugeObj.transform.localPosition.z );
	}

	public void SetHpBarType(int type,GameObject obj)
	{
		m_LengthType	= type;
		m_BarObj		= obj;
		m_GaugeObj		= obj.transform.FindChild( "Gauge" ).gameObject;
	}
}
