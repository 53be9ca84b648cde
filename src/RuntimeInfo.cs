using UnityEngine;

public static class RuntimeInfo
{
  public static string TemporaryCachePath = Application.temporaryCachePath;
  public static string DataPath = Application.dataPath;
  public static void Init()
  {
#if UNITY_EDITOR && UNITY_SMARTPHONE
    return;
#else
		Debug.Log("TemporaryCachePath: " + TemporaryCachePath);
		Debug.Log("DataPath: " + DataPath);
#endif
  }
}
