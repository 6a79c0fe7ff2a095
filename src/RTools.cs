/*
 * Holds static helpers that show a time as mm:ss, run an action after a delay and load textures
 * from files.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

public class RTools
{
    public static string TimeToNormalizeMinutsSeconds(float seconds)
    {
        // For example, 125.7 seconds gives 2 and 5, shown as 02:05; above 99 minutes the field
        // widens, so 6000 seconds gives 100:00.
        var minuts = Mathf.FloorToInt(seconds / 60);
        var secondsDisplay = Mathf.FloorToInt(seconds % 60);
        return string.Format("{0:00}:{1:00}", minuts, secondsDisplay);
    }
    /// <summary>
    /// Must be run with StartCoroutine; the wait uses scaled time, so it stalls while
    /// Time.timeScale is 0.
    /// </summary>
    public static IEnumerator Delay(float seconds, UnityAction action)
    {
        yield return new WaitForSeconds(seconds);
        action?.Invoke();
    }

    public static void LoadTextureFromFileAsync(string path, Action<Texture2D> onLoadedCallback)
    {
        var data = new TextureLoadedData(path, onLoadedCallback);
        // Returns at once after passing the path and callback to TextureLoaderManager as one
        // TextureLoadedData.
        SingletoneBase<TextureLoaderManager>.instance.StartAsyncLoaded(data);
    }
    /// <summary>
    /// Returns (texture, true) on success, or (null, false) when the file can't be read or decoded,
    /// logging either case; a texture that fails to decode is destroyed so it isn't left behind.
    /// </summary>
    public static async Task<(Texture2D texture, bool success)> LoadTextureFromFileAsyncTask(string path)
    {
        try
        {
            // Читаем байты файла
            byte[] fileData = await File.ReadAllBytesAsync(path);

            // Создаём пустую текстуру
            var texture = new Texture2D(2, 2); // размер игнорируется, будет заменён при загрузке
            bool loaded = texture.LoadImage(fileData);

            if (!loaded)
            {
                Debug.LogWarning("Не удалось декодировать изображение: " + path);
                UnityEngine.Object.Destroy(texture);
                return (null, false);
            }

            return (texture, true);
        }
        catch (Exception ex)
        {
            Debug.LogError($"Ошибка загрузки изображения {path}\n{ex.Message}");
            return (null, false);
        }
    }


}
