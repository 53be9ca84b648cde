/*
 * Base for touchable icons that draw from an IIconSource and tell a long press apart from a tap.
 * Setting IconSource or IconTexture flags a redraw, which Update performs through DrawIcon. With
 * the default handlers, pressing starts a 0.3-second coroutine; unless a release or drag stops it
 * first, it suppresses the click and calls the subclass's ShowDetail. A plain tap instead sends
 * OnIconPressRelease to OriginObj. Callers can replace OnPressFunc and OnClickFunc after Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using Belrador.System;

public abstract class IconBase : MonoBehaviour
{
    [SerializeField]
    private UISprite m_backgroundNone;
    [SerializeField]
    private UISprite m_backgroundFire;
    [SerializeField]
    private UISprite m_backgroundWater;
    [SerializeField]
    private UISprite m_backgroundThunder;
    [SerializeField]
    private UISprite m_backgroundItem;

    [SerializeField]
    private UISprite m_frameN;
    [SerializeField]
    private UISprite m_frameR;
    [SerializeField]
    private UISprite m_frameHR;
    [SerializeField]
    private UISprite m_frameSR;
    [SerializeField]
    private UISprite m_frameItem;


    [SerializeField]
    private UISprite[] m_elementTypes;
    [SerializeField]
    private UISprite[] m_jobTypes;
    [SerializeField]
    private UISprite m_protected;

    [SerializeField]
    private UITexture m_icon;

    [SerializeField]
    private UILabel m_level;

    [SerializeField]
    private UILabel m_Number;

    /// <summary>
    /// When true, both the default press handler and the default click handler do nothing.
    /// </summary>
    private bool m_DisableTouch;
    private bool m_LevelDisp;
    private bool m_LockButtonDisp;

    private IIconSource m_iconSource;
    /// <summary>
    /// Raised by the IconSource setter and cleared by Update after DrawIcon; it is protected, so
    /// subclasses can also set it.
    /// </summary>
    protected bool m_invalidate;
    private GameObject m_OriginObj;
    /// <summary>
    /// Set when a long press has opened the detail, so the click that follows the release is
    /// swallowed once.
    /// </summary>
    private bool m_OnClickCansel;
    /// <summary>
    /// The pending long-press coroutine, kept so that a release or a drag can stop it.
    /// </summary>
    private IEnumerator m_waitingProc;

    protected abstract void ShowDetail();

    public bool DisableTouch
    {
        set
        {
            m_DisableTouch = value;
        }
    }

    public bool LevelDisp
    {
        set
        {
            m_LevelDisp = value;
        }
    }

    public bool LockButtonDisp
    {
        get
        {
            return m_LockButtonDisp;
        }
        set
        {
            m_LockButtonDisp = value;
        }
    }

    public GameObject OriginObj
    {
        get
        {
            return m_OriginObj;
        }
        set
        {
            m_OriginObj = value;
        }
    }

    public Action<bool> OnPressFunc
    {
        get;
        set;
    }

    public Action OnClickFunc
    {
        get;
        set;
    }

    public Color color
    {
        // Tints every background, frame, element sprite and job sprite as well as the icon
        // texture; SetColor tints only the icon.
        set
        {
            m_backgroundItem.color = value;
            m_backgroundFire.color = value;
            m_backgroundThunder.color = value;
            m_backgroundWater.color = value;
            m_backgroundNone.color = value;

            m_frameItem.color   = value;
            m_frameN.color      = value;
            m_frameR.color      = value;
            m_frameHR.color     = value;
            m_frameSR.color     = value;

            foreach (var elementType in m_elementTypes)
            {
                elementType.color = value;
            }
            foreach (var jobType in m_jobTypes)
            {
                jobType.color = value;
            }
            
            m_icon.color = value;
        }
    }
    
    private void Awake()
    {
        // Installs the default long-press and tap handlers and turns level display and lock
        // display on; any values set on these before Awake runs are overwritten.
        m_OriginObj = null;

        OnPressFunc = DefaultOnPress;
        OnClickFunc = DefaultOnClick;
        m_OnClickCansel = false;

        m_LevelDisp = true;
        m_LockButtonDisp = true;
    }

    private void Update()
    {
        if(m_invalidate)
        {
            DrawIcon();
            m_invalidate = false;
        }
    }

    public IIconSource IconSource
    {
        get
        {
            return m_iconSource;
        }
        set
        {
            m_iconSource = value;
            m_invalidate = true;
        }
    }

    public Texture IconTexture
    {
        set
        {
            // Wraps a bare texture in a DummyIconSource and assigns it through IconSource, so the
            // redraw is flagged as well.
            IconSource = new DummyIconSource(value);
        }
    }

    protected GameObject LevelObj
    {
        get
        {
            return m_level.gameObject;
        }
    }

    protected virtual void DrawIcon()
    {
        // Weapons and units get an element background (0 none, 1 to 3) and a rarity frame (1 to
        // 4); any other source gets the item background and item frame. For example, a unit with
        // element 2 and rarity 3 shows the water background and the HR frame.
        if((m_iconSource is Weapon) || (m_iconSource is Unit))
        {
            int element = m_iconSource.ElementType;
            NGUITools.SetActive(m_backgroundNone.gameObject, element == 0);
            NGUITools.SetActive(m_backgroundFire.gameObject, element == 1);
            NGUITools.SetActive(m_backgroundWater.gameObject, element == 2);
            NGUITools.SetActive(m_backgroundThunder.gameObject, element == 3);
            NGUITools.SetActive(m_backgroundItem.gameObject, false);

            int rareRank = m_iconSource.Rarity;
            NGUITools.SetActive(m_frameN.gameObject, rareRank == 1);
            NGUITools.SetActive(m_frameR.gameObject, rareRank == 2);
            NGUITools.SetActive(m_frameHR.gameObject, rareRank == 3);
            NGUITools.SetActive(m_frameSR.gameObject, rareRank == 4);
            NGUITools.SetActive(m_frameItem.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(m_backgroundNone.gameObject, false);
            NGUITools.SetActive(m_backgroundFire.gameObject, false);
            NGUITools.SetActive(m_backgroundWater.gameObject, false);
            NGUITools.SetActive(m_backgroundThunder.gameObject, false);
            NGUITools.SetActive(m_backgroundItem.gameObject, true);

            NGUITools.SetActive(m_frameN.gameObject, false);
            NGUITools.SetActive(m_frameR.gameObject, false);
            NGUITools.SetActive(m_frameHR.gameObject, false);
            NGUITools.SetActive(m_frameSR.gameObject, false);
            NGUITools.SetActive(m_frameItem.gameObject, true);
        }

        // IconSource must be set before a redraw runs, because this and the following lines read
        // it directly.
        m_icon.mainTexture = m_iconSource.IconTexture;

        SetElement(m_iconSource.ElementType);

        SetJob(m_iconSource.Job);

        SetProtected(m_iconSource.IsProtected);

        // The level label is cleared when the level is 0 or less, or when LevelDisp is false.
        if (m_iconSource.Level > 0 && m_LevelDisp)
        {
            m_level.text = String.Format("Lv.{0}", m_iconSource.Level);
        }
        else
        {
            m_level.text = string.Empty;
        }
    }

    public void OnPress(bool isDown)
    {
        if (OnPressFunc != null)
        {
            OnPressFunc(isDown);
        }
    }

    public void OnClick()
    {
        if(OnClickFunc != null)
        {
            OnClickFunc();
        }
    }

    public void OnDrag()
    {
        // A drag cancels both the pending click and the long-press timer.
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

        if(m_waitingProc != null)
        {
            this.StopCoroutine(m_waitingProc);
        }
    }

    public void DefaultOnPress(bool isDown)
    {
        if(m_DisableTouch)
        {
            return;
        }
        // Long presses are ignored until the tutorial is finished.
        if (!TutorialProgress.IsFinished)
            return;

        if (isDown)
        {
            // Each press stores a new coroutine; releasing before it finishes stops it, so no
            // detail opens.
            m_waitingProc = WaitForPress();
            StartCoroutine(m_waitingProc);
        }
        else if (m_waitingProc != null)
        {
            StopCoroutine(m_waitingProc);
        }
    }

    public void DefaultOnClick()
    {
        if (m_DisableTouch)
        {
            return;
        }

        // Uses up the flag set by a completed long press, so the release after it does not also
        // count as a tap.
        if(m_OnClickCansel)
        {
            m_OnClickCansel = false;
            return;
        }

        if(null != m_OriginObj)
        {
            // Notifies the origin object through SendMessage and passes this icon's GameObject.
            m_OriginObj.SendMessage("OnIconPressRelease", this.gameObject);
        }

    }

    public void SetColor(Color newColor)
    {
        m_icon.color = newColor;
    }

    private IEnumerator WaitForPress()
    {
        // After 0.3 seconds of holding, this suppresses the touch's click and marks the next
        // DefaultOnClick to be skipped, then opens the detail.
        yield return new WaitForSeconds(0.3f);
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        m_OnClickCansel = true;
        ShowDetail();
    }
    public void SetNumber(int num)
    {
        m_Number.gameObject.SetActive(true);
        m_Number.text = num.ToString();
    }

    private void SetElement(int elementType)
    {
        // The loop stops once i passes 3, so only indices 0 to 2 are touched and three entries are
        // needed. For example, elementType 2 shows only m_elementTypes[1], and 0 hides all three.
        for(int i = 1; i < 6; i++)
        {
            if(i > 3)
            {
                break;
            }
            if (i ==elementType)
               {
                m_elementTypes[i - 1].gameObject.SetActive(true);
            }
            else
            {
                m_elementTypes[i - 1].gameObject.SetActive(false);
            }
        }
    }
    
    private void SetJob(int jobType)
    {
        // Covers job codes 1 to 6, so m_jobTypes needs at least six entries; any other code hides
        // all of them.
        for(int i = 1; i < 7; i++)
        {
            if(i == jobType)
            {
                m_jobTypes[i - 1].gameObject.SetActive(true);
            }
            else
            {
                m_jobTypes[i - 1].gameObject.SetActive(false);
            }
        }
    }

    private void SetProtected(bool isProtected)
    {
        m_protected.gameObject.SetActive(isProtected);
    }
}
