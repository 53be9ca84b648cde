/*
 * A closing panel of type Other: it hides the cover and both buttons, reports completion to the
 * server, and in the reply marks progress finished and moves to Home.
 */
using UnityEngine;
using Belrador.System.API;


public class TutorialFinish : TutorialPanel {
    public override PanelTypeEnum PanelType { get { return PanelTypeEnum.Other; } }
    public override void OpenPanel( ITutorialController ctl ) {
        ctl.Cover.SetActive( false );
        ctl.PrevButton.SetActive( false );
        ctl.NextButton.SetActive( false );

        // チュートリアル完了を伝える
        Server.Instance.TutorialsComplete( ( res ) => {
            TutorialProgress.Finish();
            CommonUIMain.GotoNextScene( "Home", false );
        } );
    }
}
