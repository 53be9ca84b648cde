/*
 * Supplies an icon made only of a texture: IconTexture returns the constructor's texture, and
 * every other icon property is fixed (element 0, rarity 1, level -1, job 0, not protected),
 * whatever game data exists.
 */
using UnityEngine;

/// <summary>
/// テクスチャだけを持つダミーのアイコン情報
/// </summary>
public class DummyIconSource : IIconSource, IIconTexture
{
    private Texture m_texture;

    public DummyIconSource( Texture texture )
    {
        m_texture = texture;
    }

    #region IIconSource 実装
    public int ElementType { 
        get { return 0; } 
    }
        
    public int Rarity { 
        get { return 1; } 
    }
        
    public int Level { 
        get { return -1; } 
    }
    #endregion

    #region IIconTexture 実装
    public Texture IconTexture {
        get { return m_texture; }
    }
    #endregion

    #region IIconSource 実装

    public int Job
    {
        get { return 0; }
    }

    public bool IsProtected
    {
        get
        {
            return false;
        }
    }

    #endregion

}
