using UnityEngine;
using Belrador.System.API;

/// <summary>
/// An empty scene controller. All behavior comes from BelradorUIMain.
/// </summary>
public class LotMain : BelradorUIMain
{
}
