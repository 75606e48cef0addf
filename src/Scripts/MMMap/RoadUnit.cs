using UnityEngine;

/// <summary>
/// A single road segment. AnchorPos is its positioning node.
/// </summary>
public class RoadUnit : MonoBehaviour
{

    #region 变量
    public Transform AnchorPos;//定位节点
    #endregion

    #region 方法
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetAnchorPos()
    {

    }
    #endregion
}
