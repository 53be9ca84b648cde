/*
 * Shows a stage's icon set: a stage sprite chosen by matching part of a stage code against the
 * parallel stagename and stageicon arrays, plus time-of-day and weather sprites picked by 1-based
 * index. Two overloads also move this icon under a given parent and reset its local position to
 * zero and scale to one. The two-argument overload sets only the stage sprite and hides the time
 * and weather sprites.
 */
using UnityEngine;

public class StageIcon : MonoBehaviour
{
  //ステージアイコン
	[SerializeField]
	private UISprite m_StageIcon;
  //時間帯アイコン
  [SerializeField]
  private UISprite m_StageTimeIcon;
  //天候アイコン
  [SerializeField]
  private UISprite m_StageWeatherIcon;
  [SerializeField]
  private string[] stagename;
  [SerializeField]
  private string[] stageicon;
  [SerializeField]
  private string[] stagetimeicon;
  [SerializeField]
  private string[] stageweathericon;

	public void DispIcon(string stagecode, int time, int weather)
	{
		m_StageIcon.spriteName = GetStageIcon(stagecode);
		// time and weather are 1-based: time 1 selects stagetimeicon[0], and 0 or a value past the
		// array length throws IndexOutOfRangeException.
		m_StageTimeIcon.spriteName = stagetimeicon[time - 1] ;
		m_StageWeatherIcon.spriteName = stageweathericon[weather - 1];
	}
  //事前登録の親に登録
  public void DispIcon(GameObject p_obj,string stagecode, int time, int weather)
  {
    m_StageIcon.spriteName = GetStageIcon(stagecode);
    m_StageTimeIcon.spriteName = stagetimeicon[time - 1];
    m_StageWeatherIcon.spriteName = stageweathericon[weather - 1];

    this.gameObject.transform.parent = p_obj.transform;
    this.gameObject.transform.localPosition = Vector3.zero;
    this.gameObject.transform.localScale = Vector3.one;
  }

  //事前登録の親に登録
  public void DispIcon(GameObject p_obj, string stagecode)
  {
    m_StageIcon.spriteName = GetStageIcon(stagecode);
    // Hidden sprites are not shown again anywhere in this class, so a later call to a three-part
    // overload leaves them inactive.
    m_StageTimeIcon.gameObject.SetActive(false);
    m_StageWeatherIcon.gameObject.SetActive(false);

    this.gameObject.transform.parent = p_obj.transform;
    this.gameObject.transform.localPosition = Vector3.zero;
    this.gameObject.transform.localScale = Vector3.one;
  }

  /// <summary>
  /// Takes the second underscore-separated piece of the code, e.g. "st_forest_01" gives "forest",
  /// and returns the stageicon entry at the index where stagename matches; both arrays must line up
  /// index for index. It returns null when no name matches, and a code with no underscore makes
  /// split[1] throw.
  /// </summary>
  private string GetStageIcon(string stagecode)
  {
    string[] split = stagecode.Split('_');

    for (int i = 0; i < stagename.Length; i++)
    {
      if (split[1] == stagename[i])
      {
        return stageicon[i];
      }
    }
    return null;
  }
}
