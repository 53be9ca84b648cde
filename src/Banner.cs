/*
 * Makes a scrollable banner open the Gacha scene for the gacha given by GachaCode, and turns off
 * dragging while the tutorial is unfinished. When a tutorial step is shown, a click also hides
 * that step, registers the gacha tutorial ticket with the server, reloads the user status and then
 * finishes the phase.
 */
using UnityEngine;

[RequireComponent(typeof(UIDragScrollView))]
public class Banner : MonoBehaviour {
	private GameObject m_CallObject;
	public string GachaCode;
	/** チュートリアルPhaseコントローラー */
	TutorialPhaseController m_phaseCtl;
	bool m_init = false;
	bool m_NotClick=false;

	#region private method
	void Awake()
	{
		if( TutorialProgress.IsFinished == false ){
			UIDragScrollView dsw = GetComponent<UIDragScrollView>();
			if( dsw != null )
			{
				dsw.enabled = false;
			}
		}
	}
	void OnEnable()
	{
		// The tutorial controller is fetched once, asynchronously. m_init stays false until it
		// arrives, so clicks made before then are ignored.
		if( m_init ){ return; }
		TutorialPhaseController.GetInstanceAsync(
			this,delegate( TutorialPhaseController ctl ){
			m_phaseCtl = ctl;
			m_init = true;
		});
	}
	/// <summary>
	/// 画像をクリックされた時
	/// </summary>
	public void OnClick ()
	{
		if( m_init== false ) return;
		if(m_NotClick) return;
		MstGacha mg = MstGacha.FindByCode(GachaCode);
		Gacha ga = new Gacha(mg);
		CommonUIMain.GotoNextScene ("Gacha", false, ga);
		//チュートリアル実行中
		if( m_phaseCtl.IsShown ){
			m_phaseCtl.HideCurrentStep();
			Server.Instance.TutorialsAddTicket(
				Tutorial.Phase.No23_Gacha,
				delegate( Belrador.System.API.TutorialsAddTicketResponse res ){
					CommonUIMain.Instance.ReloadUserStatus(
						delegate( User user ){
						m_phaseCtl.Finish();
					}, false);
				}
			);
		}
	}
	
	public void SetCallObject (GameObject obj)
	{
		m_CallObject = obj;
	}
	
	/// <summary>
	/// 押されている間は、ドラッグに反応。
	/// </summary>
	/// <param name="isDown">If set to <c>true</c> is down.</param>
	void OnPress (bool isDown)
	{
		// The object set through SetCallObject gets its OnDragBanner message when the press is
		// released, not when it starts.
		if (null==m_CallObject)
			return;
		if (isDown)
			return;
		m_CallObject.SendMessage ("OnDragBanner");
	}
	#endregion

	#region public method
	public bool NotClick{
		set{
			m_NotClick = value;
		}
	}
	#endregion
}
