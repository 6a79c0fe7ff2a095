/*
 * Plays a day as a player would, from the running clock through the shop to the story cutscenes,
 * and asserts what the HUD, management panel, mixer and phase controller show at each step. Hunter
 * and Select read and move the management screen's selection. DayRulesTests also uses Select to
 * pick a hunter before shopping.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    public class DayTests
    {
        /// <summary>
        /// Returns the nickname of the hunter that many places from the selected one in the
        /// controller list; for example, -1 gives the previous hunter. An index past either end of
        /// the list throws.
        /// </summary>
        static string Hunter(int offset)
        {
            var ui = Get<ManagementUI>();
            var controllers = CharacterManager.instance.controllers;
            return controllers[controllers.IndexOf(ui.selectedCharacterUIController) + offset].data.rawData.nickname;
        }

        /// <summary>Moves the management screen to the hunter with that nickname with the back and next buttons.</summary>
        internal static CharacterData Select(string nickname)
        {
            // Rewinds to the first controller before stepping forward, so the search starts from
            // the same place wherever the selection was.
            var ui = Get<ManagementUI>();
            while (ui.selectedCharacterUIController != CharacterManager.instance.controllers[0]) Do("click Management/Panel/Back");
            while (ui.selectedCharacter.rawData.nickname != nickname) Do("click Management/Panel/Next");
            return ui.selectedCharacter;
        }

        [Fact]
        public void Clock_runs_speeds_up_stops_for_windows_and_midnight_ends_the_day_after_running_tasks()
        {
            Boot();
            float start = Minutes;
            Do("wait 1");
            // One real second gives about 10 game minutes; the range allows for frame timing.
            Assert.InRange(Minutes - start, 9.4f, 10.6f);
            // The dial empties over a day as fillAmount = 1 - (minutes of day) / 1440, so at 360
            // minutes it reads 0.75.
            Assert.Equal(1 - Minutes % 1440 / 60 / 24, Find("HUD/Clock/Dial").GetComponent<UnityEngine.UI.Image>().fillAmount, 2);
            // The sun turns 0.25° per game minute from -90°, so at 720 minutes x is 90°.
            Assert.Equal(Minutes % 1440 / 4f - 90, Get<SunPositionController>().sun.localEulerAngles.x, 0);

            // Speed-up sets Time.timeScale to 3 and swaps its button for NormalSpeed, giving about
            // 30 game minutes per second.
            Do("click HUD/Clock/SpeedUp");
            Assert.Equal(3, Time.timeScale);
            Assert.True(Active("HUD/Clock/NormalSpeed"));
            start = Minutes;
            Do("wait 1");
            Assert.InRange(Minutes - start, 28f, 32f);
            Do("click HUD/Clock/NormalSpeed");
            Assert.Equal(1, Time.timeScale);

            // The settings window and the hunter info panel each stop the clock, and closing the
            // info panel starts it again.
            Do("click HUD/SettingsButton");
            start = Minutes;
            Do("wait 1");
            Assert.Equal(start, Minutes);
            Do("click HUD/SoundSettings/SettingsPanel/Back", "click CharactersPanel/Hunter1");
            start = Minutes;
            Do("wait 1");
            Assert.Equal(start, Minutes);
            Do("click CharacterInfoUI/Panel/Close", "wait 1");
            Assert.True(Minutes > start);

            PassFirstTask();
            // Scale 100 brings midnight within the 5 s wait while the task still runs.
            Do("click Map/Point1", "click CharactersPanel/Hunter1", "click StartTask", "console gametime.scale 100");
            Assert.True(WaitUntil(() => PhaseController.instance.currentPhase == PhaseType.EndMain, 5));
            Assert.Equal("Завершение фазы действий, ожидание выполнения задания после окончания рабочего дня", Text("HUD/Phase/Title"));
            Assert.False(Point("Порт").isHaveTask);
            Assert.True(WaitUntil(() => PopupManager.instance.IsHaveAnyPopup(), 30));
            // The popup alone does not end EndMain; Resume does, and the clock then stays still
            // through management until NextPhase leads to Story.
            Do("wait 1", "click Popups/Popup(Clone)", "wait 1");
            Assert.Equal(PhaseType.EndMain, PhaseController.instance.currentPhase);
            Do("click Resume", "wait 0.2");
            Assert.Equal(PhaseType.Managment, PhaseController.instance.currentPhase);
            Assert.True(Active("ManagementPanel/Management/Panel"));
            start = Minutes;
            Do("wait 1");
            Assert.Equal(start, Minutes);

            Do("click HUD/Phase/NextPhase");
            Assert.Equal(PhaseType.Story, PhaseController.instance.currentPhase);
        }

        [Fact]
        public void Management_moves_through_hunters_buys_skills_and_removes_a_negative_trait()
        {
            ToManagement();
            // The first management visit opens a text tutorial, and the first Next replaces it
            // with a second one. With the first hunter selected, the title shows a tab in place of
            // a previous name.
            Assert.Equal("Между днями можно покупать навыки охотникам.", Text("TextTutorial/Panel/Text"));
            Assert.Equal($"\t - {Hunter(0)} - {Hunter(1)}", Text("Management/Panel/Title"));
            Do("click TextTutorial/Panel/Close", "click Management/Panel/Next");
            Assert.Equal($"{Hunter(-1)} - {Hunter(0)} - {Hunter(1)}", Text("Management/Panel/Title"));
            Assert.Equal("Кнопками по краям листайте охотников.", Text("TextTutorial/Panel/Text"));
            Do("click Management/Panel/Back");
            Assert.Equal($"\t - {Hunter(0)} - {Hunter(1)}", Text("Management/Panel/Title"));

            var hammer = Select("Молот");
            // Buy2 is refused without gold. With 500 gold it costs 100, adds "Живучий" as the
            // second skill, and its button disappears.
            Do("click Shop/Buy2");
            Assert.Single(hammer.skills);
            Do("console addgold 500", "click Shop/Buy2");
            Assert.Equal(400, GoldController.instance.Value);
            Assert.Equal("Живучий", hammer.skills[1].title);
            Assert.Null(Find("Shop/Buy2"));
            // Buy1 costs 50 and adds a random positive skill from the physical tags. Buy3 then
            // changes neither the balance nor the skills.
            Do("click Shop/Buy1");
            Assert.Equal(350, GoldController.instance.Value);
            Assert.Equal(3, hammer.skills.Count);
            Assert.Contains(TagManager.instance.physycalTags, t => t.positiveSkill == hammer.skills[2]);
            Do("click Shop/Buy3");
            Assert.Equal(350, GoldController.instance.Value);
            Assert.Equal(3, hammer.skills.Count);

            var owl = Select("Сова");
            // The third slot of Сова holds "Неуклюжий". Its Info button opens FreeAbility, and
            // Apply removes the trait for 345 gold, taking the balance from 350 to 5.
            Do("click SkillSlot3/Info");
            Assert.True(Active("FreeAbility"));
            Do("click FreeAbility/Apply");
            Assert.Equal(5, GoldController.instance.Value);
            Assert.DoesNotContain(owl.skills, s => s.title == "Неуклюжий");

            Do("click EndManagement");
            Assert.Equal(PhaseType.Story, PhaseController.instance.currentPhase);
            Assert.False(Active("Management/Panel"));
        }

        [Fact]
        public void Story_cutscenes_branch_on_day_one_play_the_third_on_day_two_and_mute_sound_meanwhile()
        {
            ToManagement();
            var cutscene = ControllerCutscene.instance;
            var mixer = cutscene.soundUI.audioMixer;
            float sound = mixer.values["SoundExposed"];
            // On day 1, ending management plays choice.mp4 with sound and music both at -80 dB.
            Do("click TextTutorial/Panel/Close", "click EndManagement", "wait 0.5");
            Assert.EndsWith("choice.mp4", cutscene.mediaPlayer.openedPath);
            Assert.True(cutscene.isNowPlayCutsene);
            Assert.Equal(-80f, mixer.values["SoundExposed"]);
            Assert.Equal(-80f, mixer.values["MusicExposed"]);

            // Escape skips to the end of the clip. The player pauses within 0.05–0.2 s of the
            // clip's end, both choice buttons show, sound is restored, and the phase stays Story
            // until a choice is made.
            Do("key Escape", "wait 0.3");
            Assert.True(Active("Cutscene/ChoiceA"));
            Assert.True(Active("Cutscene/ChoiceB"));
            Assert.Equal(sound, mixer.values["SoundExposed"]);
            Assert.False(cutscene.mediaPlayer.IsPlaying());
            Assert.InRange(cutscene.mediaPlayer.GetCurrentTime(), cutscene.mediaPlayer.GetDuration() - 0.2, cutscene.mediaPlayer.GetDuration() - 0.05);
            Assert.Equal(PhaseType.Story, PhaseController.instance.currentPhase);

            // Choice A plays choice_a.mp4, after which the game reaches Main on day 2.
            Do("click Cutscene/ChoiceA", "wait 0.5");
            Assert.EndsWith("choice_a.mp4", cutscene.mediaPlayer.openedPath);
            Assert.True(WaitUntil(() => PhaseController.instance.currentPhase == PhaseType.Main, 5));
            Assert.Equal("День\n2", Text("HUD/Clock/Day"));
            Assert.Equal(sound, mixer.values["SoundExposed"]);

            Do("console gametime.scale 100");
            Assert.True(WaitUntil(() => PhaseController.instance.currentPhase == PhaseType.Managment));
            Assert.Equal("Отрицательные черты можно убрать за золото.", Text("TextTutorial/Panel/Text"));
            // On day 2, ending management plays cutscene3.mp4, which has no choice. Escape ends it
            // outright without opening the settings panel, landing in Main on day 3 with sound
            // back.
            Do("click TextTutorial/Panel/Close", "click EndManagement", "wait 0.5");
            Assert.EndsWith("cutscene3.mp4", cutscene.mediaPlayer.openedPath);
            Do("key Escape", "wait 0.2");
            Assert.False(cutscene.isNowPlayCutsene);
            Assert.False(Active("HUD/SoundSettings/SettingsPanel"));
            Assert.Equal(PhaseType.Main, PhaseController.instance.currentPhase);
            Assert.Equal("День\n3", Text("HUD/Clock/Day"));
            Assert.Equal(sound, mixer.values["SoundExposed"]);
        }
    }
}
