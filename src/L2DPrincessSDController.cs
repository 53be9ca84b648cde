/*
 * Drives the SD Live2D model of the user's current princess. Each PlayMotion method starts one
 * fixed motion index on the inherited Live2DModel. A click on the emotion balloon is passed to the
 * OnClickFunc callback unless Disable is set.
 */
using UnityEngine;

public class L2DPrincessSDController : L2DControllerBase
{
	[SerializeField]
	private UITexture m_emotionBalloon;
	[SerializeField]
	private UITexture m_emotionIcon;

	public System.Action OnClickFunc { get; set; }
	public bool Disable = false;

	public void PlayMotionNormal()
	{
		Live2DModel.PlayMotion((int)MstPrincessWord.MotionIndexEnum.SD_IDLE_00);
	}
	
	public void PlayMotionFun()
	{
		Live2DModel.PlayMotion((int)MstPrincessWord.MotionIndexEnum.SD_WIN_00);
	}
	
	public void PlayMotionAngry()
	{
		Live2DModel.PlayMotion((int)MstPrincessWord.MotionIndexEnum.SD_ANGER_00);
	}
	
	public void PlayMotionSad()
	{
		Live2DModel.PlayMotion((int)MstPrincessWord.MotionIndexEnum.SD_SAD_00);
	}
	
	public void PlayMotionSurprize()
	{
		Live2DModel.PlayMotion((int)MstPrincessWord.MotionIndexEnum.SD_FIND_00);
	}
	
	public void PlayMotionWalk()
	{
		Live2DModel.PlayMotion((int)MstPrincessWord.MotionIndexEnum.SD_WALK_00);
	}

	public void PlayMotionCry()
	{
		Live2DModel.PlayMotion((int)MstPrincessWord.MotionIndexEnum.SD_CRY_00);
	}

	/// <summary>
	/// Connects the balloon's UIButton click to OnClick once at startup. If no balloon is assigned,
	/// clicks are never routed anywhere.
	/// </summary>
	private void Awake()
	{
		if (m_emotionBalloon != null)
		{
			UIButton button = m_emotionBalloon.GetComponent<UIButton>();
			EventDelegate.Set(button.onClick, OnClick);
		}
	}

	private void OnClick()
	{
		// Disable is read on every click, so setting it later mutes the callback without unhooking
		// the button.
		if (Disable) return;

		if (OnClickFunc != null) OnClickFunc();
		
	}
	
	/// <summary>
	/// Builds the model from the prefab of the princess currently held in the user data. Each call
	/// instantiates a new copy.
	/// </summary>
	protected override GameObject GetLive2DModel()
	{
		MstPrincess mstPrincess = DataManager.Instance.User.Princess.MstPrincess;
		GameObject prefab = mstPrincess.GetLive2DSDModelPrefab();
		GameObject live2dModel = Instantiate(prefab) as GameObject;
		return live2dModel;
	}
}
