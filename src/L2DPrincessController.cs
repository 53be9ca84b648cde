/*
 * Drives the user's princess as a Live2D model on top of the base loader. Before the model is
 * built, BeforeLoad reloads the user unless preventReloadUser is set, and GetLive2DModel then
 * instantiates the prefab of the user's princess, moving it to LayerName when one is given. The
 * visibility, touch, face and motion members forward to the loaded model, while the emotion
 * members go to an EmotionController under this object.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The user's princess as a full-size Live2D model, with her motions, emotion mark and touch.
/// </summary>
public class L2DPrincessController : L2DControllerBase
{
	/// <summary>
	/// Builds the model from the user already loaded instead of reloading the user first.
	/// </summary>
	public bool preventReloadUser = false;

	/// <summary>
	/// Display layer of the model; empty keeps the model's own.
	/// </summary>
	public string LayerName;

	/// <summary>
	/// These setters and the motion methods dereference Live2DModel, which stays null until the
	/// base load has assigned it, so call them only after onLoaded has run or IsInitialized is
	/// true.
	/// </summary>
	public bool IsVisible
	{
		set { Live2DModel.IsVisible = value; }
	}

	public Action<MstPrincessWord.TouchPartEnum> OnTouch
	{
		set { Live2DModel.OnTouch = value; }
	}

	public bool TouchEnabled
	{
		set { Live2DModel.TouchEnabled = value; }
	}

	public void ResetFace()
	{
		Live2DModel.ResetFace();
	}

	public void SetEmotion(int emotionType)
	{
		// GetComponentInChildren searches this object and its active children; when no
		// EmotionController is found the call does nothing.
		EmotionController emotion = GetComponentInChildren<EmotionController>();
		if (emotion != null)
		{
			emotion.EmotionType = (MstPrincess.EmotionType)emotionType;
		}
	}

	public void ResetEmotion()
	{
		SetEmotion((int)MstPrincess.EmotionType.NONE);
	}

	public void PlayMotionNormal() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Normal); }
	public void PlayMotionFun() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Fun); }
	public void PlayMotionAngry() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Angry); }
	public void PlayMotionSuprize() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Surprize); }
	public void PlayMotionExcite() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Excite); }
	public void PlayMotionSad() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Sad); }
	public void PlayMotionBore() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Bore); }
	public void PlayMotionProud() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Proud); }
	public void PlayMotionShy() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Shy); }
	public void PlayMotionTremble() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Tremble); }
	public void PlayMotionBless() { Live2DModel.PlayMotion((int)MstPrincess.Motions.Bless); }

	protected override IEnumerator BeforeLoad()
	{
		if (preventReloadUser)
		{
			yield break;
		}
		bool reloaded = false;
		DataManager.Instance.ReloadUser(user => reloaded = true);
		// The model is built only after the reload callback fires; until then this coroutine
		// yields once per frame.
		while (!reloaded)
		{
			yield return null;
		}
	}

	protected override GameObject GetLive2DModel()
	{
		GameObject prefab = DataManager.Instance.User.Princess.MstPrincess.GetLive2DModelPrefab();
		if (prefab == null)
		{
			// Returning null makes the base load stop without a model, so its onLoaded callback
			// never runs.
			return null;
		}
		GameObject model = Instantiate(prefab) as GameObject;
		if (!string.IsNullOrEmpty(LayerName))
		{
			model.GetComponent<Live2DModel>().SetLayer(LayerName);
		}
		return model;
	}
}
