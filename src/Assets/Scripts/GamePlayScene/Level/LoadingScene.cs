/*
 * Starts loading the scene named by TargetSceneName in the background as soon as this object
 * starts, and lets Unity switch to it once loading reaches its last phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading场景脚本
/// </summary>
public class LoadingScene : MonoBehaviour
{
    [Tooltip("")]
    public SceneCurtainCtrl CurtainCtrl;

    private AsyncOperation LoadingSceneAsync;
    [Tooltip("")]
    public string TargetSceneName = "MainLevel";

    void Start()
    {
        StartCoroutine(LoadMainLevel());
    }

    void Update()
    {
        
    }
    
    /// <summary>
    /// 加载主要游戏场景
    /// </summary>
    private IEnumerator LoadMainLevel() 
    {
        LoadingSceneAsync = SceneManager.LoadSceneAsync(TargetSceneName);
        LoadingSceneAsync.allowSceneActivation = false;
        while (!LoadingSceneAsync.isDone)
        {
            // With activation held off, Unity stops progress at 0.9 and isDone stays false, so
            // this check is what releases the switch and lets the loop end.
            if (LoadingSceneAsync.progress >= 0.9f)
            {
                LoadingSceneAsync.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
