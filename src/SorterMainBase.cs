/*
 * Popup for choosing a sort field and a sort direction from two toggle groups. Assigning sorter
 * copies its field and direction and flags a redraw, which Update performs by selecting the
 * matching toggles. Picking a direction only records it. Picking a field records it and closes the
 * popup, then builds a new TSorter from the current choices, runs CommonUIMain's back action and
 * passes the new sorter to OnDecision.
 */
using UnityEngine;
using System;

public class SorterMainBase<TClass, TSorter, TField>
    : BelradorUIPopup
    where TClass : ISortable
    where TSorter : SorterBase<TClass>, new()
    where TField  : SortFieldBase

{
    [SerializeField] private ToggleGroup m_fieldGroup;
    [SerializeField] private ToggleGroup m_directionGroup;

    private TSorter m_sorter;

    private bool m_invalidate = true;

    private int m_currentField = (int) Sorter.Direction.ASC;
    private int m_currentDirection = (int) Sorter.Direction.ASC;

    protected override void Awake ()
    {
        base.Awake();

        m_fieldGroup.ClickEventHandler = SortFieldClicked;
        m_directionGroup.ClickEventHandler = SortDirectionClicked;
    }

    public TSorter sorter
    {
        set
        {
            m_sorter = value;

            // The assigned sorter is only read here; the sorter given to OnDecision is a new
            // instance.
            m_currentField = m_sorter.TargetField;
            m_currentDirection = m_sorter.SortDirection;

            m_invalidate = true;
        }
    }

    public System.Action<TSorter> OnDecision
    {
        get; set;
    }
    
    // Update is called once per frame
    private void Update ()
    {
        if(m_invalidate)
        {
            Draw();
            m_invalidate = false;
        }
    }

    private void Draw()
    {
        TField field = m_fieldGroup.FindComponent<TField>(
            (TField f) => { return f.SortField == m_currentField; }
        );
        // When no toggle carries the current value, the group's selection is left unchanged.
        if (field != null)
        {
            m_fieldGroup.Selected = field.transform;
        }

        CommonSortDirection direction = m_directionGroup.FindComponent<CommonSortDirection>(
                (CommonSortDirection dir) => { return dir.SortDirection == m_currentDirection; }
            );
        if (direction != null)
        {
            m_directionGroup.Selected = direction.transform;
        }
    }

    public void SortFieldClicked()
    {
        m_currentField = m_fieldGroup.Selected.GetComponent<TField>().SortField;
        
        Debug.Log("*** selected sort field : " + m_currentField );

        // Hides and destroys the popup; the new sorter is built and reported only inside the hide
        // action, after the object has been deactivated.
        Hide (delegate()
        {
            Debug.Log(string.Format("sort field : {0},  sort direction : {1}", m_currentField, m_currentDirection));
            
            TSorter temp = new TSorter();
            temp.TargetField = m_currentField;
            temp.SortDirection = m_currentDirection;

            CommonUIMain.Instance.ExecuteBack();

            if (OnDecision != null)
            {
                OnDecision(temp);
            }
        }, true);
    }

    public void SortDirectionClicked()
    {
        m_currentDirection = m_directionGroup.Selected.GetComponent<CommonSortDirection>().SortDirection;

        Debug.Log("*** selected sort direction : " + m_currentDirection );
    }
}
