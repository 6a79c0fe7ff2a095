// The Menu scene, built in code as the scene file would hold it: the start menu with its exit panel,
// the sound settings, the sound manager, click and hover sounds, and the video with its scrub bar.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Host.Kit;

namespace Host
{
    public static class MenuScene
    {
        public static void Build()
        {
            SoundManager();

            var canvas = Add<Canvas>("MenuCanvas");
            var root = canvas.transform;
            var menu = Obj("StartMenu", root).AddComponent<StartMenuControllerUI>();
            menu.targetScene = "Game";
            menu.menuScene = "Menu";
            menu.startGameButton = Button("Start", menu.transform, "Начать игру");
            menu.openSettingButton = Button("Settings", menu.transform, "Настройки");
            menu.openExitPanelButton = Button("Exit", menu.transform, "Выход");
            menu.progressMask = Add<Image>("Progress", menu.transform);
            var exitPanel = Obj("ExitPanel", menu.transform);
            Label("Question", exitPanel.transform, "Выйти из игры?");
            menu.panelExit = exitPanel;
            menu.exitButton = Button("Yes", exitPanel.transform, "Да");
            menu.backExitPanelButton = Button("No", exitPanel.transform, "Нет");
            exitPanel.SetActive(false);
            menu.settingSoundUI = SoundSettings(root, null);

            // The click sound is wired by hand on the menu buttons, as in the inspector.
            var clicks = Obj("ClickSound", root);
            clicks.AddComponent<AudioSource>();
            var soundController = clicks.AddComponent<SoundController>();
            soundController.clips = new[] { SilentClip("click1"), SilentClip("click2") };
            foreach (var button in new[] { menu.startGameButton, menu.openSettingButton, menu.openExitPanelButton, menu.exitButton, menu.backExitPanelButton })
            {
                button.onClick.AddListener(soundController.RandomSoundClick);
                HoverSound(button);
            }

            var video = Obj("Video", root);
            var videoController = video.AddComponent<VideoPlayerController>();
            videoController.videoPlayer = video.AddComponent<VideoPlayer>();
            videoController.scrollbar = Add<Scrollbar>("ScrollBar", video.transform);
            videoController.scrollbar.transform.localPosition = new Vector3(400, 40, 0);
            ((RectTransform)videoController.scrollbar.transform).sizeDelta = new Vector2(600, 20);
        }
    }
}
