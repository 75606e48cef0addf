/*
 * Smooths the frame time in Update and draws it, with the frames per second derived from it, as a
 * label in the top-right corner.
 */
using UnityEngine;

public class FPSDisplay:MonoBehaviour{
 
  private float deltaTime;
 
    /// <summary>
    /// Each frame moves the average 10% toward the new unscaled frame time, so an average of 0.020
    /// and a frame of 0.030 give 0.021.
    /// </summary>
    void Update(){
        // exponential moving average
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    } 
 
   
    void OnGUI(){
        int w = Screen.width, h = Screen.height;
 
        GUIStyle style =new GUIStyle();
 
        Rect rect=new Rect(0, 0, w, h * 2 / 100);

        style.alignment=TextAnchor.UpperRight;
        style.fontSize=h * 2 / 100;
        style.normal.textColor = Color.white;
 
        float ms =deltaTime * 1000.0f;

        float fps = 1.0f / deltaTime;
        
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", ms, fps);

        GUI.Label(rect, text, style);
    }
}
