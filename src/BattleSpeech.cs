/*
 * Holds battle lines for one unit or for the princess, parsed from comma-separated text, and picks
 * one at random by event type. Both loaders read one entry per line with four fields: type number,
 * probability percent, voice name and text, where '@' stands for a line break. Each load replaces
 * m_WordData, and GetWord returns null until a load has run.
 */
using UnityEngine;

public class BattleSpeech
{
	/// <summary>
	/// Parsed from integers in the text, so member order fixes each value: NONE is 0 and each
	/// following member is one higher.
	/// </summary>
	public enum TYPE
	{
		NONE = 0,                        //なし
		ATTACK_HIT,                      //通常攻撃がヒットした
		SP_GAUGE_MAX,                    //SPゲージが最大になった
		SP_INVOKE,                       //SPを発動
		DAMAGE,                          //ダメージを喰らった
		BOSS_ENTER,                      //ボスが登場したとき
		BOSS_DAMAGE,                     //ボスがダメージを喰レラ
		BOSS_SP_SKILL,                   //ボスがスペシャル攻撃
		ENEMY_DOWN,                      //敵がダウンしたとき
		BOSS_DOWN,                       //ボスがダウンしたとき
		GARD_HIT,                        //援護がヒットした場合
        CLAER,                           //クリアしたとき
        BAD_STATE,                       //不利な状態異常になったとき
        SLEEP,                           //眠っているとき
        GOOD_STATE,                      //良い状態異常になったとき
        LEADER_SKILL,                    //リーダースキル発動したとき
        DOWN,                            //ダウンしたとき
        BLESS_GAUGE_MAX,                 //プリンセスネックレスバーが最大になったとき
        HP75_ALL,
        HP50_ALL,
        HP25_ALL,
        PRI_BOSS_ENTER,                  //デルセナ（ボス）が登場したとき
        START,                           //バトル開始時
        SROLL_STOP,                      //画面がストップした時
        MAX
	}

	/// <summary>
	/// Parsed entries, trimmed to the number of non-empty lines; null until a loader runs.
	/// </summary>
	private WordData[] m_WordData;
	public class WordData
	{
		//あつかうデータ
		private TYPE m_Type;
		/// <summary>
		/// Percentage compared against an integer roll from 0 to 99 in GetWord.
		/// </summary>
		private float m_Probability;
		private string m_Word;
		private string m_Voice;

		public TYPE Type
		{
			get{return m_Type;}
			set{m_Type = value;}
		}
		
		public float Probability
		{
			get{return m_Probability;}
			set{m_Probability = value;}
		}
		
		public string Word
		{
			get{return m_Word;}
			set{m_Word = value;}
		}
		
		public string Voice
		{
			get{return m_Voice;}
			set{m_Voice = value;}
		}
	}

    /// <summary>
    /// ロードしたデータをセットする
    /// </summary>
    /// <param name="unit">セリフデータを持つユニット</param>
    public void UnitTextLoad(Unit unit)
	{
		string strFile = unit.MstUnit.BattleText;
		string[] str, lines;
		int num = 0;

		lines = strFile.Split('\n');
		
		//メモリ確保
		m_WordData = new WordData[lines.Length];
		
		//抜き出し
		foreach (string line in lines)
		{
			// For example, "1,30,v01,Nice@hit" gives ATTACK_HIT, 30 percent, voice v01 and the
			// text "Nice" and "hit" on two lines.
			str = line.Split(',');
            
            // 最後尾に改行が有ることもあるので回避する
            if( string.Empty == str[0] ) {
                continue;
            }
 
            //データを格納
            m_WordData[num] = new WordData();
			m_WordData[num].Type = (TYPE)int.Parse(str[0]);                 //type
			m_WordData[num].Probability = float.Parse(str[1]);              //確率
			m_WordData[num].Voice = str[2];                                 //音声
            str[3] = str[3].Replace( "@", "\n" );
			m_WordData[num].Word = str[3];                              //言葉
			num++;	
		}
		// Drops the unused slots left by skipped empty lines, so the array holds only stored
		// entries.
		System.Array.Resize(ref m_WordData, num);
	}

	/// <summary>
	/// Parses the same way as UnitTextLoad but reads the princess text from BattleData, replacing
	/// any unit lines loaded before.
	/// </summary>
	public void PrincessTextLoad()
	{
		//読み込み
		string strFile = BattleData.GetPtincessText();
		string[] str, lines;
		int num = 0;
		
		lines = strFile.Split('\n');
		
		//メモリ確保
		m_WordData = new WordData[lines.Length];
		
		//抜き出し
		foreach (string line in lines)
		{
			str = line.Split(',');
			
			// 最後尾に改行が有ることもあるので回避する
			if( string.Empty == str[0] ) {
				continue;
			}
			
			//データを格納
			m_WordData[num] = new WordData();
			m_WordData[num].Type = (TYPE)int.Parse(str[0]);                 //type
			m_WordData[num].Probability = float.Parse(str[1]);              //確率
			m_WordData[num].Voice = str[2];                                 //音声
			str[3] = str[3].Replace( "@", "\n" );
			m_WordData[num].Word = str[3];                              //言葉
			num++;	
		}
		System.Array.Resize(ref m_WordData, num);
	}

	/// <summary>
	/// データ取得
	/// </summary>
	/// <param name="no">取得するデータ</param>
	public WordData GetWord(TYPE no)
	{
        if( null == m_WordData ) {
            return null;
        }
        
		// Only the first entry of the requested type is tried; its roll decides, and later entries
		// of that type are never reached.
		foreach (WordData data in m_WordData)
		{
			if (no == data.Type)
			{
				//そのタイプが見つかったら確率の計算する
				float num = UnityEngine.Random.Range(0, 100);
				// With Probability 30, a roll of 0–29 returns the entry and 30–99 returns null; a
				// value of 100 or more always succeeds, and 0 never does.
				if (num < data.Probability)
				{
					return data;
				}
				break; //確率の計算が終わったので終了	
			}
		}
		return null;
	}
}
