/*
 * Base class for UI panels. Show and Hide only toggle the GameObject, and subclasses may override
 * them.
 */
using UnityEngine;
using DG.Tweening;

public class Panel : MonoBehaviour
{
	public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
