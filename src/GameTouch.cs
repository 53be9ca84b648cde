using UnityEngine;

/// <summary>
/// Touch
/// </summary>
public class GameTouch : MonoBehaviour {
	//----------------------------------------
	// Touch type
	//----------------------------------------
	public enum TYPE
	{
		/// <summary>
		/// Values match the int type argument of the touch methods: 0 start, 1 end, 2 continue, 3
		/// move.
		/// </summary>
		BIGIN = 0,
		END,
		CONTINUE,
		MOVE,
		MAX,
	}

	//----------------------------------------
	// const value
	//----------------------------------------
	static bool				MOUSE			=		false;		//	Touches are detected on the mobile side, but debugging is done on the PC side.
	/// <summary>
	/// Screen-space distance the mouse must move away from m_InputPosition before a move is
	/// detected.
	/// </summary>
	static float			FLICK_VALUE		=		10.0f;		//	Finger movement value
	/// <summary>
	/// Seconds after TouchStart during which a move still counts as a flick.
	/// </summary>
	static float			FLICK_ON_TIME	=		0.3f;		//	Flick detection time

	//----------------------------------------
	//----------------------------------------
	private static bool m_FlickMode     = false;
	private static float m_FlickTime    = 0.0f;
	private static bool m_SwipeMode     = false;
    /// <summary>
    /// While set, every touch query returns false, e.g. while a dialog owns input.
    /// </summary>
    private static bool m_TouchFalg     = false;            //  Touch processing. Dialog.

    //----------------------------------------
    // Last touched position
    //----------------------------------------
    private static Vector3 m_InputPosition  = new Vector3();

    public static Vector3 InputPosition { get { return m_InputPosition; } }
	public static bool FlickMode { get { return m_FlickMode; } }
	public static bool SwipeMode { get { return m_SwipeMode; } }
    public static bool TouchFlag
    {
        get { return m_TouchFalg; }
        set { m_TouchFalg = value; }
    }
    //===========================================
    //	Detection of finger input. Used for changing screen information display and advance display of adventure favorability.
    //===========================================
    //	Finger touch judgment:
    //	arumentri1 ..... Detection details = 0: Start, 1: End, 2: Continue, 3: Move
    // Return value ·········· false: Not touched or not detected, true: Detected
    //===========================================
    public static bool GetTouch( int type = 1 )
	{
        if( m_TouchFalg )
        {
            return false;
        }

		bool ret = false;

		// The mouse path uses the left button only, and a move (3) is never detected here.
		if( MOUSE )
		{
			switch( type )
			{
			case 0:
				if( Input.GetMouseButtonDown( 0 ) )
				{
					ret = true;
				}
				break;
			case 2:
				if( Input.GetMouseButton( 0 ) )
				{
					ret = true;
				}
				break;
			case 1:
				if( Input.GetMouseButtonUp( 0 ) )
				{
					ret = true;
				}
				break;
			case 3:
				break;
			}

			if( ret )
			{
				return true;
			}
		}
		else
		{
			// Only the first touch is checked; continue (2) is true whenever any finger is down,
			// whatever its phase.
			if( 0 < Input.touchCount )
			{
				switch( type )
				{
				case 0:
					if( Input.GetTouch( 0 ).phase == TouchPhase.Began )
					{
						ret = true;
					}
					break;
				case 2:
					ret = true;
					break;
				case 1:
					if( Input.GetTouch( 0 ).phase == TouchPhase.Ended )
					{
						ret = true;
					}
					break;
				case 3:
					if( Input.GetTouch( 0 ).phase == TouchPhase.Moved )
					{
						ret = true;
					}
					break;
				}

				if( ret )
				{
					return true;
				}
			}
		}
		return false;
	}

	//===========================================
	// Touch judgment: Used for select search of objects on the map. In addition to the detection process, retrieve input vector information
	// Argument 1 ·········· Output: Input position vector information storage ref vector type
	// Argument 2 ···· Input detection contents = 0: Start, 1: End, 2: Continue, 3: Move
	// Return value ·········· false: Not touched or not detected, true: Detected
	// Used to search for objects on the map.
	//===========================================
	public static bool GetTouchPos( ref Vector3 pos, int type )
	{
		if( m_TouchFalg )
		{
			return false;
		}

		bool ret = false;

		if( MOUSE )
		{
			switch( type )
			{
			case 0:
                    if( Input.GetMouseButtonDown( 0 ) )
                    {
                        ret = true;
                    }
				break;
			case 2:
				if( Input.GetMouseButton( 0 ) )
				{
					ret = true;
				}
				break;
			case 1:
				if( Input.GetMouseButtonUp( 0 ) )
				{
					ret = true;
				}
				break;
			case 3:
				{
					// The mouse has no move phase, so a move is a drag farther than FLICK_VALUE
					// from the position saved by TouchStart.
					float work = Vector3.Distance(m_InputPosition, Input.mousePosition);
					if (work > FLICK_VALUE)
					{
						ret = true;
					}
				}
				break;
			}

			if( ret )
			{
                // pos is written only on detection; otherwise the caller's value is left as it
                // was.
                pos = Input.mousePosition;
				return true;
			}
		}
		else
		{
			if( 0 < Input.touchCount )
			{
				switch( type )
				{
				case 0:
					if( Input.GetTouch( 0 ).phase == TouchPhase.Began )
					{
						ret = true;
					}
					break;
				case 2:
						ret = true;
					break;
				case 1:
					if( Input.GetTouch( 0 ).phase == TouchPhase.Ended )
					{
						ret = true;
					}
					break;
				case 3:
					if( Input.GetTouch( 0 ).phase == TouchPhase.Moved )
					{
						ret = true;
					}
					break;
				}

				if ( ret )
				{
                    // The last selected position is stored for judgment of flicks.
                    pos = Input.GetTouch( 0 ).position;
					return true;
				}
			}
		}
		return false;
	}
	//===========================================
	// Touch judgment: Used to determine the TEXT area of ​​GUI
	// Argument 1 ·········· objectname
	// Argument 2 ···· Input detection contents = 0: Start, 1: End, 2: Continue, 3: Move
	// Return value ·········· false: Not touched or not detected, true: Detected
	//===========================================
	public static bool GuiObjectTouch( GameObject obj, int type )
	{
		Vector3 v = new Vector3();
		
		if( GameTouch.GetTouchPos( ref v, (int)type ) )
		{
			if( obj.guiText.HitTest( v ) )
			{
				return true;
			}
		}
		return false;
	}
	
	//===========================================
	// Touch judgment: Used for detection of objects on the map = 2 is used for STAGE object reaction
	// Argument 1 ·········· Objectname
	// Argument 2 ···· Input detection contents = 0: Start, 1: End, 2: Continue, 3: Move
	// Return value ·········· false: Not touched or not detected, true: Detected
	// Detection of objects on the map.
	//===========================================
	public static bool	ObjectTouch( string objname, int type ) 
	{
		if( ObjectTouchCameraSet( Camera.main, objname, type ) )
		{
			return true;
		}
		return false;
	}

    public static bool ObjectTouch(GameObject obj, int type)
    {
        if (ObjectTouchCameraSet(Camera.main, obj, type))
        {
            return true;
        }
        return false;
    }

    //===========================================
    // Touch judgment: Tag search
    //	Camera ··········· Camera information
    // strname ······· Search object name
    // type ······ Input detection contents = 0: Start, 1: End, 2: Continue, 3: Move
    // Return value ·········· false: Not touched or not detected, true: Detected
    // detect objects on the map
    //===========================================
    public static bool GetTouchTagSort(Camera cam , string tagname, int type)
	{
		Vector3 v = new Vector3();
		
		if( GameTouch.GetTouchPos( ref v, (int)type ) )
		{
			RaycastHit[] hits;
			Ray	ray = cam.ScreenPointToRay( v );
			// Every hit along the ray is checked, so a tagged collider counts even when it sits
			// behind another object.
			hits = Physics.RaycastAll( ray );
			foreach( RaycastHit hit in hits )
			{
				if( !hit.collider )
				{
					continue;
				}
			
				if (hit.collider.CompareTag(tagname))
				{
					return true;
				}
			}
		}
		return false;
	}

	//===========================================
	// Touch judgment: Used for searching multiple objects on the map = 2 is used for STAGE object reaction multiple cameras
	// Camera ············· Camera information. When there are multiple cameras (used in mini-game)
	// namespace strname ······· Object name
	// type ······ Input detection contents = 0: Start, 1: End, 2: Continue, 3: Move
	// Return value ·········· false: Not touched or not detected, true: Detected
	// Multiple cameras Detection of objects on the map.
	//===========================================
	public static bool	ObjectTouchCameraSet( Camera cam, string objname, int type ) 
	{
		Vector3 v = new Vector3();
		
		if( GameTouch.GetTouchPos( ref v, (int)type ) )
		{
			RaycastHit[] hits;
			string		name;
			
			Ray	ray = cam.ScreenPointToRay( v );
			hits = Physics.RaycastAll( ray );
			foreach( RaycastHit hit in hits )
			{
				if( !hit.collider )
				{
					continue;
				}
				
				name = string.Format( objname );
				// Matches by transform name, so any object with that name on the ray counts, even
				// one hidden behind others.
				if( name.Equals( hit.collider.transform.name ) )
				{
					return true;
				}
			}
		}
		return false;
	}

    //===========================================
    // Touch judgment: Used for searching objects on the map = 2 is used for STAGE object reaction multiple cameras
    // Camera ············· Camera information. When there are multiple cameras (used in mini-game)
    // obj ······· Object
    // type ······ Input detection contents = 0: Start, 1: End, 2: Continue, 3: Move
    // Return value ·········· false: Not touched or not detected, true: Detected
    // Multiple cameras Detection of objects on the map.
    //===========================================
    public static bool ObjectTouchCameraSet(Camera cam, GameObject obj, int type)
    {
        Vector3 v = new Vector3();

        if (GameTouch.GetTouchPos(ref v, (int)type))
        {
            RaycastHit[] hits;

            Ray ray = cam.ScreenPointToRay(v);
            hits = Physics.RaycastAll(ray);
            foreach (RaycastHit hit in hits)
            {
                if (!hit.collider)
                {
                    continue;
                }

                // Compares colliders by instance ID; obj must carry a collider.
                if (hit.collider.GetInstanceID() == obj.collider.GetInstanceID())
                {
                    return true;
                }
            }
        }
        return false;
    }

		//===========================================
		// World coordinates ORG universe backmost touch coordinates
		// hitpos ··· Input reception (world coordinates)
		// type ········ Input detection content = 0: Start, 1: End: Android is GameTOuch.TYPE.END request
		// targetCamera ········ Camera to detect when there are multiple cameras else main camera
		//===========================================
		public static bool	GetTouchworldPos( ref Vector3 hitpos, int type , Camera targetCamera = null )
		{
			Vector3 v = new Vector3();

			if( GameTouch.GetTouchPos( ref v, (int)type ) )
			{
				// Fails only when neither camera exists; targetCamera takes priority over
				// Camera.main.
				if( null == targetCamera && null == Camera.main )
				{
					return false;
				}
				else
				{
					Camera useCamera;
					if( null != targetCamera )
					{
						useCamera = targetCamera;
					}
					else
					{
						useCamera = Camera.main;
					}

					Ray	ray = useCamera.ScreenPointToRay( v );
					
					// Only when the camera is above y=0 and the ray points downward is it
					// intersected with the ground plane y=0.
					if( ray.direction.y < 0 &&
					  0 < ray.origin.y )
					{
						float	work;
						
						// work is 1/cos of the angle to straight down; e.g. origin.y 10 and
						// direction.y -0.5 give a distance of 20, landing at y 0.
						work = 1.0f / (Vector3.Dot( new Vector3( 0, -1, 0 ), ray.direction ));
						hitpos = ray.origin + ray.direction * (work * ray.origin.y );
					}
					else
					{
						// Otherwise the result is the point 10 units in front of the camera under
						// the touch.
						v.z = 10.0f;
						hitpos = useCamera.ScreenToWorldPoint(v);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Converts a screen position in place to world space by the same rules, always with
		/// Camera.main, which must exist.
		/// </summary>
		public static void	ChangeTouchworldPos( ref Vector3 hitpos )
		{
			Ray	ray = Camera.main.ScreenPointToRay( hitpos );
			
			if( ray.direction.y < 0 &&
			   0 < ray.origin.y )
			{
				float	work;
				
				work = 1.0f / (Vector3.Dot( new Vector3( 0, -1, 0 ), ray.direction ));
				// Hit detection position
				hitpos = ray.origin + ray.direction * (work * ray.origin.y );
			}
			else
			{
				hitpos.z = 10.0f;
				hitpos = Camera.main.ScreenToWorldPoint(hitpos);
			}
		}

	//====================================
	public static void TouchStart()
	{
		Vector3 pos = new Vector3();
		// Call each frame before Flick or Swipe; a new touch stores its start position and arms
		// both modes for FLICK_ON_TIME seconds.
		if( GetTouchPos( ref pos, (int)TYPE.BIGIN ) )
		{
			m_InputPosition = pos;
			m_FlickTime = FLICK_ON_TIME;
			m_FlickMode = true;
            m_SwipeMode = true;
		}
	}
	//====================================
	public static void TouchEnd()
	{
		m_FlickTime = 0.0f;
		m_FlickMode = false;
        m_SwipeMode = false;
    }

	//====================================
	//	Flick detection (angle output)
	//====================================
	//	arumentri1 ..... -3.14 - +3.14 output
	//====================================
	public static bool Flick( ref float angle )
	{
		if( false == m_FlickMode )
		{
			return false;
		}

		// The window counts down with frame time; once it runs out the flick is cancelled, so a
		// slow drag never reports one.
		if( 0.0f < m_FlickTime )
		{
			m_FlickTime -= Time.deltaTime;
			if( 0.0f > m_FlickTime )
			{
				m_FlickTime = 0.0f;
				m_FlickMode = false;
				return false;
			}
		}

		Vector3 pos = new Vector3();
		if( GetTouchPos( ref pos, (int)TYPE.MOVE ) )
		{
			float x;
			float y;
			// The vector runs from the current position back to the start, so atan2(x, y) gives 0
			// for a downward drag and ±π for an upward one.
			x = m_InputPosition.x - pos.x;
			y = m_InputPosition.y - pos.y;
			angle = Mathf.Atan2( x, y );
			// A flick reports once; FlickMode stays off until the next TouchStart.
			m_FlickMode = false;
			return true;
		}
		
		// Calling this before Swipe in the same frame consumes the release, and Swipe then returns
		// false.
		if( GetTouch( (int)TYPE.END ) )
		{
            m_SwipeMode = false;
			m_FlickMode = false;
		}

		return false;
	}
	//====================================
	//	Flick detection
	//====================================
	//	arumentri1 ····· vector output
	//====================================
	public static bool Flick( ref Vector3 v )
	{
		if( false == m_FlickMode )
		{
			return false;
		}
		
		if( 0.0f < m_FlickTime )
		{
			m_FlickTime -= Time.deltaTime;
			if( 0.0f > m_FlickTime )
			{
				m_FlickTime = 0.0f;
				m_FlickMode = false;
				return false;
			}
		}

		// v first gets the screen position, then is converted in place to world coordinates.
		if( GetTouchPos( ref v, 3 ) )
		{
			ChangeTouchworldPos( ref v );
			m_FlickMode = false;
			return true;
		}
		
		if( GetTouch( (int)TYPE.END ) )
		{
            m_SwipeMode = false;
			m_FlickMode = false;
		}
		return false;
	}

    //====================================
    //	Swipe detection
    //====================================
    //	arumentri1 ····· vector output
    //	(1) It is detected that the finger has touched
    //	(2) When the finger is taken off: When the finger is attracted, the position where the finger is hit at one time, and when tracing, the finger is manipulated from the position for a long time
    //	·Branch depending on the case whether the object is present (3 fingerprint cases)
    //	* When such a swipe occurs (tap) event does not occur. (Flick event also does not occur when removing your finger in the same location as where it was touched in 0.3 seconds.
    //====================================
    public static bool Swipe(ref Vector3 pos)
    {
        // Reports the release position once per touch begun in TouchStart; it is not limited by
        // the flick window and also ends flick mode.
        if (false == m_SwipeMode)
        {
            return false;
        }

        // Record touch position
        if (GetTouchPos(ref pos, (int)TYPE.END))
        {
            m_SwipeMode = false;
            m_FlickMode = false;

            return true;
        }
        return false;
    }
}
