// Stand-in for the Unity engine (not Unity's code): components, scripts and the transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    /// <summary>
    /// Its messages Awake, Start, Update and OnDestroy are called by name, whatever their access.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool bStarted;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent { get; private set; }

        private List<Transform> arrChild = new List<Transform>();

        public void SetParent(Transform p)
        {
            parent = p;
            p.arrChild.Add(this);
        }

        /// <summary>
        /// Finds a direct child, active or not.
        /// </summary>
        public Transform Find(string n)
        {
            return arrChild.Find(t => t.gameObject.name == n);
        }
    }
}
