/*
 * A unit-specific icon built on IconBase. The static factories instantiate the UnitIcon prefab
 * from Resources and fill in its unit, its origin object and a camera to switch off while details
 * are shown. CreateUnitIcon instead parents the new icon under a given object and sets the camera
 * only in that case. ShowDetail disables that camera and opens the character detail screen for the
 * unit. When the screen closes, it re-enables the camera and sets the inherited m_invalidate flag.
 */
using System;

using UnityEngine;

using Belrador.System.Exception;

/// <summary>
/// ユニット詳細表示共通クラス
/// ケースに応じて、ユニット詳細に以下の情報を表示する。
/// ・個別のユニットのステータス情報を表示
/// </summary>
public class UnitIcon : IconBase
{
    private Camera m_DetailDispOff;    
    
  public static GameObject[] CreateInstance(Unit[] unit, Camera offcamera, GameObject OriginObj)
  {
    UnityEngine.Object originalGameObject = Resources.Load("UI/Common/UnitIcon/UnitIcon");
    // One icon is made per unit, in the same order; an empty array gives an empty result.
    GameObject[] go = new GameObject[unit.Length];
    for (int i = 0; i < unit.Length; i++)
    {
      go[i] = Instantiate(originalGameObject) as GameObject;
      go[i].GetComponent<UnitIcon>().IconSource = unit[i];
      go[i].GetComponent<UnitIcon>().OriginObj = OriginObj;
      go[i].GetComponent<UnitIcon>().DetailDispOff = offcamera;
    }
    return go;
  }

  
  /*シーンのマイアイテムで利用する場合のUnitIcon生成メソッド
   *詳細情報はオプション設定された時のみ出現する。
   */
  public static GameObject CreateInstance(Unit unit , Camera offcamera , GameObject OriginObj)
  {
    UnityEngine.Object originalGameObject = Resources.Load("UI/Common/UnitIcon/UnitIcon");
    GameObject go = Instantiate(originalGameObject) as GameObject;
    go.GetComponent<UnitIcon>().IconSource = unit;
    go.GetComponent<UnitIcon>().OriginObj = OriginObj;
    go.GetComponent<UnitIcon>().DetailDispOff = offcamera;
    return go;
  }

  /*
   * ユニットアイコンをMyItemのカラムから呼ぶときの生成メソッド
   */
  public static UnitIcon CreateUnitIcon(GameObject parentobj , Camera offcamera)
  {
    UnityEngine.Object originalGameObject = Resources.Load("UI/Common/UnitIcon/UnitIcon");
    GameObject go = Instantiate(originalGameObject) as GameObject;

    var unitIcon = go.GetComponent<UnitIcon>();

    // With a null parent, the icon stays at the scene root and DetailDispOff is left unset, so
    // ShowDetail toggles no camera.
    if( parentobj != null)
    {
      unitIcon.transform.parent = parentobj.transform;
      unitIcon.transform.localScale = Vector3.one;
      unitIcon.transform.localPosition = Vector3.zero;
      
      unitIcon.DetailDispOff = offcamera;
    }
    return unitIcon;
  }
  


  //GameObject,NGUIに依存するが、Unityのコンポーネントを継承しているため、 new UnitIcon()の使用はしない。

  // ユニットのゲッタ
  public Unit UnitData
  {
      // The as-cast gives null when IconSource holds something other than a Unit.
      get { return IconSource as Unit; }
  }

  //ユニット詳細表示中に無効化するカメラ
  public Camera DetailDispOff
   {
       set { this.m_DetailDispOff = value; }
   }

   //ユニット詳細表示
    protected override void ShowDetail()
    {
        // Camera toggling is skipped when no camera was given, both here and in the close
        // callback.
        if (null != this.m_DetailDispOff)
        {
            this.m_DetailDispOff.enabled = false;
        }
        CommonUIMain.ShowCharacterDetail(this.gameObject, IconSource as Unit, LockButtonDisp,
            () => {
                if (null != this.m_DetailDispOff)
                {
                    this.m_DetailDispOff.enabled = true;
                }
                m_invalidate = true;
            });
    }

}
