/*
 * Relays the end of a UI effect animation: Start hands this object to MyAnimEvent, and
 * FuncOnAnimEnd raises OnAnimEndEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEffectObj : MonoBehaviour
{

  [Tooltip("Image")]
  public Image MainImage;

  [Tooltip("")]
  public UIEffectAnimEvent MyAnimEvent;

  public event OnAnimEndHandle OnAnimEndEvent;
  public delegate void OnAnimEndHandle();

  void Awake()
  {

  }
  void Start()
  {
    MyAnimEvent.AssginRelativeObj(this);
  }

  // Update is called once per frame
  void Update()
  {

  }

  public virtual void FuncOnAnimEnd()
  {
    // With no subscribers nothing is called.
    if (OnAnimEndEvent != null) OnAnimEndEvent();
  }
}
