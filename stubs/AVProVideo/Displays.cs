// Stand-in for AVPro Video (RenderHeads): the display components DisplayIMGUI and ApplyToMesh (headless: they hold their state, nothing is drawn).
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    /// <summary>Shows a player's frames through IMGUI; here only its enabled state matters.</summary>
    public class DisplayIMGUI : MonoBehaviour
    {
    }

    /// <summary>Puts a player's frames on the object's mesh material; here it keeps which player.</summary>
    public class ApplyToMesh : MonoBehaviour
    {
        public MediaPlayer Player { get; set; }
    }
}
