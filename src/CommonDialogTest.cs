/*
 * Button handlers that open and close three dialogs and chain them through Hide callbacks.
 * Confirming the custom yes/no dialog opens the plain yes/no dialog, and confirming that one opens
 * the OK dialog; declining or pressing OK only closes the current one.
 */
using UnityEngine;

public class CommonDialogTest : MonoBehaviour {

	public OkDialog m_okDialog;
	public YesNoDialog m_yesNoDialog;
	public CustomYesNoDialog m_customYesNoDialog;

	public void OnClick_OpenOkDialogButton()
	{
		m_okDialog.Show( null );
	}

	public void OnClick_OpenCustomYesNoDialogButton()
	{
		m_customYesNoDialog.Show( null );
	}

	public void OnClick_OpenYesNoDialogButton()
	{
		m_yesNoDialog.Show( null );
	}

	public void OnClick_OkButton()
	{
		Debug.Log("*** Ok button clicked!!!");
		m_okDialog.Hide( null );
	}

	public void OnClick_InheritedOkButton()
	{
		m_customYesNoDialog.Hide( null );
	}

	public void OnClick_YesButton()
	{
		Debug.Log( "*** Yes button clicked!!!" );
		// The OK dialog is shown from the callback given to Hide, not right away.
		m_yesNoDialog.Hide( ()=>
		{
			m_okDialog.Show( null );
		});
	}

	public void OnClick_NoButton()
	{
		Debug.Log( "*** No button clicked!!!" );
		m_yesNoDialog.Hide( /*callback:*/null );
	}

	public void OnClick_CustomYesButton()
	{
		Debug.Log( "*** Custom Yes button clicked!!!" );
		m_customYesNoDialog.Hide( ()=>
		{
			m_yesNoDialog.Show( null );
		});
	}

	public void OnClick_CustomNoButton()
	{
		Debug.Log( "*** Custom No button clicked!!!" );
		m_customYesNoDialog.Hide( /*callback:*/null );
	}
}
