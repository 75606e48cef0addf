// Stands in for Unity's UnityEngine.EventSystems.UIBehaviour: the base of the UI components (src/ overrides its Start).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }

        internal bool IsActive() => isActiveAndEnabled;
    }
}
