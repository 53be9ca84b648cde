/*
 * Base for panels that have a confirm dialog; by default a panel needs no confirmation and saves
 * or discards nothing.
 */
using UnityEngine;

public abstract class BelradorUIPanel :MonoBehaviour
{
    public abstract YesNoDialog ConfirmDialog {get;}

    public virtual bool IsNeedConfirm()
    {
        return false;
    }

    public virtual void DiscardChanges()
    {
    }

    public virtual void SaveChanges()
    {
    }

}
