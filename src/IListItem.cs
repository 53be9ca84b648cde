using UnityEngine;

/// <summary>
/// リストアイテムになれる人のIFです。
/// </summary>
public interface IListItem
{
	/// <summary>
	/// アイコンです
	/// </summary>
	IIconSource IconSource {
		get;
	}

	/// <summary>
	/// 名前です
	/// </summary>
	string Name {
		get;
	}

	/// <summary>
	/// 説明です
	/// </summary>
	string Description {
		get;
	}

	/// <summary>
	/// 決定を出していいかどうかです
	/// </summary>
	bool CanSubmit {
		get;
	}

	/// <summary>
	/// 所有数です
	/// </summary>
	int Count {
		get;
	}

	/// <summary>
	/// 値段です
	/// </summary>
	int Price {
		get;
	}
}
