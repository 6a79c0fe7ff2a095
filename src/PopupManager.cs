/*
 * Keeps the task-completion popups under one layout parent, creating and destroying them and
 * rebuilding the layout each time. PhaseController waits on IsHaveAnyPopup before leaving EndMain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;
    public PopupUI popupPrefab;
    public RectTransform popupParent;

    public List<PopupUI> popupList;
    private void Awake()
    {
        instance = this;
    }

    public void AddPopup(TaskInProgress task)
    {
        var newPopup = Instantiate(popupPrefab, popupParent);
        newPopup.Init(task);
        // Forces the layout to update now instead of at the end of the frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(popupParent);
        popupList.Add(newPopup);
    }
    public void RemovePopup(PopupUI popup)
    {
        popupList.Remove(popup);
        Destroy(popup.gameObject);
        LayoutRebuilder.ForceRebuildLayoutImmediate(popupParent);
    }

    public bool IsHaveAnyPopup()
    {
        return popupList.Count > 0;
    }
}
