// Stand-in for Unity's UnityEngine.Object: destroyed objects compare equal to null; Instantiate copies hierarchies.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public string name
        {
            // On a destroyed object the stored name is still returned in this stub, while Unity
            // throws when the name of a destroyed object is read.
            get { return this is Component c ? c.gameObject.objectName : objectName; }
            set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
        }

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        /// <summary>
        /// Hashes by reference identity in this stub, while Unity hashes an object by its instance
        /// ID.
        /// </summary>
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => destroyed ? "null" : (name ?? "") + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => EngineHost.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => EngineHost.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineHost.Clone(original, null, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in EngineHost.LiveObjects()) if (o is T t) return t;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Object o in EngineHost.LiveObjects()) if (o is T t) found.Add(t);
            return found.ToArray();
        }
    }
}
