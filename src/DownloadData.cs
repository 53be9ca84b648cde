/// <summary>
/// ダウンロードしたデータを保持するオブジェクト
/// </summary>
public class DownloadData
{
	/// <summary>
	/// A shared all-null instance. Because it is a single object, readers can recognize it by
	/// reference as the end-of-data marker.
	/// </summary>
	public static  readonly  DownloadData EOD = new DownloadData(null,null,null,null);

	public string SubDirName;
	public string FileName;
	public byte[] ZipData;

	public MstContent Content;

	public DownloadData(MstContent content,string subDirName, string fileName, byte[] zipData)
	{
		Content          = content;
		SubDirName       = subDirName;
		FileName         = fileName;
		ZipData          = zipData;
	}
}
