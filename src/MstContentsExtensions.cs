/// <summary>
/// Returns true for exactly seven categories (Stage, CharacterUnit, Enemy, Gimmick, Bless,
/// ShortStory and Effect) and false for every other, including NONE.
/// </summary>
public static class MstContentsExtensions
{
	public static bool IsOnDemandUnzipAsset(this MstContent.Category category)
	{
		switch (category)
		{
		case MstContent.Category.Stage:
		case MstContent.Category.CharacterUnit:
		case MstContent.Category.Enemy:
		case MstContent.Category.Gimmick:
		case MstContent.Category.Bless:
		case MstContent.Category.ShortStory:
		case MstContent.Category.Effect:
			return true;
		default:
			return false;
		}
	}
}
