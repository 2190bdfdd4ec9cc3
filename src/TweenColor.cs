/*
 * At Start, fades a Graphic linearly from beginColor to endColor with the given delay and loops.
 * If no Graphic is assigned, it uses the one on the same object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TweenColor : MonoBehaviour
{
    public Graphic g;
    public Color beginColor;
    public Color endColor;
    public float duration = 1f;
    public float delay;
    /// <summary>
    /// In DOTween, -1 loops forever.
    /// </summary>
    public int loop = 1;
    public LoopType loopType;
    // Use this for initialization
    void Start()
    {
        if (!g)
        {
            g = GetComponent<Graphic>();
        }
        if (g)
        {
            g.color = beginColor;
            g.DOColor(endColor, duration).SetEase(Ease.Linear).SetDelay(delay).SetLoops(loop,loopType);
        }
    }
}
