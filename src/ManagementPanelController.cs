/*
 * Shared entry point that initializes the management UI, then shows and opens it.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class ManagementPanelController : MonoBehaviour
{
    public static ManagementPanelController instance;

    public ManagementPanelUI ui;

    public ManagementUI MUI;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// MUI is initialized before it is activated and opened.
    /// </summary>
    public void Init()
    {
        MUI.Init();
        MUI.gameObject.SetActive(true);
        MUI.Open();
    }
}
