/*
 * On Start, moves either this object or, in ChildrenObject mode, all of its children under
 * TargetParent; in that mode this object stays behind, empty.
 */
using UnityEngine;
using UnityEngine.AI;

public class AutoAddGroup : MonoBehaviour
{

    [Tooltip("TargetParent")]
    public Transform TargetParent;

    [Tooltip("Add Function")]
    public EAddType AddType;
    public enum EAddType
    {
        SingleObject,
        ChildrenObject
    }

    private void Start()
    {
        if (AddType == EAddType.ChildrenObject)
        {
            // Reparenting child 0 until none remain works because each move lowers childCount;
            // counting upward by index would skip children.
            while (this.transform.childCount != 0)
            {
                this.transform.GetChild(0).parent = TargetParent;
            }
        }
        else
        {
            this.transform.parent = TargetParent;
        }
    }
}
