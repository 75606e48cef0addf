/*
 * On F sets the rigidbody moving at 30 units per second along world x, and logs its x and y
 * position and the frame time every frame.
 */
using PathologicalGames;
using UnityEngine;
using BehaviorDesigner.Runtime;

public class Test02 : MonoBehaviour
{
  public GameObject testObj01;
  public Transform trans;
  public BehaviorTree MyBt;
  public Rigidbody MyRigi;

  protected void OnSpawned()
  {

  }

  void Update()
  {
    if (Input.GetKeyDown(KeyCode.F))
    {
      MyRigi.velocity = Vector3.right * 30;
    }
    Debug.Log("RigiP: " + MyRigi.position.x + " | " + MyRigi.position.y + "  T: " + Time.deltaTime);
  }
}
