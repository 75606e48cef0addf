// Stands in for UnityEngine.TextAsset: the text of a file under the Resources folder.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
    }
}
