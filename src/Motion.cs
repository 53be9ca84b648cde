using UnityEngine;

/// <summary>
/// Drives the first Animator found in children; the int overload sets its "state" parameter.
/// </summary>
public class Motion : MonoBehaviour
{
	public Motion()
	{
	}

	// animation
	private Animator m_Animator;

	private bool m_IsStartWait;
	private bool m_IsPlaying;

	private bool m_IsSkip = false;			// skip flag
	
	// Returns whether it is skip
	public bool IsSkip { get { return m_IsSkip; } }

	/// <summary>
	/// Marks playback as begun: IsPlayingStart becomes true and skipping is allowed.
	/// </summary>
	protected void MotionStart()
	{
		m_IsStartWait = false;
		m_IsPlaying = true;

		m_IsSkip = true;
	}

	protected void MotionEnd()
	{
		//Set flag to end playback when it is not playing
		m_IsPlaying = false;
		m_IsSkip = false;
	}

	#region Initialization and update
	/// <summary>
	/// Awake
	/// </summary>
	protected virtual void Awake()
	{
		// Grabbing Animator from child
		m_Animator = GetComponentInChildren<Animator>();
	}

	private void Start()
	{
		MotionSetUp();
	}

	private void Update()
	{
	}
	#endregion

	protected void MotionSetUp()
	{
		m_Animator = GetComponentInChildren<Animator>();

		m_IsPlaying = false;
		m_IsStartWait = true;

		m_IsSkip = false;
	}

	// Animation transition
	public void MotionPlay( int state )
	{
		// An equal value is ignored, so the start-wait flag is not re-armed for a state already
		// requested.
		if( state == m_Animator.GetInteger("state") )
		{
			return;
		}
		m_Animator.SetInteger("state", state);
		m_IsStartWait = true;
	}

	// State specification
	public void MotionPlay( string state, bool sw = false )
	{
		if( false == sw )
		{
			m_Animator.Play(state);
		}
		else
		{
			// Layer -1 with time 0 restarts the state from its beginning even when it is already
			// playing.
			m_Animator.Play(state, -1 , 0.0f);
		}
	
		m_IsStartWait = true;
	}

	// What is the current motion state?
	public int GetStateNumber()
	{
		return m_Animator.GetInteger("state");
	}

	// Whether playback has finished
	public bool IsPlaying()
	{
		// True once no start is pending and playback has ended, that is, after MotionStart and
		// then MotionEnd.
		if( !m_IsStartWait && !m_IsPlaying )
		{
			return true;
		}
		return false;	
	}

	public bool IsPlayingStart()
	{
		if( !m_IsStartWait && m_IsPlaying )
		{
			return true;
		}
		return false;	
	}

	// Stop bone motion
	public void Pause()
	{
		m_Animator.speed = 0.0f;
	}

	public void PauseRelese()
	{
		m_Animator.speed = 1.0f;
	}

	// Position of the animated object
	public Vector3 GetPos()
	{
		return m_Animator.transform.position;
	}

    public void SpeedChange(float sp)
    {
        m_Animator.speed = sp;
    }

	// Skip mode end
	public void SkipModeEnd()
	{
		m_IsSkip = false;
		m_Animator.speed = 1.0f;
	}

	// Puts motion to stop
	public void SkipMotionStop()
	{
		// Returns to state 0, then clears the wait flag MotionPlay set, so IsPlaying reports
		// finished at once.
		MotionPlay(0);

		m_IsStartWait = false;
		m_IsPlaying = false;

		m_IsSkip = false;
	}
}
