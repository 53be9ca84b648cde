using UnityEngine;

/// <summary>
/// Footer button look: the selected object shows while the button's scene is the current one.
/// </summary>
public class ButtonToggler : MonoBehaviour
{
	[SerializeField]
	private GameObject m_normal;
	[SerializeField]
	private GameObject m_selected;

	public bool Selected
	{
		set
		{
			if (m_normal != null)
			{
				m_normal.SetActive(!value);
			}
			if (m_selected != null)
			{
				m_selected.SetActive(value);
			}
		}
	}
}
