// Plays Unity's frame loop for the stand-in: the start of the game and the tests call Step/Run to
// advance frames, and Reset to begin again from nothing.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class UnityHost
    {
        // One frame: scene load, Start, FixedUpdate(s), Update, Invoke, coroutines, clip events, LateUpdate, end of frame, destroys.
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.s_UnscaledDeltaTime = deltaTime;
            Time.s_UnscaledTime += deltaTime;
            Time.s_DeltaTime = deltaTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            SceneManager.ProcessPendingLoad();
            PlayerLoop.RunStarts();

            Time.s_InFixedStep = true;
            while (Time.timeScale > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-5)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                PlayerLoop.RunMessage("FixedUpdate");
                PlayerLoop.ResumeCoroutines(ResumePoint.FixedUpdate);
            }
            Time.s_InFixedStep = false;

            PlayerLoop.RunStarts();
            PlayerLoop.RunMessage("Update");
            Invoker.Run();
            PlayerLoop.ResumeCoroutines(ResumePoint.Update);
            Animator.SendClipEvents();
            PlayerLoop.RunMessage("LateUpdate");
            PlayerLoop.ProcessDestroys();
            PlayerLoop.ResumeCoroutines(ResumePoint.EndOfFrame);
            PlayerLoop.ProcessDestroys();
            Input.NextFrame();
        }

        // Plays the frames, stopping early once Application.Quit has been called.
        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames && !Application.s_QuitRequested; i++) Step(deltaTime);
        }

        // Once Application.Quit has been called, the host plays no more frames and the start ends.
        public static bool QuitRequested => Application.s_QuitRequested;

        // Destroys every object and resets the clock, the scene and the loaded resources.
        public static void Reset()
        {
            PlayerLoop.Clear();
            Time.Reset();
            SceneManager.Reset();
            Resources.Unload();
            Application.s_QuitRequested = false;
        }
    }
}
