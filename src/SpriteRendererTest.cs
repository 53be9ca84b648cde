using UnityEngine;

public class SpriteRendererTest : MonoBehaviour {

	public GameObject	character;

	// Use this for initialization
	void Start () {
		// Includes renderers on the character itself as well as on its children.
		SpriteRenderer[] renderers = character.GetComponentsInChildren < SpriteRenderer >();
		Shader shader = Shader.Find ("Sprites/Default");
		Debug.Log (shader);
		foreach (SpriteRenderer renderer in renderers)
		{
			// Reading .material makes a per-renderer material instance, so shared materials stay
			// unchanged.
			renderer.material.shader = shader;
			Debug.Log ("***");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
