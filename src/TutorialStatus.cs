/*
 * Keeps per-code tutorial completion flags in persistent AppConfig<bool> entries keyed
 * "tutorialStatus.<code>". It also keeps a comma-joined list of every code ever looked up in the
 * tutorialCodes entry, so that Configs and Reset can reach them all. GetConfig creates each code's
 * config on first use and caches it in a dictionary. Looking up a code, even through IsFinished,
 * adds it to the stored list.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Belrador.System;

// チュートリアルの達成状況の保管クラス
// コードごとにステータスを記録する
public static class TutorialStatus
{
  private static AppConfig<string> m_tutorialCodes =
    new AppConfig<string>("tutorialCodes", string.Empty, "PlayerPrefsに登録済のチュートリアルのコード");

  private static Dictionary<string, AppConfig<bool>> m_tutorialStatus =
    new Dictionary<string, AppConfig<bool>>();

  // 終了済みかチェック
  public static bool IsFinished(string code)
  {
    return GetConfig(code).Value;
  }

  // 終了状態にする
  public static void SetFinished(string code)
  {
    GetConfig(code).Value = true;
  }


  // チュートリアル進行状況のリセット
  public static void Reset()
  {
    // Calls Delete on each listed flag; the stored code list and the cached dictionary entries are
    // left in place.
    foreach (var i in Configs)
    {
      i.Delete();
    }
  }

  public static AppConfig<string> TutorialCodes
  {
    get
    {
      return m_tutorialCodes;
    }
  }

  public static AppConfig<bool>[] Configs
  {
    get
    {
      var codes = m_tutorialCodes.Value.Split(',');

      var list = new List<AppConfig<bool>>();
      foreach (var i in codes)
      {
        list.Add(GetConfig(i));
      }
      return list.ToArray();
    }
  }

  private static AppConfig<bool> GetConfig(string code)
  {
    // On the first lookup of a code, the stored list is read into a set and written back with the
    // code added if it is absent. For example, looking up "c" while "a,b" is stored writes back
    // the three codes a, b and c.
    if (!m_tutorialStatus.ContainsKey(code))
    {
      var arr1 = m_tutorialCodes.Value.Split(',');
      var hash1 = new HashSet<string>(arr1);

      // コードが PlayerPrefs に登録されているかを控える
      if (!hash1.Contains(code))
      {
        hash1.Add(code);
        m_tutorialCodes.Value = hash1.ToArray().Join(",");
      }

      // The default is false, so a code never marked finished counts as unfinished.
      m_tutorialStatus[code] = new AppConfig<bool>(
        string.Format("tutorialStatus.{0}", code),
        false,
        code
      );
    }
    return m_tutorialStatus[code];
  }
}
