/*
 * Exercises the game's smaller pieces one behaviour at a time. These include the hunter info
 * panel, a cutscene manager built by hand, the in-game settings menu and its saved volumes, and
 * button sounds. The tests also cover both tutorials, console and editor menu commands, the return
 * to the menu, the menu's video bar and a few small components. Most tests boot the game through
 * Play and assert on scene objects found by path.
 */
using System.IO;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>The info panel, settings, sounds, tutorials, console, menu items and the smaller parts.</summary>
    public class PartsTests
    {

        [Fact]
        public void Hunter_card_opens_the_info_panel_and_skill_icons_show_their_tips()
        {
            Boot();
            var owl = CharacterManager.instance.controllers.First(c => c.data.rawData.nickname == "Сова");
            // PathOf gives the card's scene path, which is used both to click the card and to
            // reach its skill icons.
            var path = PathOf(owl);
            Do($"click {path}");
            Assert.True(Active("CharacterInfoUI/Panel"));
            // The panel lists the skills comma-separated in order, and the description ends with a
            // newline.
            Assert.Equal("Проницательный, Оратор, Неуклюжий", Text("CharacterInfoUI/Panel/Skills"));
            Assert.Equal("Сыщик, любит разговоры, но часто спотыкается.\n", Text("CharacterInfoUI/Panel/Description"));
            Assert.Equal("Сова", Text("CharacterInfoUI/Panel/Hunter/Nickname"));

            // A positive skill's tip shows its SkillsDescription text, while the negative
            // "Неуклюжий" shows only its title.
            Do("enter CharacterInfoUI/Panel/Hunter/Skill1");
            Assert.Equal(SkillsDescription.Skills["Проницательный"], Text("CharacterInfoUI/Panel/Hunter/Skill1/Tip/Text"));
            Do("enter CharacterInfoUI/Panel/Hunter/Skill3");
            Assert.Equal("Неуклюжий", Text("CharacterInfoUI/Panel/Hunter/Skill3/Tip/Text"));
            // Closing the panel leaves no pause window open.
            Do("click CharacterInfoUI/Panel/Close");
            Assert.False(Active("CharacterInfoUI/Panel"));
            Assert.False(WindowManager.instance.isOpenPauseWindow);

            // On the card itself, a tip shows only the skill's title and hides again on exit.
            Do($"enter {path}/Skill1");
            Assert.Equal("Проницательный", Text($"{path}/Skill1/Tip/Text"));
            Do($"exit {path}/Skill1");
            Assert.False(Active($"{path}/Skill1/Tip"));
        }

        [Fact]
        public void CutsceneManager_pauses_at_a_choice_and_plays_the_chosen_next_cutscene()
        {
            Engine.Reset();
            // All three cutscenes reuse one video, and the player's 3 s duration sets the timing.
            var video = Path.Combine(Application.streamingAssetsPath, "Videos", "cutscene1.mp4");
            var go = new GameObject("Cutscenes");
            var player = go.AddComponent<MediaPlayer>();
            player.durationSeconds = 3;
            var ui = go.AddComponent<CutsceneUI>();
            ui.choiceGroup = go.AddComponent<CanvasGroup>();
            ui.choiceAButton = ChoiceButton("A", go, out ui.choiceAText);
            ui.choiceBButton = ChoiceButton("B", go, out ui.choiceBText);
            var manager = go.AddComponent<CutsceneManager>();
            manager.mediaPlayer = player;
            manager.cutsceneUI = ui;
            // A local factory that gives each CutsceneData its own GameObject, a name and the
            // shared video path.
            CutsceneData Data(string name) { var d = new GameObject(name).AddComponent<CutsceneData>(); d.cutsceneName = name; d.videoPath = video; return d; }
            var first = Data("Начало");
            var left = Data("Налево");
            // The choice fires 1 s in and offers the two next scenes.
            first.choices.Add(new CutsceneChoiceEvent { triggerTimeSecond = 1, choiceTextA = "Налево", choiceTextB = "Направо", nextSceneA = left, nextSceneB = Data("Направо") });

            manager.PlayCutscene(first);
            // After 1.2 s, playback is paused on the choice, the choice group is fully shown and
            // both texts are set.
            Do("wait 1.2");
            Assert.False(player.IsPlaying());
            Assert.Equal(1, ui.choiceGroup.alpha);
            Assert.Equal("Налево", ui.choiceAText.text);
            Assert.Equal("Направо", ui.choiceBText.text);

            // Clicking A hides the choices and plays the chosen branch. The 3.5 s wait covers its
            // 3 s length, after which its finish is logged.
            Do("click A");
            Assert.True(player.IsPlaying());
            Assert.Equal(0, ui.choiceGroup.alpha);
            Do("wait 3.5");
            Assert.True(Logged("Cutscene Налево finished."));
        }

        /// <summary>
        /// Builds a named button under the parent and puts a Text on the same object. The Text is
        /// handed back through out so the test can assign it straight into the UI's text field.
        /// </summary>
        static Button ChoiceButton(string name, GameObject parent, out Text text)
        {
            var button = Host.Kit.Button(name, parent.transform);
            text = button.gameObject.AddComponent<Text>();
            return button;
        }

        [Fact]
        public void In_game_menu_stops_the_clock_sets_the_mixer_resets_to_defaults_and_saves_on_close()
        {
            Boot();
            var settings = Get<SettingSoundUI>();
            var mixer = settings.audioMixer;
            // Escape opens the settings panel and stops the clock.
            Do("wait 1", "key Escape");
            Assert.True(Active("HUD/SoundSettings/SettingsPanel"));
            float start = Minutes;
            Do("wait 1");
            Assert.Equal(start, Minutes);

            // With general at 0.5, the defaults give sound 20·log10(0.8 × 0.5) ≈ -7.96 dB and
            // music 20·log10(0.6 × 0.5) ≈ -10.46 dB.
            Do("slide General 0.5");
            Assert.Equal(20 * Mathf.Log10(0.8f * 0.5f), mixer.values["SoundExposed"], 3);
            Assert.Equal(20 * Mathf.Log10(0.6f * 0.5f), mixer.values["MusicExposed"], 3);
            // A zero slider lands on the -80 dB floor.
            Do("slide Music 0");
            Assert.Equal(-80f, mixer.values["MusicExposed"]);
            // Reset puts the sliders back to general 1, sound 0.8 and music 0.6.
            Do("click SettingsPanel/Reset");
            Assert.Equal(new[] { 1f, 0.8f, 0.6f }, new[] { settings.generalVolumeSlider.value, settings.soundVolumeSlider.value, settings.musicVolumeSlider.value });
            // Closing with Escape writes the sound volume to PlayerPrefs, and the clock resumes.
            // The -1 fallback would show a missing key.
            Do("slide Sound 0.25", "key Escape");
            Assert.False(Active("HUD/SoundSettings/SettingsPanel"));
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundVolume", -1));
            Do("wait 0.5");
            Assert.True(Minutes > start);

            Do("click HUD/SettingsButton");
            Assert.True(Active("HUD/SoundSettings/SettingsPanel"));
            // After the return to the menu, that scene's settings slider reads back the saved
            // 0.25.
            Do("click HUD/BackToMenu/BackButton", "wait 0.5");
            Assert.Equal(0.25f, Get<SettingSoundUI>().soundVolumeSlider.value);
        }

        [Fact]
        public void Escape_does_nothing_to_the_menu_while_a_cutscene_plays()
        {
            Start("Game");
            // One second into the Game scene, Escape neither shows the settings panel nor sets the
            // in-game menu flag.
            Do("wait 1", "key Escape");
            Assert.False(Active("HUD/SoundSettings/SettingsPanel"));
            Assert.False(TimeController.instance.isNowOpenInGameMenu);
        }

        [Fact]
        public void Buttons_play_their_hover_and_random_click_sounds()
        {
            Start("Menu");
            Do("enter Settings");
            // The hover source's clip is named after the enum value, so the test matches it
            // through ToString.
            var hover = SoundType.Звук_наведения_на_кнопку_и_на_задания.ToString();
            Assert.Contains(Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None), s => s.isPlaying && s.clip.name == hover);
            Do("click Settings");
            // Each click plays either click1 or click2 on the ClickSound object.
            var click = Find("ClickSound").GetComponent<AudioSource>();
            Assert.True(click.isPlaying);
            Assert.Contains(click.clip.name, new[] { "click1", "click2" });
        }

        [Fact]
        public void Step_tutorial_follows_its_steps_over_their_targets_and_ends()
        {
            Boot();
            // The tutorial begins once the Рынок point gets a task; it shows its overlay and stops
            // the clock.
            Assert.True(WaitUntil(() => Point("Рынок").isHaveTask));
            Assert.True(Active("TutorialManager/TutorialCanvas/Overlay"));
            Assert.Equal("Появилось задание. Нажмите на него.", Text("Overlay/Info/Text"));
            float start = Minutes;
            Do("wait 1");
            Assert.Equal(start, Minutes);

            // The "Map" step has no target image, so it is logged and passed over, and the hover
            // step that follows does not pause.
            Do("click Map/Point1", "click TaskInfoUI/Panel/Close");
            Assert.True(Logged("Target image is null in step: Map"));
            Assert.Equal("Наведите на охотника.", Text("Overlay/Info/Text"));
            Do("wait 1");
            Assert.True(Minutes > start);
            Do("enter CharactersPanel/Hunter1", "wait 1");
            // The clock step waits for Ok. A click on the clock itself leaves the overlay up, and
            // only Ok ends the tutorial.
            Assert.Equal("Часы показывают время дня. Нажмите ОК.", Text("Overlay/Info/Text"));
            Assert.True(Active("Overlay/Info/Ok"));
            Do("click HUD/Clock");
            Assert.True(Active("TutorialManager/TutorialCanvas/Overlay"));
            Do("click Overlay/Info/Ok");
            Assert.False(Active("TutorialManager/TutorialCanvas/Overlay"));
            Assert.True(Logged("Tutorial completed!"));
        }

        [Fact]
        public void Text_tutorial_shows_stops_the_clock_and_closes_after_its_animation()
        {
            Boot();
            newTutorialManager.instance.ShowTutorial("FractionDay2");
            Do("wait 0.1");
            Assert.Equal("В городе появились фракции.", Text("TextTutorial/Panel/Text"));
            float start = Minutes;
            Do("wait 1");
            Assert.Equal(start, Minutes);
            // Close starts an animation. After 0.5 s the panel is still shown but the clock
            // already runs, and by 0.85 s the panel is gone.
            Do("click TextTutorial/Panel/Close", "wait 0.5");
            Assert.True(Active("TextTutorial/Panel"));
            Assert.True(Minutes > start);
            Do("wait 0.35");
            Assert.False(Active("TextTutorial/Panel"));

            // After a tutorial has been closed, a different key still shows its own text.
            newTutorialManager.instance.ShowTutorial("FractionDay2");
            Do("click TextTutorial/Panel/Close", "wait 0.5");
            newTutorialManager.instance.ShowTutorial("ManagementDay2");
            Do("wait 0.5");
            Assert.Equal("Отрицательные черты можно убрать за золото.", Text("TextTutorial/Panel/Text"));
        }

        [Fact]
        public void Console_commands_add_gold_and_crystals_and_speed_the_clock()
        {
            Boot();
            Do("console addgold 500", "console addcrystall 30");
            Assert.Equal("500", Text("HUD/Gold/Value"));
            Assert.Equal("30", Text("HUD/Crystals/Value"));
            // Scale 3 gives about 30 game minutes per second, the same as the speed-up button.
            Do("console gametime.scale 3");
            float start = Minutes;
            Do("wait 1");
            Assert.InRange(Minutes - start, 28f, 32f);
        }

        [Fact]
        public void Back_button_loads_the_menu_and_keeps_one_sound_manager()
        {
            Start("Menu");
            // Starting and then pressing BackButton returns to Menu without the Managers object.
            // Exactly one SoundManager is left after the round trip.
            Do("wait 0.5", "click Start", "wait 1", "click BackButton", "wait 0.5");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.NotNull(Find("MenuCanvas"));
            Assert.Null(Find("Managers"));
            Assert.Single(Object.FindObjectsByType<SoundManager>(FindObjectsSortMode.None));
        }

        [Fact]
        public void Video_scroll_bar_follows_the_video_and_dragging_it_seeks()
        {
            Start("Menu");
            var player = Find("Video").GetComponent<VideoPlayer>();
            var bar = Find("ScrollBar").GetComponent<Scrollbar>();
            Do("wait 1");
            Assert.True(player.isPlaying);
            // The bar tracks frame / frameCount and may trail the video by up to two frames.
            Assert.InRange(bar.value, (player.frame - 2) / (float)player.frameCount, player.frame / (float)player.frameCount);
            Assert.True(bar.value > 0);
            // Dragging to 0.5 seeks to frame 150 and pauses; playback resumes past that frame
            // within 0.5 s.
            Do("slide ScrollBar 0.5");
            Assert.Equal(150, player.frame);
            Assert.False(player.isPlaying);
            Do("wait 0.5");
            Assert.True(player.isPlaying);
            Assert.True(player.frame > 150);
        }

        [Fact]
        public void Editor_menu_items_write_templates_and_change_money_skills_and_phase()
        {
            Boot();
            var character = Path.Combine(Application.streamingAssetsPath, "Characters", "Test.json");
            var task = Path.Combine(Application.streamingAssetsPath, "RandomTasks", "Test.json");
            try
            {
                // Both template writers create Test.json files in StreamingAssets, which are
                // deleted in finally.
                Do("menu CharacterManager CreateTestCharacterData", "menu TaskManager CreateTestRandomTask");
                Assert.Contains("\"nickname\"", File.ReadAllText(character));
                Assert.Contains("\"Gold\"", File.ReadAllText(task));
            }
            finally
            {
                File.Delete(character);
                File.Delete(task);
            }

            Do("menu Gold Add10000", "menu Crystals Add10000");
            Assert.Equal("10000", Text("HUD/Gold/Value"));
            Assert.Equal("10000", Text("HUD/Crystals/Value"));

            var hammer = CharacterManager.instance.controllers.First(c => c.data.rawData.nickname == "Молот");
            // Молот starts with one positive skill. The menu items append a positive and then a
            // negative skill, and the remove items take them away again.
            Do($"menu {PathOf(hammer)} AddRandomPositiveSkill", $"menu {PathOf(hammer)} AddRandomNegativeSkill");
            Assert.Equal(new[] { true, true, false }, hammer.data.skills.Select(s => s.isPositive));
            Do($"menu {PathOf(hammer)} RemoveRandomNegativeSkill", $"menu {PathOf(hammer)} RemoveRandomPositiveSkill");
            Assert.Single(hammer.data.skills);

            // With no task running, the next phase passes through EndMain straight to Managment.
            Do("menu Phase ToNextPhase");
            Assert.True(Logged("Start phase:EndMain"));
            Assert.Equal(PhaseType.Managment, PhaseController.instance.currentPhase);
        }

        [Fact]
        public void Small_parts_hover_target_click_log_timed_log_and_choice_result()
        {
            Boot();
            var hover = new GameObject("Hover");
            var target = new GameObject("Target");
            // The hover script keeps its target hidden until the pointer enters, and hides it
            // again on exit.
            var script = hover.AddComponent<PointerEnterSetAtciveScript>();
            script.target = target;
            hover.AddComponent<TutorialCompleted>();
            // TestDebugLog warns "Awake" when added. It logs "OK" first on a click, and its update
            // error appears twice in 6.1 s.
            hover.AddComponent<TestDebugLog>();
            Assert.True(Logged("[Warning] Awake"));
            Do("wait 0.1");
            Assert.False(target.activeSelf);
            Do("enter Hover");
            Assert.True(target.activeSelf);
            Do("exit Hover");
            Assert.False(target.activeSelf);

            Engine.Log.Clear();
            Do("click Hover");
            Assert.Equal("OK", Engine.Log.First());
            Do("wait 6.1");
            Assert.Equal(2, Engine.Log.Count(l => l == "[Error] Error in update"));

            var image = new Texture2D(1, 1);
            // The result panel shows the given text and holds the very texture object passed in.
            Get<ChoicesPanelUI>().OpenResultPanel("Итог", image);
            Assert.Equal("Итог", Text("ChoiceUI/Result/Text"));
            Assert.Same(image, Find("ChoiceUI/Result/Image").GetComponent<RawImage>().texture);
        }
    }
}
