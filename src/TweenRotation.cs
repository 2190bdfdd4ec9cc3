/*
 * Rotates the transform's local Euler angles from beginValue to endValue with the chosen ease,
 * loops and delay. The tween starts on every enable when isStartPlay is set and is killed on
 * disable. The context-menu entries record the current rotation as either end.
 */
using DG.Tweening;
using UnityEngine;

public class TweenRotation : MonoBehaviour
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
        transform.localEulerAngles = beginValue;
        // FastBeyond360 treats endValue literally, so a z of 0 to 360 makes one full turn instead
        // of no motion at all.
        m_Tween = transform.DOLocalRotate(endValue, duration, RotateMode.FastBeyond360).SetEase(ease).SetLoops(loops, loopType).SetDelay(delay);
    }

    void OnEnable()
    {
        if(isStartPlay)
            Play();
    }

    void OnDisable()
    {
        if (m_Tween != null)
            m_Tween.Kill();
    }

    [ContextMenu("RecordBeginValue")]
    void RecordBeginValue()
    {
        beginValue = transform.localEulerAngles;
    }

    [ContextMenu("RecordEndValue")]
    void RecordEndValue()
    {
        endValue = transform.localEulerAngles;
    }
}
