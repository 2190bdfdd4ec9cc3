/*
 * Makes an endless vertical backdrop: every child of this object moves upward at speed units per
 * second each physics step. Once the first child in the list rises above y 20, it moves below the
 * last one and goes to the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Background : MonoBehaviour
{

    public float speed = 0.1f;
    protected List<Transform> children = new List<Transform>();

    // Use this for initialization
    void Start()
    {
        Transform t = transform;
        for (int i = 0, imax = t.childCount; i < imax; i++)
        {
            children.Add(t.GetChild(i));
        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        float delta = Time.fixedDeltaTime;
        for (int i = 0, imax = children.Count; i < imax; i++)
        {
            Transform t = children[i];
            Vector3 p = t.position;
            p.y += speed * delta;
            t.position = p;
        }
        Transform first = children[0];
        if (first.position.y > 20f)
        {
            Transform last = children[children.Count - 1];
            // The child that passed y 20 is placed one unit below the last child in the list and
            // moved to the end of the list, so the list stays ordered from top to bottom.
            first.position = last.position - new Vector3(0f, 1f, 0f);
            children.RemoveAt(0);
            children.Add(first);
        }
    }
}
