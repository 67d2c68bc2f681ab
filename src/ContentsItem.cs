/*
 * Menu content item that turns to face the main camera when it starts, with a nested holder that
 * pairs a thumbnail renderer with its fade component.
 */
using UnityEngine;

public class ContentsItem : MonoBehaviour
{
    private ProgressCircleforMenu progressCircle;

    public BGAnimation backAnimation;

    // サムネイルの大きさ　1280x720 / 11.11(pixel/unit) / 10.0
    public GameObject thumbnail;
    public GameObject thumbQuad2;
    public GameObject balloon; 

    public GameObject balloonText;

    private void Start()
    {
        Prepare();
    }

    public void Prepare()
    {
        var eyePos = Camera.main.gameObject;
        transform.LookAt(eyePos.transform);
        // LookAt points the forward axis at the camera; the 180-degree turn about Y makes the
        // opposite side face the camera instead.
        transform.Rotate(0, 180, 0);
    }

    public void OnPress()
    {
    }

    public void OnRelease()
    {
    }

    public class ContentsThumb
    {
        public FadeMaterials fade;
        public Renderer renderer;

        public void SetrRendererColor(Color color)
        {
            renderer.material.color = color;
        }

        public void FadeIn()
        {
            // Both fades run with the same duration of 0.2.
            fade.FadeIn(0.2f);
        }

        public void FadeOut()
        {
            fade.FadeOut(0.2f);
        }
    }
}
