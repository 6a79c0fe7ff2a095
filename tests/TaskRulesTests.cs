/*
 * Checks the rules for sending hunters on a task and judging its result, on a Game scene booted by
 * the constructor. Task builds a task from hand-written JSON, Run loads it onto the Таверна point
 * and wraps it in a TaskInProgress with its own UI row, and Hunter overwrites a stored hunter's
 * level and skills in place. Random.InitState fixes the roll wherever the outcome would otherwise
 * vary, and difficulty 1000 is used to reach a critical loss.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>The rules that sending hunters and a task's result rest on, on the booted Game scene.</summary>
    public class TaskRulesTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test method, so Boot runs before each test.
        /// </summary>
        public TaskRulesTests() => Boot();

        /// <summary>
        /// The tags, positive and negative arguments are spliced in as raw JSON array contents, so
        /// callers pass already-quoted strings such as "\"Бой\"". Every task pays 70 gold, 5
        /// crystals and 30 exp, which the reward test checks, and the negative skill defaults to
        /// Трус.
        /// </summary>
        static TaskData Task(int difficulty, string tags = "", string positive = "", string negative = "\"Трус\"") =>
            new TaskData(JsonUtility.FromJson<StoryTaskRawData>(
                $"{{\"Name\":\"Проверка\",\"Difficulty\":{difficulty},\"Tags\":[{tags}],\"ResultPositiveSkill\":[{positive}]," +
                $"\"ResultNegativeSkill\":[{negative}],\"DayTimeActivate\":\"0:23:00\",\"Gold\":70,\"Crystall\":5,\"Exp\":30}}"));

        /// <summary>
        /// Init loads the data onto the Таверна point, and the TaskInProgress gets its own UI row,
        /// so results and rewards can be computed without clicking through the map. The hunters
        /// array is copied into a new list.
        /// </summary>
        static TaskInProgress Run(TaskData data, params CharacterData[] hunters)
        {
            var point = Point("Таверна");
            point.Init(data);
            return new TaskInProgress
            {
                taskOnMapController = point, characterData = hunters.ToList(), taskData = data,
                taskInProgressUI = TaskInProgressUIManager.Instance.CreateNewTaskInProgress(),
            };
        }

        static SkillData Skill(string title) => TagManager.instance.GetSkillByTitle(title);

        /// <summary>
        /// The CharacterData held by CharacterManager is changed itself, not a copy, so the game
        /// sees the new level and skills; skill titles are resolved through GetSkillByTitle.
        /// </summary>
        static CharacterData Hunter(int index, int level, params string[] skills)
        {
            var hunter = CharacterManager.instance.data[index];
            hunter.level = level;
            hunter.skills = skills.Select(Skill).ToList();
            return hunter;
        }

        [Fact]
        public void Result_follows_the_roll_levels_and_matching_or_opposing_skills()
        {
            // Difficulty 23 rolls 1..22; a level 0 hunter takes 7 off, a matching skill 15 more.
            var win = Run(Task(23, "\"Бой\""), Hunter(0, 0, "Громила"));
            win.CalculateResultTask();
            Assert.True(win.result.isWin);

            var loss = Run(Task(23, "\"Бой\""), Hunter(0, 0, "Трус"));
            // Seed 0 makes the losing roll repeatable and keeps it from being a critical loss.
            Random.InitState(0);
            loss.CalculateResultTask();
            Assert.False(loss.result.isWin);
            Assert.False(loss.result.criticalFall);

            // A real task from randomTaskKit, found by name and given a hunter with no skills,
            // must lose on seed 0.
            var rats = Run(TaskManager.instance.randomTaskKit.First(t => t.name == "Крысы в подвале"), Hunter(0, 0));
            Random.InitState(0);
            rats.CalculateResultTask();
            Assert.False(rats.result.isWin);

            // No tags and no skills here, so the win against difficulty 24 rests on the level 2
            // hunter alone.
            var levels = Run(Task(24), Hunter(0, 2));
            levels.CalculateResultTask();
            Assert.True(levels.result.isWin);

            var data = Task(1);
            // The second option has ChoiceResult 50, and selectedIndex 1 picks it, so the selected
            // choice alone turns a difficulty 1 task into a loss.
            data.choices.Add(new ChoiceData(new ChoicesRawData { Choices = new List<ChoiceRawData> { new ChoiceRawData(), new ChoiceRawData { ChoiceResult = 50 } } }, "Проверка") { selectedIndex = 1 });
            var choice = Run(data, Hunter(0, 0));
            choice.CalculateResultTask();
            Assert.False(choice.result.isWin);
        }

        [Fact]
        public void Critical_loss_takes_one_positive_skill_once()
        {
            var hunter = Hunter(0, 0, "Громила", "Трус", "Тихий");
            var task = Run(Task(1000), hunter);
            // Seed 1 against difficulty 1000 gives a critical loss; Громила must be gone while the
            // other two skills stay in their order, so exactly one skill is taken.
            Random.InitState(1);
            task.EndTask();
            Assert.True(task.result.criticalFall);
            Assert.Equal(new[] { "Трус", "Тихий" }, hunter.skills.Select(s => s.title));
        }

        [Fact]
        public void Critical_loss_without_positive_skills_gives_the_negative_skill_to_a_hunter_with_room()
        {
            var full = Hunter(0, 0, "Хилый", "Шумный", "Рассеянный");
            var open = Hunter(1, 0);
            var task = Run(Task(1000), full, open);
            // The first hunter already has three skills, which counts as no room, so the default
            // negative skill Трус goes to the second hunter, who has none.
            Random.InitState(1);
            task.EndTask();
            Assert.True(task.result.criticalFall);
            Assert.Equal(3, full.skills.Count);
            Assert.Equal(new[] { "Трус" }, open.skills.Select(s => s.title));
        }

        [Fact]
        public void Critical_loss_where_no_hunter_has_room_still_ends_the_task()
        {
            var a = Hunter(0, 0, "Хилый", "Шумный", "Рассеянный");
            var b = Hunter(1, 0, "Неуклюжий", "Проклятый", "Невежда");
            var task = Run(Task(1000), a, b);
            Random.InitState(1);
            task.EndTask();
            Assert.True(task.result.criticalFall);
            Assert.All(new[] { a, b }, h => Assert.Equal(3, h.skills.Count));
            // With both hunters at three skills nobody gets the skill, yet a popup must still
            // appear, so EndTask goes on past the skill step.
            Assert.True(PopupManager.instance.IsHaveAnyPopup());
        }

        [Fact]
        public void Win_reward_pays_the_task_and_a_reward_skill_to_a_hunter_with_room_who_lacks_it()
        {
            var full = Hunter(0, 0, "Хилый", "Шумный", "Рассеянный");
            var holder = Hunter(1, 0, "Акробат");
            var task = Run(Task(1, positive: "\"Акробат\""), full, holder);
            // Difficulty 1 wins, and GetReward pays the 70 gold and 5 crystals from the JSON and
            // records XP for both hunters; no skill is added, because the only hunter with room
            // already holds Акробат.
            task.CalculateResultTask();
            task.GetReward();
            Assert.Equal(70, GoldController.instance.Value);
            Assert.Equal(5, CrystallController.instance.Value);
            Assert.Equal(2, task.infoCharactersXP.Count);
            Assert.Empty(task.infoCharactersAddSkills);

            var open = Hunter(2, 0);
            var third = Run(Task(1), full, holder, open);
            // With a third hunter who has no skills, GetRewardSkill must pass over both the full
            // hunter and the holder and give Акробат to that third hunter.
            third.GetRewardSkill(Skill("Акробат"));
            Assert.Equal(open, Assert.Single(third.infoCharactersAddSkills).character);
            Assert.Equal(3, full.skills.Count);
            Assert.Single(holder.skills);

            var chosen = Hunter(0, 0);
            var data = Task(1, positive: "\"Нет такого\"");
            // The task's own positive skill names no known skill, so the skill given must come
            // from the selected second option's ResultPositiveSkill.
            data.choices.Add(new ChoiceData(new ChoicesRawData { Choices = new List<ChoiceRawData> { new ChoiceRawData { ResultPositiveSkill = "Акробат" }, new ChoiceRawData { ResultPositiveSkill = "Тихий" } } }, "Проверка") { selectedIndex = 1 });
            var picked = Run(data, chosen);
            picked.CalculateResultTask();
            picked.GetReward();
            Assert.Equal("Тихий", Assert.Single(picked.infoCharactersAddSkills).skill.title);
            Assert.Equal(new[] { "Тихий" }, chosen.skills.Select(s => s.title));
        }

        [Fact]
        public void XP_across_a_level_up_raises_the_level_adds_a_skill_and_keeps_the_rest()
        {
            var hunter = Hunter(0, 0, "Громила");
            // Worked case: 70 XP plus 50 is 120, and after the level-up 20 is left, so the step
            // from level 0 costs 100; a positive skill is appended after Громила. The two-second
            // wait lets the level-up finish before the checks.
            hunter.currentXP = 70;
            CharacterManager.instance.AddXP(new List<CharacterData> { hunter }, 50);
            Do("wait 2");
            Assert.Equal(1, hunter.level);
            Assert.Equal(20, hunter.currentXP);
            Assert.Equal(2, hunter.skills.Count);
            Assert.True(hunter.skills[1].isPositive);
        }

        [Fact]
        public void Task_panel_ignores_busy_hunters_and_closes_up_the_slots()
        {
            Assert.True(WaitUntil(() => Point("Рынок").isHaveTask));
            // With the first hunter marked busy, clicking its card after opening the task panel
            // must fill no slot.
            CharacterManager.instance.data[0].isNowInTask = true;
            Do("wait 1", "click Map/Point1", "click CharactersPanel/Hunter1");
            var slots = TaskInfoPanelController.Instance.ui.charactersList;
            Assert.All(slots, s => Assert.False(s.isHaveData));

            CharacterManager.instance.data[0].isNowInTask = false;
            // Three cards fill the three slots, then clicking Slot2 empties it and the later entry
            // moves up, so the slots hold hunters 1 and 3 and the last slot is empty.
            Do("click CharactersPanel/Hunter1", "click CharactersPanel/Hunter2", "click CharactersPanel/Hunter3", "click TaskInfoUI/Panel/Slot2");
            var cards = CharacterManager.instance.controllers;
            Assert.Equal(new[] { cards[0].data, cards[2].data }, slots.Where(s => s.isHaveData).Select(s => s.characterUI.data));
            Assert.False(slots[2].isHaveData);
        }

        [Fact]
        public void Story_task_whose_point_is_busy_is_dropped()
        {
            Assert.True(WaitUntil(() => Point("Рынок").isHaveTask));
            var late = Task(10);
            late.spawnPoint = Point("Рынок");
            // Рынок already holds its story task, so this late one is rejected: the point keeps
            // its task's name and the log must contain "is busy".
            TaskManager.instance.GenerateStoryTask(late);
            Assert.Equal("Пропавший торговец", Point("Рынок").data.name);
            Assert.True(Logged("is busy"));
        }
    }
}
