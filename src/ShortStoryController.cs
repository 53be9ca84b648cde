/*
 * Defines three components used by the short story. ShortStorySDUnit builds one party character
 * from a unit master entry. ShortStoryText stores ten numbered slots of dialogue, speaker names,
 * voices and emotions. SoundBgmAttach starts a BGM from inspector flags. ShortStory reads a
 * ShortStoryText slot by number and calls CreateInstance on its four ShortStorySDUnit slots.
 */
using UnityEngine;

/// <summary>
/// 短いストーリーで使うSDユニット1体あたりの実体化を行うクラス
/// </summary>

public class ShortStorySDUnit : MonoBehaviour
{
    /// <summary>
    /// Unitからプレハブを生成
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public GameObject CreateInstance(Unit unit)
    {
        // Carries the unit's weapon code through, so the created character shows that weapon.
        return CreateInstance(unit.Code, unit.WeaponCode);
    }
    
    /// <summary>
    /// ユニットコードからプレハブを生成
    /// </summary>
    /// <param name="unitCode"></param>
    /// <returns></returns>
    public GameObject CreateInstance(string unitCode)
    {
        // Passes no weapon code, so the prefab keeps its default weapon.
        return CreateInstance(unitCode, null);
    }
    
    /// <summary>
    /// プレハブを生成する
    /// </summary>
    /// <param name="unitCode"></param>
    /// <param name="weaponCode"></param>
    /// <returns></returns>
    private GameObject CreateInstance(string unitCode, string weaponCode)
    {
        string edit_unitCode = unitCode;
        
        // The prefab comes from the unit master entry found by code.
        GameObject prefab = MstUnit.FindByCode(edit_unitCode).GetUICharacterPrefab();
        GameObject obj = Instantiate(prefab) as GameObject;
        Transform t = obj.transform;
        // Parented under this slot before the weapon change is applied.
        t.parent = this.transform;
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        
        // A null code skips the weapon change.
        if (weaponCode != null)
        {
            // Searches only the new object, not the whole slot. Destroy in StartShortShory is
            // deferred to the end of the frame, so an old character can still be present.
            UICharacterMain character = obj.GetComponentInChildren<UICharacterMain>();
            character.ChangeWeapon(weaponCode);
        }
        
        // Every SpriteRenderer in the new character is switched to the default sprite shader.
        // Reading renderer.material gives each renderer its own material instance before the
        // shader is set.
        Shader shader = Shader.Find("Sprites/Default");
        SpriteRenderer[] rendererList = obj.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer renderer in rendererList)
        {
            renderer.material.shader = shader;
        }
        
        return obj;
    }
}

/// <summary>
/// 短いストーリーで使うテキストを保存するクラス
/// </summary>
public class ShortStoryText : MonoBehaviour {
    /* セリフは場合によるが多い場合は増やす */
    public enum EmotionType {
        /// <summary>
        /// Values 1 and 2 are not used; the emotions run from 3 to 13. MAX is 14 and sizes
        /// ShortStory's region array, so every value below it is a valid index.
        /// </summary>
        NONE = 0,
        Surprise = 3,
        Excite,
        Fun,
        Normal,
        Bad,
        HeartBreak,
        Hurt,
        Obstinate,
        Angry,
        Rage,
        Sad,
        MAX,
    };

    /// <summary>
    /// Matches the ten numbered slots of each field kind; ShortStory logs an error for a line
    /// number above this.
    /// </summary>
    public const int WORD_TEXT_MAX = 10;
    /// <summary>
    /// Slot n of Word, Name, Voice and the three emotion groups together make up dialogue line n.
    /// </summary>
    public string m_Word1;
    public string m_Word2;
    public string m_Word3;
    public string m_Word4;
    public string m_Word5;
    public string m_Word6;
    public string m_Word7;
    public string m_Word8;
    public string m_Word9;
    public string m_Word10;
    
    public string m_Name1;
    public string m_Name2;
    public string m_Name3;
    public string m_Name4;
    public string m_Name5;
    public string m_Name6;
    public string m_Name7;
    public string m_Name8;
    public string m_Name9;
    public string m_Name10;
    
    /// <summary>
    /// An empty voice name means ShortStory plays no voice for that line.
    /// </summary>
    public string m_Voice1;
    public string m_Voice2;
    public string m_Voice3;
    public string m_Voice4;
    public string m_Voice5;
    public string m_Voice6;
    public string m_Voice7;
    public string m_Voice8;
    public string m_Voice9;
    public string m_Voice10;
    
    /// <summary>
    /// Fields left at NONE clear that speaker's emotion for the line.
    /// </summary>
    public EmotionType m_EmotionPri1;
    public EmotionType m_EmotionPri2;
    public EmotionType m_EmotionPri3;
    public EmotionType m_EmotionPri4;
    public EmotionType m_EmotionPri5;
    public EmotionType m_EmotionPri6;
    public EmotionType m_EmotionPri7;
    public EmotionType m_EmotionPri8;
    public EmotionType m_EmotionPri9;
    public EmotionType m_EmotionPri10;
    
    public EmotionType m_EmotionJii1;
    public EmotionType m_EmotionJii2;
    public EmotionType m_EmotionJii3;
    public EmotionType m_EmotionJii4;
    public EmotionType m_EmotionJii5;
    public EmotionType m_EmotionJii6;
    public EmotionType m_EmotionJii7;
    public EmotionType m_EmotionJii8;
    public EmotionType m_EmotionJii9;
    public EmotionType m_EmotionJii10;
    
    public EmotionType m_EmotionRuru1;
    public EmotionType m_EmotionRuru2;
    public EmotionType m_EmotionRuru3;
    public EmotionType m_EmotionRuru4;
    public EmotionType m_EmotionRuru5;
    public EmotionType m_EmotionRuru6;
    public EmotionType m_EmotionRuru7;
    public EmotionType m_EmotionRuru8;
    public EmotionType m_EmotionRuru9;
    public EmotionType m_EmotionRuru10;
}
/// <summary>
/// 短いストーリー時のBGMを管理する
/// </summary>
public class SoundBgmAttach : MonoBehaviour {
    [SerializeField]
    private string m_BgmFileName;       //再生したいＢＧＭ
    [SerializeField]
    private bool   m_Loop = true;       //ループ再生
    [SerializeField]
    private bool   m_Play = false;      //再生開始フラグ
    
    /// <summary>
    /// Remembers that the BGM was started for the current rising edge of m_Play, so PlayBGM runs
    /// once and not every frame.
    /// </summary>
    private bool   m_PushPlay = false;  //再生された状態か
    
    void Update() {
        // Plays only when m_Play turns on after being off.
        if(m_Play && !m_PushPlay){  //再生処理開始
            m_PushPlay = true;
            SoundManager.Instance.PlayBGM(m_BgmFileName, m_Loop);
        }
        else if(!m_Play && m_PushPlay){
            m_PushPlay = false;
        }
    }

    /// <summary>
    /// Exposes the configured track name read-only.
    /// </summary>
    public string   GetBgmName { get {
        return m_BgmFileName;
    }}
}
