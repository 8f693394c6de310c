// Stand-in for the Unity engine (not Unity's code): the base of every engine object.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Copies a GameObject with copies of its components into the loaded scene; Awake runs at
        /// once, Start before the copy's first Update.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (original as GameObject).Copy() as T;
        }

        /// <summary>
        /// Takes effect after the current frame's updates, when OnDestroy runs.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                PlayerLoop.arrDestroy.Add(go);
            }
        }
    }
}
