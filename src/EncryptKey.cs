/*
 * Holds an asset bundle key in a ScriptableObject loaded from Resources at Config/Key. Instance
 * caches the first successful load. If the asset is missing or of another type, Instance stays
 * null and the load is retried on each access.
 */
using UnityEngine;


/// <summary>
/// AssetBundle暗号キーカキコ用のScriptableObject
/// </summary>
public class EncryptKey : ScriptableObject
{
    public string Key = "abcd";

    public static EncryptKey Instance
    {
        get
        {
            if (null == s_instance)
            {
                s_instance = Resources.Load("Config/Key") as EncryptKey;
            }
            return s_instance;
        }
    }
    private static EncryptKey s_instance;
}
