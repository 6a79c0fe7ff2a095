/*
 * Single-instance gate for the character info panel: Open passes the chosen character to the panel
 * UI and fires onOpen, and further Open calls are ignored until Close fires onClose. Close does
 * not hide the panel; the panel's own Close hides it and then calls here.
 */
using UnityEngine;
using UnityEngine.Events;

public class CharacterInfoPanelController : MonoBehaviour
{
    public static CharacterInfoPanelController Instance;
    public CharacterUIController characterController;
    public CharacterInfoPanelUI ui;

    public static UnityAction onOpen;
    public static UnityAction onClose;

    public bool isNowOpen;

    private void Awake()
    {
        Instance = this;
        isNowOpen = false;
    }

    private void Start()
    {
        CollectUI();
        ui.SetStatusVisible(false);
    }

    public void CollectUI()
    {
        ui = FindAnyObjectByType<CharacterInfoPanelUI>();
    }

    public void Open(CharacterUIController characterController)
    {
        if (isNowOpen)
        {
            return;
        }

        this.characterController = characterController;
        ui.Open(characterController);
        onOpen?.Invoke();  
        isNowOpen = true;
    }

    public void Close()
    {
        onClose?.Invoke();
        isNowOpen = false;
    }
}
