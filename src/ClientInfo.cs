/// <summary>
/// Collects static client-side settings: the device type, fixed party limits, and a set of
/// AppConfig entries, each built from a storage key, a default and a description, that hold
/// identity, master versions, timestamps and debug overrides. HasPlayData treats a non-empty
/// UserToken as the sign of existing play data. Reset clears this state in two tiers, always
/// clearing master and asset data and, when asked, also player progress, credentials and local
/// tables.
/// </summary>
public class ClientInfo {
  public static string CurrentVersion = "0.0";
  public static readonly System.TimeSpan DATE_CHANGE_OFFSET = new System.TimeSpan(4, 0, 0);

  public enum DEVICE
  {
      NONE = 0,
      IPHONE,
      ANDROID
  }

  /// <summary>
  /// Wraps a DEVICE value with convenience checks and converts implicitly to int, so it can be
  /// compared with DEVICE_iOS and DEVICE_ANDROID.
  /// </summary>
  public class PlayerDeviceType
  {
      private DEVICE m_device;
      public PlayerDeviceType(DEVICE device)
      {
          this.m_device = device;
      }
      public DEVICE Device { get { return this.m_device; } }
      public bool IsAndroid { get { return this.m_device == DEVICE.ANDROID; } }
      public bool IsIPhone { get { return this.m_device == DEVICE.IPHONE; } }
      /// <summary>
      /// True only for DEVICE.NONE, since the enum has no other member besides the two checked.
      /// </summary>
      public bool IsUnknown { get { return !(this.IsIPhone || this.IsAndroid); } }
      public static implicit operator int(PlayerDeviceType devType)
      {
          return (int)devType.Device;
      }
  }
  /// <summary>
  /// Fixed to ANDROID here; Fox.DeviceIndex and ServerInfo.IsReviewing read it to choose
  /// per-platform behavior.
  /// </summary>
  public static PlayerDeviceType DeviceType = new PlayerDeviceType(DEVICE.ANDROID);
  public const int DEVICE_iOS = (int)DEVICE.IPHONE;
  public const int DEVICE_ANDROID = (int)DEVICE.ANDROID;

  public static Belrador.System.AppConfig<string> ClientId = new Belrador.System.AppConfig<string>(
    "ClientInfo.ClientId", string.Empty, "クライアントID");
  public static Belrador.System.AppConfig<string> MasterVersion = new Belrador.System.AppConfig<string>(
    "ClientInfo.MasterVersion", string.Empty, "マスタVer.(Client)");
  public static Belrador.System.AppConfig<string> PeriodMasterVersion = new Belrador.System.AppConfig<string>(
    "ClientInfo.PeriodMasterVersion", string.Empty, "期間系マスタVer.(Client)");
  public static Belrador.System.AppConfig<string> UserToken = new Belrador.System.AppConfig<string>(
    "ClientInfo.UserToken", System.String.Empty, "APIアクセス用トークン");
  public static Belrador.System.AppConfig<bool> IsRegisteredUser = new Belrador.System.AppConfig<bool>(
    "ClientInfo.IsRegisteredUser", false, "ユーザ登録済か?");
  public static Belrador.System.AppConfig<bool> IsMasterDownloaded = new Belrador.System.AppConfig<bool>(
    "ClientInfo.IsMasterDownloaded", false, "マスタダウンロード済みかどうか");
  /// <summary>
  /// The validator accepts only 1 through PARTY_MAX_COUNT, so with PARTY_MAX_COUNT = 5 a value of 0
  /// or 6 fails the predicate; the default is 1.
  /// </summary>
  public static Belrador.System.AppConfig<int> CurrentPartyIndex = new Belrador.System.AppConfig<int>(
    "ClientInfo.CurrentPartyIndex", 1, "現在使用中のパーティ", (int v) => 1 <= v && v <= PARTY_MAX_COUNT);

  /// <summary>
  /// Its key lacks the ClientInfo. prefix that the neighbouring entries use.
  /// </summary>
  public static Belrador.System.AppConfig<bool> LastDownloadFromLocal = new Belrador.System.AppConfig<bool>(
    "LastDownloadFromLocal", true, "最後のダウンロード元がローカル?");

  public static Belrador.System.AppConfig<System.DateTime> LoginBonusReceivedAt = new Belrador.System.AppConfig<System.DateTime>(
    "ClientInfo.LoginBonusReceivedAt", System.DateTime.MinValue, "ログインボーナス受信日時");
  public static Belrador.System.AppConfig<System.DateTime> DailyWordReceivedAt = new Belrador.System.AppConfig<System.DateTime>(
    "ClientInfo.DailyWordReceivedAt", System.DateTime.MinValue, "今日のひとこと受信日時");
  public static Belrador.System.AppConfig<System.DateTime> LastPlayAt = new Belrador.System.AppConfig<System.DateTime>(
    "ClientInfo.LastPlayAt", System.DateTime.MinValue, "最後にプレイした日時");
  public static Belrador.System.AppConfig<string> LastRoomWordByDate = new Belrador.System.AppConfig<string>(
    "ClientInfo.LastRoomWordByDate", string.Empty, "最後に受け取った日付毎のセリフ");
  public static Belrador.System.AppConfig<string> LastPrincessWord = new Belrador.System.AppConfig<string>(
    "ClientInfo.LastPrincessWord", string.Empty, "姫さまの最後のセリフ");
  public static Belrador.System.AppConfig<string> DebugPrincessOverride = new Belrador.System.AppConfig<string>(
    "Debug.OverridePrincess", string.Empty, "上書きする姫さまのコード");

  /// <summary>
  /// The default is the first 12 characters of a new GUID string, evaluated once when ClientInfo's
  /// static fields are initialized.
  /// </summary>
  public static Belrador.System.AppConfig<string> ModelChangeCode = new Belrador.System.AppConfig<string>(
    "ClientInfo.ModelChangeCode", System.Guid.NewGuid().ToString().Substring(0, 12), "機種変更コード");
  public static Belrador.System.AppConfig<string> SelectedPrincessCode = new Belrador.System.AppConfig<string>(
    "ClientInfo.UserRegist.SelectedPrincess", "***", "ユーザ登録時に選択した姫さま");

  public static Belrador.System.AppConfig<string> DebugMasterVersion = new Belrador.System.AppConfig<string>(
    "Debug.MasterVersion", string.Empty, "デバッグ用のマスタバージョン");
  public static Belrador.System.AppConfig<string> DebugPeriodMasterVersion = new Belrador.System.AppConfig<string>(
    "Debug.PeriodMasterVersion", string.Empty, "デバッグ用の期間系マスタバージョン");
  public static Belrador.System.AppConfig<string> DebugAssetVersion = new Belrador.System.AppConfig<string>(
    "Debug.AssetVersion", string.Empty, "デバッグ用のAssetバージョン");
  public static Belrador.System.AppConfig<string> DebugClientVersion = new Belrador.System.AppConfig<string>(
    "Debug.ClientVersion", string.Empty, "デバッグ用のクライアントバージョン");

  public static string CustomURLScheme
  {
    get
    {
      return "com.valrevo.himetame://";
    }
  }

  public static string MasterPassword
  {
    get
    {
      return "MASTER_PASSWORD_PLACEHOLDER";
    }
  }

  public static bool HasPlayData
  {
    get
    {
      // Reads the stored token; an empty string, which is the default, means no play data.
      return UserToken.Value.Length > 0;
    }
  }

  /// <summary>
  /// Clears master versions, options, downloaded assets and sort settings on every call. With
  /// clearPlayData it also clears tutorial state, party and timestamp entries, the model change
  /// code, registration flags, the token and the title progress flags, rebuilds the local tables
  /// and resets Fox's send-once flags. clearId only has an effect together with clearPlayData.
  /// </summary>
  public static void Reset(bool clearPlayData, bool clearId)
  {
    MasterVersion.Delete();
    PeriodMasterVersion.Delete();
    IsMasterDownloaded.Delete();
    Options.Reset();
    PersistentAssetLoader.DeleteAll();
    SortSetting.Reset();

    if (clearPlayData)
    {
      TutorialStatus.Reset();
      TutorialProgress.Reset();
      CurrentPartyIndex.Delete();
      LastDownloadFromLocal.Delete();
      LoginBonusReceivedAt.Delete();
      DailyWordReceivedAt.Delete();
      LastPlayAt.Delete();
      LastRoomWordByDate.Delete();
      LastPrincessWord.Delete();
      ModelChangeCode.Delete();
      SelectedPrincessCode.Delete();
      IsRegisteredUser.Delete();
      // ClientId survives unless clearId is also set, so a play-data reset can keep the client
      // identity while dropping the token.
      if (clearId)
      {
        ClientId.Delete();
      }
      UserToken.Delete();

      TitleMain.IsBootstrapFinished.Delete();
      TitleMain.IsUserRegist.Delete();
      TitleMain.IsOpeningMovieFinished.Delete();
      TitleMain.IsPrincessIntroFinished.Delete();
      TitleMain.IsRuruIntroFinished.Delete();
      // The drop comes before the create, so the local tables are rebuilt after being removed.
      LocalTableManager.Instance.DropAllTables();
      LocalTableManager.Instance.CreateAllTables();

      // Fox.Reset clears the tutorial and first-payment flags, so those events are sent again the
      // next time they are triggered.
      Fox.Reset();
    }
  }

  public static string DeviceString
  {
    get
    {
      // Maps the device to a platform label; DEVICE.NONE falls through and throws
      // InvalidProgramException.
      if (DeviceType.Device == DEVICE.IPHONE)
      {
        return "iPhone";
      }
      else if (DeviceType.Device == DEVICE.ANDROID)
      {
        return "Android";
      }
      throw new System.InvalidProgramException();
    }
  }

  /// <summary>
  /// CurrentPartyIndex's validator uses this as its upper bound.
  /// </summary>
  public const int PARTY_MAX_COUNT = 5;
  public const int PARTY_MEMBER_MAX = 3;
  public const int BATTLE_MEMBER_MAX = 4;
}
