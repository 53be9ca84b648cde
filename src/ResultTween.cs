/*
 * Holds the result screen's label, texture and callback target for calls from an animation
 * timeline. SendObj and Tex must be set before the timeline fires TexChange or OnEndTween.
 */
using UnityEngine;

/// <summary>リザルトの各アニメーションをスクリプトから実行するためのクラス.</summary>
public class ResultTween : MonoBehaviour {
	/// <summary>ゴールド数字ラベル.</summary>
	[SerializeField] private UILabel m_Gold;
	/// <summary>取得文字.</summary>
	[SerializeField] private UITexture m_Treasure;

	/// <summary>送信先オブジェクト.</summary>
	private GameObject m_SendObj;

	/// <summary>変更テクスチャ.</summary>
	private Texture m_Tex;

	/// <summary>プロパティセット.</summary>
	/// <value>送信先オブジェクト.</value>
	public GameObject SendObj{
		set{ this.m_SendObj = value;}
	}

	/// <summary>プロパティセット.</summary>
	/// <value>変更テクスチャ.</value>
	public Texture Tex{
		set{ this.m_Tex = value;}
	}

	/// <summary>プロパティ.</summary>
	public string Gold{
		set{ this.m_Gold.text = value;}
	}

	/// <summary>アニメーションのタイムラインから終了時コール関数.</summary>
	public void OnEndTween(){

		SoundManager.Instance.StopSE( SoundManager.SE_27 );
		// SendMessage calls any OnFinished method on the target's components.
		m_SendObj.SendMessage("OnFinished");
	}

	/// <summary>テクスチャ変更コール関数.</summary>
	public void TexChange(){
		this.m_Treasure.mainTexture = this.m_Tex;
	}

}
