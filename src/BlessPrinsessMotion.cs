/*
 * Adds princess control to a Motion by forwarding each call to its Live2D controller: expression
 * motions, visibility, model loading with a completion callback, and unloading.
 */
using UnityEngine;

public class BlessPrinsessMotion : Motion
{
	[SerializeField]
	private L2DPrincessController m_Live2D;

	//姫Live2Dモーション関連
	public void PlayMotionNormal()
	{
		m_Live2D.PlayMotionNormal();
	}
	
	public void PlayMotionFun()
	{
		m_Live2D.PlayMotionFun();
	}

	public void PlayMotionAngry()
	{
		m_Live2D.PlayMotionAngry();
	}

	public void PlayMotionSuprize()
	{
		m_Live2D.PlayMotionSuprize();
	}

	public void PlayMotionExcite()
	{
		m_Live2D.PlayMotionExcite();
	}

	public void PlayMotionSad()
	{
		m_Live2D.PlayMotionSad();
	}

	public void PlayMotionBore()
	{
		m_Live2D.PlayMotionBore();
	}

	public void PlayMotionProud()
	{
		m_Live2D.PlayMotionProud();
	}

	public void PlayMotionShy()
	{
		m_Live2D.PlayMotionShy();
	}

	public void PlayMotionTremble()
	{
		m_Live2D.PlayMotionTremble();
	}

	public void PlayMotionBless()
	{
		m_Live2D.PlayMotionBless();
	}

	// 姫表示オン
	public void PrinsessDispOn()
	{
		m_Live2D.IsVisible = true;
	}

	// 姫表示オフ
	public void PrinsessDispOff()
	{
		m_Live2D.IsVisible = false;
	}

	public void SkipMotion()
	{
		//祝福演出スキップ。姫が消えたり、エフェクト消したり
		m_Live2D.IsVisible = false;

		// Every particle system object below this component is deactivated along with hiding the
		// princess, before the base class's SkipMotionStop runs.
		ParticleSystem[] effect = GetComponentsInChildren<ParticleSystem>();
		foreach( ParticleSystem data in effect )
		{
			data.gameObject.SetActive( false );
		}
		
		SkipMotionStop();
	}

	
	public bool PrincessVisible
	{
		set
		{
			m_Live2D.IsVisible = value;
		}
	}
	
	/// <summary>
	/// func is handed to the controller's LoadL2DModel; Bless passes StartWait here.
	/// </summary>
	public void PrincessLoad( System.Action func )
	{
		m_Live2D.LoadL2DModel( func );
	}
	
	public void PrincessUnLoad()
	{
		m_Live2D.UnloadL2DModel();
	}
}
