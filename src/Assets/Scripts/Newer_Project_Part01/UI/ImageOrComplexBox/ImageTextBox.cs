/*
 * Shows either text alone or an image with text. The text-only overload hides the image object and
 * the sprite overload shows it again, so a reused box can switch between the two.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一个图片或者自己加文本的盒子
/// </summary>
public class ImageTextBox : MonoBehaviour
{
    [SerializeField]
    protected Image m_RelImg;

    [SerializeField]
    protected Text m_RelText;

    public ImageTextBox()
    { }
    
    public void SetContent(string text)
    {
        m_RelImg.gameObject.SetActive(false);
        m_RelText.text = text;
    }

    public void SetContent(Sprite img, string text)
    {
        m_RelImg.gameObject.SetActive(true);
        m_RelImg.sprite = img;
        m_RelText.text = text;
    }
}
