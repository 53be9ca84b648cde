/*
 * Stands in when no tutorial phase is active: every override is empty, IsShown is false,
 * CreateCurrentPhase returns null, and CurrentPhase always gives the shared NullTutorialPhase.
 */
using Belrador.System.API;
using System;
using UnityEngine;


public class NullPhaseController : TutorialPhaseController
{
	public NullPhaseController ()
	{
	}

    public TutorialPhaseController.PhaseInfoBase CurrentPhase {
        get {
            return TutorialPhaseController.NullTutorialPhase;
        }
    }

    public override void OverrideEvent<T>(T ownerClass, UIButton target) {
    }

    /// <summary>
    /// The passed callbacks are ignored, so neither onTutorialFinishedFunc nor onTutorialOpen is
    /// ever invoked from here.
    /// </summary>
    public override TutorialFlowController CreateCurrentPhase(Action onTutorialFinishedFunc, Action onTutorialOpen = null) {
        return null;
    }

    public override bool IsShown {
        get {
            return false;
        }
    }

    public override void Finish() {
    }

    public override void HideCurrentStep() {
    }

    public override void ShowCurrentStep(float delaySec) {
    }

    public override void ShowNextPhase(Action onTutorialFinishedFunc, bool hide, bool forceResume) {
    }

    public override void ShowNextStep(bool hideNext) {
    }
}
