/*
 * Spawns one TestGoPre from Pool00 at Start and keeps its GameObject; TestFunc01 logs its argument
 * plus one.
 */
using PathologicalGames;
using UnityEngine;

public class TestPool : MonoBehaviour
{
  public SpawnPool Pool00;

  public GameObject TestGoPre;

  protected GameObject TestGo;

  private void Start()
  {
    TestGo = Pool00.Spawn(TestGoPre).gameObject;
  }
  void Update()
  {
    
  }

  public void TestFunc01(int a)
  {
    a++;
    Debug.Log("a: " + a);
  }
}
