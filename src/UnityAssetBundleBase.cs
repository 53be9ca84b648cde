/// <summary>
/// Base for master records tied to an asset bundle. It stores the bundle's category, name, version
/// and URL, set once by the public constructor and exposed read-only. The fields are protected, so
/// subclasses such as MstUnit use bundle_name directly for asset lookups. The protected
/// parameterless constructor leaves all four fields at their defaults.
/// </summary>
public class UnityAssetBundleBase
{
    protected int bundle_category;
    protected string bundle_name;
    protected int bundle_version;
    protected string bundle_url;

    protected UnityAssetBundleBase() {}

    public UnityAssetBundleBase(int bundle_category,
                                string bundle_name,
                                int bundle_version,
                                string bundle_url)
    {
        this.bundle_category = bundle_category;
        this.bundle_name = bundle_name;
        this.bundle_version = bundle_version;
        this.bundle_url = bundle_url;
    }

    public int BundleCategory { 
        get {
            return bundle_category;
        }
    }
    
    public string BundleName { 
        get {
            return bundle_name;
        }
    }
    
    public int BundleVersion { 
        get {
            return bundle_version;
        }
    }
    
    public string BundleUrl { 
        get {
            return bundle_url;
        }
    }

    public override string ToString() {
        return string.Format("[UnityAssetBundleBase: bundle_category={0}, bundle_name={1}, bundle_version={2}, bundle_url={3}]", bundle_category, bundle_name, bundle_version, bundle_url);
    }
}
