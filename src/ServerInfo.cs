/*
 * Holds server-side configuration as static members of a struct: AppConfig-backed web page URLs
 * and server-reported version strings, plus API and CDN hosts chosen per environment. The hosts
 * come from the Config/Overrides text resource, parsed with live2d.Json; its top level names a
 * default environment under "use" and holds one settings object per environment name. The static
 * constructor calls SwitchEnv(null), so the default environment's hosts are loaded on first use of
 * the type.
 */
using UnityEngine;

public struct ServerInfo {
  private const string PREF_KEY_MASTER_VERSION = "ServerInfo.MasterVersion";

  public static class URLs {
    public static Belrador.System.AppConfig<string> Top = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.Top", string.Empty, "メンバートップ");
    public static Belrador.System.AppConfig<string> Announcement = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.Announcement", string.Empty, "お知らせ一覧");
    public static Belrador.System.AppConfig<string> FAQ = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.FAQ", string.Empty, "FAQ TOP");
    public static Belrador.System.AppConfig<string> Policy = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.Policy", string.Empty, "利用規約");
    public static Belrador.System.AppConfig<string> SpecificRule = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.SpecificRule", string.Empty, "特定商取引");
    public static Belrador.System.AppConfig<string> Settlement = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.Settlement", string.Empty, "資金決済法");

    public static Belrador.System.AppConfig<string> GachaProscout = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.GachaProscout", string.Empty, "プロスカウトガチャ詳細ページ");
    public static Belrador.System.AppConfig<string> GachaWeapon = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.GachaWeapon", string.Empty, "武器ガチャ詳細ページ");
    public static Belrador.System.AppConfig<string> GachaSpecail = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.GachaSpecail", string.Empty, "スペシャルガチャ詳細ページ");
    public static Belrador.System.AppConfig<string> GachaEvent = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.GachaEvent", string.Empty, "イベントガチャ詳細ページ");

    public static Belrador.System.AppConfig<string> AppleStore = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.AppleStore", string.Empty, "AppleStoreのURL");
    public static Belrador.System.AppConfig<string> GooglePlayStore = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.GooglePlayStore", string.Empty, "GooglPlayStoreのURL");
    public static Belrador.System.AppConfig<string> Maintenance = new Belrador.System.AppConfig<string>(
      "ServerInfo.URLs.Maintenance", string.Empty, "メンテナンス画面のURL");
  }

  private static string m_APIHost;
  public static string APIHost { get { return m_APIHost; } set { m_APIHost = value; } }
  private static string m_CDNHost;
  public static string CDNHost { get { return m_CDNHost; } set { m_CDNHost = value; } }
  private static string m_EnvName;
  public static string EnvName { get { return m_EnvName; } set { m_EnvName = value; } }
  /// <summary>
  /// Each lookup also records the chosen environment in m_EnvName; a non-empty envName overrides
  /// the JSON's use key, and a failed lookup keeps the built-in default host.
  /// </summary>
  public static void SwitchEnv( string envName )
  {
    m_APIHost = LoadConfigOverride("api_server", "http://192.168.12.30:3000", envName);
    m_CDNHost = LoadConfigOverride("cdn_server", "http://192.168.12.30:3000/dummy/", envName);
  }

  /// <summary>
  /// Caches the resource text; null means it has not been loaded yet.
  /// </summary>
  private static string m_overrideJson = null;
  /// <summary>
  /// Forces the next OverrideJson access to reload the resource, for example before calling
  /// SwitchEnv again.
  /// </summary>
  public static void ClearJsonCache()
  {
    m_overrideJson = null;
  }
  public static string OverrideJson
  {
    get
    {
      if (m_overrideJson == null)
      {
        var conf = Resources.Load<TextAsset>("Config/Overrides");
        // A missing resource returns null without caching, so each later access tries to load it
        // again.
        if (null == conf)
        {
          return null;
        }
        m_overrideJson = conf.text;
      }
      return m_overrideJson;
    }
  }

  /** 申請ビルドか? */
  public static bool IsReviewing 
  { 
    get 
    {
      // True only for the exam environment on an iPhone device type.
      return m_EnvName == "exam" && ClientInfo.DeviceType.IsIPhone;
    }
  }

  /// <summary>
  /// Public AppConfig field that the MasterVersion property also wraps; both read and write the
  /// same stored value.
  /// </summary>
  public static Belrador.System.AppConfig<string> m_masterVersion = new Belrador.System.AppConfig<string>(
    PREF_KEY_MASTER_VERSION, string.Empty, "マスタVer.(Server)");
  public static Belrador.System.AppConfig<string> m_periodMasterVersion = new Belrador.System.AppConfig<string>(
    "ServerInfo.PeriodMasterVersion", string.Empty, "期間系マスタVer.(Server)");
  private static Belrador.System.AppConfig<string> m_latestClientVersion = new Belrador.System.AppConfig<string>(
   "ServerInfo.LatestClientVersion", string.Empty, "最新のクライアントバージョン");

  static ServerInfo()
  {
    SwitchEnv(null);
  }

  /// <summary>
  /// Resolves key under the selected environment's object; a missing key logs and returns
  /// defaultValue, and any exception during load or parse is logged and also yields defaultValue.
  /// </summary>
  private static string LoadConfigOverride(string key, string defaultValue, string env = null)
  {
    try
    {
      var src = OverrideJson;
      var jsonConf = live2d.Json.parseFromString(src);
      string use;
      if (string.IsNullOrEmpty(env))
      {
        use = jsonConf.get("use").toString();
      }
      else
      {
        use = env;
      }
      Debug.Log("use : " + use);
      // Set before the key lookup, so the environment name is recorded even when the key is then
      // missing.
      m_EnvName = use;
      var jvalue = jsonConf.get(use).get(key);
      if (jvalue == null)
      {
        Debug.Log("Config/Overrides.json is invalid structure. use defaultValue : " + defaultValue);
        return defaultValue;
      }
      return jvalue.toString();
    }
    catch (System.Exception e)
    {
      Debug.LogException(e);
      return defaultValue;
    }
  }

  public static string MasterVersion
  {
    get
    {
      return m_masterVersion.Value;
    }
    set
    {
      m_masterVersion.Value = value;
    }
  }

  public static string PeriodMasterVersion
  {
    get
    {
      return m_periodMasterVersion.Value;
    }
    set
    {
      m_periodMasterVersion.Value = value;
    }
  }

  /// <summary>
  /// The backing field is private, so this property is the only access path to the stored latest
  /// client version.
  /// </summary>
  public static string LatestClientVersion
  {
    get
    {
      return m_latestClientVersion.Value;
    }
    set
    {
      m_latestClientVersion.Value = value;
    }
  }
}
