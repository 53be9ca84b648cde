/*
 * Downloads asset bundles into the temporary cache, checks them by MD5, and loads assets back out
 * of them by category. DownloadAsync passes each downloaded zip to one of two savers, chosen by
 * whether its category is an on-demand unzip category. SaveAsset stores the zip as it is, and
 * UnzipAndSaveAssets writes each entry as its own file. Both store files under CreateUnzipPath,
 * with names passed through ToMD5. CheckContents later compares download records and files with
 * the content list and sets version -1 on entries that must be fetched again. Every Get method
 * goes through GetAsset, which rebuilds the same hashed path, extracts on-demand bundles into a
 * separate unzip folder on first use, and loads the named asset.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Belrador.System.Crypt;
using Belrador.System.Exception;
using UnityEngine;

public class PersistentAssetLoader {
    /// <summary>
    /// Folder name placed under the cache base in every download path built here.
    /// </summary>
    private const string ASSET_DIR = "downloadAssetBundle";

    /// <summary>
    /// Placeholders returned by several getters when an AssetBundleFileNotFoundError is caught;
    /// loaded once from Resources in the static constructor.
    /// </summary>
    public static readonly Texture UNKNOWN_ICON;
    public static readonly GameObject UNKNOWN_UICHARACTER;
    public static readonly Texture UNKNOWN_IMAGE;
    public static readonly Texture UNKNOWN_OOPARTS_IMAGE;
    public static Regex SUB_DIR_PATTERN;

    static PersistentAssetLoader () {
        // Matches a name with exactly one slash, e.g. "Face/abc" gives groups "Face" and "abc";
        // "abc" or "a/b/c" do not match, and GetAsset then uses no sub folder.
        SUB_DIR_PATTERN = new Regex (@"^([^/]+)/([^/]+)$");
        UNKNOWN_ICON = Resources.Load<Texture> ("UI/Common/Placeholder/UnknownIcon");
        UNKNOWN_IMAGE = Resources.Load<Texture> ("UI/Common/Placeholder/UnknownImage");
        UNKNOWN_UICHARACTER = Resources.Load<GameObject> ("UI/Common/Placeholder/UnknownUICharacter");
        UNKNOWN_OOPARTS_IMAGE = Resources.Load<Texture> ("UI/Common/Placeholder/UnknownOopartsImage");
    }

    #region File system utilities

    /// <summary>
    /// Ensures the download folder exists; a creation failure is rethrown with the path in the
    /// message and the original exception as inner exception.
    /// </summary>
    public static void InitDirectories () {
        string temporaryAssetsPath = Path.Combine (Application.temporaryCachePath, ASSET_DIR);

        if (!Directory.Exists (temporaryAssetsPath)) {
            Debug.Log ("Create dir : " + temporaryAssetsPath);

            try {
                Directory.CreateDirectory (temporaryAssetsPath);
            } catch (System.Exception e) {
                throw new System.Exception ("AssetBundle格納ディレクトリの作成に失敗：" + temporaryAssetsPath, e);
            }
        } else {
            Debug.Log ("Dir already exists: " + temporaryAssetsPath);
        }
    }

    /// <summary>
    /// Starts the download coroutine on SysLoad.Instance and returns at once; results arrive
    /// through the lambdas. downloadCount is captured by all of them, so the store callback and the
    /// increment and reset lambdas share one counter. callback runs from the completion lambda,
    /// after the sleep timeout is restored.
    /// </summary>
    public static void DownloadAsync (MstContent[] contents, System.Action callback, System.Action<string, float> showProgress, System.Action errorFunc, bool bootstrap) {
        InitDirectories ();
        // Progress is counted in bundles: a zip of many files adds fractions that sum to one
        // bundle.
        float downloadTotal = contents.Length;
        float downloadCount = 0f;

        RuntimeInfo.Init ();

        SysLoad sysload = SysLoad.Instance;

        // Keeps the screen awake while downloading; the completion lambda sets it back to
        // SystemSetting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;


        // One MD5 instance is created per call and reused for every bundle in this download.
        MD5 md5 = MD5.Create ();

        sysload.StartCoroutine (
            sysload.DownloadAssetBundle (
                contents,
                (DownloadData zipData) => {
                    MstContent.Category category = (MstContent.Category)zipData.Content.BundleCategory;
                    string categoryName = zipData.Content.CategoryName;
                    string subDirName = zipData.SubDirName;
                    
                    string fileName = zipData.FileName;
                    byte[] zippedAssetBundle = zipData.ZipData;
                    Debug.Log ("store file category: " + categoryName + ", subDir: " + subDirName + ", file: " + fileName);
                    
                    // The hash is taken over the zipped bytes as downloaded, before any
                    // extraction, so it is compared with the hash of the whole archive.
                    string hash = GetMD5Hash (md5, zippedAssetBundle);
                    // When bootstrap is true, the hash check is skipped, and further down nothing
                    // is recorded in DownloadedAsset.
                    if (!bootstrap && hash != zipData.Content.Hash) {
                        Debug.LogError ("ハッシュ値検証失敗: " + zipData.FileName + " (downloaded)" + hash + " (contents.csv)" + zipData.Content.Hash);
                        throw new ApplicationError ("ダウンロードしたファイルは破損している可能性があります。");
                    }

                    // On-demand categories are kept as the zip and extracted later by GetAsset;
                    // other categories are extracted now, entry by entry.
                    if (category.IsOnDemandUnzipAsset ()) {
                        downloadCount = SaveAsset (showProgress, categoryName, subDirName, fileName, zippedAssetBundle, downloadCount, downloadTotal);
                    } else {
                        downloadCount = UnzipAndSaveAssets (showProgress, categoryName, subDirName, zippedAssetBundle, downloadCount, downloadTotal);
                    }

                    // Records the content with its computed hash; CheckContents compares this
                    // record with the content list on later runs.
                    if (!bootstrap) {
                        DownloadedAsset.SetDownloaded (zipData.Content, hash);
                    }
                },
                () => {
                    Screen.sleepTimeout = SleepTimeout.SystemSetting;
                    callback ();
                },
                () => { downloadCount++; },
                () => { downloadCount = 0; },
                errorFunc
        )
    );
    }

    /// <summary>
    /// Returns the digest as uppercase hex with the dashes removed, e.g. bytes 0A 1B become "0A1B".
    /// Callers compare it by plain string equality, so the expected hash must use the same form.
    /// </summary>
    private static string GetMD5Hash (MD5 md5, byte[] data) {
        Debug.Log ("GetMD5Hash: data.length : " + data.Length);

        return System.BitConverter.ToString (md5.ComputeHash (data)).Replace ("-", string.Empty);
    }

    /// <summary>
    /// Same format as GetMD5Hash, but reads from a stream over the file; the using block closes the
    /// stream.
    /// </summary>
    private static string GetMD5HashFromFile (MD5 md5, string path) {
        using (FileStream sr = File.OpenRead (path)) {
            return System.BitConverter.ToString (md5.ComputeHash (sr)).Replace ("-", string.Empty);
        }
    }

    /// <summary>
    /// Writes the zip unchanged under the category and sub folder, named by the ToMD5 form of
    /// fileName, replacing any existing file. It then adds one to downloadCount and reports
    /// progress: count 2 of total 4 becomes 3, progress 0.75, and the title shows 75% (3/4).
    /// Returns the new count, which the caller stores back into the shared counter.
    /// </summary>
    private static float SaveAsset (System.Action<string, float> showProgress, string category, string subDirName, string fileName, byte[] zippedAssetBundle, float downloadCount, float downloadTotal) {
        var originalFileName = fileName;
        fileName = originalFileName.ToMD5 ();
        Debug.Log ("SaveAsset original: {0} => hashed fileName: {1}".FormatWith (originalFileName, fileName));

        // Also creates the category and sub folders when they are missing.
        string dest = PrepareUnzipPath (category, subDirName, fileName);

        using (FileStream fs = new FileStream (dest, FileMode.Create)) {
            fs.Write (zippedAssetBundle, 0, zippedAssetBundle.Length);
        }

        Debug.Log ("Save extracted AssetBundle : " + dest);

        downloadCount++;
        float progress = (float)downloadCount / (float)downloadTotal;
        int num = (int)System.Math.Floor(downloadCount);
        string progressTitle = string.Format ("ダウンロード中...{0:#0%} ({1}/{2})", progress, num, downloadTotal);
        // showProgress is queued through Loom.QueueOnMainThread instead of being called here;
        // progressTitle and progress are fresh locals, so each queued call keeps its own values.
        Loom.QueueOnMainThread (() => showProgress.Invoke (progressTitle, progress));

        return downloadCount;
    }

    /// <summary>
    /// Writes every zip entry as its own file, named by the ToMD5 form of the entry name, and
    /// spreads one unit of progress across the entries.
    /// </summary>
    private static float UnzipAndSaveAssets (System.Action<string, float> showProgress, string category, string subDirName, byte[] zippedAssetBundle, float downloadCount, float downloadTotal) {
        Debug.Log ("Unzip zipped assets : " + category);

        // Each entry adds 1/zippedContentsTotal. With 4 entries, starting from count 1 of total 5,
        // the second entry leaves 1.5 and progress 0.3. The title shows (1/5) because the shown
        // number is floored.
        float zippedContentsTotal = (float)Zip.ContentsCount (zippedAssetBundle);
        Zip.BufferSize = 10 * 1024;
        Zip.UnzipEach (zippedAssetBundle, (string name, byte[] data) => {
            var originalName = name;
            name = originalName.ToMD5 ();
            Debug.Log ("Unzip extracted file  original: {0} => hash: {1}".FormatWith (originalName, name));

            // 保存
            string dest = PrepareUnzipPath (category, subDirName, name);

            using (FileStream fs = new FileStream (dest, FileMode.Create)) {
                fs.Write (data, 0, data.Length);
            }

            Debug.Log ("Save extracted AssetBundle : " + dest);
            downloadCount += (1.0f / zippedContentsTotal);
            float progress = (float)downloadCount / (float)downloadTotal;
            int num = (int)System.Math.Floor(downloadCount);
            string progressTitle = string.Format ("ダウンロード中...{0:#0%} ({1}/{2})", progress, num, downloadTotal);
            Loom.QueueOnMainThread (() => showProgress.Invoke (progressTitle, progress));
        });
        System.GC.Collect ();
        return downloadCount;
    }

    /// <summary>
    /// Coroutine that checks the content list one entry per frame, then calls callback. It marks
    /// entries for download again by setting their version to -1 through
    /// DownloadedAsset.UpdateVersionByName. Entries with no DownloadedAsset record are only logged.
    /// For categories that are not on-demand, an entry whose record hash matches is also set to -1.
    /// </summary>
    public static IEnumerator CheckContents (MstContent[] contents, System.Action callback, System.Action<int, int, float> progressFunc) {
        string assetBasePath = Path.Combine (Application.temporaryCachePath, ASSET_DIR);
        int total = contents.Length;
        int count = 0;
        MD5 md5 = MD5.Create ();

        foreach (var content in contents) {
            /*
        1. contents.csvのファイル
            a. ダウンロード済みの情報をDBから取得し、ハッシュを比較する => DBとハッシュの照合
        2. 展開されるファイル
            a. 展開先にファイルがない => 必殺のstat
            b. 展開先のファイルを直接読み込み、contents.csvの情報で照合する => 直接読み込みでハッシュを計算する        
        */
            yield return null;
            // Progress is reported before the entry is checked; the first of 8 entries reports 1,
            // 8 and 0.125.
            count++;            
            progressFunc (count, total, (float)count / (float)total);

            MstContent.Category category = (MstContent.Category)content.BundleCategory;

            bool isValid = false;

            // The record is looked up by the bundle name from the content list.
            DownloadedAsset downloadedAsset = DownloadedAsset.FindByPath (content.BundleName);

            // DBとハッシュの照合
            if (downloadedAsset == null) {
                Debug.Log ("SKIP: " + content.BundleName);
            } else {
                Debug.Log ("CHECK: " + content.BundleName);
                // ローカルのハッシュ値と、最新マスタデータのハッシュ値が異なったら、DBのバージョンを最新化しない
                if (downloadedAsset.Hash != content.Hash) {
                    // バージョンがおかしいIDに対しては在り得ないバージョン情報を設定して不整合を再取得させる
                    DownloadedAsset.UpdateVersionByName (content.BundleName, -1);
                } else {
                    // DLが不完全だった形跡がある時はDLさせる
                    if (category.IsOnDemandUnzipAsset ()) {
                        // 展開先のファイルを直接読み込み、contents.csvの情報で照合する
                        string assetPath = Path.Combine (assetBasePath, content.BundleName);

                        // Rebuilds the stored name the way SaveAsset does: only the file part goes
                        // through ToMD5, and the folder part of BundleName is kept.
                        var assetDir = Path.GetDirectoryName (assetPath);
                        var originalFileName = Path.GetFileName (assetPath);
                        assetPath = Path.Combine (assetDir, originalFileName.ToMD5 ());

                        if (!File.Exists (assetPath)) {
                            Debug.LogError ("CheckContents file not found : " + assetPath);
                            // バージョンがおかしいIDに対しては在り得ないバージョン情報を設定して不整合を再取得させる
                            DownloadedAsset.UpdateVersionByName (content.BundleName, -1);
                        } else {
                            // バージョンがおかしいIDに対しては在り得ないバージョン情報を設定して不整合を再取得させる
                            string fileHash = GetMD5HashFromFile(md5, assetPath);
                            // SaveAsset writes on-demand zips unchanged, so an intact file hashes
                            // to the content list value; any difference sends the entry back for
                            // download.
                            if (fileHash != content.Hash) {
                                DownloadedAsset.UpdateVersionByName(content.BundleName, -1);
                            }                            
                        }
                    } else {
                        // バージョンがおかしいIDに対しては在り得ないバージョン情報を設定して不整合を再取得させる
                        DownloadedAsset.UpdateVersionByName(content.BundleName, -1);
                    }
                }
            }
        }

        callback ();
    }

    /// <summary>
    /// 全AssetBundleを削除
    /// </summary>
    public static void DeleteAll () {
        // Removes the whole download folder recursively; when it is absent, this only logs.
        Debug.Log ("Delete all assets directories.");

        string temporaryAssetsPath = Path.Combine (Application.temporaryCachePath, ASSET_DIR);

        if (Directory.Exists (temporaryAssetsPath)) {
            Debug.Log ("Delete dir : " + temporaryAssetsPath);
            Directory.Delete (temporaryAssetsPath, true);
        } else {
            Debug.Log ("Directory not exists: " + temporaryAssetsPath);
        }
    }
    #endregion

    #region BGM

    /// <summary>
    /// BGMの取得
    /// </summary>
    /// <returns>The bgm.</returns>
    /// <param name="code">Code.</param>
    public static AudioClip GetBGM (string code) {
        // Logs the error and returns null when AssetBundleFileNotFoundError is caught.
        try {
            return GetAsset<AudioClip> (MstContent.GetCategoryName (MstContent.Category.BGM), code, false);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return null;
        }
    }
    #endregion

    #region SE

    /// <summary>
    /// Same fallback to null as GetBGM.
    /// </summary>
    public static AudioClip GetSE (string code) {
        try {
            return GetAsset<AudioClip> (MstContent.GetCategoryName (MstContent.Category.SE), code, false);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return null;
        }
    }
    #endregion

    #region Voice
    /// <summary>
    /// Unlike GetBGM and GetSE, lets every exception reach the caller.
    /// </summary>
    public static AudioClip GetVoice (string code) {
        return GetAsset<AudioClip> (MstContent.GetCategoryName (MstContent.Category.Voice), code, false);
    }
    #endregion

    #region Live2D
    public static GameObject GetLive2DData (string code) {
        return GetAsset<GameObject> (MstContent.GetCategoryName (MstContent.Category.Live2D), code, false);
    }

    public static Texture2D GetLive2DTexture (string name) {
        // Uses the three-argument overload, so the name becomes "Textures/" + name and resolves to
        // the Textures sub folder of the Live2D category.
        return GetAsset<Texture2D> (MstContent.GetCategoryName (MstContent.Category.Live2D), "Textures", name);
    }
    #endregion

    #region Banner   

    /// <summary>
    /// Finds the child named code in the loaded container, then its GachaBanner child, and returns
    /// a clone; throws ApplicationError when code has no child.
    /// </summary>
    public static GameObject GetGachaBanner (string code) {
        GameObject COBanner = GetGachaBannerContainerObj ();

        Transform tCode = COBanner.transform.Find (code);
        if (tCode == null) {
            throw new ApplicationError ("Banner not found : " + code);
        }

        Transform trns = tCode.transform.FindChild ("GachaBanner");
        GameObject go = trns.gameObject;

        return Object.Instantiate (go) as GameObject;
    }

    /// <summary>
    /// Same lookup as GetGachaBanner, returning a clone of the GachaText child.
    /// </summary>
    public static GameObject GetGachaText (string code) {
        GameObject COBanner = GetGachaBannerContainerObj ();

        Transform tCode = COBanner.transform.Find (code);

        Transform trns = tCode.transform.FindChild ("GachaText");
        GameObject go = trns.gameObject;

        return Object.Instantiate (go) as GameObject;
    }

    public static GameObject GetGachaBannerContainerObj () {
        return GetAsset<GameObject> (MstContent.GetCategoryName (MstContent.Category.Banner), "GachaBannerContainer", false);
    }

    /// <summary>
    /// Clones every direct child of the container, in child order; an empty container gives an
    /// empty array.
    /// </summary>
    public static GameObject[] GetHomeBannerList () {
        List<GameObject> list = new List<GameObject> ();

        GameObject COBanner = GetAsset<GameObject> (MstContent.GetCategoryName (MstContent.Category.Banner), "HomeBannerContainer", false);

        Transform trns = COBanner.transform;
        int bannerMax = trns.childCount;

        for (int i = 0; i < bannerMax; ++i) {
            GameObject goBanner = trns.GetChild (i).gameObject;
            list.Add (Object.Instantiate (goBanner) as GameObject);
        }

        return list.ToArray ();
    }
    #endregion

    #region Icon
    /// <summary>
    /// The icon getters below share one pattern: load from a named sub folder of the category, and
    /// when AssetBundleFileNotFoundError is caught, log it and return a placeholder.
    /// </summary>
    public static Texture GetAccessoryIcon (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Icon), "Accessory", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetDressupPartsIcon (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Icon), "DressupParts", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetFaceIcon (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Icon), "Face", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetWeaponIcon (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Icon), "Weapon", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetItemIcon (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Icon), "Item", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetOthertemIcon (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Icon), "OtherItem", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_ICON;
        }
    }

    /// <summary>
    /// Loads from the Image category, not Icon, and falls back to UNKNOWN_OOPARTS_IMAGE; it
    /// resolves to the same asset as GetOopartsImage.
    /// </summary>
    public static Texture GetOopartsIcon (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Image), "Ooparts", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_OOPARTS_IMAGE;
        }
    }

    public static Texture GetEvolveMaterialIcon (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Icon), "Evolve", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_ICON;
        }
    }
    #endregion

    #region Image    
    /// <summary>
    /// Falls back to UNKNOWN_IMAGE without logging.
    /// </summary>
    public static Texture GetCharacterImage (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Image), "Character", code);
        } catch (AssetBundleFileNotFoundError) {
            return UNKNOWN_IMAGE;
        }
    }

    /// <summary>
    /// No fallback: any failure reaches the caller, as in GetWeaponImage.
    /// </summary>
    public static Texture GetItemImage (string code) {
        return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Image), "Item", code);
    }

    public static Texture GetOtherItemImage (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Image), "OtherItem", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetWeaponImage (string code) {
        return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Image), "Weapon", code);
    }

    public static Texture GetOopartsImage (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Image), "Ooparts", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_OOPARTS_IMAGE;
        }
    }

    public static Texture GetEvolveMaterialImage (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Image), "Evolve", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetNPCImage (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Image), "NPC", code);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogError (e.Message);
            return UNKNOWN_ICON;
        }
    }
    #endregion

    #region UI Character

    /// <summary>
    /// When AssetBundleFileNotFoundError is caught, returns the shared placeholder prefab itself,
    /// not a clone.
    /// </summary>
    public static GameObject GetUICharacter (string subCategory, string code) {
        try {
            return GetAsset<GameObject> (MstContent.GetCategoryName (MstContent.Category.UICharacter), subCategory, code);
        } catch (AssetBundleFileNotFoundError) {
            return UNKNOWN_UICHARACTER;
        }
    }

    public static GameObject GetUICharacter (string code) {
        try {
            return GetAsset<GameObject> (MstContent.GetCategoryName (MstContent.Category.UICharacter), code, false);
        } catch (AssetBundleFileNotFoundError) {
            return UNKNOWN_UICHARACTER;
        }
    }

    #endregion   


    #region Text

    /// <summary>
    /// Returns the text of the TextAsset; failures reach the caller, while the two-argument
    /// overload returns an empty string instead.
    /// </summary>
    public static string GetBattleText (string code) {
        string text;

        TextAsset t = GetAsset<TextAsset> (MstContent.GetCategoryName (MstContent.Category.BattleText), code, false);
        text = t.text;

        return text;
    }

    public static string GetBattleText (string subCategory, string code) {
        try {
            string text;

            TextAsset t = GetAsset<TextAsset> (MstContent.GetCategoryName (MstContent.Category.BattleText), subCategory, code);
            text = t.text;

            return text;
        } catch (AssetBundleFileNotFoundError) {
            return string.Empty;
        }
    }
    #endregion

    /// <summary>
    /// Only ShortStory and BattleShortStory are accepted, checked at run time since the constraint
    /// allows any Component. The prefab is cloned, and the T component on the clone's root is
    /// returned; ApplicationError if it has none.
    /// </summary>
    public static T GetShortStory<T> (string code) where T : Component {
        if (typeof (T) != typeof (ShortStory) && typeof (T) != typeof (BattleShortStory)) {
            throw new ApplicationError ("ショートストーリーの型の指定に誤り：" + typeof (T).Name);
        }

        GameObject shortStoryPrefab = GetAsset<GameObject> (MstContent.GetCategoryName (MstContent.Category.ShortStory), code, false);
        GameObject instance = Object.Instantiate (shortStoryPrefab) as GameObject;
        T ss = instance.GetComponent<T> ();
        if (ss == null) {
            throw new ApplicationError ("ショートストーリーのインスタンス生成に失敗: " + code);
        }

        return ss;
    }

    /// <summary>
    /// Loads the Tutorial texture and the two fonts from the same category before the prefab named
    /// code, and returns only the prefab. If any of the four loads raises
    /// AssetBundleFileNotFoundError, it is logged and null is returned.
    /// </summary>
    public static GameObject GetTutorial (string code) {
        try {
            Texture texture = GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Tutorial), "Tutorial", true);
            Font softFont   = GetAsset<Font>(MstContent.GetCategoryName(MstContent.Category.Tutorial), "SoftGothicBold", true);
            Font simFont    = GetAsset<Font>(MstContent.GetCategoryName(MstContent.Category.Tutorial), "Shinmarugo", true);            
            
            return GetAsset<GameObject> (MstContent.GetCategoryName (MstContent.Category.Tutorial), code, false);
        } catch (AssetBundleFileNotFoundError e) {
            Debug.LogException (e);
            return null;
        }
    }

    /// <summary>
    /// Falls back to UNKNOWN_ICON without logging.
    /// </summary>
    public static Texture GetTutorialScreenShot (string code) {
        try {
            return GetAsset<Texture> (MstContent.GetCategoryName (MstContent.Category.Tutorial), code, false);
        } catch (AssetBundleFileNotFoundError) {
            return UNKNOWN_ICON;
        }
    }

    public static GameObject GetEffect(string code)
    {
        return GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Effect), code, false);
    }

    /// <summary>
    /// The first three characters name the sub folder, e.g. "abc012" loads "abc012" from folder
    /// "abc"; names shorter than three characters are rejected.
    /// </summary>
    public static GameObject GetCharacterUnit(string bundleName)
    {
        if (bundleName.Length < 3)
        {
            throw new ApplicationError("Unitのバンドル名が不正です。: " + bundleName);
        }
        string familyName = bundleName.Substring(0, 3);

        GameObject prefab = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.CharacterUnit), familyName, bundleName);
        return Object.Instantiate(prefab) as GameObject;
    }

    /// <summary>
    /// This and the following prefab getters return a clone of the loaded prefab, with no fallback.
    /// </summary>
    public static GameObject GetWeapon(string bundleName)
    {        
        GameObject prefab = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Weapon), bundleName, false);
        return Object.Instantiate(prefab) as GameObject;
    }

    public static GameObject GetBless(string bundleName)
    {        
        GameObject prefab = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Bless), bundleName, false);
        return Object.Instantiate(prefab) as GameObject;
    }
    
    public static GameObject GetEnemy(string code)
    {
        // Folder and bundle name come from the MstEnemy record found by code.
        MstEnemy e = MstEnemy.FindByCode(code);
        GameObject prefab = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Enemy), e.FamilyName, e.BundleName);
        return Object.Instantiate(prefab) as GameObject;
    }

       
    public static GameObject GetStage(string bundleName)
    {
        GameObject prefab = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Stage), bundleName, false);
        return Object.Instantiate(prefab) as GameObject;
    }

    public static GameObject GetMovie(string bundleName)
    {
        GameObject prefab = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Movie), bundleName, false);
        return Object.Instantiate(prefab) as GameObject;
    } 

    #region Privates

    /// <summary>
    /// Resolves category, optional sub folder and name to a hashed file path, opens it with
    /// AssetBundleManager.CreateFromFile, and loads the asset named assetName of type T. Throws
    /// ApplicationError when the bundle or the asset cannot be loaded.
    /// </summary>
    private static T GetAsset<T> (string categoryName, string assetName, bool shared = false) where T : Object {
        // サブカテゴリ名の検出を行う
        string folderName = string.Empty;

        // A name with exactly one slash is split into sub folder and name; otherwise the whole
        // string is the asset name and no sub folder is used.
        Match match = SUB_DIR_PATTERN.Match (assetName);
        if (match.Success) {
            folderName = match.Groups[1].Value;
            assetName = match.Groups[2].Value;
        }

        string path;

        // On-demand bundles stay as the downloaded zip and are extracted into the separate unzip
        // tree on first use.
        if (MstContent.GetCategoryByName(categoryName).IsOnDemandUnzipAsset()) {
            string unzippedPath = Path.Combine (PrepareUnzipPath (categoryName, folderName, string.Empty), assetName);

            // IPhoneとAndroidの展開ファイル名の違いを、拡張子と再逆解析で解消させる
            if (ClientInfo.DeviceType.IsIPhone) {
                // The stored zip is looked up as assetName plus a platform suffix, e.g. "abc"
                // becomes "abc_Android.zip" before its file part goes through ToMD5. The file
                // written by SaveAsset is found only when the downloaded file name has this form.
                unzippedPath += "_iPhone.zip";
            } else {
                unzippedPath += "_Android.zip";
            }

            var unzippedDir = Path.GetDirectoryName(unzippedPath);
            var unzippedOriginalFileName = Path.GetFileName(unzippedPath);
            unzippedOriginalFileName = unzippedOriginalFileName.ToMD5 ();
            unzippedPath = Path.Combine(unzippedDir, unzippedOriginalFileName);        
            
            // Extraction target: the same category and folder under the unzip base, named by the
            // ToMD5 form of assetName + ".unity3d".
            path = PrepareOnDemandUnzipPath (categoryName, folderName, assetName) + ".unity3d";
            
            var originalDir = Path.GetDirectoryName(path);
            var originalFileName = Path.GetFileName(path);
            path = Path.Combine(originalDir, originalFileName.ToMD5 ());

            // Extraction runs only when the target is absent, so an extracted file is reused until
            // DeleteOnDemandUnzipCache removes the tree.
            if (!File.Exists (path)) {
                Zip.UnzipFile (unzippedPath, path);
            }
        } else {
            // Bundles extracted at download time are read in place. Folder "Face" and name "abc"
            // give <cache>/downloadAssetBundle/<category>/Face/ plus the ToMD5 form of
            // "abc.unity3d".
            path = Path.Combine (PrepareUnzipPath (categoryName, folderName, string.Empty), assetName) + ".unity3d";
            var originalDir = Path.GetDirectoryName(path);
            var originalFileName = Path.GetFileName(path);
            path = Path.Combine(originalDir, originalFileName.ToMD5 ());
        }

        Debug.Log ("*** load asset from downloaded file: " + path);

        AssetBundle bundle = AssetBundleManager.CreateFromFile (path);

        if (bundle == null) {
            throw new ApplicationError ("Loading asset from AssetBundle failed : " + path);
        }

        // The asset is looked up by its name without the sub folder.
        T asset = bundle.Load (assetName, typeof (T)) as T;

        if (asset == null) {
            throw new ApplicationError ("Loading asset failed ; " + assetName);
        }

        return asset;
    }

    /// <summary>
    /// Joins the parts with a slash so the main overload splits them again. If either part contains
    /// a slash itself, the split fails and the joined string is used as the name.
    /// </summary>
    private static T GetAsset<T> (string categoryName, string subCategory, string assetName) where T : Object {
        string name = subCategory + "/" + assetName;

        return GetAsset<T> (categoryName, name, false);
    }

    /// <summary>
    /// Maps T to a file extension: GameObject to prefab, AudioClip to mp3, Texture and Texture2D to
    /// png, TextAsset to txt, and anything else to asset.
    /// </summary>
    private static string GetSuffix<T> () {
        if (typeof (T) == typeof (GameObject)) {
            return "prefab";
        }
        if (typeof (T) == typeof (AudioClip)) {
            return "mp3";
        }
        if (typeof (T) == typeof (Texture)) {
            return "png";
        }
        if (typeof (T) == typeof (Texture2D)) {
            return "png";
        }
        if (typeof (T) == typeof (TextAsset)) {
            return "txt";
        }
        return "asset";
    }

    /// <summary>
    /// Paths in the download tree; CreateUnzipPath creates missing folders, so even a lookup
    /// creates them.
    /// </summary>
    private static string PrepareUnzipPath (string category, string subDir, string name) {
        return CreateUnzipPath(RuntimeInfo.TemporaryCachePath, category, subDir, name);        
    }


    /// <summary>
    /// Same layout under an extra "unzip" folder, used for bundles extracted on demand.
    /// </summary>
    private static string PrepareOnDemandUnzipPath (string category, string subDir, string name) {
        string basePath = Path.Combine(RuntimeInfo.TemporaryCachePath, "unzip");
        return CreateUnzipPath(basePath, category, subDir, name);
    }
    
    /// <summary>
    /// Renames the folder first and deletes the renamed copy, so the unzip path is gone once the
    /// move returns and the next GetAsset rebuilds it empty.
    /// </summary>
    public static void DeleteOnDemandUnzipCache() {
        string basePath = Path.Combine(RuntimeInfo.TemporaryCachePath, "unzip");
        if (Directory.Exists(basePath)) {
            string deletePath = basePath + "~delete";
            Directory.Move(basePath, deletePath);
            Directory.Delete(deletePath, true);
        }
    }

    /// <summary>
    /// Builds basePath/downloadAssetBundle/category[/subDir][/_SHARED]/name, creating each missing
    /// folder. An empty subDir adds no level, and an empty name returns the folder itself.
    /// </summary>
    private static string CreateUnzipPath(string basePath, string category, string subDir, string name)
    {
        Debug.Log(string.Format("*** GetDestPath category: {0}, subDir: {1}, name: {2}", category, subDir, name));

        string dest = Path.Combine (basePath, ASSET_DIR);
        dest = Path.Combine (dest, category);
        if (!Directory.Exists (dest)) {
            Directory.CreateDirectory (dest);
        }

        // サブディレクトリが指定されてたらそれも掘る
        if (subDir != string.Empty) {
            dest = Path.Combine (dest, subDir);
            if (!Directory.Exists (dest)) {
                Directory.CreateDirectory (dest);
            }
        }

        // ファイルネームに_SHARED_が入ってたら_SHARED以下にしまう
        string fileName = name;
        // A name starting with _SHARED_ goes into a _SHARED folder with the prefix removed, e.g.
        // "_SHARED_foo" becomes _SHARED/foo; "_SHARED_" alone does not match, since at least one
        // character must follow.
        Regex regex = new Regex (@"^_SHARED_(?<filename>.+)");
        Match match = regex.Match (fileName);

        if (match.Success) {
            dest = Path.Combine (dest, "_SHARED");
            if (!Directory.Exists (dest)) {
                Directory.CreateDirectory (dest);
            }
            fileName = match.Groups["filename"].Value;
        }

        dest = Path.Combine (dest, fileName);

        return dest;      
    }  
    #endregion
}
