/*
 * Its test only logs a start message when triggered.
 */
using UnityEngine;

using System.Security.Cryptography;

public class RSAEncriptionTest : MonoBehaviour
{
	public void DoTest()
	{
		Debug.Log( "Run RSA encription test." );
	}
}
