// Stand-in for Unity's UI graphics (UnityEngine.UI Image and Text): nothing is drawn; each keeps the
// values it is given so the game and the tests can read them back.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;
        [SerializeField] private Color _color = Color.white;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        /// <summary>Clamped to 0..1, as the fill of a filled image.</summary>
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
        public Color color { get { return _color; } set { _color = value; } }
    }

    public class Text : MonoBehaviour
    {
        [SerializeField] private string _text = "";

        public string text { get { return _text; } set { _text = value; } }
    }
}
