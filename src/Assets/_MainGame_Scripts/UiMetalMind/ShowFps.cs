using UnityEngine;

public class ShowFps : MonoBehaviour
{
    public int FramesNum;

    // 两帧之间的时间
    public float TimePassed;

    public float fps;

    void Awake()
    {
        Application.targetFrameRate = 150;
    }

    // Start is called before the first frame update
    void Start()
    {
    }


    // Update is called once per frame
    void Update()
    {
        // This is the rate of the last frame only, e.g. a deltaTime of 0.02 s gives 50.
        fps = 1.0f / Time.deltaTime;
    }


    void OnGUI()
    {
        GUI.Label(new Rect(100, 200, 100, 200), "FPS: " + fps);
    }
}
