/*
 * Shows a unit's portrait under this object at runtime. The master unit found by InstanceBaseName
 * supplies a UI character prefab, which is instantiated and given the default sprite shader. The
 * old children are removed and the new instance is placed at this object's local origin. Start
 * runs this once, and UpdateInstance can be called again to swap the portrait.
 */
using UnityEngine;

/// <summary>
/// 編集画面で立ち絵の確認が出来るようにするためのクラス
/// </summary>
public class UnitPlaceholder : MonoBehaviour
{
    [SerializeField]
    private string m_instanceBaseName;

    public string InstanceBaseName
    {
        get { return m_instanceBaseName; }
        set { m_instanceBaseName = value; }
    }

    private int m_assetVersion = 1;

    public int AssetVersion
    {
        get { return m_assetVersion; }
        set { m_assetVersion = value; }
    }

    void Start()
    {
        UpdateInstance();
    }

    /// <summary>
    /// インスタンスの更新
    /// </summary>
    public void UpdateInstance(System.Action callback = null)
    {
        if (!Application.isPlaying)
        {
            Debug.LogWarning("編集時に www リクエストを投げることできないので処理しない");
            return;
        }

        // インスタンス名が未設定ならば処理しない
        if (InstanceBaseName == string.Empty) return;

        MstUnit mstUnit = MstUnit.FindByCode(InstanceBaseName);
        GameObject gameObject = mstUnit.GetUICharacterPrefab();
        Object prefab = Instantiate(gameObject);

        foreach (Transform child in transform)
        {
            // Detaching first takes each old child out of the hierarchy at once, since Destroy
            // only removes it at the end of the frame.
            child.parent = null;
            if (Application.isPlaying)
            {
                Destroy(child.gameObject);
            }
            else
            {
                DestroyImmediate(child.gameObject);
            }
        }
        

        var shader = Shader.Find("Sprites/Default");
        var renderers = ((GameObject)prefab).GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer renderer in renderers)
        {
            // Reading material gives each renderer its own material copy, so the shader change
            // affects only this instance.
            renderer.material.shader = shader;
        }

        Transform newTransform = ((GameObject)prefab).transform;
        newTransform.parent = transform;
        newTransform.localScale = Vector3.one;
        newTransform.localPosition = Vector3.zero;

    }    
}
