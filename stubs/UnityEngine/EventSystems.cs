// Stand-in for the Unity engine: the UI event system. No UI is hit by a pointer here, so
// RaycastAll finds nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The one event system; current is never null.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; } = new EventSystem();

        /// <summary>
        /// Clears aResults and adds nothing: no UI element is under any point here.
        /// </summary>
        public void RaycastAll(PointerEventData aEventData, List<RaycastResult> aResults)
        {
            aResults.Clear();
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem aEventSystem)
        {
        }
    }

    public struct RaycastResult
    {
    }

    /// <summary>
    /// Holds the UI callbacks the editor wires; the scripts only switch it on and off.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData aEventData);
    }
}
