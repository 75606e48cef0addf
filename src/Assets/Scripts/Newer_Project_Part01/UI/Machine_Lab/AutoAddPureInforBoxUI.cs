/*
 * Resizes its text list to match the incoming strings before the base class fills them. Missing
 * Text objects are spawned from TextPre out of the UI pool under TextParent, and surplus ones are
 * despawned from the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AutoAddPureInforBoxUI : BasicPureInfoBoxUI
{
    [Tooltip("文本框父物体")]
    public RectTransform TextParent;

    [Tooltip("自增长用文本框预组件")]
    public GameObject TextPre;

    public AutoAddPureInforBoxUI() : base() { }

    public override void AssignTextBoxValue(List<string> strList)
    {
        if (TextBoxList.Count < strList.Count)
        {
            // For example, with 2 boxes and 5 strings, 3 new texts are spawned.
            int _offsetNum = strList.Count - TextBoxList.Count;

            for (int i = 0; i < _offsetNum; i++)
            {
                Transform _newTran = MetalMindGameManager.GMInstance.UIPool.Spawn(TextPre);
                RectTransform _newRectTran = _newTran.GetComponent<RectTransform>();
                _newRectTran.SetParent(TextParent);
                // Scale is reset after reparenting so the spawned text keeps unit scale under the
                // new parent.
                _newRectTran.localScale = Vector3.one;
                TextBoxList.Add(_newTran.GetComponent<Text>());
            }
        }
        else
        {
            // Equal counts give an offset of 0, so no boxes are removed.
            int _offsetNum = TextBoxList.Count - strList.Count;

            Debug.Log("减少量 ：" + _offsetNum);
            for (int i = _offsetNum; i > 0; i--)
            {
                // Removing from the end keeps the earlier boxes in order.
                MetalMindGameManager.GMInstance.UIPool.Despawn(TextBoxList[TextBoxList.Count - 1].transform);
                TextBoxList.RemoveAt(TextBoxList.Count - 1);
            }
        }

        Debug.Log("strList count : " + strList.Count + "  |  TextBoxList : " + TextBoxList.Count);

        base.AssignTextBoxValue(strList);
    }
}
