/*
 * Starts the evolution screen. Once the base Start coroutine finishes, Update runs StateInitialize
 * once. It opens the base-select panel with a callback that shows the common UI, hides the
 * evolution-select panel, and clears the state.
 */
using UnityEngine;
using System.Collections;

public class MemberEvolution : BelradorUIMain
{

    [SerializeField]
    MemberEvolutionBaseSelect m_BaseSelect;
    [SerializeField]
    GameObject m_EvolutionSelect;

    System.Action m_state = null;

    private Unit m_BaseUnit;
    public Unit BaseUnit
    {
        get { return m_BaseUnit; }
        set { m_BaseUnit = value; }
    }

	protected override void Awake()
	{
		base.Awake();
	}
	
	void Update()
    {
        if ( null != m_state ) m_state();
    }

	protected override IEnumerator Start()
	{
		yield return StartCoroutine( base.Start() );
		m_state = StateInitialize;
	}

	private void StateInitialize()
    {
        m_BaseSelect.StartActive( () =>
            {
                CommonUI.ShowCommonUI(true, true, true, false);
            }
        );

        m_EvolutionSelect.SetActive(false);

        // Clearing the state keeps initialization from running again.
        m_state = null;
	}
}
