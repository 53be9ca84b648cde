/*
 * Passes the configured scene name to CommonUIMain on click, skipping empty names.
 */
using UnityEngine;

public class GotoNextScene : MonoBehaviour {
	public string nextScene;

	void OnClick()
	{
		if( !string.IsNullOrEmpty( nextScene ) )
		{
			CommonUIMain.GotoNextScene( nextScene );
		}
	}
}
