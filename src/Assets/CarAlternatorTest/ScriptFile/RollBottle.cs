/*
 * Repeatedly launches Bottle upward at a falling speed while spinning its first child around it,
 * with all motion done in FixedUpdate. Start delays the first launch by TimeDelay. When the bottle
 * falls as fast as it was launched, the speeds, child rotation and position are restored, and the
 * next launch starts 0.2 seconds later. Holding the left mouse button sets WillThrowANewOne, which
 * halts the flight.
 */
using UnityEngine;
/// <summary>
/// 汽车翻滚物体：翻滚-飞行功能。
/// 翻滚状态-飞行状态；
/// 由初速度/加速度/旋转加速度驱动，统一在FixedUpdate()更新；
/// </summary>
public class RollBottle : MonoBehaviour
{
    [Tooltip("")]
    public GameObject Bottle;
    [Tooltip("")]
    public float TimeDelay;
    [Tooltip("")]
    public float StartSpeed;
    protected float m_StartSpeed;
    [Tooltip("")]
    public float RotateSpeed;
    protected float m_StartRotateSpeed;
    [Tooltip("")]
    public float SpdReduParam;
    public float RotateSpdReduParam;
    [Tooltip("")]
    public Transform StartPosition;
    [Tooltip("")]
    public Transform BreakPosition;
    public bool WillThrowANewOne;

    public bool StartWork;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("OnAction", TimeDelay);
        // The launch values are kept here so that each reset can restore them.
        m_StartRotateSpeed = RotateSpeed;
        m_StartSpeed = StartSpeed;
    }
    private void OnAction()
    {
        StartWork = true;
    }
    private void ActionPause()
    {
        StartWork = true;
    }

    void FixedUpdate()
    {
        if (!StartWork)
        {
            return;
        }
        if (Input.GetMouseButton(0))
        {
            WillThrowANewOne = true;
        }
        if (!WillThrowANewOne)
        {
            Bottle.transform.GetChild(0).RotateAround(Bottle.transform.position, new Vector3(0, 0, 1), RotateSpeed);
            RotateSpeed -= RotateSpdReduParam * Time.fixedDeltaTime;

            Bottle.transform.position += StartSpeed * Time.fixedDeltaTime * Vector3.up;
            StartSpeed -= SpdReduParam * Time.fixedDeltaTime;

            // The reset happens once the downward speed equals the launch speed, so StartSpeed 10
            // with SpdReduParam 5 reaches -10 after 4 seconds.
            if (StartSpeed * -1 >= m_StartSpeed)
            {
                StartWork = false;
                RotateSpeed = m_StartRotateSpeed;
                StartSpeed = m_StartSpeed;
                Bottle.transform.GetChild(0).transform.localRotation = Quaternion.Euler(Vector3.zero);
                Bottle.transform.position = StartPosition.transform.position;

                Invoke("ActionPause", 0.2f);
            }
        }
    }
}
