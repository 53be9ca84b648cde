/*
 * Gives a tutorial three GameObjects: a previous button, a next button and a cover.
 */
using UnityEngine;

/// <summary>
/// 通過されてきたオブジェクトの制御を任せるチュートリアルコントローラI/F
/// </summary>
public interface ITutorialController
{
	GameObject PrevButton{ get; }
	GameObject NextButton{ get; }
	GameObject Cover{ get; }
}
