// Stand-in for the OutlineTextMesh script (an outline drawn around a TextMesh): keeps the outline colour only.
using UnityEngine;

public class OutlineTextMesh : MonoBehaviour
{
    public Color outlineColor = Color.black;
}
