/*
 * Makes this GUIText a drop shadow of the GUIText on its parent. It copies the parent's font
 * settings once and then mirrors its text on every GUI pass.
 */
using UnityEngine;

public class GUITextShadow : MonoBehaviour {

    GUIText m_sourceText;
    GUIText m_this;

    void Awake()
    {
        // The parent must carry a GUIText; this object must carry its own GUIText too.
        m_sourceText = this.transform.parent.GetComponent<GUIText>();

        m_this = this.gameObject.GetComponent<GUIText>();
        // Offsets the shadow 1 pixel right and 1 pixel down from the parent's text.
        m_this.pixelOffset = new Vector2(m_sourceText.pixelOffset.x + 1f, m_sourceText.pixelOffset.y - 1f);
        m_this.font = m_sourceText.font;
        m_this.fontSize = m_sourceText.fontSize;
        m_this.fontStyle = m_sourceText.fontStyle;
    }
    // Use this for initialization
    void Start () {
	
	}

    void OnGUI()
    {
        // Copying the text on every OnGUI keeps the shadow matching any text change the parent
        // makes.
        m_this.text = m_sourceText.text;
    }
}
