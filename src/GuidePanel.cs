/*
 * Animates a tutorial hand with DOTween. ShowFingerDown loops the hand from (345,-180) at scale
 * 1.5 to (121,-42) at scale 1. When a loop ends while the mouse button or a touch is held, it pins
 * the hand at the end pose and starts two pulsing circles. ShowFingerUp kills the tweens on all
 * three transforms and eases the hand back to the start pose once. OnDisable kills the same
 * tweens.
 */
using DG.Tweening;
using UnityEngine;

public class GuidePanel : Panel
{
    public GameObject fingerDown;
    public GameObject fingerUp;
    public RectTransform handTFM;
    public RectTransform circle1TFM;
    public RectTransform circle2TFM;

    void Start()
    {

    }

    [ContextMenu("FingerDown")]
    public void ShowFingerDown()
    {
        fingerDown.SetActive(true);
        fingerUp.SetActive(false);

        circle1TFM.localScale = Vector3.one;
        circle2TFM.localScale = Vector3.one;

        handTFM.anchoredPosition = new Vector2(345, -180);
        handTFM.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        handTFM.DOAnchorPos(new Vector2(121, -42), 1).SetEase(Ease.InOutCubic).SetLoops(-1);

        // OnStepComplete fires at the end of each 1-second loop, so a held press is checked once
        // per loop, not every frame.
        Tweener tw = handTFM.DOScale(new Vector3(1, 1, 1), 1).SetEase(Ease.InOutCubic).SetLoops(-1);
        tw.OnStepComplete(() =>
        {
            if (Input.GetMouseButton(0) || Input.touchCount > 0)
            {
                // Kills both the move and the scale loops on the hand, so the pose set below is
                // not overwritten by them.
                handTFM.DOKill();
                handTFM.anchoredPosition = new Vector2(121, -42);
                handTFM.localScale = new Vector3(1, 1, 1);

                circle1TFM.DOKill();
                circle2TFM.DOKill();
                circle1TFM.localScale = Vector3.one;
                circle2TFM.localScale = Vector3.one;
                circle1TFM.DOScale(0, 0.5f).SetEase(Ease.Linear).SetLoops(-1);
                // The 0.25s delay is half of the 0.5s cycle, so the two circles shrink out of
                // phase.
                circle2TFM.DOScale(0, 0.5f).SetEase(Ease.Linear).SetLoops(-1).SetDelay(0.25f);
            }
        });
    }

    [ContextMenu("FingerUp")]
    public void ShowFingerUp()
    {
        fingerDown.SetActive(false);
        fingerUp.SetActive(true);

        handTFM.DOKill();
        circle1TFM.DOKill();
        circle2TFM.DOKill();

        circle1TFM.localScale = Vector3.one;
        circle2TFM.localScale = Vector3.one;

        handTFM.DOAnchorPos(new Vector2(345, -180), 1).SetEase(Ease.InOutCubic);
        handTFM.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1).SetEase(Ease.InOutCubic);
    }

    /// <summary>
    /// Stops the looping tweens when the panel is deactivated rather than leaving them to run.
    /// </summary>
    void OnDisable()
    {
        handTFM.DOKill();
        circle1TFM.DOKill();
        circle2TFM.DOKill();
    }
}
