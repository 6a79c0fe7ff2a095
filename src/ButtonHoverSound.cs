/*
 * Plays the SoundManager sound whose index is type when the pointer enters this object; with no
 * SoundManager in the scene, hovering stays silent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonHoverSound : MonoBehaviour, IPointerEnterHandler
{
    public SoundManager _soundManager; // Ссылка на твой менеджер
    public int type;

    private void Awake()
    {
        _soundManager = FindAnyObjectByType<SoundManager>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_soundManager != null)
        {
            _soundManager.PlaySound(type);

        }
    }
}
