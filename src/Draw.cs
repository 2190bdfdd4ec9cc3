/*
 * Runs one drawing round. LoadData reads a level's outline points, target length and four star
 * thresholds from a JSON resource. DrawShape paints the outline in colored bands split at those
 * thresholds, and DrawStart enables the collider so a press starts the OnMouseDown coroutine.
 * While the press is held, a stick grows from the first point; on release, the stick is carried
 * along the outline corner by corner until its length runs out. The final length decides the star
 * count, which picks the picture shown and the result sound, and then the round resets and
 * onDrawEnd reports the stars.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using LitJson;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

public class Draw : MonoBehaviour
{
    public SpriteRenderer spriteRender;
    public SubjectType subType;
    public int levId;
    public UnityAction<int> onDrawEnd;

    /// <summary>
    /// Outline corners in drawing order. The outline is treated as closed, so the last point links
    /// back to the first.
    /// </summary>
    public Vector3[] points;
    public float length;
    /// <summary>
    /// Path distances along the outline; scoring reads them as ascending, star1 being the shortest.
    /// </summary>
    public float star1, star2, star3, star4;
    public LineRenderer line;
    public LineRenderer line2;
    public GameObject sphere;

    public LineRenderer star0Render, star1Render, star2Render, star3Render, star4Render;

    /// <summary>
    /// Every LineRenderer under this object, inactive ones included, so the whole outline can fade
    /// or reappear together.
    /// </summary>
    protected LineRenderer[] lines;

    /// <summary>
    /// OnMouseDown only fires while this collider is enabled, so it is enabled per round and kept
    /// off otherwise.
    /// </summary>
    public Collider2D colider2d;

    public float speed = 10f;

    /// <summary>
    /// Set once a press is accepted and cleared by Clear or a cancelled tap, so further presses are
    /// ignored until the round ends.
    /// </summary>
    private bool isDrawing;
    // Use this for initialization
    void Awake()
    {
        lines = GetComponentsInChildren<LineRenderer>(true);
        colider2d.enabled = false;
    }

    public void LoadData()
    {
        // Both the data file and the picture sprites live under a folder named after the subject
        // type and level id.
        string path = string.Format("ImageData/{0}/{1}/", subType, levId);
        TextAsset text = Resources.Load<TextAsset>(path + "data");
        // A missing file leaves the previous level's data in place.
        if (text == null)
        {
            UI.messagePanel.Show("关卡数据还在制作中");
            return;
        }

        // Any missing key or non-double value lands in catch, which can leave the fields partly
        // filled.
        try
        {
            JsonData jsonData = JsonMapper.ToObject(text.text);
            length = (float)(double)jsonData["length"];
            star1 = (float)(double)jsonData["star1"];
            star2 = (float)(double)jsonData["star2"];
            star3 = (float)(double)jsonData["star3"];
            star4 = (float)(double)jsonData["star4"];
            JsonData pointsData = jsonData["points"];
            points = new Vector3[pointsData.Count];
            for(int i = 0, imax = pointsData.Count; i < imax; i++)
            {
                Vector3 p = new Vector3();
                p.x = (float)(double)pointsData[i]["x"];
                p.y = (float)(double)pointsData[i]["y"];
                points[i] = p;
            }
        }
        catch
        {
            UI.messagePanel.Show("关卡数据异常");
        }
    }

    public void DrawStart()
    {
        colider2d.enabled = true;
        spriteRender.enabled = true;
        spriteRender.sprite = null;
        if(IsNewPlayer())
        {
            UI.guidePanel.Show();
            UI.guidePanel.ShowFingerDown();
        }
    }

    protected bool IsPointerOverUI()
    {
        if (Input.touches.Length > 0)
        {
            return EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId);
        }
        return false;
    }

    bool IsNewPlayer()
    {
        List<Subject> subjects = Game.userData.subjects;
        for (int i = 0, imax = subjects.Count; i < imax; i++)
        {
            Subject sub = subjects[i];
            if (sub.stars[0] > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Unity runs OnMouseDown as a coroutine when it returns IEnumerator, which lets the whole
    /// round span many frames.
    /// </summary>
    IEnumerator OnMouseDown()
    {
        if (isDrawing)
            yield break;
        if (points.Length == 0)
        {
            UI.messagePanel.Show("还没有数据");
            yield break;
        }
        // Waiting one frame lets the event system update before the over-UI check, so a press on a
        // button does not start drawing.
        yield return 0;
        if (IsPointerOverUI())
            yield break;

        isDrawing = true;
        UI.gamePanel.IsDrawing = true;
        AudioManager.PlaySound("pressed", true);
        line.numPositions = 0;
        line2.numPositions = 0;
        // The stick sits on the first point with z set to -1, not the z 0 of the loaded points,
        // and grows along its local y axis.
        Vector3 pos1 = points[0];
        pos1.z = -1f;
        line2.transform.position = pos1;
        line2.transform.rotation = Quaternion.identity;
        line2.numPositions = 2;
        line2.SetPosition(0, Vector3.zero);
        line2.SetPosition(1, Vector3.zero);
        float len = 0f;

        // Checked once, so finishing a level during this round does not switch modes partway
        // through.
        bool is_new_player = IsNewPlayer();

        while (true)
        {
            if (is_new_player)
            {
                if (Input.GetMouseButton(0))
                {
                    yield return new WaitForEndOfFrame();
                    if (len < length)
                    {
                        len += speed * Time.deltaTime;
                        len = len > length ? length : len;
                        line2.SetPosition(1, new Vector3(0f, len, 0f));
                        // Exact equality holds because len was clamped to length just above.
                        if (len == length)
                        {
                            UI.guidePanel.ShowFingerUp();
                        }
                    }
                }
                else
                {
                    // In tutorial mode, letting go before full length only waits, so the press can
                    // go on.
                    if (len == length)
                    {
                        break;
                    }
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                // Outside the tutorial, growth has no cap and release ends it, so overshooting is
                // possible.
                if (Input.GetMouseButton(0))
                {
                    yield return new WaitForEndOfFrame();
                    len += speed * Time.deltaTime;
                    line2.SetPosition(1, new Vector3(0f, len, 0f));
                }
                else
                {
                    break;
                }
            }
        }

        AudioManager.StopSound("pressed");
        // Anything under one unit counts as a tap: the stick is removed and the round can start
        // again.
        if (len < 1f)
        {
            line2.numPositions = 0;
            UI.gamePanel.IsDrawing = false;
            isDrawing = false;
            yield break;
        }
        colider2d.enabled = false;

        float delta = 1f;
        for (int i = 0, imax = points.Length; i < imax; i++)
        {
            if (i == 0)
            {
                // The stick turns from straight up to the first edge's direction.
                Vector3 angles = Quaternion.FromToRotation(new Vector3(0f, 1f, 0f), points[1] - points[0]).eulerAngles;
                angles.y = 0f;
                delta = CalcTime(angles, line2.transform.eulerAngles);

                line2.transform.DORotate(angles, delta);
            }
            else
            {
                float d = 0f;
                // d is the path length from point 0 to point i. For example, points (0,0), (0,10),
                // (10,10) with i = 2 give d = 20.
                Vector3[] ps1 = new Vector3[i + 1];
                for (int j = 0, jmax = ps1.Length; j < jmax; j++)
                {
                    ps1[j] = points[j];
                    if (j > 0)
                    {
                        d += Vector3.Distance(ps1[j], ps1[j - 1]);
                    }
                }
                // The walk ends at the first corner the stick cannot reach, leaving the stick
                // resting on the previous corner.
                if (d > len)
                {
                    break;
                }
                line.numPositions = ps1.Length;
                line.SetPositions(ps1);

                Vector3[] ps2 = new Vector3[2];
                ps2[0] = Vector3.zero;
                // Whatever length is left past corner i stays on the stick, so the drawn line plus
                // the stick always add up to len.
                ps2[1] = new Vector3(0f, len - d, 0f);

                pos1 = points[i];
                pos1.z = -1f;
                line2.transform.position = pos1;
                line2.numPositions = 2;
                line2.SetPositions(ps2);

                if (i < points.Length - 1)
                {
                    Vector3 angles = Quaternion.FromToRotation(new Vector3(0f, 1f, 0f), points[i + 1] - points[i]).eulerAngles;
                    angles.y = 0f;
                    delta = CalcTime(angles, line2.transform.eulerAngles);
                    line2.transform.DORotate(angles, delta);
                }
                else
                {
                    // At the last corner the stick points back to the first point, closing the
                    // loop.
                    Vector3 angles = Quaternion.FromToRotation(new Vector3(0f, 1f, 0f), points[0] - points[i]).eulerAngles;
                    angles.y = 0f;
                    delta = CalcTime(angles, line2.transform.eulerAngles);
                    line2.transform.DORotate(angles, delta);
                }
            }

            // Each corner takes as long as its turn, 0.1 to 0.3 s.
            yield return new WaitForSeconds(delta);
        }

        UI.guidePanel.Hide();
        int star = 0;
        bool bShort = false;
        // Overshooting the outline scores 0. Otherwise the highest threshold passed wins: with
        // star1 to star4 at 20, 40, 60 and 80, a len of 70 gives 3 stars, and 15 gives 0 with
        // bShort set.
        if (len > length)
        {
            star = 0;
        }
        else if (len > star4)
        {
            star = 4;
        }
        else if (len > star3)
        {
            star = 3;
        }
        else if (len > star2)
        {
            star = 2;
        }
        else if (len > star1)
        {
            star = 1;
        }
        else
        {
            star = 0;
            bShort = true;
        }
        // 3 or 4 stars show "full", 2 shows "medium", and 0 or 1 shows "simple".
        Sprite s = Resources.Load<Sprite>(string.Format("ImageData/{0}/{1}/{2}", subType, levId, star > 2 ? "full" : star > 1 ? "medium" : "simple"));
        spriteRender.sprite = s;
        spriteRender.color = new Color(1f, 1f, 1f, 0f);
        spriteRender.DOColor(Color.white, 1f);
        float alpha = 1f;
        // The picture fades in while every outline line fades out over the same second.
        DG.Tweening.DOTween.To(() => alpha, (p) =>
        {
            alpha = p;
            for (int i = 0, imax = lines.Length; i < imax; i++)
            {
                LineRenderer line = lines[i];
                Color startColor = line.startColor;
                startColor.a = alpha;
                Color endColor = line.endColor;
                endColor.a = alpha;
                line.startColor = startColor;
                line.endColor = endColor;
            }
        }, 0, 1f);

        yield return new WaitForSeconds(1f);
        ClearShape();
        line.numPositions = 0;
        line2.numPositions = 0;

        UI.gamePanel.ShowResult(star, bShort);
        AudioManager.PlaySound(clip_name(star), false);
        yield return new WaitForSeconds(2f);
        UI.gamePanel.Clear(0.5f);
        yield return new WaitForSeconds(0.5f);
        // Clear resets isDrawing and hides the picture before onDrawEnd runs.
        Clear();
        yield return new WaitForSeconds(0.5f);
        UI.gamePanel.IsDrawing = false;
        if (onDrawEnd != null)
            onDrawEnd(star);
    }

    /// <summary>
    /// Any star count outside 1 to 4, including 0, maps to "fail".
    /// </summary>
    private string clip_name(int star)
    {
        if(star == 1)
        {
            return "star1";
        }
        else if(star == 2)
        {
            return "star2";
        }
        else if(star == 3)
        {
            return "star3";
        }
        else if(star == 4)
        {
            return "star4";
        }
        return "fail";
    }

    /// <summary>
    /// Uses only the z angles. For example, turning from 0 to 90 gives 0.5, clamped to 0.3 s, and
    /// 20 gives about 0.11 s. A negative difference stays negative after % and gets the 0.1 floor.
    /// </summary>
    float CalcTime(Vector3 angles1, Vector3 angles2)
    {
        float angle = (angles1.z - angles2.z) % 360;
        if (angle > 180)
        {
            angle = 360 - angle;
        }
        return Mathf.Clamp(angle / 180f, 0.1f, 0.3f);
    }

    /// <summary>
    /// Needs LoadData first. Alpha goes back to full after the fade in the previous round.
    /// </summary>
    public void DrawShape()
    {
        for (int i = 0, imax = lines.Length; i < imax; i++)
        {
            LineRenderer line = lines[i];
            Color startColor = line.startColor;
            startColor.a = 1f;
            Color endColor = line.endColor;
            endColor.a = 1f;
            line.startColor = startColor;
            line.endColor = endColor;
        }
        star0Render.numPositions = 0;
        star1Render.numPositions = 0;
        star2Render.numPositions = 0;
        star3Render.numPositions = 0;
        star4Render.numPositions = 0;

        // Each threshold becomes a segment index and an exact point on the outline.
        int index1;
        Vector3 p1 = new Vector3();
        CalcPoint(star1, out index1, out p1);
        int index2;
        Vector3 p2 = new Vector3();
        CalcPoint(star2, out index2, out p2);
        int index3;
        Vector3 p3 = new Vector3();
        CalcPoint(star3, out index3, out p3);
        int index4;
        Vector3 p4 = new Vector3();
        CalcPoint(star4, out index4, out p4);

        // Band 0 runs through points 0 to index1 and ends at p1.
        star0Render.numPositions = index1 + 2;
        for (int i = 0; i <= index1; i++)
        {
            star0Render.SetPosition(i, points[i]);
        }
        star0Render.SetPosition(star0Render.numPositions - 1, p1);

        // Each middle band starts at one threshold point, passes the corners between, and ends at
        // the next. For example, index1 = 1 and index2 = 3 give 4 positions: p1, points[2],
        // points[3], p2.
        star1Render.numPositions = index2 - index1 + 2;
        star1Render.SetPosition(0, p1);
        star1Render.SetPosition(star1Render.numPositions - 1, p2);
        for (int i = 1; i <= star1Render.numPositions - 2; i++)
        {
            star1Render.SetPosition(i, points[i + index1]);
        }

        star2Render.numPositions = index3 - index2 + 2;
        star2Render.SetPosition(0, p2);
        star2Render.SetPosition(star2Render.numPositions - 1, p3);
        for (int i = 1; i <= star2Render.numPositions - 2; i++)
        {
            star2Render.SetPosition(i, points[i + index2]);
        }

        star3Render.numPositions = index4 - index3 + 2;
        star3Render.SetPosition(0, p3);
        star3Render.SetPosition(star3Render.numPositions - 1, p4);
        for (int i = 1; i <= star3Render.numPositions - 2; i++)
        {
            star3Render.SetPosition(i, points[i + index3]);
        }

        // The last band runs from p4 through the remaining corners and closes back on points[0].
        star4Render.numPositions = points.Length - index4 + 1;
        star4Render.SetPosition(0, p4);
        star4Render.SetPosition(star4Render.numPositions - 1, points[0]);
        for (int i = 1; i <= star4Render.numPositions - 2; i++)
        {
            star4Render.SetPosition(i, points[i + index4]);
        }
    }

    /// <summary>
    /// star1 to star3 are zeroed here, so LoadData has to run again before the next DrawShape or
    /// scoring.
    /// </summary>
    public void ClearShape()
    {
        star0Render.numPositions = 0;
        star1Render.numPositions = 0;
        star2Render.numPositions = 0;
        star3Render.numPositions = 0;
        star1 = 0f;
        star2 = 0f;
        star3 = 0f;
    }

    /// <summary>
    /// Walks the closed outline adding segment lengths until the total reaches d. index is that
    /// segment's start, and p steps back from the segment's end by the overshoot. For example, with
    /// (0,0), (0,10), (10,10) and d = 15, index = 1 and p = (5,10). A d beyond the whole closed
    /// outline leaves index 0 and p at zero.
    /// </summary>
    public void CalcPoint(float d, out int index, out Vector3 p)
    {
        index = 0;
        p = new Vector3();
        float dis = 0f;
        for (int i = 0, imax = points.Length; i < imax; i++)
        {
            if (i < imax - 1)
            {
                dis += Vector3.Distance(points[i], points[i + 1]);
                if (dis >= d)
                {
                    index = i;
                    p = points[i + 1] + (points[i] - points[i + 1]).normalized * (dis - d);
                    break;
                }
            }
            else
            {
                // The closing segment runs from the last point back to points[0], so points[0] is
                // its end.
                dis += Vector3.Distance(points[0], points[i]);
                if (dis >= d)
                {
                    index = i;
                    p = points[0] + (points[i] - points[0]).normalized * (dis - d);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Full reset after a round: the picture is hidden, both lines are emptied and a new press is
    /// allowed.
    /// </summary>
    public void Clear()
    {
        ClearShape();
        isDrawing = false;
        spriteRender.enabled = false;
        line.numPositions = 0;
        line2.numPositions = 0;
    }
}
