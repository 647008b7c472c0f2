// Stand-in for Unity's UI Button: nothing is drawn or pressed by a pointer; the host's part clicks a
// button by calling onClick.Invoke().
namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }

        // Listeners added from code are not serialized, so a copy starts with none (as in Unity).
        private ButtonClickedEvent _OnClick = new ButtonClickedEvent();
        [SerializeField] private bool _Interactable = true;

        public ButtonClickedEvent onClick { get { return _OnClick; } set { _OnClick = value; } }
        public bool interactable { get { return _Interactable; } set { _Interactable = value; } }
    }
}
