// Stand-in for the Unity engine (not Unity's code): a scene object and its components.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;

        internal List<Component> arrComponent = new List<Component>();
        internal bool bDestroyed;
        private bool bActive = true;

        /// <summary>
        /// A new object joins the loaded scene.
        /// </summary>
        public GameObject(string strName)
        {
            name = strName;
            PlayerLoop.arrSceneObject.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy
        {
            get { return bActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bActive = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in arrComponent)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            arrComponent.Add(c);
            PlayerLoop.Awaken(c);
            return c;
        }

        /// <summary>
        /// Sees active objects of the loaded scene only.
        /// </summary>
        public static GameObject Find(string name)
        {
            // A name containing '/' is matched whole here, while Unity's GameObject.Find walks it
            // as a path through the hierarchy.
            return PlayerLoop.arrSceneObject.Find(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.arrSceneObject.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        internal GameObject Copy()
        {
            // Unlike Unity's Instantiate, which copies the whole hierarchy, this stub copies no
            // child objects.
            GameObject goCopy = new GameObject(name + "(Clone)");
            goCopy.tag = tag;
            goCopy.bActive = bActive;
            goCopy.transform.position = transform.position;
            foreach (Component c in arrComponent)
            {
                if (!(c is Transform))
                {
                    Component cCopy = c.Copy();
                    cCopy.gameObject = goCopy;
                    goCopy.arrComponent.Add(cCopy);
                }
            }
            foreach (Component c in goCopy.arrComponent)
            {
                PlayerLoop.Awaken(c);
            }
            return goCopy;
        }
    }
}
