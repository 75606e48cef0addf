using UnityEngine;

public class QuitScript : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Escape quits at once; Application.Quit has no effect inside the Unity editor.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
            return;
        }
    }
}
