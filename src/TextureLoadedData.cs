using UnityEngine;
using System;

[Serializable]
public class TextureLoadedData
{
    public string path; //путь
    public bool isLoaded; // Индикатор загрузки
    /// <summary>
    /// The action is a delegate, so Unity does not serialize it; only the path and the flag appear
    /// in the Inspector.
    /// </summary>
    public Action<Texture2D> applyToTarget; // Действие для применения текстуры к целевой строке или объекту
    // Конструктор для инициализации объекта TextureLoadedData
    public TextureLoadedData(string path, Action<Texture2D> applyAction)
    {
        this.path = path; // Установка пути
        this.applyToTarget = applyAction; // Установка действия для применения текстуры
        // Stays false until StartAsyncLoaded finishes and sets the loader's status.
        this.isLoaded = false; // Изначально данные не загружены
    }


}
