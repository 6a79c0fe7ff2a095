using System;
using System.Collections.Generic;
using UnityEngine;

//Скрипт для сравнения загружены ли все тайтлы на сцене

public class TextureLoaderManager : SingletoneBase<TextureLoaderManager>
{
    public List<TextureLoadedData> allTextureData = new List<TextureLoadedData>();
    //запускаем загрузку изображения с помощью запуск асинхронного метода

    public async void StartAsyncLoaded(TextureLoadedData data)
    {
        allTextureData.Add(data); // Добавляем данные
        // Each entry joins the list before the await, so IsAllDataLoaded reports false while any
        // started load is still pending.
        var result = await RTools.LoadTextureFromFileAsyncTask(data.path); // Загружаем текстуру
        if (data.applyToTarget != null)
        {
            // The callback runs even when the load failed, so it must cope with whatever texture
            // the loader returns on failure.
            data.applyToTarget(result.texture); // Применяем текстуру к целевой строке или объекту
        }
        data.isLoaded = result.success; // Обновляем статус загрузки
        Debug.Log("Image: " + data.path + " loaded");
    }

    //просто проверка что все данные на сцене уже загружены

    public bool IsAllDataLoaded()
    {
        foreach (var data in allTextureData)
        {
            // An empty list counts as all loaded, so this is true before any load has been
            // started.
            if (!data.isLoaded) return false;
        }
        return true;
    }
}
