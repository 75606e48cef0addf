/*
 * Sandbox of engine and plugin checks. Start loads four '|'-separated tables from Resources into
 * row arrays, and Update counts frames and reacts to keys: T spawns TestGo from MyPool and logs
 * whether the pool counts it as spawned, F plays a punch shake on TestGo, and G appends TestGo02
 * to GoList01. The object named "RadarOwner" is also driven by the horizontal and vertical axes.
 * The coroutines try struct assignment, rigidbody forces and yield timing, and the trigger
 * callbacks log collider names.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using BehaviorDesigner.Runtime;

public class Test : MonoBehaviour
{
  /// <summary>
  /// Incremented once per Update call.
  /// </summary>
  protected int CurFrameCount;

  protected float h;
  protected float v;

  public GameObject pre01;
  public GameObject pre02;
  public RadarDetecter Radar;


  public Rigidbody MyRigid;

  public List<GameObject> MyTargetList;

  public LayerMask LM;


  public GameObject ObjPre;

  public SpawnPool MyPool;
  public GameObject TargetObj;
  public BehaviorTree MyBT;

  public List<GameObject> GoList;

  public enum TestEnum
  {
    State01,
    State02,
    State03,
    State04,
  }
  public string targetKey;
  public TestEnum TE;

  public List<GameObject> GoList01;

  public Dictionary<string, GameObject> Dict = new Dictionary<string, GameObject>();

  public GameObject TestGo;
  public GameObject TestGo02;

  protected Transform spawnedGo;

  /// <summary>
  /// Serializable so TsList shows and saves in the Inspector.
  /// </summary>
  [System.Serializable]
  public struct TStruct
  {
    public GameObject Go;
    public int Index;
  }
  public List<TStruct> TsList;

  public RActSpawnLoot.LootCurrencyInfo tempSt = new RActSpawnLoot.LootCurrencyInfo();

  public List<RActSpawnLoot.LootCurrencyInfo> LootCurrencyList = new List<RActSpawnLoot.LootCurrencyInfo>();


  public List<int> IntList;
  public List<int> IntList02;
  string[][] EDataArray;
  /// <summary>
  /// 原始数据
  /// </summary>
  string[][] EDesArray;
  /// <summary>
  /// 行数
  /// </summary>
  string[] ELineDesArray;
  /// <summary>
  /// 行数
  /// </summary>
  string[] ELineArray;
  /// <summary>
  /// 获取到的数据
  /// </summary>
  string[] CurrentEDataArray;

  string[][] EnermyDataArray;
  /// <summary>
  /// 敌人的各行
  /// </summary>
  string[] EnermyLineArray;
  /// <summary>
  /// 获取到的数据
  /// </summary>
  string[] CurrentEnermyDataArray;

  string[][] PAbInfoArray;
  /// <summary>
  /// 不同被动的信息的行
  /// </summary>
  string[] InfoLineArray;
  /// <summary>
  /// 获取到的被动数据
  /// </summary>
  string[] AssignInfoArray;

  Tweener punchTw;

  // Use this for initialization
  void Start()
  {
    // LayerMask converts from int, so this replaces whatever mask the Inspector set.
    LM = 768;
    // Each reader uses the same parsing: rows split on \r, row 0 skipped, cells split on '|'.
    ReadEquipmentCSV("CSV/BaseData/Equipment");
    ReadEquipmentDesCSV("CSV/TextData/CN/EquipmentDescInfo_CN");
    ReadEnermyCSV("CSV/BaseData/Enemy");
    ReadTalentPAbCSV("CSV/TextData/CN/TalentPoolPAbInfo_CN");
  }

  // Update is called once per frame
  void Update()
  {
    CurFrameCount++;

    if (Input.GetKeyDown(KeyCode.T))
    {
      // Spawn returns the instance's Transform; the log shows which IsSpawned branch ran.
      spawnedGo = MyPool.Spawn(TestGo);
      if (MyPool.IsSpawned(spawnedGo))
      {
        Debug.Log("1111");
      }
      else
      {
        Debug.Log("2222");
      }
    }
    // Axes run from -1 to 1, so the velocity is at most 1 unit per second on x and y, with z
    // always 0; it is reset every frame.
    if (this.name == "RadarOwner")
    {
      h = Input.GetAxis("Horizontal");
      v = Input.GetAxis("Vertical");

      MyRigid.velocity = new Vector3(h, v, 0);
    }
    if (Input.GetKeyDown(KeyCode.F))
    {
      PunchShakeTest();
    }
    if (Input.GetKeyDown(KeyCode.G))
    {
      GoList01.Add(TestGo02);
    }
  }
  private void LateUpdate()
  {
  }
  #region CSV读取测试
  /// <summary>
  /// Keeps the raw lines in ELineArray next to the parsed rows in EDataArray.
  /// </summary>
  void ReadEquipmentCSV(string path)
  {
    var textFile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
    ELineArray = textFile.text.Split("\r"[0]);

    EDataArray = new string[ELineArray.Length - 1][];

    for (int i = 1; i < ELineArray.Length - 1; i++)
    {
      EDataArray[i] = ELineArray[i].Split('|');
    }
  }
  void ReadEquipmentDesCSV(string path)
  {
    var textFile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
    //文本文件
    ELineDesArray = textFile.text.Split("\r"[0]);
    //"\r"以行为单位方法分割
    EDesArray = new string[ELineDesArray.Length - 1][];

    for (int i = 1; i < ELineDesArray.Length - 1; i++)
    {
      EDesArray[i] = ELineDesArray[i].Split('|');
    }
  }
  void ReadEnermyCSV(string path)
  {
    var textFile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
    //文本文件
    EnermyLineArray = textFile.text.Split("\r"[0]);
    //"\r"以行为单位方法分割

    EnermyDataArray = new string[EnermyLineArray.Length - 1][];

    for (int i = 1; i < EnermyLineArray.Length - 1; i++)
    {

      EnermyDataArray[i] = EnermyLineArray[i].Split('|');
    }
  }
  public void ReadTalentPAbCSV(string path)
  {
    var textFile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
    //文本文件
    InfoLineArray = textFile.text.Split("\r"[0]);
    //"\r"以行为单位方法分割
    PAbInfoArray = new string[InfoLineArray.Length - 1][];

    for (int i = 1; i < InfoLineArray.Length - 1; i++)
    {

      PAbInfoArray[i] = InfoLineArray[i].Split('|');
    }
  }
  #endregion
  #region
  /// <summary>
  /// Each second writes slot i, so slot 2 gets 20 after three seconds; the same tempSt field is
  /// reused for every slot.
  /// </summary>
  IEnumerator TestStructAssign()
  {
    for (int i = 0; i < LootCurrencyList.Count; i++)
    {
      yield return new WaitForSeconds(1.0f);
      tempSt.CurrencyType = CurrencyMng.TypeOfCurrency.SecrectData;
      tempSt.CurrencyNum = i * 10;
      LootCurrencyList[i] = tempSt;
    }
  }
  #endregion
  #region
  protected void PunchShakeTest()
  {
    // Killing the previous tween first keeps a new press from stacking on a shake that is still
    // running.
    if (punchTw != null)
    {
      punchTw.Kill();
      punchTw = null;
    }
    // Punch of 0.5 on x for 0.3 seconds with 10 vibrations.
    punchTw = TestGo.transform.DOPunchPosition(new Vector3(0.5f, 0, 0), 0.3f, 10);
  }

  #endregion
  #region
  void WhenGetTarget(List<GameObject> targetList, List<float> disList)
  {
    MyTargetList = targetList;
  }
  #endregion
  #region 
  /// <summary>
  /// Turns kinematic off for one frame, then back on.
  /// </summary>
  IEnumerator RefreshRigi()
  {
    Debug.Log("刷新kinematic");
    MyRigid.isKinematic = false;

    yield return null;
    MyRigid.isKinematic = true;
  }
  #endregion

  #region 
  IEnumerator TestAddforce(float v)
  {
    // Pushes up with 200 units of force in one call, then stops the body a second later.
    MyRigid.AddForce(new Vector3(0, 1, 0) * 200);
    yield return new WaitForSeconds(1.0f);
    MyRigid.velocity = Vector3.zero;
  }

  #endregion
  #region 
  /// <summary>
  /// Logs a: 1, a: 2, a: 3 one second apart; TestIEnumB does the same with b.
  /// </summary>
  IEnumerator TestIEnum()
  {
    int i = 0;
    for (int j = 0; j < 3; j++)
    {
      i++;
      Debug.Log("a: " + i);
      yield return new WaitForSeconds(1.0f);
    }
  }
  IEnumerator TestIEnumB()
  {
    int i = 0;
    for (int j = 0; j < 3; j++)
    {
      i++;
      Debug.Log("b: " + i);
      yield return new WaitForSeconds(1.0f);
    }
  }
  #endregion

  /// <summary>
  /// Called only when one of the two colliders is a trigger.
  /// </summary>
  void OnTriggerEnter(Collider other)
  {
    Debug.Log("Enter: " + other.gameObject.name);
  }

  void OnTriggerExit(Collider other)
  {
    Debug.Log("Exit: " + other.gameObject.name);
  }
}
