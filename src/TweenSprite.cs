/*
 * Plays the sprites array as a frame animation on an Image by tweening a frame index. The
 * animation starts on enable and resets to the first frame on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TweenSprite : MonoBehaviour
{
    public Sprite[] sprites;
    public Image img;
    public bool isStartPlay = true;
    public float duration = 1f;
    public int loop = -1;

    private DG.Tweening.Tween m_Tween;
    // Use this for initialization
    public void Play()
    {
        if(img == null)
        {
            img = GetComponent<Image>();
        }

        int val = 0;
        int tar = sprites.Length - 1;
        // An integer tweened linearly from 0 to the last index steps through the frames evenly
        // across duration. The default loop of -1 restarts it forever.
        m_Tween = DOTween.To(() => val, (p) =>
        {
            val = p;
            img.sprite = sprites[val];
        }, tar, duration).SetEase(Ease.Linear).SetLoops(loop, LoopType.Restart);
        
    }

    void OnEnable()
    {
        if (isStartPlay)
            Play();
    }

    void OnDisable()
    {
        if (m_Tween != null)
            m_Tween.Kill();
        if (img == null)
            img = GetComponent<Image>();
        // Disabling always shows frame 0, so a later enable starts from a known frame.
        img.sprite = sprites[0];
    }
}
