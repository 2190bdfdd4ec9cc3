/*
 * Plays a timed intro each time the object is enabled. All three images start transparent. After
 * 1s the frame sequence appears and plays. At 1.8s the frames fade out while the first cloud fades
 * in, and at 2.3s the second cloud fades in. OnDisable resets every alpha to 0 for the next run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HomePanelEffect : MonoBehaviour
{
    public Image imageCloud;
    public Image imageCloud2;
    public Image imageFrames;

    void OnEnable()
    {
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        imageCloud.color = new Color(1, 1, 1, 0);
        imageCloud2.color = new Color(1, 1, 1, 0);
        imageFrames.color = new Color(1, 1, 1, 0);

        yield return new WaitForSeconds(1);
        imageFrames.color = new Color(1, 1, 1, 1);
        imageFrames.GetComponent<TweenSprite>().Play();

        yield return new WaitForSeconds(0.8f);
        imageFrames.DOFade(0, 0.5f);
        imageCloud.DOFade(1, 0.5f);

        yield return new WaitForSeconds(0.5f);
        imageCloud2.DOFade(1, 0.2f);
    }

    void OnDisable()
    {
        imageCloud.color = new Color(1, 1, 1, 0);
        imageCloud2.color = new Color(1, 1, 1, 0);
        imageFrames.color = new Color(1, 1, 1, 0);
    }
}
