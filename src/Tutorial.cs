/// <summary>
/// チュートリアルの定義
/// </summary>
public static class Tutorial
{
	/// <summary>
	/// フェーズ一覧
	/// </summary>
	public enum Phase
	{
		None						= 0,	// フェイズ未定義

		/// <summary>
		/// The explicit 1 makes each later phase equal its number: No02_Quest is 2 and No26_Home is
		/// 26. No999_MAX is pinned at 999, leaving a gap after 26.
		/// </summary>
		No01_Home					= 1,
		No02_Quest
		, No03_Battle
		, No04_Home
		, No05_PartyMenu
		, No06_Organization
		, No07_Quest
		, No08_Battle
		, No09_Home
		, No10_PartyMenu

		, No11_MemberPiceStrange

		, No12_MemberPiceStrange
		, No13_PartyMenu

		, No14_MemberStrange

		, No15_MemberStrange

		, No16_MemberQuest

		, No17_Battle

		, No18_Home

		, No19_LoginBonus
		, No20_Home
		, No21_MessageBox
		, No22_MessageBox
		, No23_Gacha

		, No24_ProScoutGacha
		, No25_ProScoutGacha

		, No26_Home

		// 終わり
		, No999_MAX					= 999
	}
}
