/// <summary>
/// Leaves every button event unchanged, because its override is empty.
/// </summary>
public class Tutorial24_Event : TutorialEvent {
    public Tutorial24_Event() {}
    public override void OverrideEvent<T> ( UIButton target, TutorialPhaseController phaseCtl ) {
    }
}
