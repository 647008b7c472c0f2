// Stand-in for Unity's UI graphics (UnityEngine.UI Image and Text): nothing is drawn; each keeps the
// values it is given so the game and the tests can read them back.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [SerializeField] private Sprite _Sprite;
        [SerializeField] private float _FillAmount = 1f;

        public Sprite sprite { get { return _Sprite; } set { _Sprite = value; } }
        /// <summary>Clamped to 0..1, as the fill of a filled image.</summary>
        public float fillAmount { get { return _FillAmount; } set { _FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : MonoBehaviour
    {
        [SerializeField] private string _Text = "";

        public string text { get { return _Text; } set { _Text = value; } }
    }
}
