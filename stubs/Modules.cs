// The stand-in's scenes, TextMeshPro, and two modules that the scripts import unused.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; public string name; }

    public static class SceneManager
    {
        // In build order, each with the host's code that builds it.
        public static (string name, Action build)[] scenes;
        static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active, name = scenes[active].name };
        public static void LoadScene(string sceneName) => LoadScene(Array.FindIndex(scenes, s => s.name == sceneName));

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.objects.ForEach(Object.Destroy);
            active = sceneBuildIndex;
            scenes[sceneBuildIndex].build();
        }
    }
}

namespace UnityEngine.Audio { public class AudioMixer { } }

namespace UnityEngine.UIElements { public class VisualElement { } }

namespace TMPro { public class TextMeshProUGUI : UnityEngine.Component { public string text; } }
