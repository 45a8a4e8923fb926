// Stand-in for Unity's UI module (UnityEngine.UI): the two graphics the game fills. Nothing is drawn;
// the start prints them.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount;
    }

    public class Text : Component
    {
        public string text = "";
    }
}
