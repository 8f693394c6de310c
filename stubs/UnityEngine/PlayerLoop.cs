// Stand-in for the Unity engine (not Unity's code): the player loop that Unity runs, and the scene
// builders that stand for the scene files.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public static string strScene = "";
        public static readonly List<GameObject> arrSceneObject = new List<GameObject>();

        internal static readonly List<GameObject> arrDestroy = new List<GameObject>();
        internal static string strPendingScene;

        private static readonly Dictionary<string, Action> dictSceneBuilder = new Dictionary<string, Action>();
        private static bool bBuilding;

        public static void RegisterScene(string strName, Action fnBuild)
        {
            dictSceneBuilder[strName] = fnBuild;
        }

        /// <summary>
        /// An asset, not part of a scene: it never updates and Find never sees it.
        /// </summary>
        public static GameObject CreatePrefab(string strName)
        {
            GameObject go = new GameObject(strName);
            arrSceneObject.Remove(go);
            return go;
        }

        /// <summary>
        /// GetKeyDown answers true in the one frame after this.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Input.setPressed.Add(key);
        }

        /// <summary>
        /// One frame: Start for what has not started, the input events (fnInput), Update for active
        /// behaviours, then pending destroys, then a pending scene load.
        /// </summary>
        public static void RunFrame(float fDeltaTime, Action fnInput = null)
        {
            Time.deltaTime = fDeltaTime;
            Input.NextFrame();
            foreach (GameObject go in arrSceneObject.ToArray())
            {
                go.GetComponent<AudioSource>()?.Advance(fDeltaTime);
            }

            List<MonoBehaviour> arrNew;
            while ((arrNew = Behaviours(mb => !mb.bStarted)).Count > 0)
            {
                foreach (MonoBehaviour mb in arrNew)
                {
                    mb.bStarted = true;
                    Send(mb, "Start");
                }
            }
            fnInput?.Invoke();
            foreach (MonoBehaviour mb in Behaviours(mb => mb.bStarted))
            {
                Send(mb, "Update");
            }

            while (arrDestroy.Count > 0)
            {
                GameObject go = arrDestroy[0];
                arrDestroy.RemoveAt(0);
                DestroyNow(go);
            }

            if (strPendingScene != null)
            {
                string strName = strPendingScene;
                strPendingScene = null;
                foreach (GameObject go in arrSceneObject.ToArray())
                {
                    DestroyNow(go);
                }
                arrDestroy.Clear();
                strScene = strName;
                bBuilding = true;
                dictSceneBuilder[strName]();
                bBuilding = false;
                foreach (MonoBehaviour mb in Behaviours(mb => true))
                {
                    // Only behaviours on active objects get Awake here, and SetActive never sends
                    // it later, whereas Unity calls Awake on an inactive object when it is first
                    // activated.
                    Send(mb, "Awake");
                }
            }
        }

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour mb && !bBuilding && c.gameObject.activeInHierarchy && arrSceneObject.Contains(c.gameObject))
            {
                Send(mb, "Awake");
            }
        }

        private static List<MonoBehaviour> Behaviours(Predicate<MonoBehaviour> fnMatch)
        {
            List<MonoBehaviour> arrFound = new List<MonoBehaviour>();
            foreach (GameObject go in arrSceneObject.ToArray())
            {
                foreach (Component c in go.arrComponent.ToArray())
                {
                    if (c is MonoBehaviour mb && go.activeInHierarchy && fnMatch(mb))
                    {
                        arrFound.Add(mb);
                    }
                }
            }
            return arrFound;
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.bDestroyed)
            {
                return;
            }
            go.bDestroyed = true;
            arrSceneObject.Remove(go);
            foreach (Component c in go.arrComponent)
            {
                if (c is MonoBehaviour mb)
                {
                    Send(mb, "OnDestroy");
                }
            }
        }

        private static void Send(MonoBehaviour mb, string strMessage)
        {
            MethodInfo mi = mb.GetType().GetMethod(strMessage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // An exception from a message escapes RunFrame and ends the frame, whereas Unity logs
            // it and goes on calling the other scripts.
            mi?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
