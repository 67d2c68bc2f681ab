/*
 * Cycles an array of sprites on UI Images with DOTween sequences that restart themselves from
 * their OnComplete handlers. The fade-in animation fades one image to EndColor, holds for
 * Interval, fades back to StartColor, then shows the next sprite and restarts. The cross-fade
 * animation holds for Interval, then linearly fades image's material out while image2's fades in,
 * swaps sprites and alphas, and restarts. Cross-fade needs the constructor that takes a second
 * target. The texture constructor stores a MeshRenderer material and textures, which neither
 * animation method reads.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class ImageAnimator
{
    /// <summary>
    /// Seconds a sprite is held between fades when no interval is given.
    /// </summary>
    public const float DEFAULT_CROSSFADE_INTERVAL = 3f;

    public GameObject Target;
    public AnimtionType Type;
    private Material m_material;
    public float m_AnimDuration;
    public Sequence m_sequence;
    // Cross Fade
    public Texture2D[] textures;
    // Fade In Out
    public Color EndColor;
    public Color StartColor;
    public Image image;
    public Image image2;
    public Sprite[] Sprites;
    public float Interval;
    int currentIndex;
    int IndexMax;
    /// <summary>
    /// Runs once, the first time the cross-fade sequence starts.
    /// </summary>
    private event Action m_StartCallback;

    // Use this for initialization
    public ImageAnimator(GameObject target, float _duration, Texture2D[] texs)
    {
        Target = target;
        m_material = target.GetComponent<MeshRenderer>().material;
        Type = AnimtionType.CrossFade;
        m_AnimDuration = _duration;
        textures = texs;
        this.m_StartCallback = null;
    }

    public ImageAnimator(GameObject target, float _duration, Sprite[] _sprites)
    {
        Target = target;
        image = target.GetComponent<Image>();
        StartColor = Color.clear;
        EndColor = Color.white;
        m_AnimDuration = _duration;
        this.Sprites = _sprites;
        this.Interval = DEFAULT_CROSSFADE_INTERVAL;
        this.m_StartCallback = null;
    }

    public ImageAnimator(GameObject target, GameObject target2, float _duration, Sprite[] _sprites, Action startCallback, float interval = DEFAULT_CROSSFADE_INTERVAL)
    {
        Target = target;
        image = target.GetComponent<Image>();
        image2 = target2.GetComponent<Image>();
        StartColor = Color.clear;
        EndColor = Color.white;
        m_AnimDuration = _duration;
        this.Sprites = _sprites;
        this.Interval = interval;
        this.m_StartCallback = startCallback;
    }

    public void DoFadeInAnimation()
    {
        int count = 0;
        // This local replaces the field and holds the last valid index; with 3 sprites it is 2, so
        // count cycles 0, 1, 2, 0.
        int IndexMax = Sprites.Length - 1;
        // The sequence lives only in this local and its callbacks, not in m_sequence.
        Sequence fadeInOutSequence = DOTween.Sequence();
        fadeInOutSequence
            .Append(DOTween.To(
                    () => image.color,
                color => image.color = color, EndColor, m_AnimDuration))
                .AppendInterval(Interval)
            .Append(DOTween.To(
                    () => image.color,
                color => image.color = color, StartColor, m_AnimDuration))
            .OnStart(() =>
            {
                image.color = this.StartColor;
                image.sprite = Sprites[count];
            })
            .OnComplete(() =>
            {
                count++;
                if (count > IndexMax)
                {
                    count = 0;
                }
                image.color = this.StartColor;
                image.sprite = Sprites[count];
                fadeInOutSequence.Restart();
            });
    }

    public void DoCrossFadeAnimation()
    {
        int Index = 0;
        // Here IndexMax is the sprite count, not the last index, so the wrap tests use >=.
        int IndexMax = Sprites.Length;
        m_sequence = DOTween.Sequence();
        // Starting alphas are image opaque and image2 transparent; the sequence fades them the
        // other way.
        image.material.SetColor("_Color", Color.white);
        this.image2.material.SetColor("_Color", new Color(1, 1, 1, 0));
        m_sequence.AppendInterval(Interval)
                  .Append(image.material.DOFade(0, m_AnimDuration).SetEase(Ease.Linear))
                  .Join(this.image2.material.DOFade(1, m_AnimDuration).SetEase(Ease.Linear))
                  .OnStart(() =>
                  {
                      // Clearing the callback keeps later restarts from running it again.
                      if (this.m_StartCallback != null)
                      {
                          m_StartCallback();
                          this.m_StartCallback = null;
                      }
                  })
                  .OnComplete(() =>
                  {
                      // Index advances through the sprites and wraps; with 3 sprites it goes 1, 2,
                      // 0.
                      Index++;
                      if (Index >= IndexMax)
                      {
                          Index = 0;
                      }

                      // nextIndex is the sprite after Index, wrapping. With 3 sprites, Index 2 pairs
                      // with nextIndex 0.
                      int nextIndex = Index + 1;
                      if (nextIndex >= IndexMax)
                      {
                          nextIndex = 0;
                      }
                      image.material.SetColor("_Color", new Color(1, 1, 1, 0));
                      this.image2.material.SetColor("_Color", Color.white);
                      image.sprite = Sprites[Index];
                      this.image2.sprite = Sprites[nextIndex];
                      m_sequence.Restart();
                  })
                  .OnKill(() =>
                  {
                      // Killing the sequence resets both materials to their starting alphas
                      // through Dispose.
                      this.Dispose();
                  });

        m_sequence.Play();
    }

    /// <summary>
    /// Only restores material colours; it does not stop or kill the sequence. Either image may be
    /// null depending on the constructor used.
    /// </summary>
    public void Dispose()
    {
        if (image != null)
        {
            image.material.SetColor("_Color", Color.white);
        }

        if (image2 != null)
        {
            image2.material.SetColor("_Color", new Color(1, 1, 1, 0));
        }
    }

    /// <summary>
    /// Only the texture constructor sets Type, to CrossFade; the sprite constructors leave it at
    /// FadeIn, the zero value.
    /// </summary>
    public enum AnimtionType : int
    {
        FadeIn,
        CrossFade,
    }
}
