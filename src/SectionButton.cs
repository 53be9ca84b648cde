/*
 * A MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;


public class SectionButton : MonoBehaviour
{
    #region EditorField
    #endregion

    #region Field
    #endregion
}
