using UnityEngine;

/// <summary>
/// Each event forwards to MyMachineLabM. It is hidden in the inspector, so it must be assigned in
/// code before the clip plays.
/// </summary>
public class TFAnimEvent : MonoBehaviour
{
    //绑定了工业被操作的部位的动画一般包含进度条动画和机械部位动画
    [HideInInspector] public MachineLabMachine MyMachineLabM;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void PlayBracketWorkAnim()
    {
        MyMachineLabM.PlayBracketWorkAnim();
    }

    public void OperateTheEquipment()
    {
        MyMachineLabM.OperateTheEquipment();
    }

    public void FinishShieldAction()
    {
        MyMachineLabM.FinishShieldAction();
    }

    public void PlayDoorOpenSE()
    {
        MyMachineLabM.PlayDoorOpenSE();
    }

    public void OnWorkAnimEnd()
    {
        MyMachineLabM.OnWorkAnimEnd();
    }
}
