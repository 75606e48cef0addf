/*
 * Sets a shadow's local scale to the SizeList entry at a given index, and ResetShadowSize restores
 * the scale captured in Start. Before Start runs, a reset applies a zero scale.
 */
using UnityEngine;

public class ShadowSizeAdjust : MonoBehaviour
{
    [Tooltip("")]
    public Vector3[] SizeList;
    [Tooltip("")]
    public Transform TargetShadow;
    protected Vector3 DefaultScale;
    protected Vector3 DefaultPos;

    // Start is called before the first frame update
    protected void Start()
    {
        DefaultPos = TargetShadow.localPosition;
        DefaultScale = TargetShadow.localScale;
    }

    public void ChangeShadowSize(int index)
    {
        TargetShadow.localScale = SizeList[index];
    }

    public void ResetShadowSize()
    {
        TargetShadow.localScale = DefaultScale;
    }
}
