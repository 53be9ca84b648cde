/// <summary>
/// クリップボードを管理するプラグイン
/// ビルドしないと反映されないよ
/// </summary>
public static class UniClipboard {
	/// <summary>
	/// The getter always returns null and the setter discards the value.
	/// </summary>
	public static string value {
		get
		{
			return null;
		}

		set
		{
		}
	}
}
