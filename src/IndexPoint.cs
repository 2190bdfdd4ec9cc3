/*
 * Numbered marker that can be dragged with the mouse. SetIndex stores and displays the number.
 * OnMouseDown runs as a coroutine that follows the cursor while the left button is held, tinting
 * the marker green during the drag and red afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IndexPoint : MonoBehaviour
{
    public Renderer render;
    public TextMesh text;
    public int index;

	void Start()
    {

    }
	
	void Update()
    {
		
	}

	public void SetIndex(int n)
    {
        index = n;
        text.text = n.ToString();
    }

    private IEnumerator OnMouseDown()
    {
        Transform TFM = transform;
        render.material.color = Color.green;

        Vector3 screenSpace = Camera.main.WorldToScreenPoint(TFM.position);
        // Storing the offset between the object and the cursor at the object's depth keeps the
        // grab point fixed. Without it, the object's centre would snap to the cursor.
        Vector3 offset = TFM.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));

        while (Input.GetMouseButton(0))
        {
            Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
            Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
            TFM.position = curPosition;
            yield return new WaitForFixedUpdate();
        }
        render.material.color = Color.red;
    }
}
