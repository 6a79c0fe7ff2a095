/*
 * Checks the day-cycle rules by playing the game through the shared Play helpers. Each test boots
 * to a known point, drives the game with scripted Do commands, and then asserts the phase, clock,
 * money, skills and mixer values held by the shared singletons. Phase order is read back from
 * Engine.Log. The shop test calls ManagementUI methods directly, so a refused purchase shows up as
 * an unchanged count.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>The rules that the day cycle, the management screen and the story cutscenes rest on.</summary>
    public class DayRulesTests
    {
        [Fact]
        public void Phases_follow_their_order_and_a_day_without_cutscene_goes_straight_to_the_next()
        {
            Boot();
            PassFirstTask();
            // 3 * 1440 - 1 = 4319 puts the clock one game minute before a multiple of 1440. The
            // 0.3 s wait, about 3 game minutes at the normal rate, therefore crosses midnight with
            // no task running.
            TimeController.instance.day = 2;
            TimeController.instance.gameTimeMinutes = 3 * 1440 - 1;
            Engine.Log.Clear();
            Do("wait 0.3");
            Assert.Equal(PhaseType.Managment, PhaseController.instance.currentPhase);
            Do("click EndManagement");
            Assert.Equal(PhaseType.Main, PhaseController.instance.currentPhase);
            Assert.Equal(3, TimeController.instance.day);
            // Substring(12) drops the twelve characters of "Start phase:", leaving only the phase
            // name.
            var phases = Engine.Log.Where(l => l.StartsWith("Start phase:")).Select(l => l.Substring(12));
            // One click on EndManagement carries the day through Story, EndDay and StartDay into
            // Main with no further input.
            Assert.Equal(new[] { "EndMain", "Managment", "Story", "EndDay", "StartDay", "Main" }, phases);
            Assert.True(Active("HUD/Phase/MainVisual"));
            Assert.False(Active("HUD/Phase/ManagmentVisual"));
        }

        [Fact]
        public void EndMain_waits_for_the_running_task_its_popup_and_the_result_panel()
        {
            Boot();
            PassFirstTask();
            Do("click Map/Point1", "click CharactersPanel/Hunter1", "click StartTask", "click HUD/Phase/NextPhase", "wait 0.5");
            Assert.Equal(PhaseType.EndMain, PhaseController.instance.currentPhase);
            // The flag stays raised while EndMain waits for the running task and is cleared once
            // the phase moves on.
            Assert.True(TimeController.instance.isWasEndTaskAfterEndDay);
            Assert.True(WaitUntil(() => PopupManager.instance.IsHaveAnyPopup(), 30));
            Do("wait 0.5");
            Assert.Equal(PhaseType.EndMain, PhaseController.instance.currentPhase);
            // Closing the popup alone keeps EndMain; only Resume on the result panel lets the
            // phase advance.
            Do("click Popups/Popup(Clone)", "wait 0.5");
            Assert.Equal(PhaseType.EndMain, PhaseController.instance.currentPhase);
            Do("click Resume", "wait 0.2");
            Assert.Equal(PhaseType.Managment, PhaseController.instance.currentPhase);
            Assert.False(TimeController.instance.isWasEndTaskAfterEndDay);
        }

        [Fact]
        public void Shop_charges_gold_or_crystals_and_refuses_without_money_or_room()
        {
            ToManagement();
            var ui = Get<ManagementUI>();
            var hunter = DayTests.Select("Молот");
            var orator = TagManager.instance.GetSkillByTitle("Оратор");
            // Refused with no crystals, so the hunter keeps his one starting skill; with 150
            // crystals the next try costs 100 and leaves 50.
            ui.BuySkill(orator);
            Assert.Single(hunter.skills);
            CrystallController.instance.AddValue(150);
            ui.BuySkill(orator);
            Assert.Equal(50, CrystallController.instance.Value);
            Assert.Contains(orator, hunter.skills);
            Assert.Null(Find("Shop/Buy11"));

            // The true variant spends the last 50 crystals on a positive skill from the magical
            // tags. The false variant below adds nothing while no gold is held.
            ui.AddRandomSkill(true, 50);
            Assert.Equal(0, CrystallController.instance.Value);
            Assert.Equal(3, hunter.skills.Count);
            Assert.Contains(TagManager.instance.magicalTags, t => t.positiveSkill == hunter.skills[2]);
            ui.AddRandomSkill(false, 50);
            Assert.Equal(3, hunter.skills.Count);

            // Without gold the trait stays. With exactly 345 the first skill goes, and both the
            // balance and the panel's gold text fall to 0.
            ui.FreeNegariveAbility(hunter.skills[0]);
            Assert.Equal(3, hunter.skills.Count);
            GoldController.instance.AddValue(345);
            ui.FreeNegariveAbility(hunter.skills[0]);
            Assert.Equal(0, GoldController.instance.Value);
            Assert.Equal(2, hunter.skills.Count);
            Assert.Equal("0", Text("Management/Panel/Gold"));

            ui.AddRandomSkill(false, 50);
            Assert.Equal(2, hunter.skills.Count);
        }

        [Fact]
        public void Shop_sells_when_the_roster_holds_one_hunter()
        {
            Boot();
            PassFirstTask();
            // RemoveRange(1, 2) drops the second and third controllers, leaving a roster of one.
            CharacterManager.instance.controllers.RemoveRange(1, 2);
            Do("console addgold 500", "console gametime.scale 100");
            Assert.True(WaitUntil(() => PhaseController.instance.currentPhase == PhaseType.Managment));
            Do("click TextTutorial/Panel/Close", "click Shop/Buy2");
            // Buy2 costs 100 of the 500 gold and gives the only hunter "Живучий".
            Assert.Equal(400, GoldController.instance.Value);
            Assert.Contains(CharacterManager.instance.controllers[0].data.skills, s => s.title == "Живучий");
        }

        [Fact]
        public void Choice_cutscene_holds_its_last_frame_the_second_button_plays_its_own_follow_up_and_volume_comes_back()
        {
            Boot();
            var cutscene = ControllerCutscene.instance;
            var mixer = cutscene.soundUI.audioMixer;
            float sound = mixer.values["SoundExposed"], music = mixer.values["MusicExposed"];
            // While this cutscene plays, the music sits at the -80 dB floor.
            Do("menu Cutscene 2 катсцена", "wait 0.2");
            Assert.True(cutscene.isSelect);
            Assert.Equal(-80f, mixer.values["MusicExposed"]);
            // When the choice buttons appear, the cutscene still counts as playing behind the
            // black backdrop, but the music is already back.
            Assert.True(WaitUntil(() => Active("Cutscene/ChoiceB"), 5));
            Assert.True(cutscene.isNowPlayCutsene);
            Assert.True(Active("Cutscene/Black"));
            Assert.Equal(music, mixer.values["MusicExposed"]);

            // Choosing B opens choice_b.mp4, hides button A and mutes sound until the clip ends.
            // After that the backdrop goes and both volumes return to the saved values.
            Do("wait 0.3", "click Cutscene/ChoiceB", "wait 0.2");
            Assert.EndsWith("choice_b.mp4", cutscene.mediaPlayer.openedPath);
            Assert.False(Active("Cutscene/ChoiceA"));
            Assert.Equal(-80f, mixer.values["SoundExposed"]);
            Assert.True(WaitUntil(() => !cutscene.isNowPlayCutsene, 5));
            Assert.False(Active("Cutscene/Black"));
            Assert.Equal(sound, mixer.values["SoundExposed"]);
            Assert.Equal(music, mixer.values["MusicExposed"]);
        }
    }
}
