// Stand-in for the Unity engine (not Unity's code): a UI text; the host prints it.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
