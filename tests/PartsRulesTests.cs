/*
 * Checks smaller systems in isolation: the settings screen's decibel mapping and its defaults
 * file, the SoundManager pool, the step tutorial's flow, and WindowManager's hold on the clock.
 * The test that edits files on disk puts them back in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>The rules that the settings, sounds, tutorials and windows rest on.</summary>
    public class PartsRulesTests
    {
        [Fact]
        public void Volume_is_sound_or_music_times_general_in_decibels_with_a_floor_and_defaults_come_from_the_settings_file()
        {
            var file = Path.Combine(Application.streamingAssetsPath, "AudioSettings", "default.json");
            var meta = file + ".meta";
            // The defaults file is kept here and restored in finally, and the .meta written below
            // is deleted there too.
            var original = File.ReadAllText(file);
            try
            {
                Start("Menu");
                var settings = Get<SettingSoundUI>();
                var mixer = settings.audioMixer;
                // The defaults are sound 0.8 and general 1, so SoundExposed is 20·log10(0.8) ≈
                // -1.94 dB.
                Assert.Equal(20 * Mathf.Log10(0.8f), mixer.values["SoundExposed"], 3);
                // A product of sound and general equal to 0.0001 gives the -80 dB floor, while
                // 0.001 gives -60 dB.
                settings.SetGeneralVolume(0.0001f / 0.8f);
                Assert.Equal(-80f, mixer.values["SoundExposed"]);
                settings.SetGeneralVolume(0.001f / 0.8f);
                Assert.Equal(-60f, mixer.values["SoundExposed"], 2);

                // The file holds percentages, so 50, 25 and 40 load as 0.5, 0.25 and 0.4 on Reset;
                // the non-JSON .meta beside it does not get in the way.
                File.WriteAllText(file, "{\"SoundVolume\":50,\"MusicVolume\":25,\"GeneralVolume\":40}");
                File.WriteAllText(meta, "not json");
                Do("click Settings", "click SettingsPanel/Reset");
                Assert.Equal(new[] { 0.4f, 0.5f, 0.25f }, new[] { settings.generalVolume, settings.soundVolume, settings.musicVolume });
                // Music becomes 20·log10(0.25 × 0.4) = 20·log10(0.1) = -20 dB.
                Assert.Equal(20 * Mathf.Log10(0.25f * 0.4f), mixer.values["MusicExposed"], 3);
            }
            finally
            {
                File.WriteAllText(file, original);
                File.Delete(meta);
            }
        }

        [Fact]
        public void Sound_manager_plays_from_its_pool_falls_back_to_a_temporary_source_and_refills_the_pool()
        {
            Engine.Reset();
            var go = new GameObject("Sounds");
            // The component is added while inactive, so poolSize and config are set before Unity
            // runs its Awake on activation.
            go.SetActive(false);
            var manager = go.AddComponent<SoundManager>();
            manager.poolSize = 2;
            manager.config = ScriptableObject.CreateInstance<SoundConfig>();
            var clip = AudioClip.Create("ding", 4410, 1, 44100, false);
            manager.config.sounds.Add(new SoundConfig.SoundEntry { type = SoundType.Звук_покупки_навыка, clip = clip, volume = 0.5f });
            manager.config.sounds.Add(new SoundConfig.SoundEntry { type = SoundType.Звук_сброса_всех_навыков, clip = clip, loop = true });
            go.SetActive(true);
            Assert.Same(manager, SoundManager.Instance);

            // Three plays meet a pool of two. Both pooled sources play at the entry's 0.5 volume,
            // and the third goes to a TempAudio child as a one-shot and logs that the pool is
            // empty.
            for (int i = 0; i < 3; i++) manager.PlaySound(SoundType.Звук_покупки_навыка);
            var pooled = go.transform.Find("AudioSources");
            Assert.All(Enumerable.Range(0, 2).Select(i => pooled.GetChild(i).GetComponent<AudioSource>()), s => { Assert.True(s.isPlaying); Assert.Equal(0.5f, s.volume); });
            var temp = pooled.Find("TempAudio").GetComponent<AudioSource>();
            Assert.Same(clip, temp.lastOneShot);
            Assert.True(Logged("Audio Pool пустой"));

            manager.PlaySound(SoundType.Звук_окончания_дня);
            Assert.True(Logged("not found in config"));

            // The clip is 4410 samples at 44100 Hz, which is 0.1 s. After 0.3 s the temporary
            // source is gone, the pooled sources are back with their clip cleared, and the next
            // play finds a free source.
            Do("wait 0.3");
            Assert.Null(pooled.Find("TempAudio"));
            Assert.Null(pooled.GetChild(0).GetComponent<AudioSource>().clip);
            Engine.Log.Clear();
            manager.PlaySound(SoundType.Звук_покупки_навыка, 0.2f);
            Assert.False(Logged("Audio Pool пустой"));
            Assert.Equal(2, pooled.childCount);

            // The looping entry is still playing on a pooled source well past the 0.1 s clip
            // length.
            manager.PlaySound(SoundType.Звук_сброса_всех_навыков);
            Do("wait 0.3");
            Assert.Contains(Enumerable.Range(0, 2).Select(i => pooled.GetChild(i).GetComponent<AudioSource>()), s => s.loop && s.isPlaying && s.clip == clip);

            // A second SoundManager is destroyed and Instance stays the first; == null uses
            // Unity's check for destroyed objects.
            var second = new GameObject("Second").AddComponent<SoundManager>();
            Do("wait 0.1");
            Assert.True(second == null);
            Assert.Same(manager, SoundManager.Instance);
        }

        [Fact]
        public void Step_tutorial_skips_steps_without_target_pauses_only_on_pausing_steps_and_ignores_other_clicks()
        {
            Boot();
            var tutorial = TutorialManager.instance;
            var gold = GoldController.instance.gameObject;
            var crystals = CrystallController.instance.gameObject;
            // The first step has no target and is skipped, so the tutorial starts on the pausing
            // Gold step at index 1.
            tutorial.tutorialSteps = new List<TutorialStep>
            {
                new TutorialStep { stepName = "Nothing" },
                new TutorialStep { stepName = "Gold", targetImage = gold, isPause = true },
                new TutorialStep { stepName = "Crystals", targetImage = crystals },
            };
            tutorial.StartTutorial();
            Assert.Equal(1, tutorial.currentStepIndex);
            Assert.True(tutorial.isPauseFromTutorial);
            // A click on the target right after the step starts does not advance. A second later,
            // a click elsewhere is ignored, and one on Gold moves to the non-pausing step.
            Do("click HUD/Gold");
            Assert.Equal(1, tutorial.currentStepIndex);

            Do("wait 1", "click HUD/Crystals");
            Assert.Equal(1, tutorial.currentStepIndex);
            Do("click HUD/Gold");
            Assert.Equal(2, tutorial.currentStepIndex);
            Assert.False(tutorial.isPauseFromTutorial);

            // Restarting pauses again, and SkipTutorial lifts the pause. With isOnTutorial false,
            // StartTutorial still lands on index 1.
            tutorial.StartTutorial();
            Assert.True(tutorial.isPauseFromTutorial);
            tutorial.SkipTutorial();
            Assert.False(tutorial.isPauseFromTutorial);

            tutorial.isOnTutorial = false;
            tutorial.StartTutorial();
            Assert.Equal(1, tutorial.currentStepIndex);
        }

        [Fact]
        public void Clock_stays_stopped_while_any_window_is_open()
        {
            Boot();
            var windows = WindowManager.instance;
            // The clock stays stopped while B is open even after A closes, and it runs once B
            // closes. Closing a name never opened logs an error.
            windows.Open("A");
            windows.Open("B");
            windows.Close("A");
            float start = Minutes;
            Do("wait 0.5");
            Assert.Equal(start, Minutes);
            windows.Close("B");
            Do("wait 0.5");
            Assert.True(Minutes > start);
            windows.Close("C");
            Assert.True(Logged("[Error] WTF?"));
        }
    }
}
