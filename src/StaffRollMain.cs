using UnityEngine;
using Belrador.System.API;

/// <summary>
/// Screen with no behaviour of its own beyond BelradorUIMain.
/// </summary>
public class StaffRollMain : BelradorUIMain
{


}
