/*
 * Plays a particle effect at the touch point on every frame a touch is reported. Create
 * instantiates the prefab from Resources only when FindObjectOfType finds no TouchEffect, and
 * returns null otherwise. Awake makes a hidden child copy of the effect prefab. Update asks
 * GameTouch for the world position of touch 0 through m_camera, then activates the effect, moves
 * it there and plays it.
 */
using UnityEngine;

public class TouchEffect : MonoBehaviour {
	
  [SerializeField]
  private Camera m_camera;
  [SerializeField]
  private GameObject m_effectPrefab;
  private GameObject m_effect;


  public static GameObject Create()
  {
    TouchEffect instance = GameObject.FindObjectOfType<TouchEffect>();
    if(instance != null)
    {
      return null;
    }
    Object originalGameObject = Resources.Load("UI/Common/TouchEffect/TouchEffect");
    var go = Instantiate(originalGameObject) as GameObject;
    return go;
  }

  void Awake()
  {
    m_effect = Instantiate(m_effectPrefab) as GameObject;
    m_effect.transform.parent = this.gameObject.transform;
    m_effect.gameObject.SetActive(false);
  }


	// Use this for initialization
	void Start () 
  {
	}
	
	// Update is called once per frame
	void Update () 
  {
    Vector3 pos = new Vector3();
    if (GameTouch.GetTouchworldPos(ref pos, 0, m_camera))
    {
      if(m_effect.gameObject.activeSelf == false)
      {
        m_effect.gameObject.SetActive(true);
      }
      m_effect.transform.position = pos;
      // Play runs on each frame the touch lasts, not only on the first frame of the touch.
      m_effect.particleSystem.Play();
    }
	}
}
