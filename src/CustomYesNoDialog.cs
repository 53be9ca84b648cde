/*
 * YesNoDialog subclass whose Awake only runs the base Awake.
 */
using UnityEngine;

public class CustomYesNoDialog : YesNoDialog {

	protected override void Awake ()
	{
		base.Awake ();
	}
}
