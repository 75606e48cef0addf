using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MetalMindStart
{
    // What Unity does before the first frame: the project's settings, the assets of its Resources folder, the scenes
    // of the build in build order; then the first scene is loaded.
    public static class Game
    {
        // The layer names of the project's Tags and Layers settings, and its navigation areas, which scripts read by name.
        static void ApplyProjectSettings()
        {
            LayerMask.SetLayerName(10, "Player");
            LayerMask.SetLayerName(11, "Obstacle");
            LayerMask.SetLayerName(12, "Enemy");
            UnityEngine.AI.NavMesh.SetAreaName(3, "Cliff");
        }

        static void RegisterScenes()
        {
            SceneManager.RegisterScene("TitleScene", () => Load("TitleScene", TitleScene.Build));
            SceneManager.RegisterScene("LoadingScene", () => Load("LoadingScene", () => { Inspector.Wire(Inspector.Make<LoadingScene>("LoadingScene")); Inspector.Open(); }));
            SceneManager.RegisterScene("MainLevel", () => Load("MainLevel", MainLevel.Build));
        }

        static void Load(string scene, Action build)
        {
            Console.Out.WriteLine("scene: " + scene);
            build();
        }

        // The game as Unity starts it: its first scene, with the objects that live across scenes, loaded at the first frame.
        public static void Start()
        {
            ApplyProjectSettings();
            Prefabs.RegisterResources();
            Dialogues.Register();
            RegisterScenes();
            TitleScene.BuildCrossSceneObjects();
            Inspector.Open();
            SceneManager.LoadScene("TitleScene");
        }
    }
}
