// Stand-in for Unity's immediate-mode GUI: nothing is drawn and nobody presses a GUI button.
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }
}
