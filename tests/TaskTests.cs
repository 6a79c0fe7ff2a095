/*
 * Plays whole task flows by clicking through the booted Game scene. A story task appears on the
 * Рынок point at its set time, and random tasks appear on other points and then expire. Hunters
 * fill the slots, and the task passes through its three statuses. A choice panel pauses the clock,
 * and a won task pays its rewards and shows the end panel. Map/Point1 is the Рынок point in these
 * tests, and Row finds a running task by its point's place title.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    public class TaskTests
    {
        /// <summary>
        /// First throws when no running task has that place, so Row is only used after StartTask.
        /// </summary>
        static TaskInProgress Row(string place) => TaskManager.instance.tasksInProgress.First(t => t.taskOnMapController.titlePlace == place);

        /// <summary>
        /// Waits for the Рынок task, opens it, then clicks the hunters by their 1-based card
        /// numbers before StartTask.
        /// </summary>
        static void SendToMerchant(params int[] hunters)
        {
            Assert.True(WaitUntil(() => Point("Рынок").isHaveTask));
            Do("click Map/Point1");
            foreach (var i in hunters) Do("click CharactersPanel/Hunter" + i);
            Do("click StartTask");
        }

        [Fact]
        public void Story_task_appears_at_its_time_on_its_point_and_random_tasks_come_and_go()
        {
            Boot();
            // Waits with a limit of 20 for the story task, which must not appear before minute
            // 540, that is 9:00.
            Assert.True(WaitUntil(() => Point("Рынок").isHaveTask, 20));
            Assert.True(Minutes >= 540);
            Assert.Equal("Пропавший торговец", Text("Map/Point1/Panel/Header/Title"));
            // The first tutorial step targets the Рынок point's object.
            Assert.Same(Point("Рынок").gameObject, TutorialManager.instance.tutorialSteps[0].targetImage);

            Assert.True(WaitUntil(() => TaskManager.instance.taskOnMapControllers.Any(p => p.isHaveTask && p.data.type == TaskType.random)));
            var random = TaskManager.instance.taskOnMapControllers.First(p => p.isHaveTask && p.data.type == TaskType.random);
            Assert.NotEqual("Рынок", random.titlePlace);
            Assert.True(random.panel.activeSelf);
            // A random task must leave its point on its own within the limit of 70, and its panel
            // hides with it.
            Assert.True(WaitUntil(() => !random.isHaveTask, 70));
            Assert.False(random.panel.activeSelf);
        }

        [Fact]
        public void Sending_hunters_fills_the_slots_and_runs_the_task_through_its_three_phases()
        {
            Boot();
            Assert.True(WaitUntil(() => Point("Рынок").isHaveTask));
            Do("click Map/Point1");
            Assert.Equal("Пропавший торговец", Text("TaskInfoUI/Panel/Title"));
            var start = Find("StartTask").GetComponent<Button>();
            Assert.False(start.interactable);

            var cards = CharacterManager.instance.controllers;
            // The second click on Hunter1 adds no duplicate, so only two slots fill; emptying
            // Slot1 then moves Hunter2 up into the first slot.
            Do("click CharactersPanel/Hunter1", "click CharactersPanel/Hunter1", "click CharactersPanel/Hunter2");
            var slots = TaskInfoPanelController.Instance.ui.charactersList;
            Assert.Equal(new[] { true, true, false }, slots.Select(s => s.isHaveData));
            Do("click TaskInfoUI/Panel/Slot1");
            Assert.Equal(new[] { true, false, false }, slots.Select(s => s.isHaveData));
            Assert.Same(cards[1].data, slots[0].characterUI.data);
            // Start was not usable with every slot empty and is once a slot holds a hunter.
            Assert.True(start.interactable);

            Do("click StartTask");
            Assert.False(Active("TaskInfoUI/Panel"));
            Assert.Equal("В пути", Text("TasksInProgress/TaskRow(Clone)/Status"));
            Assert.True(cards[1].data.isNowInTask);
            // A hunter out on a task is drawn with darkImageColor and turns white again once the
            // result popup shows.
            Assert.Equal(cards[1].darkImageColor, cards[1].image.color);
            // The three statuses must appear in this order, each one waited for after the one
            // before.
            Assert.True(WaitUntil(() => Text("TasksInProgress/TaskRow(Clone)/Status") == "На месте"));
            Assert.True(WaitUntil(() => Text("TasksInProgress/TaskRow(Clone)/Status") == "Возвращается"));
            Assert.True(WaitUntil(() => PopupManager.instance.IsHaveAnyPopup()));
            Assert.False(cards[1].data.isNowInTask);
            Assert.Equal(Color.white, cards[1].image.color);
        }

        [Fact]
        public void Choice_opens_halfway_on_site_records_the_option_and_stops_the_clock()
        {
            Boot();
            Assert.True(WaitUntil(() => Point("Рынок").isHaveTask));
            Do("wait 1", "click Map/Point1", "click TaskInfoUI/Panel/Close");
            Assert.True(WaitUntil(() => Point("Порт").isHaveTask));
            Assert.Equal("Шум в порту", Point("Порт").data.name);
            Do("click Map/Point2", "click CharactersPanel/Hunter1", "click StartTask");
            var task = Row("Порт");

            Assert.True(WaitUntil(() => Active("ChoiceUI/Panel")));
            // The choice panel opens while leftTime is between 4.5 and 5.
            Assert.InRange(task.leftTime, 4.5f, 5f);
            Assert.Equal("Шум в порту", Text("ChoiceUI/Panel/Title"));
            Assert.Equal("В трюме кто-то есть. Что делать?", Text("ChoiceUI/Panel/Text"));
            Assert.Equal(new[] { "Ворваться", "Выждать", "Позвать стражу" }, Enumerable.Range(1, 3).Select(i => Text($"ChoiceUI/Panel/Option{i}/Text")));
            // With the choice open, a one-second wait must leave Minutes unchanged; picking the
            // second option records index 1 and closes the panel, and then the clock runs again.
            float minutes = Minutes;
            Do("wait 1");
            Assert.Equal(minutes, Minutes);

            Do("click ChoiceUI/Panel/Option2");
            Assert.Equal(1, task.taskData.choices[0].selectedIndex);
            Assert.False(Active("ChoiceUI/Panel"));
            Do("wait 1");
            Assert.True(Minutes > minutes);
        }

        [Fact]
        public void Won_task_pays_gold_xp_and_skill_and_shows_the_result_panel()
        {
            Boot();
            var hunters = CharacterManager.instance.data;
            // Skills are summed over all hunters before sending, so the single reward skill shows
            // as exactly one more.
            int skillsBefore = hunters.Sum(h => h.skills.Count);
            SendToMerchant(1, 2, 3);
            Assert.True(WaitUntil(() => PopupManager.instance.IsHaveAnyPopup()));
            Assert.Equal("150", Text("HUD/Gold/Value"));
            Assert.Equal(skillsBefore + 1, hunters.Sum(h => h.skills.Count));
            Assert.Contains(hunters, h => h.skills.Any(s => s.title == "Акробат"));

            // A short wait comes before clicking the popup, which opens the end panel with the
            // result.
            Do("wait 0.1", "click Popups/Popup(Clone)");
            Assert.False(PopupManager.instance.IsHaveAnyPopup());
            Assert.Equal("Задание выполнено", Text("EndTaskInfoUI/Panel/Title"));
            Assert.Equal("+ 150 золота\n", Text("EndTaskInfoUI/Panel/Reward/Text"));
            Assert.Equal("+60", Text("EndTaskInfoUI/Panel/Hunters/Hunter1/Content/XP"));
            Assert.True(Active("EndTaskInfoUI/Panel/NewSkill/Portrait"));
            Assert.True(Active("EndTaskInfoUI/Panel/NewSkill/PhysicIcon"));
            // Clearing infoCharactersAddSkills and reopening the panel checks that the new-skill
            // text stays hidden when no skill was given.
            EndTaskInfoPanelController.Instance.currentTask.infoCharactersAddSkills.Clear();
            EndTaskInfoPanelController.Instance.Open(EndTaskInfoPanelController.Instance.currentTask);
            Assert.False(Active("EndTaskInfoUI/Panel/NewSkill/Text"));

            Do("wait 1");
            // All three hunters hold 60 XP, matching the +60 shown; Resume closes the panel and
            // leaves tasksInProgress empty.
            Assert.All(hunters, h => Assert.Equal(60, h.currentXP));
            Do("click Resume");
            Assert.False(Active("EndTaskInfoUI/Panel"));
            Assert.Empty(TaskManager.instance.tasksInProgress);
        }
    }
}
