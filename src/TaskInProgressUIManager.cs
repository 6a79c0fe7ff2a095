/*
 * Creates task-in-progress cards under uiParent and returns them so the caller can fill them
 * through Setup.
 */
using UnityEngine;

public class TaskInProgressUIManager : MonoBehaviour
{
    public static TaskInProgressUIManager Instance;
    public TaskInProgressUI prefab;
    public Transform uiParent;
    private void Awake()
    {
        Instance = this;
    }
    public TaskInProgressUI CreateNewTaskInProgress()
    {
        return Instantiate(prefab, uiParent);
    }
}
