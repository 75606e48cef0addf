using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UnityHostTests
{
    class Recorder : MonoBehaviour
    {
        public static readonly List<string> Calls = new List<string>();
        void Awake() => Calls.Add("Awake");
        void OnEnable() => Calls.Add("OnEnable");
        void Start() { Calls.Add("Start"); StartCoroutine(Wait()); }
        void Update() { if (!Calls.Contains("Update")) Calls.Add("Update"); }
        IEnumerator Wait()
        {
            yield return new WaitForSeconds(0.5f);
            Calls.Add("Waited " + Time.frameCount);
        }
    }

    [Fact]
    public void LifecycleAndCoroutineRunInUnityOrder()
    {
        UnityHost.Reset();
        Recorder.Calls.Clear();
        new GameObject("recorder").AddComponent<Recorder>();
        Assert.Equal(new[] { "Awake", "OnEnable" }, Recorder.Calls);

        UnityHost.Run(40, 0.1f);

        // Started at frame 1 (time 0.1), the 0.5 s wait ends at frame 6 (time 0.6).
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "Waited 6" }, Recorder.Calls);
    }
}
