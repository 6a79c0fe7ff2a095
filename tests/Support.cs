using System;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Drives the game as the host does: loads a scene, runs typed commands and frames, reads objects.</summary>
    public static class Play
    {
        public static void Start(string scene) => Program.Start(scene);

        /// <summary>The Game scene started directly, past the opening cutscene.</summary>
        public static void Boot()
        {
            Start("Game");
            Do("wait 4");
        }

        /// <summary>Completes the tutorial step of the first task, which stops the clock until the task is clicked.</summary>
        public static void PassFirstTask()
        {
            Assert.True(WaitUntil(() => Point("Рынок").isHaveTask));
            Do("wait 1", "click Map/Point1", "click TaskInfoUI/Panel/Close");
        }

        /// <summary>Booted, past the first task's tutorial step, the clock sped up to the day's management screen.</summary>
        public static void ToManagement()
        {
            Boot();
            PassFirstTask();
            Do("console gametime.scale 100");
            Assert.True(WaitUntil(() => PhaseController.instance.currentPhase == PhaseType.Managment));
        }

        public static void Do(params string[] commands)
        {
            foreach (var command in commands) Program.Execute(command);
        }

        public static GameObject Find(string path) => Program.Find(path);

        public static bool Active(string path) => Find(path) != null;

        public static string Text(string path) => Find(path)?.GetComponent<TMP_Text>()?.text;

        public static T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindAnyObjectByType<T>();

        /// <summary>Runs frames until the condition holds; false if it never did within the time.</summary>
        public static bool WaitUntil(Func<bool> condition, float maxSeconds = 60)
        {
            for (float t = 0; t < maxSeconds; t += Engine.FixedStep)
            {
                if (condition()) return true;
                Engine.Step();
            }
            return condition();
        }

        /// <summary>The game clock in game minutes.</summary>
        public static float Minutes => TimeController.instance.gameTimeMinutes;

        public static bool Logged(string text) => Engine.Log.Any(l => l.Contains(text));

        /// <summary>The map point whose place the story task names.</summary>
        public static TaskOnMapController Point(string place) =>
            UnityEngine.Object.FindObjectsByType<TaskOnMapController>(FindObjectsSortMode.None).First(p => p.titlePlace == place);

        public static string PathOf(Component c) => Program.PathOf(c.gameObject);
    }
}
