/*
 * Keeps one SoundManager across scene loads and plays configured sounds through a fixed pool of 2D
 * AudioSources. At Awake it builds the pool and a map from SoundType to config entry. Each
 * PlaySound overload looks up the entry and hands it to PlayClip, which takes a pooled source and
 * returns it after the clip ends. When the pool is empty, a temporary source plays the clip
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; private set; }

    [Header("Settings")]
    public SoundConfig config; // Сюда вставляем созданный ассет
    public Transform audioParent; // Контейнер для источников (чистоты в иерархии)
    public int poolSize = 20;

    // Внутренние переменные для производительности
    private Dictionary<SoundType, SoundConfig.SoundEntry> _settingsMap;
    private Queue<AudioSource> _sourcePool;

    private void Awake()
    {
        // Стандартный синглтон
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        InitializeSystem();
    }

    private void InitializeSystem()
    {
        // Создаем пул AudioSource (Object Pool)
        _sourcePool = new Queue<AudioSource>();
        if (audioParent == null)
        {
            audioParent = new GameObject("AudioSources").transform;
            audioParent.SetParent(transform);
        }

        for (int i = 0; i < poolSize; i++)
        {
            GameObject sourceObj = new GameObject($"AudioSource_{i}");
            sourceObj.transform.SetParent(audioParent);
            var source = sourceObj.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.spatialBlend = 0; // 2D звук
            _sourcePool.Enqueue(source);
        }

        // Создаем карту для быстрого доступа O(1)
        _settingsMap = new Dictionary<SoundType, SoundConfig.SoundEntry>();
        if (config != null && config.sounds != null)
        {
            foreach (var entry in config.sounds)
            {
                // A later entry with the same type replaces an earlier one; entries without a clip
                // never enter the map.
                if (entry.clip != null)
                    _settingsMap[entry.type] = entry;
                else
                    Debug.LogWarning($"Sound {entry.type} has no clip assigned!");
            }
        }
    }

    // Главный метод воспроизведения
    public void PlaySound(int type)
    {

        // The int is cast straight to SoundType, so any value not in the map only logs a warning
        // and plays nothing.
        if (!_settingsMap.TryGetValue((SoundType)type, out var settings))
        {
            Debug.LogWarning($"Sound {type} not found in config!");
            return;
        }

        if (settings.clip == null)
        {
            Debug.LogWarning($"Clip for {type} is null!");
            return;
        }

        // Извлекаем источник из пула
        PlayClip(settings.clip, settings);
    }

    public void PlaySound(SoundType type)
    {

        if (!_settingsMap.TryGetValue(type, out var settings))
        {
            Debug.LogWarning($"Sound {type} not found in config!");
            return;
        }

        if (settings.clip == null)
        {
            Debug.LogWarning($"Clip for {type} is null!");
            return;
        }

        // Извлекаем источник из пула
        PlayClip(settings.clip, settings);
    }


    public void PlaySound(SoundType type, float customVolume)
    {
        // Unlike the other overloads, a missing type or clip returns without logging.
        if (!_settingsMap.TryGetValue(type, out var settings))
        {
            return;
        }
        if (settings.clip == null) {
            return;
        }

        PlayClip(settings.clip, settings, customVolume);
    }

    private void PlayClip(AudioClip clip, SoundConfig.SoundEntry settings, float customVolume = -1)
    {
        // Работа с пулом
        if (_sourcePool.Count > 0)
        {
            var source = _sourcePool.Dequeue();
            source.clip = clip;
            // customVolume defaults to -1, which means use the configured volume; 0 is a valid
            // override that plays silently.
            source.volume = customVolume >= 0 ? customVolume :  settings.volume;
            source.loop = settings.loop;
            source.outputAudioMixerGroup = settings.outputGroup;

            source.Play();

            // Возвращаем источник в пул, когда звук доиграет; a looping sound keeps its source.
            if (!settings.loop)
                StartCoroutine(ReturnToPool(source, clip.length));
        }
        else
        {
            Debug.LogWarning("Audio Pool пустой");
            // Fallback, если пул переполнен
            GameObject tempGo = new GameObject("TempAudio");
            tempGo.transform.SetParent(audioParent);
            var tempSource = tempGo.AddComponent<AudioSource>();
            tempSource.PlayOneShot(clip, settings.volume);
            Destroy(tempGo, clip.length + 0.1f);
        }
    }


    private System.Collections.IEnumerator ReturnToPool(AudioSource source, float duration)
    {
        // Waits the clip length plus 0.1 seconds, then stops the source and clears its clip before
        // it can be dequeued again.
        yield return new WaitForSeconds(duration + 0.1f);
        source.Stop();
        source.clip = null;
        _sourcePool.Enqueue(source);
    }
}
