// Stand-in for Unity's UnityEngine.UI.Text, SceneManagement and Serialization namespaces: a plain
// replacement written for this project, not Unity's code. Loading a scene only records its name.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active;

        public static void LoadScene(string sceneName) => active = sceneName;

        public static Scene GetActiveScene() => new Scene { name = active };
    }
}

namespace UnityEngine.Serialization
{
    // PixelRotationStatic names this namespace and uses none of it.
    public class FormerlySerializedAsAttribute : System.Attribute
    {
    }
}
