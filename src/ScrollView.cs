/*
 * Pages a horizontal strip by swipe, where each active child of contentTFM is one page as wide as
 * this viewport. Init must run before drags have any effect, either when called or through
 * autoInit at Start, because it records the page positions. While dragging, short tweens make the
 * content follow the finger. On release it snaps to the next, previous or same page depending on
 * swipe distance, then raises onCenter with that page's child.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ScrollView : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public RectTransform contentTFM;
    public bool autoInit = false;
    public delegate void OnCenterHandler(Transform child);
    public event OnCenterHandler onCenter;

    private bool isInited = false;
    private int index = 0;
    private float point = 0f;
    private Vector2 startPos = new Vector2();
    private List<float> points = new List<float>();
    /// <summary>
    /// Replaced by the real viewport width in Init.
    /// </summary>
    private float width = 1920f;

    void Start()
    {
        if (autoInit)
        {
            Init();
        }
    }

    /// <summary>
    /// Inactive children get no page. For example, a width of 1920 and three active children give
    /// stop positions 0, -1920 and -3840. Call Init again after showing or hiding pages.
    /// </summary>
    public void Init()
    {
        isInited = true;
        RectTransform w = transform as RectTransform;
        width = w.rect.width;

        int childcount = 0;
        for (int i = 0, imax = contentTFM.childCount; i < imax; i++)
        {
            if (contentTFM.GetChild(i).gameObject.activeSelf)
            {
                childcount++;
            }
        }

        points.Clear();
        for (int i = 0;  i < childcount; i++)
        {
            points.Add(i * -width);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isInited)
            return;
        contentTFM.DOKill();

        startPos = eventData.position;
        // The swipe is measured from the page closest to the current offset, so a drag that starts
        // between pages still counts from a real page.
        FindClosestPos(contentTFM.anchoredPosition.x, out index, out point);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isInited)
            return;
        Vector2 pos = contentTFM.anchoredPosition;
        pos.x += eventData.delta.x;
        // Tween time grows with the drag step: a 40 px step moves in 0.01 s. Killing the previous
        // tween first keeps the steps from stacking up.
        float t = Mathf.Abs(eventData.delta.x) / 4000;
        contentTFM.DOKill();
        contentTFM.DOAnchorPos(pos, t);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isInited)
            return;
        float dis = eventData.position.x - startPos.x;
        // A swipe of more than 200 px to the left moves to the next page and more than 200 px to
        // the right moves to the previous one, limited at both ends. Anything shorter snaps back
        // to the page where the drag began.
        if (dis < -200)
        {
            if (index < points.Count - 1)
            {
                index++;
                point = points[index];
            }
        }
        else if (dis > 200)
        {
            if (index > 0)
            {
                index--;
                point = points[index];
            }
        }
        contentTFM.DOKill();
        contentTFM.DOAnchorPosX(point, 0.2f).OnComplete(delegate () {
            Transform child = GetActiveChild(contentTFM, index);
            if (onCenter != null)
                onCenter(child);
        });
    }

    /// <summary>
    /// Linear search over the stored page positions. Ties keep the lower index, and with no pages
    /// it returns index 0 at position 0.
    /// </summary>
    private void FindClosestPos(float currentPos, out int idx, out float pos)
    {
        idx = 0;
        pos = 0f;
        float dis = float.PositiveInfinity;
        for (int j = 0; j < points.Count; j++)
        {
            float p = points[j];
            float newDis = Mathf.Abs(p - currentPos);
            if (newDis < dis)
            {
                dis = newDis;
                pos = p;
                idx = j;
            }
        }
    }

    /// <summary>
    /// Counts down through the active children of contentTFM only, matching how Init numbers pages.
    /// Returns null when there are fewer active children than index + 1.
    /// </summary>
    Transform GetActiveChild(Transform parent, int index)
    {
        for (int i = 0, imax = contentTFM.childCount; i < imax; i++)
        {
            Transform child = contentTFM.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                index--;
                if (index == -1)
                {
                    return child;
                }
            }
        }
        return null;
    }
}
