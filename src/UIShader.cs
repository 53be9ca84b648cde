/*
 * In Awake, sets the material shader of every SpriteRenderer on this object and its children to
 * the "Sprites/Default" shader.
 */
using UnityEngine;

using Belrador.System.Exception;

public class UIShader: MonoBehaviour
{
    public UIShader()
        : base()
    {
    }

    // アタッチされているスプライトをUI用シェーダーに変更
    // ロードしたシーンが同じだった場合、保持された情報が残っているのでシェーダー情報が反映されない
    void Awake()
    {
        Shader shaderObj = Shader.Find("Sprites/Default");
        SpriteRenderer[] sprite = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach(var i in sprite)
        {
            // Reading .material gives each renderer its own material instance, so the shared
            // material asset is not changed.
            i.material.shader = shaderObj;
        }
    }
}
