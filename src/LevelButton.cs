/*
 * Level selection button that reports clicks through onclick, passing itself. It shows stars, a
 * medal, a lock state and an icon by finding named children under its transform. Awake caches that
 * transform, so the property setters need Awake to have run first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class LevelButton : MonoBehaviour
{
    public int levId;
    public Sprite star;
    public UnityAction<LevelButton> onclick;

    int stars;
    bool medal;
    bool isLocked;
    Sprite icon;

    Transform TFM;

    void Awake()
    {
        TFM = transform;
    }

	// Use this for initialization
	void Start ()
    {
        // The listener is added in Start, so onclick can be assigned any time before the first
        // click. A null onclick ignores the click.
        GetComponent<Button>().onClick.AddListener(delegate() 
        {
            if(onclick != null)
            {
                onclick(this);
            }
        });
	}

    [ContextMenu("AddButton")]
    public void AddButton()
    {
        Button btn = gameObject.AddComponent<Button>();
        btn.targetGraphic = transform.Find("ImageIcon").GetComponent<Image>();
    }
    
    public int Stars {
        get
        {
            return stars;
        }
        // Fills only the slots up to the value and leaves higher slots untouched. For example,
        // Stars = 2 sets the first two star images.
        set
        {
            stars = value;
            if(stars > 0)
            {
                TFM.Find("Stars/ImageStar").GetComponent<Image>().sprite = star;
            }
            if(stars > 1)
            {
                TFM.Find("Stars/ImageStar (1)").GetComponent<Image>().sprite = star;
            }
            if(stars > 2)
            {
                TFM.Find("Stars/ImageStar (2)").GetComponent<Image>().sprite = star;
            }
            if(stars > 3)
            {
                TFM.Find("Stars/ImageStar (3)").GetComponent<Image>().sprite = star;
            }
        }
    }

    public bool Medal {
        get
        {
            return medal;
        }
        set
        {
            medal = value;
            TFM.Find("ImageMedal").gameObject.SetActive(value);
        }
    }

    public bool IsLocked {
        get
        {
            return isLocked;
        }
        set
        {
            isLocked = value;
            // Locking resets the stored star count and hides the medal. Unlocking leaves both as
            // they are.
            if(isLocked == true)
            {
                Stars = 0;
                Medal = false;
            }
        }
    }

    public Sprite Icon {
        get
        {
            return icon;
        }
        set
        {
            icon = value;
            // Each assignment also resets the icon to a fixed position of (0, 40) and size of 200
            // by 200.
            RectTransform iconTFM = TFM.Find("ImageIcon") as RectTransform;
            iconTFM.GetComponent<Image>().sprite = value;
            iconTFM.anchoredPosition = new Vector2(0, 40);
            iconTFM.sizeDelta = new Vector2(200, 200);
        }
    }

}
