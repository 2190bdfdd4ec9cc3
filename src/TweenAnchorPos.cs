/*
 * Moves a RectTransform's anchored position from beginValue to endValue with a configurable ease,
 * loop count, loop type and delay. Play runs on every enable when isStartPlay is set, and
 * disabling kills the tween. The two context-menu entries copy the current position into the begin
 * or end value while editing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class TweenAnchorPos : MonoBehaviour
{
    public bool isStartPlay = true;
    public Vector3 beginValue;
    public Vector3 endValue;
    public float duration;
    public Ease ease;
    public int loops;
    public LoopType loopType;
    public float delay;
    public UnityAction onFinished;

    private Tweener m_Tween;

    // Use this for initialization
    void Start()
    {

    }

    public void Play()
    {

        RectTransform r = transform as RectTransform;
        r.anchoredPosition = beginValue;
        // Play always jumps to beginValue first, so a restart never continues from where the last
        // tween stopped. OnStepComplete raises onFinished after every loop cycle, not only once at
        // the very end.
        m_Tween = r.DOAnchorPos(endValue, duration).SetEase(ease).SetLoops(loops, loopType).SetDelay(delay).OnStepComplete(()=> {
            if (onFinished != null)
                onFinished();
        });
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

    /// <summary>
    /// Copies the object's current anchored position into beginValue, so the start can be set by
    /// placing the object in the editor.
    /// </summary>
    [ContextMenu("RecordBeginValue")]
    void RecordBeginValue()
    {
        RectTransform r = transform as RectTransform;
        beginValue = r.anchoredPosition;
    }

    [ContextMenu("RecordEndValue")]
    void RecordEndValue()
    {
        RectTransform r = transform as RectTransform;
        endValue = r.anchoredPosition;
    }
}
