/*
 * Replaces the common Gacha button's handler so that a press opens the gacha scene and then
 * finishes the tutorial phase through phaseCtl.
 */
using Belrador.System.API;


public class Tutorial22_Event : TutorialEvent {
    public Tutorial22_Event() {}
    public override void OverrideEvent<T> ( UIButton target, TutorialPhaseController phaseCtl ) {
        CommonUIMain.Instance.OverrideButtonEvent( CommonUIMain.CommonUIButtons.Gacha, new EventDelegate( () => {
            CommonUIMain.Instance.OpenScene_Gacha();
            phaseCtl.Finish();
        } ) );
    }
}
