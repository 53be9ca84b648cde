/*
 * Describes one battle stage: names and code, time and weather types, enemy codes, placement
 * points for party, helper and enemies, and a camera x position. Positions are kept as
 * serializable Postion triples and turned back into fresh Vector3 values on each read.
 * SetUnitPostion and SetCameraPos let the placements change after construction.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Stage
{
	public enum TYPE
	{
		NONE = 0,
		MORNING,	//	朝
		NOON,	//	昼
		EVENING,	//	夕
		NIGHT,	//	夜
		MAX
	};

	/// <summary>
	/// Holds only x, y and z as plain floats; GetVector3 builds a new Vector3 from them on each
	/// call.
	/// </summary>
	[System.Serializable]
	public class Postion
	{
		float x;
		float y;
		float z;

		public Postion(Vector3 pos)
		{
			this.x = pos.x;
			this.y = pos.y;
			this.z = pos.z;
		}
	
		public Vector3 GetVector3()
		{
			return new Vector3( x, y, z );
		}
	}

	public Stage(string name, string loadname, string code, int timetype, int weather, string[] enemy, Vector3[] enemypos, Vector3[] partypos, Vector3 helperpos, float camerapos)
	{
		m_Name = name;
		m_LoadName = loadname;
		m_Code = code;

		m_TimeType = timetype;
		m_WeatherType = weather;

		// Kept by reference, so later changes to the caller's array show through GetEnemyCode and
		// GetEnemyMax.
		m_EnemyCode = enemy;

		m_EnemyPostion = new Postion[ enemypos.Length ];
		for( int i = 0; i < enemypos.Length; ++i )
		{
			m_EnemyPostion[i] = new Postion( enemypos[i] );
		}

		m_PartyPostion = new Postion[ partypos.Length ];
		for( int i = 0; i < partypos.Length; ++i )
		{
			m_PartyPostion[i] = new Postion( partypos[i] );
		}
		
		m_HelperPostion = new Postion( helperpos );

		m_CameraPosX = camerapos;
	}

	private string m_Name;
	public string Name{ get{ return m_Name;} }

	private string m_LoadName;
	public string LoadName{ get{ return m_LoadName;} }
	
	private string m_Code;
	public string Code{ get{ return m_Code;} }

	private int m_TimeType;
	public int TimeType{ get{ return m_TimeType;} }

	private int m_WeatherType;
	public int WeatherType{ get{ return m_WeatherType;} }

	private string[] m_EnemyCode;

	private float m_CameraPosX;

	private Postion[] m_PartyPostion;

	private	Postion m_HelperPostion;

	private	Postion[] m_EnemyPostion;


	/// <summary>
	/// 指定悪役コードを返す
	/// </summary>
	public string GetEnemyCode( int num )
	{
		return m_EnemyCode[ num ];
	}

	/// <summary>
	/// 悪役総数を返す
	/// </summary>
	public int GetEnemyMax()
	{
		// Counts enemy codes, not positions; the two arrays come from separate arguments and need
		// not match in length.
		return m_EnemyCode.Length;
	}

	public Vector3 GetEnemyPostion( int num )
	{
		return m_EnemyPostion[ num ].GetVector3();
	}

	/// <summary>
	/// ユニットの配置位置をセット
	/// </summary>
	public void SetUnitPostion( Vector3[] pu, Vector3 hu, Vector3[] eu )
	{
		// Replaces only the first pu.Length and eu.Length entries and leaves later ones as they
		// were. An array longer than the one given to the constructor throws
		// IndexOutOfRangeException.
		for( int i = 0; i < pu.Length; ++i )
		{
			m_PartyPostion[i] = new Postion( pu[i] );
		}
		
		m_HelperPostion = new Postion( hu );

		for( int i = 0; i < eu.Length; ++i )
		{
			m_EnemyPostion[i] = new Postion( eu[i] );
		}
	}

	/// <summary>
	/// パーティ配置位置を返す
	/// </summary>
	public Vector3 GetPartyPostion( int num )
	{
		return m_PartyPostion[ num ].GetVector3();
	}

	/// <summary>
	/// 援軍配置位置を返す
	/// </summary>
	public Vector3 GetHelperPostion()
	{
		return m_HelperPostion.GetVector3();
	}

	public void SetCameraPos( float x )
	{
		m_CameraPosX = x;
	}

	public float GetCameraPosX()
	{
		return m_CameraPosX;
	}
	
	public override string ToString ()
	{
		// Arrays and Postion values print as their type names, not their contents.
		return string.Format ("[Stage: m_Name={0}, m_LoadName={1}, m_Code={2}, m_TimeType={3}, m_WeatherType={4}, m_EnemyCode={5}, m_CameraPosX={6}, m_PartyPostion={7}, m_HelperPostion={8}, m_EnemyPostion={9}]", m_Name, m_LoadName, m_Code, m_TimeType, m_WeatherType, m_EnemyCode, m_CameraPosX, m_PartyPostion, m_HelperPostion, m_EnemyPostion);
	}
}
