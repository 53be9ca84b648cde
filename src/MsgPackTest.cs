/*
 * Empty Start and test hooks, with the MsgPack namespace imported.
 */
using UnityEngine;

using MsgPack;

public class MsgPackTest : MonoBehaviour
{
	public void Start()
	{
	}

	public void DoTest()
	{

	}
}
