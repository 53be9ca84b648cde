/*
 * Drives the particle systems under a target object. It plays them at a position or attached to a
 * parent, and each frame it applies pause and playback speed. Once playback has started and every
 * system has stopped, it destroys the target.
 */
using UnityEngine;

public class SysParticle : MonoBehaviour
{
	private ParticleSystem[] m_Particle;
	private GameObject       m_Object;
	private bool             m_play;
	private bool             m_Pause;
	private float            m_Speed;

	public bool  Pause { set { m_Pause = value; } }
	public float Speed { set { m_Speed = value; } }

	void Awake()
	{
		m_Object    = gameObject;
		m_Particle  = GetComponentsInChildren<ParticleSystem>();
		m_play      = false;
		m_Pause     = false;
		m_Speed     = 1.0f;
	}

	void Update()
	{
		SysParticleUpdate();
	}

	/// <summary>
	/// The object destroyed when playback ends is this target, which may differ from the
	/// component's own object.
	/// </summary>
	public void SetParticle(GameObject obj)
	{
		m_Object    = obj;
		m_Particle  = m_Object.GetComponentsInChildren<ParticleSystem>();
	}

	public void SysParticleUpdate()
	{
		if (m_Pause)
		{
			foreach (ParticleSystem p in m_Particle)
			{
				p.Pause();
			}
			return;
		}

		// flg survives only when Play has been called and every system has stopped. If no systems
		// were found, the loop never runs and the target is destroyed on the first Update.
		bool flg = true;
		foreach (ParticleSystem p in m_Particle)
		{
			if((p.isPlaying==true) || (m_play==false))
			{
				flg = false;
			}
			if(p.isPaused==true)
			{
				p.Play();
			}
			p.playbackSpeed = m_Speed;
		}
		if((flg==true) && (m_Object!=null))
		{
			Destroy(m_Object);
		}
	}

	public void Play(Vector3 v)
	{
		m_Object.transform.position = new Vector3(v.x, v.y, v.z);

		foreach (var p in m_Particle)
		{
			p.Play();
		}
		m_play = true;
	}

	public void PlayFollow(Transform tras, Vector3 v)
	{
		m_Object.transform.parent = tras;
		m_Object.transform.localPosition = v;

		foreach (var p in m_Particle)
		{
			p.Play();
		}
		m_play = true;
	}

	public void AddPos(Vector3 v)
	{
		m_Object.transform.position += new Vector3(v.x, v.y, v.z);
	}

}
