// Stands in for UnityEngine.SceneManagement: scenes are builders that the start of the game registers
// (SceneManager.RegisterScene); loading one destroys the objects not kept by DontDestroyOnLoad and runs it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
        static Scene s_Active = new Scene { name = "" };
        static (int index, AsyncOperation op)? s_Pending;

        // Stand-in entry: the start of the game registers each scene of the build, in build order.
        public static void RegisterScene(string name, Action build)
        {
            int i = s_Scenes.FindIndex(s => s.name == name);
            if (i >= 0) s_Scenes[i] = (name, build); else s_Scenes.Add((name, build));
        }

        public static Scene GetActiveScene() => s_Active;
        public static void LoadScene(string sceneName) => Queue(s_Scenes.FindIndex(s => s.name == sceneName), sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(s_Scenes.FindIndex(s => s.name == sceneName), sceneName);

        static AsyncOperation Queue(int index, string what)
        {
            if (index < 0 || index >= s_Scenes.Count)
            {
                Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation { m_Progress = 0.9f };
            s_Pending = (index, op);
            return op;
        }

        // Called at the start of a frame: the scene asked for earlier is loaded now, once its activation is allowed.
        internal static void ProcessPendingLoad()
        {
            if (s_Pending == null || !s_Pending.Value.op.allowSceneActivation) return;
            var (index, op) = s_Pending.Value;
            s_Pending = null;
            PlayerLoop.DestroyScene(true);
            s_Active = new Scene { name = s_Scenes[index].name };
            s_Scenes[index].build?.Invoke();
            op.Complete();
        }

        internal static void Reset()
        {
            s_Active = new Scene { name = "" };
            s_Pending = null;
        }
    }
}
