// Stand-in for Unity's UI event system (UnityEngine.EventSystems): nothing is drawn, so a UI raycast
// never hits an element.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>The enabled event system; null when none is enabled.</summary>
        public static EventSystem current { get; set; }

        private void OnEnable() { current = this; }

        private void OnDisable() { if (ReferenceEquals(current, this)) current = null; }

        /// <summary>Adds nothing: no UI element is drawn, so none is under the pointer.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public bool isValid { get { return gameObject != null; } }
    }
}
