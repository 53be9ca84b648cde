/*
 * Tracks a three-step notification state. It moves from None to DoorNotify while an event is
 * running, on to RuruNotify on a tap, and back to None when the event ends. The single instance is
 * created lazily from an integer kept in app config, and every update writes the new state back.
 * The states are shared static objects whose Enter and Exit delegates are set through static
 * setters. A transition calls the old state's Exit before the new state's Enter. Delete clears the
 * saved value and drops the instance, so the next access starts again from the stored default.
 */
using System;

public class EventNotification {
	
	public enum NotificationState {
		None,
		DoorNotify,
		RuruNotify
	};

	public enum ConditionType{
		DuringEvent,
		Tap
	};

	interface IState{
		IState UpdateCondition(ConditionType conditionType, object conditionValue);
		NotificationState Value{ get; }
		Action Enter{ get; set; }
		Action Exit{ get; set; }
	}

	private static EventNotification s_instance;
	public static EventNotification Instance{
		get{
			if(s_instance == null){
				// The saved integer is cast back to the enum, giving None when nothing has been
				// stored.
				s_instance = new EventNotification((NotificationState)s_savedState.Value);
			}
			return s_instance;
		}
	}
    public static void Delete() {
        s_savedState.Delete();
        s_instance = null;
    }

	private IState m_state;

	private EventNotification(NotificationState initialState){
		SetState(initialState);
	}

	private abstract class AbstractState : IState{
		public Action Enter{ get; set; }
		public Action Exit{ get; set; }
		public abstract NotificationState Value{ get; }
		public abstract IState UpdateCondition(ConditionType conditionType, object conditionValue);
	}

	private class StateNone : AbstractState{
		public override NotificationState Value{
			get{ 
				return NotificationState.None;
			}
		}

		public override IState UpdateCondition(ConditionType conditionType, object conditionValue)
		{
            switch (conditionType)
            {
                case ConditionType.DuringEvent:
                    // For DuringEvent the value must be a bool; only a true value leaves None, and
                    // a tap here changes nothing.
                    bool isEarned = (bool)conditionValue;
                    if (isEarned)
                    {
                        // The delegates are invoked without a null check, so both must be assigned
                        // before this transition can happen.
                        STATE_NONE.Exit();
                        STATE_DOOR_NOTIFY.Enter();
                        return STATE_DOOR_NOTIFY;
                    }
                    else
                    {
                        return STATE_NONE;
                    }
                case ConditionType.Tap:
                    return STATE_NONE;
                default:
                    return STATE_NONE;
            }
		}
	}

	private class StateDoorNotify : AbstractState{
		public override NotificationState Value{
			get{ 
				return NotificationState.DoorNotify;
			}
		}
		
		public override IState UpdateCondition(ConditionType conditionType, object conditionValue)
		{
			switch(conditionType){
			case ConditionType.DuringEvent:
				bool isEarned = (bool)conditionValue;
				if(isEarned){
					return STATE_DOOR_NOTIFY;
				}else{
					STATE_DOOR_NOTIFY.Exit();
					STATE_NONE.Enter();
					return STATE_NONE;
				}
			// A tap while the door notice shows moves on to RuruNotify, which then stays until the
			// event ends.
			case ConditionType.Tap:
				STATE_DOOR_NOTIFY.Exit();
				STATE_RURU_NOTIFY.Enter();
				return STATE_RURU_NOTIFY;
			default:
				return STATE_DOOR_NOTIFY;
			}
		}
	}

	private class StateRuruNotify : AbstractState{
		public override NotificationState Value{
			get{ 
				return NotificationState.RuruNotify;
			}
		}
		
		public override IState UpdateCondition(ConditionType conditionType, object conditionValue)
		{
			switch(conditionType){
			case ConditionType.DuringEvent:
				bool isEarned = (bool)conditionValue;
				if(isEarned){
					return STATE_RURU_NOTIFY;
				}else{
					STATE_RURU_NOTIFY.Exit();
					STATE_NONE.Enter();
					return STATE_NONE;
				}
			case ConditionType.Tap:
				return STATE_RURU_NOTIFY;
			default:
				return STATE_RURU_NOTIFY;
			}
		}
	}

    /// <summary>
    /// Persists the state as an int under this key, defaulting to None.
    /// </summary>
    private static Belrador.System.AppConfig<int> s_savedState = new Belrador.System.AppConfig<int>("EventNotification.state", (int)NotificationState.None, "イベント通知状態");
    private static readonly IState STATE_NONE = new StateNone();
	private static readonly IState STATE_DOOR_NOTIFY = new StateDoorNotify();
	private static readonly IState STATE_RURU_NOTIFY = new StateRuruNotify();

	public static Action EnterNone{ set{ STATE_NONE.Enter = value; } }
	public static Action ExitNone{ set{ STATE_NONE.Exit = value; } }
	public static Action EnterDoorNotify{ set{ STATE_DOOR_NOTIFY.Enter = value; } }
	public static Action ExitDoorNotify{ set{ STATE_DOOR_NOTIFY.Exit = value; } }
	public static Action EnterRuruNotify{ set{ STATE_RURU_NOTIFY.Enter = value; } }
	public static Action ExitRuruNotify{ set{ STATE_RURU_NOTIFY.Exit = value; } }

	public NotificationState Value{ 
		get{
			return m_state.Value;
		}
		// Setting the value swaps the state object only: no Enter or Exit runs, and nothing is
		// saved until the next update.
		set{
			SetState(value);
		}
	}
		
	public void UpdateByEvent(bool isDuringEvent){
		// The state returns its successor, which may be itself; the result is saved even when it
		// is unchanged.
		m_state = m_state.UpdateCondition(ConditionType.DuringEvent, isDuringEvent);
		Save();
	}

	public void UpdateByTap()
	{
		// The Tap branches never read the value, so null is passed.
		m_state = m_state.UpdateCondition(ConditionType.Tap, null);
		Save();
	}

	private void Save()
	{
    	s_savedState.Value = (int)m_state.Value;
	}

	private void SetState(NotificationState state){
		switch(state){
		case NotificationState.None:
			m_state = STATE_NONE;
			break;
		case NotificationState.DoorNotify:
			m_state = STATE_DOOR_NOTIFY;
			break;
		case NotificationState.RuruNotify:
			m_state = STATE_RURU_NOTIFY;
			break;
		default:
			break;
		}
	}
}
