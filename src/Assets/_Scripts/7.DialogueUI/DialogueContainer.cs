/*
 * Holds references to the speaker's portrait, name text and line text; its Start and Update do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 此脚本负责对话时Boss头像的在UI上的呈现方式
/// </summary>
public class DialogueContainer : MonoBehaviour
{
    [Tooltip("对话者头像")]
    public Image TalkerHeadIcon;
    [Tooltip("对话者名字")]
    public Text TalkerName;
    [Tooltip("对话内容")]
    public Text Comment;
    void Start()
    {

    }

    void Update()
    {

    }
}
