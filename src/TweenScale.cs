/*
 * Scales the transform from beginValue to endValue with the chosen ease, loops and delay. The
 * tween starts on every enable when isStartPlay is set and is killed by Stop or on disable. The
 * context-menu entries record the current scale as either end.
 */
using DG.Tweening;
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public bool isStartPlay = true;
    public Vector3 beginValue;
    public Vector3 endValue;
    public float duration;
    public Ease ease;
    public int loops;
    public LoopType loopType;
    public float delay;

    private Tweener m_Tween;

    // Use this for initialization
    void Start()
    {

    }

    public void Play()
    {
        // Snaps to beginValue before tweening, so every Play starts from the same size whatever
        // scale the object was left at.
        transform.localScale = beginValue;
        m_Tween = transform.DOScale(endValue, duration).SetEase(ease).SetLoops(loops, loopType).SetDelay(delay);
    }

    public void Stop()
    {
        if (m_Tween != null)
            m_Tween.Kill();
    }

    void OnEnable()
    {
        if (isStartPlay)
            Play();
    }

    void OnDisable()
    {
        Stop();
    }

    [ContextMenu("RecordBeginValue")]
    void RecordBeginValue()
    {
        beginValue = transform.localScale;
    }

    [ContextMenu("RecordEndValue")]
    void RecordEndValue()
    {
        endValue = transform.localScale;
    }
}
