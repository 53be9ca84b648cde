// Stand-in for Unity's Component and Behaviour: attached to a GameObject, forwarding to it; the enabled state.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject?.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        internal virtual void Refresh()
        {
            if (!m_Destroyed && !m_Awoken && m_GameObject.activeInHierarchy)
            {
                m_Awoken = true;
                Lifecycle.Call(this, "Awake");
            }
        }

        internal override void DestroyNow()
        {
            if (!(this is Transform))
            {
                DestroyComponent();
            }
        }

        internal void DestroyComponent()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (this is Behaviour b && b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                Lifecycle.Call(this, "OnDisable");
            }
            if (this is MonoBehaviour mb)
            {
                FrameLoop.StopAll(mb);
            }
            if (m_Awoken)
            {
                Lifecycle.Call(this, "OnDestroy");
            }
            m_GameObject.m_Components.Remove(this);
            m_Destroyed = true;
        }

        public Renderer renderer
        {
            get { return gameObject.renderer; }
        }

        public Rigidbody rigidbody
        {
            get { return gameObject.rigidbody; }
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_OnEnableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                if (m_GameObject != null)
                {
                    Refresh();
                }
            }
        }

        internal override void Refresh()
        {
            base.Refresh();
            if (m_Destroyed)
            {
                return;
            }
            bool active = m_GameObject.activeInHierarchy;
            bool on = m_Awoken && m_Enabled && active;
            if (!active && this is MonoBehaviour mb)
            {
                FrameLoop.StopAll(mb);
            }
            if (on != m_OnEnableCalled)
            {
                m_OnEnableCalled = on;
                Lifecycle.Call(this, on ? "OnEnable" : "OnDisable");
            }
        }
    }
}
