// Stands in for UnityEngine.AsyncOperation and ResourceRequest: an operation that a coroutine can wait on.
using System;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal bool m_IsDone;
        internal float m_Progress;
        public bool isDone => m_IsDone;
        public float progress => m_Progress;
        public bool allowSceneActivation { get; set; } = true;
        Action<AsyncOperation> m_Completed;
        // As in Unity, a handler added after the operation is done is called at once.
        public event Action<AsyncOperation> completed
        {
            add { if (m_IsDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            m_IsDone = true;
            m_Progress = 1f;
            m_Completed?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }
}
