// Stand-in for 2D Toolkit's text mesh: it keeps its text and colour and draws nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    string _text = "";
    Color _color = Color.white;
    int _maxChars = 64;

    public string text { get { return _text; } set { _text = value; } }
    public Color color { get { return _color; } set { _color = value; } }

    // The most characters the mesh shows; longer text is kept whole but only this much would be drawn.
    public int maxChars { get { return _maxChars; } set { _maxChars = value; } }
}
