/*
 * Holds a block ID picked up from a hotbar Slot, where Slot.OnPointerDown calls setItem. On the
 * first frame the left mouse button is no longer held, Update raycasts the UI under the cursor and
 * writes the held ID into every Slot it hits. A value of 0 means nothing is held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Inventory : MonoBehaviour
{
    public int holding_item;
    MenuFunctions menuFunctions;
    public LoadWorld world;
    public void setItem(int id)
    {
        holding_item = id;
    }
    // Start is called before the first frame update
    void Start()
    {
        menuFunctions = transform.GetComponent<MenuFunctions>();
    }

    // Update is called once per frame
    void Update()
    {
        if (holding_item != 0 && !Input.GetMouseButton(0))
        {
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                pointer.position = Input.mousePosition;
                List<RaycastResult> raycastResults = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointer, raycastResults);
                for (int i = 0; i < raycastResults.Count; i++)
                {
                    if (raycastResults[i].gameObject.GetComponent<Slot>() != null)
                    {
                        raycastResults[i].gameObject.GetComponent<Slot>().ChangeItem(holding_item,false);
                    }
                }
            // Cleared even when no Slot was under the cursor, so releasing outside the hotbar
            // discards the held item.
            holding_item = 0;
        }
    }
}
