// Stand-in for Unity's Component and Behaviour: the parts attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        internal virtual bool IsEnabled => true;
    }

    public class Behaviour : Component
    {
        internal bool disabled;

        public bool enabled
        {
            get => !disabled;
            set
            {
                if (value != disabled) return;
                disabled = !value;
                if (go == null || !go.activeInHierarchy) return;
                if (value) EngineHost.Enliven(go, this);
                else EngineHost.Disable(this);
            }
        }

        internal override bool IsEnabled => !disabled;
    }
}
