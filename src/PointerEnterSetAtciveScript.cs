using UnityEngine;
using UnityEngine.EventSystems;

public class PointerEnterSetAtciveScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject target;
    /// <summary>
    /// The target is shown only while the pointer is over this object.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        target.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        target.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        // The target starts hidden so it appears only on hover.
        target.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
