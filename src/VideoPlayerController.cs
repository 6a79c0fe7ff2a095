using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class VideoPlayerController : MonoBehaviour
{
    public VideoPlayer videoPlayer; // Компонент VideoPlayer
    public Scrollbar scrollbar; // Скроллбар
    private bool isDragging = false;
    private RectTransform scrollbarRect;

    void Start()
    {
        scrollbarRect = scrollbar.GetComponent<RectTransform>();
    }

    void Update()
    {
        // Проверяем, находится ли курсор над скроллбаром; a drag begun there goes on while the button is held
        isDragging = (isDragging || IsCursorOverScrollbar()) && Input.GetMouseButton(0);

        if (!isDragging && videoPlayer.isPlaying && videoPlayer.frameCount > 0)
        {
            // Обновляем значение скроллбара на основе текущего времени видео
            float normalizedTime = (float)videoPlayer.frame / videoPlayer.frameCount;
            scrollbar.SetValueWithoutNotify(normalizedTime);
        }

        if (isDragging)
        {
            // Перемотка видео в зависимости от позиции скроллбара

            long newFrame = (long)(scrollbar.value * videoPlayer.frameCount);
            videoPlayer.frame = newFrame;
            // Calling Play and then Pause refreshes the shown frame after the seek while playback
            // stays stopped.
            videoPlayer.Play();
            videoPlayer.Pause();
        }
        else
        {
            if (!videoPlayer.isPlaying)
                videoPlayer.Play();
        }
    }

    private bool IsCursorOverScrollbar()
    {
        // Проверяем, находится ли курсор над скроллбаром
        Vector2 mousePosition = Input.mousePosition;
        // A null camera is correct for a Screen Space Overlay canvas.
        return RectTransformUtility.RectangleContainsScreenPoint(scrollbarRect, mousePosition, null);
    }
}
