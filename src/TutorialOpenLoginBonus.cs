/*
 * A panel of kind Other that asks the server to add a ticket for the No18_Home phase; on the reply
 * it opens LoginBonus and finishes the current phase locally.
 */
using UnityEngine;
using Belrador.System.API;


public class TutorialOpenLoginBonus : TutorialPanel {
    public override PanelTypeEnum PanelType { get { return PanelTypeEnum.Other; } }
    public override void OpenPanel( ITutorialController ctl ) {
        Server.Instance.TutorialsAddTicket( Tutorial.Phase.No18_Home, ( res ) => {
            CommonUIMain.GotoNextScene( "LoginBonus", true );
            // 送られてこなくなるっぽいので、規定の値を入れる
            TutorialProgress.FinishCurrentPhase();
        } );
    }
}
