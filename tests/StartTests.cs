/*
 * Drives the Menu and Game scenes through the Play helpers and checks what a player meets at
 * start. The menu's Start button is usable after half a second, the Exit confirmation opens and
 * closes, and Start switches to the Game scene with its singletons alive. Booting Game plays the
 * first cutscene while the clock holds still. Each test calls Start itself, so each begins from
 * its own scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void Menu_loads_the_game_in_the_background_and_Start_activates_it()
        {
            Start("Menu");
            Do("wait 0.5");
            // The half-second wait comes before this check, and the test relies on the button
            // being usable by then.
            Assert.True(Find("Start").GetComponent<Button>().interactable);

            Do("click Exit");
            Assert.True(Active("ExitPanel"));
            Do("click No");
            Assert.False(Active("ExitPanel"));
            Do("click Settings");
            Assert.True(Active("SettingsPanel"));

            // Start is clicked while the Settings panel is still open, so that panel must not
            // block it; the one-second wait lets the scene switch finish before the active scene
            // is read.
            Do("click Start", "wait 1");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            // MenuCanvas being gone shows the menu is not left layered under the Game scene.
            Assert.Null(Find("MenuCanvas"));
            Assert.NotNull(SingletoneManager.instance);
            Assert.Equal(PhaseType.Main, PhaseController.instance.currentPhase);
        }

        [Fact]
        public void Exit_quits()
        {
            Start("Menu");
            Do("click Exit", "click Yes");
            // Quitting is observed through the Engine.QuitRequested flag after Yes, not by the
            // process ending.
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void Boot_shows_each_hunter_from_StreamingAssets_and_starts_day_one_with_the_cutscene()
        {
            Start("Game");
            Do("wait 1");
            Assert.True(ControllerCutscene.instance.isNowPlayCutsene);
            Assert.EndsWith("cutscene1.mp4", ControllerCutscene.instance.mediaPlayer.openedPath);
            Assert.Equal(PhaseType.Main, PhaseController.instance.currentPhase);
            Assert.Equal("День\n1", Text("HUD/Clock/Day"));
            Assert.Equal("0", Text("HUD/Gold/Value"));
            Assert.Equal("0", Text("HUD/Crystals/Value"));

            // Every folder under StreamingAssets/Characters has its data.json parsed, so the
            // expected nicknames and tags come from those files rather than from constants in the
            // test.
            var folders = Directory.GetDirectories(Path.Combine(Application.streamingAssetsPath, "Characters"))
                .Select(d => JsonUtility.FromJson<CharacterRawData>(File.ReadAllText(Path.Combine(d, "data.json")))).ToList();
            for (int i = 1; i <= 3; i++)
            {
                var card = Find("CharactersPanel/Hunter" + i).GetComponent<CharacterUIController>();
                // Single matches each card to its file by the nickname shown, so folder order and
                // card order may differ, but a duplicate nickname or a nickname with no file fails
                // the test.
                var raw = folders.Single(f => f.nickname == Text($"CharactersPanel/Hunter{i}/Nickname"));
                // Only abilities whose parentObject is active count, and their titles must equal
                // the tags in the same order.
                Assert.Equal(raw.tags, card.abilities.Where(a => a.parentObject.activeSelf).Select(a => a.currentSkillData.title));
                Assert.NotNull(card.image.texture);
                Assert.Equal("0", Text($"CharactersPanel/Hunter{i}/Level"));
            }

            // The clock must not move during the first second while the cutscene plays; three
            // seconds later the cutscene has ended and Minutes has advanced.
            float before = Minutes;
            Do("wait 1");
            Assert.Equal(before, Minutes);
            Do("wait 3");
            Assert.False(ControllerCutscene.instance.isNowPlayCutsene);
            Assert.True(Minutes > before);
        }
    }
}
