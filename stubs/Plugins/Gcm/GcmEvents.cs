// Stand-in for the GCM push plug-in's event receiver: no registration arrives here.
using System;
using UnityEngine;

public class GcmEvents : MonoBehaviour
{
	public Action<string> OnRegisterCallback;
}
