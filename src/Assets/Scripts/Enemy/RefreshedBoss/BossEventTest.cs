using UnityEngine;

/// <summary>
/// Skill01 and Skill02 have empty bodies, so events bound to them have no effect.
/// </summary>
public class BossEventTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Skill01()
    {
    }
    
    public void Skill02()
    {
    }
}
