/*
 * Holds a placed gimmick's id, master code and action text, and resolves the gimmick master record
 * from the code on first access.
 */
using UnityEngine;

public class Gimmick
{
    private int placement_id;
    private string mst_gimmick_code;
    private string gimmick_action;

    public Gimmick()
    {
    }

    public int PlacementId
    {
        get
        {
            return this.placement_id;
        }
        set
        {
            this.placement_id = value;
        }
    }

    public string MstGimmickCode
    {
        get
        {
            return this.mst_gimmick_code;
        }
        set
        {
            this.mst_gimmick_code = value;
        }
    }

    public string GimmickAction
    {
        get
        {
            return this.gimmick_action;
        }
        set
        {
            this.gimmick_action = value;
        }
    }

    private MstGimmick m_mstGimmick;
    public MstGimmick MstGimmick
    {
        get
        {
            // Only a non-null result is cached, so a missing master is looked up again each time.
            if (this.m_mstGimmick == null)
            {
                this.m_mstGimmick = MstGimmick.FindByCode(mst_gimmick_code);
            }
            return this.m_mstGimmick;
        }
    }
}
