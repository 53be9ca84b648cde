/// <summary>
/// Leaves every button event unchanged, because its override is empty.
/// </summary>
public class Tutorial23_Event : TutorialEvent {
    public Tutorial23_Event() {}
    public override void OverrideEvent<T> ( UIButton target, TutorialPhaseController phaseCtl ) {
    }
}
