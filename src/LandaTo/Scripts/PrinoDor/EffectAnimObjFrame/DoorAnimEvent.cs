using UnityEngine;

/// <summary>
/// Animation events call these methods by name, so renaming one breaks the clip binding.
/// RelativeDoor must be set before they fire.
/// </summary>
public class DoorAnimEvent : MonoBehaviour
{
    [HideInInspector] public Door RelativeDoor;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void WhenFinishOpen()
    {
        RelativeDoor.WhenFinishOpen();
    }

    public void WhenFinishClose()
    {
        RelativeDoor.WhenFinishClose();
    }

    public void PlayDoorOpenSFX()
    {
        RelativeDoor.PlayDoorOpenSFX();
    }

    public void PlayDoorCloseSFX()
    {
        RelativeDoor.PlayDoorCloseSFX();
    }
}
