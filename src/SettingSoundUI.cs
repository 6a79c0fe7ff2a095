/*
 * Keeps three linear volume levels (general, sound and music) in step with sliders, PlayerPrefs
 * and an AudioMixer. The settings panel opens and closes from a button or Escape. A slider change
 * stores its level and sends sound and music to the mixer in decibels, each scaled by the general
 * level. Defaults come from JSON files under StreamingAssets, and Close writes the current levels
 * to PlayerPrefs.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingSoundUI : MonoBehaviour
{
    [Header("Config")]
    public string pathToDefaultAudioSetting;
    
    public AudioMixer audioMixer;
    public string generalVolumeParameter = "GeneralVolume";
    public string soundVolumeParameter = "SoundExposed";
    public string musicVolumeParameter = "MusicExposed";
    
    public Button activatePanelButton;
    public GameObject panel;
    
    public Slider generalVolumeSlider;
    public Slider soundVolumeSlider;
    public Slider musicVolumeSlider;
    
    public float defaultGeneralVolume = 1f;
    public float defaultSoundVolume = 1f;
    public float defaultMusicVolume = 1f;
    
    public Button backSaveAudioSettingButton;
    public Button defaultSetAudioSettingButton;

    public float generalVolume;
    public float soundVolume;
    public float musicVolume;

    public bool isOpen;

    private const float MIN_VOLUME = -80f;
    private const float MAX_VOLUME = 0f;

    /// <summary>
    /// Slider listeners are added before LoadVolumeSettings, so moving the sliders there also runs
    /// the setters; the first load uses inspector defaults until ResetToDefault reads the files.
    /// </summary>
    private void Awake()
    {
        // Инициализация кнопок
        if (activatePanelButton != null)
        {
            activatePanelButton.onClick.AddListener(Open);
        }

        // Слушатели изменения слайдеров
        generalVolumeSlider.onValueChanged.AddListener(SetGeneralVolume);
        soundVolumeSlider.onValueChanged.AddListener(SetSoundVolume);
        musicVolumeSlider.onValueChanged.AddListener(SetMusicVolume);

        // Слушатели кнопок
        backSaveAudioSettingButton.onClick.AddListener(Close);
        defaultSetAudioSettingButton.onClick.AddListener(ResetToDefault);

        // Инициализация громкости из настроек
        LoadVolumeSettings();
        
        // The defaults from the settings file apply only while nothing has been saved yet.
        if (!PlayerPrefs.HasKey("GeneralVolume"))
            ResetToDefault();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored while a cutscene plays, so the menu does not open over it.
            if (FindAnyObjectByType<ControllerCutscene>().isPlay)
                return;
                
         isOpen = !isOpen;
                if (isOpen)
                    Open();
                else
                    Close();
        }
    }

    public void Open()
    {
        panel.SetActive(true);
        isOpen = true;
        Debug.Log("Открытие внутриигрового меню");

        // The pause flag on TimeController is set only when that singleton exists, and skipped in
        // scenes without it.
        if (SingletoneBase<TimeController>.instance)
        {
            SingletoneBase<TimeController>.instance.isNowOpenInGameMenu = true;
        }
    }

    /// <summary>
    /// Closing always saves, so both the back button and Escape keep the slider values.
    /// </summary>
    public void Close()
    {
        Save();
        panel.SetActive(false);
        isOpen = false;
        if (SingletoneBase<TimeController>.instance)
        {
            SingletoneBase<TimeController>.instance.isNowOpenInGameMenu = false;
        }

    }
    
    /// <summary>
    /// Reads every file in the folder except paths containing "meta", turning 0 to 100 values into
    /// 0 to 1 levels, e.g. 80 becomes 0.8. With several files, the last one read sets the defaults.
    /// </summary>
    public void LoadDefaultAudioSetting()
    {
        string folderPath = Path.Combine(Application.streamingAssetsPath, pathToDefaultAudioSetting);

        // Перебираем все файлы в папке
        string[] files = Directory.GetFiles(folderPath);

        foreach (string file in files)
        {
            string json = File.ReadAllText(file);
        
            if(file.Contains("meta"))
                continue;
            
            AudioData data = JsonUtility.FromJson<AudioData>(json);

            defaultGeneralVolume = data.GeneralVolume / 100f;
            defaultSoundVolume = data.SoundVolume / 100f;
            defaultMusicVolume = data.MusicVolume / 100f;
        }
    }

    public void Save()
    {
        PlayerPrefs.SetFloat("GeneralVolume", generalVolume);
        PlayerPrefs.SetFloat("SoundVolume", soundVolume);
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);
    }

    /// <summary>
    /// Passes the value straight to the mixer, so it must already be in decibels.
    /// </summary>
    public void SetAudioMixer(string parametr,float volume)
    {
        audioMixer.SetFloat(parametr, volume);
    }

    // Функции для установки громкости
    public void SetGeneralVolume(float volume)
    {
        generalVolume = volume;
        UpdateSoundAndMusicWithGeneral();
    }

    public void SetSoundVolume(float volume)
    {
        soundVolume = volume;
        UpdateSoundAndMusicWithGeneral();
    }

    public void SetMusicVolume(float volume)
    {
        musicVolume = volume;
        UpdateSoundAndMusicWithGeneral();
    }

    // Применяет громкость звука и музыки с учетом общей громкости
    private void UpdateSoundAndMusicWithGeneral()
    {
        // General scales the other two, e.g. sound 0.5 with general 0.5 gives 0.25, about -12 dB.
        float soundVol = soundVolume * generalVolume;
        float musicVol = musicVolume * generalVolume;

        // Преобразуем линейные значения в децибелы
        float soundDB = ConvertToDecibel(soundVol);
        float musicDB = ConvertToDecibel(musicVol);

        // Применяем громкость в Audio Mixer
        audioMixer.SetFloat(soundVolumeParameter, soundDB);
        audioMixer.SetFloat(musicVolumeParameter, musicDB);
    }

    // Преобразует линейную громкость в децибелы
    private float ConvertToDecibel(float volume)
    {
        // Levels at or below 0.0001 map to -80 dB, avoiding Log10 of zero; 20 * Log10(0.0001) is
        // also -80, so the curve has no jump there.
        if (volume <= 0.0001f) return MIN_VOLUME; // Защита от нуля
        return Mathf.Log10(volume) * 20f; // Преобразование линейного диапазона в дБ
    }

    // Загружает настройки громкости из PlayerPrefs и обновляет слайдеры
    private void LoadVolumeSettings()
    {
        // Fields are set before the sliders, so callbacks fired by the slider assignments combine
        // the new values rather than old ones.
        generalVolume = PlayerPrefs.GetFloat("GeneralVolume", defaultGeneralVolume);
        soundVolume = PlayerPrefs.GetFloat("SoundVolume", defaultSoundVolume);
        musicVolume = PlayerPrefs.GetFloat("MusicVolume", defaultMusicVolume);

        generalVolumeSlider.value = generalVolume;
        soundVolumeSlider.value = soundVolume;
        musicVolumeSlider.value = musicVolume;

        UpdateSoundAndMusicWithGeneral();
    }

    // Сбрасывает громкость на значения по умолчанию
    public void ResetToDefault()
    {
        // Saves the defaults and loads them back, which pushes them to the sliders and the mixer.
        LoadDefaultAudioSetting();
        generalVolume = defaultGeneralVolume;
        soundVolume = defaultSoundVolume;
        musicVolume = defaultMusicVolume;

        Save();
        LoadVolumeSettings();
    }
}
