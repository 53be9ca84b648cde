/// <summary>
/// Leaves every button event unchanged, because its override is empty.
/// </summary>
public class Tutorial26_Event : TutorialEvent {
    public Tutorial26_Event() {}
    public override void OverrideEvent<T> ( UIButton target, TutorialPhaseController phaseCtl ) {
    }
}
