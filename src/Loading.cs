/*
 * Persistent loading screen run by a per-frame state machine. Once the first fade ends, it either
 * goes straight to loading BattleMain or first loads and plays a short story. Each state waits on
 * a condition, such as a finished fade, the story load flag or the story's IsPlaying result,
 * before NEXT_SCENE moves it one step on. After LOAD starts BattleMain, END does nothing until
 * DestoryGameObject is called.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {

	[SerializeField]private GameObject m_Buck;

	enum SEQUENCE
	{
		NONE = 0,		// 何もしない
		INIT,			// 初期条件
		SHORT_STORY,	// ショートストーリー
		SHORT_STORY_END,// ショートストーリー終了
		FADE,			// フェード
		LOAD,			// ロード
		END,			// 終了
	}

	private SEQUENCE m_Sequence;
	private bool m_LoadEnd;

	private ShortStory m_ShortStory;

	/// <summary>
	/// Steps to the next enum value and stops at END, so the SEQUENCE declaration order is the
	/// state order.
	/// </summary>
	private void NEXT_SCENE()
	{
		if (m_Sequence == SEQUENCE.END)
			return;
		m_Sequence++;
	}

	private void RESET_SCENE()
	{
		m_Sequence = SEQUENCE.INIT;
	}

	/// <summary>
	/// Starts at INIT and is kept across scene loads, so it outlives the BattleMain load until
	/// DestoryGameObject removes it.
	/// </summary>
	void Start () 
	{
		//初期化
		m_Sequence = SEQUENCE.INIT;

		// ゲームオブジェクトが消えないようにする
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
        switch( m_Sequence )
        {
            case SEQUENCE.INIT:

                if (Fade.FadeEnd())
                {
					// No story code, or IsSandTime set, skips SHORT_STORY, SHORT_STORY_END and
					// FADE by jumping straight to LOAD.
					if(BattleData.GetBattleInfo().ShortStoryCode == null || BattleData.GetBattleInfo().IsSandTime)
                    {
                        //演出が設定されていないならロードを始める
						Fade.StartAlphaFade (Color.black, 1, 1f);
						m_Buck.SetActive (true);
                        m_Sequence = SEQUENCE.LOAD;
                    }
                    else
                    {
                        //ショートストーリーの読み込みを行う
                        StartCoroutine(LoadData());
                        // LoadData runs as a coroutine; SHORT_STORY waits for the m_LoadEnd flag
                        // it sets.
                        NEXT_SCENE();//次へ
                    }
                    

                }
                break;

            case SEQUENCE.SHORT_STORY:
                if (m_LoadEnd)
                {
                    //読み込みが完了していたら再生
                    m_ShortStory.StartShortShory( BattleData.GetCharacterUnitData(), BattleData.GetHelperUnitData(), SoundManager.BGM_02_MAIN );
                    NEXT_SCENE();//次へ
                }
                break;
            case SEQUENCE.SHORT_STORY_END:

                // Advances as soon as IsPlaying returns true; FADE waits for the fade started
                // here.
                if (m_ShortStory.IsPlaying())
                {
                    //終了判定だったら
                    //暗転はじめ
                    Fade.StartAlphaFade (Color.black, 0 , 1f);
                    NEXT_SCENE();//次へ
                }
                break;
            case SEQUENCE.FADE:
                if (Fade.FadeEnd())
                {
                    // After the fade-out, the story is ended, m_Buck is shown and the opposite
                    // fade starts; LOAD waits for that fade before loading.
                    m_ShortStory.EndShoortStory();
					m_Buck.SetActive (true);
					Fade.StartAlphaFade (Color.black, 1, 1f);
                    NEXT_SCENE();//次へ
                }
                break;
            case SEQUENCE.LOAD:
                if (Fade.FadeEnd())
                {
                    //BattleMainをロードする
                    SysLoad.SceneLoad("BattleMain");
                    NEXT_SCENE();//次へ

                }
                break;
            case SEQUENCE.END:

                break;
        }
	}
	
	/// <summary>
	/// ロードメソッド
	/// </summary>
	private IEnumerator LoadData()
	{
		var shortStory = MstShortStory.FindByCode(BattleData.GetBattleInfo ().ShortStoryCode);
		// The story object is fetched by bundle name and activated before the one-frame wait that
		// precedes m_LoadEnd.
		m_ShortStory = PersistentAssetLoader.GetShortStory<ShortStory>(shortStory.BundleName);
		m_ShortStory.gameObject.SetActive(true);
		//一フレームまつ
		yield return null;

		//終了判定
		m_LoadEnd = true;

	}

	public void DestoryGameObject()
	{
		Destroy(gameObject);
	}
}
