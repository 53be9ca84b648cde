/// <summary>
/// Replaces the common Home button's handler so that a press opens the home scene and then calls
/// Finish on the given phase controller.
/// </summary>
public class Tutorial25_Event : TutorialEvent {
    public Tutorial25_Event() {}
    public override void OverrideEvent<T> ( UIButton target, TutorialPhaseController phaseCtl ) {
        CommonUIMain.Instance.OverrideButtonEvent( CommonUIMain.CommonUIButtons.Home, new EventDelegate( () => {
            CommonUIMain.Instance.OpenScene_Home();
            phaseCtl.Finish();
        } ) );
    }
}
