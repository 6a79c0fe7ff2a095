// The start: plays the host's part for the game's scripts. It registers the two scenes built in code,
// loads the first one ("Menu" unless an argument names another) and then reads typed commands, one a
// line, running frames between them, until "quit" or the end of input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using IngameDebugConsole;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Drives the game's scripts from a console. Main calls Start once, then hands each input line
    /// to Execute, which runs the command and steps frames.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The first argument, when given, names the first scene. Otherwise "Menu" is loaded.
            Start(args.Length > 0 ? args[0] : "Menu");
            string line;
            // The loop ends when the engine asks to quit, when input runs out (ReadLine returns
            // null), or when Execute returns false for "quit".
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                if (!Execute(line)) break;
        }

        /// <summary>Registers the scenes and loads the first one, as the player does at launch.</summary>
        public static void Start(string firstScene)
        {
            // Reset comes first, so the registrations and the load below begin from the engine's
            // starting state.
            Engine.Reset();
            Engine.RegisterScene("Menu", MenuScene.Build);
            Engine.RegisterScene("Game", GameScene.Build);
            // firstScene must be one of the two names registered just above.
            Engine.LoadScene(firstScene);
            // The first frames run before any input can come, as in the player.
            Engine.Run(0.1f);
        }

        /// <summary>Runs one typed command; false for "quit".</summary>
        public static bool Execute(string line)
        {
            // The count of 2 keeps everything after the first word together. For example, "slide
            // HUD/SoundSettings/SettingsPanel/General 0.5" gives "slide" and the rest of the line.
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank line does nothing and keeps the loop going.
            if (parts.Length == 0) return true;
            var rest = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "wait":
                    // Runs frames for the given number of seconds. The invariant culture makes
                    // "0.5" parse the same on any locale.
                    Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    return true;
                case "show":
                    // Printing runs no frame, so "show" can be repeated without changing the game.
                    Show();
                    return true;
                case "key":
                    // The key name is matched ignoring case.
                    Input.PressKey(Enum.Parse<KeyCode>(rest, true));
                    break;
                case "console":
                    DebugLogConsole.ExecuteCommand(rest);
                    break;
                case "click":
                case "enter":
                case "exit":
                case "slide":
                case "menu":
                    // Pointer returns false when nothing is found or when it has already stepped.
                    // Execute then returns without the extra frame below.
                    if (!Pointer(parts[0], rest)) return true;
                    break;
                default:
                    Console.WriteLine("Unknown command: " + parts[0]);
                    return true;
            }
            // Key, console and successful pointer commands each end with exactly one frame.
            Engine.Step();
            return true;
        }

        /// <summary>
        /// The first word is the object's path, so a path cannot contain spaces. Any second word is
        /// the slider value or the menu item name.
        /// </summary>
        static bool Pointer(string command, string rest)
        {
            var words = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var target = words.Length > 0 ? Find(words[0]) : null;
            if (target == null)
            {
                Console.WriteLine("Not found: " + rest);
                return false;
            }
            switch (command)
            {
                case "click": EventSystem.Click(target); break;
                case "enter": EventSystem.Enter(target); break;
                case "exit": EventSystem.Exit(target); break;
                // Slide steps its own frame, so returning false keeps Execute from stepping a
                // second one.
                case "slide": Slide(target, float.Parse(words[1], CultureInfo.InvariantCulture)); return false;
                // A missing menu item returns false, so no frame runs after it.
                case "menu": return RunMenuItem(target, words.Length > 1 ? words[1] : "");
            }
            return true;
        }

        /// <summary>Drags a slider or scroll bar: the mouse is held over it for one frame.</summary>
        static void Slide(GameObject target, float value)
        {
            // The mouse rests on the target's position and is held while the value is set, so the
            // frame sees a drag on that control.
            Input.mousePosition = target.transform.position;
            Input.mouseButtonHeld = true;
            var slider = target.GetComponent<Slider>();
            if (slider != null) slider.value = value;
            var scrollbar = target.GetComponent<Scrollbar>();
            if (scrollbar != null) scrollbar.value = value;
            Engine.Step();
            // Afterwards the button is released and the pointer is moved far off every object, so
            // later frames do not see it hovering there.
            Input.mouseButtonHeld = false;
            Input.mousePosition = new Vector3(-10000, -10000, 0);
        }

        /// <summary>Runs a component's [ContextMenu] item, as the editor's inspector does.</summary>
        static bool RunMenuItem(GameObject target, string item)
        {
            // Components are searched in GetComponents order, and public and non-public instance
            // methods alike. The first method whose ContextMenu label equals item runs, with no
            // arguments.
            foreach (var component in target.GetComponents<Component>())
            {
                var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == item));
                if (method == null) continue;
                // The call goes through Engine.Guard rather than straight to Invoke.
                Engine.Guard(() => method.Invoke(component, null));
                return true;
            }
            Console.WriteLine("No menu item '" + item + "' on " + target.name);
            return false;
        }

        /// <summary>The active object at a path of names joined by '/'; a bare name finds the first active object so named.</summary>
        public static GameObject Find(string path)
        {
            // Only the first name is searched among all active objects. Each later name is looked
            // up among the current object's children with activeSelf set, taking the first match.
            var names = path.Split('/');
            var current = Engine.ActiveObjects().FirstOrDefault(g => g.name == names[0]);
            foreach (var name in names.Skip(1))
            {
                // Once a step finds nothing, the rest of the path is skipped and the result is
                // null.
                if (current == null) return null;
                current = current.transform.children.Select(c => c.gameObject).FirstOrDefault(g => g.activeSelf && g.name == name);
            }
            return current;
        }

        /// <summary>
        /// Climbs parents up to a root. For example, a slot's content object gives
        /// "TaskInfoUI/Panel/Slot1/Content".
        /// </summary>
        public static string PathOf(GameObject go) =>
            go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        /// <summary>Prints every active object's path with its text, and whether a button is interactable.</summary>
        public static void Show()
        {
            foreach (var go in Engine.ActiveObjects())
            {
                var line = PathOf(go);
                // TextMeshPro text is used first and legacy Text second. Newlines become " | " so
                // each object stays on one output line.
                var text = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text;
                if (text != null) line += ": " + text.Replace("\n", " | ");
                var button = go.GetComponent<Button>();
                if (button != null) line += button.interactable ? " [button]" : " [button, not interactable]";
                var image = go.GetComponent<Image>();
                // A fill is printed only when it is below 1, so full images add nothing to the
                // line.
                if (image != null && image.fillAmount < 1f) line += " [fill " + image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture) + "]";
                var slider = go.GetComponent<Slider>();
                if (slider != null) line += " [slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + "]";
                Console.WriteLine(line);
            }
        }
    }
}

namespace Host
{
    /// <summary>Small builders for the scenes' objects: plain UI pieces and blank placeholder art.</summary>
    public static class Kit
    {
        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // With no parent the object stays at the root.
            if (parent != null) go.transform.SetParent(parent);
            // Objects are active unless asked otherwise. The Game scene's "Prefabs" root is made
            // inactive this way.
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

        public static TMP_Text Label(string name, Transform parent, string text = "")
        {
            var label = Add<TextMeshProUGUI>(name, parent);
            label.text = text;
            return label;
        }

        public static Button Button(string name, Transform parent, string caption = null)
        {
            var button = Add<Button>(name, parent);
            // Every button gets an Image. A "Text" child is added only when a caption is given.
            button.gameObject.AddComponent<Image>();
            if (caption != null) Label("Text", button.transform, caption);
            return button;
        }

        public static Slider Slider(string name, Transform parent)
        {
            var slider = Add<Slider>(name, parent);
            ((RectTransform)slider.transform).sizeDelta = new Vector2(200, 20);
            return slider;
        }

        public static Texture2D BlankTexture() => new Texture2D(1, 1);

        public static Sprite BlankSprite(string name)
        {
            // The sprite covers the whole 1x1 texture with its pivot at the centre, and its name
            // is the one passed in.
            var sprite = Sprite.Create(BlankTexture(), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// 4410 samples at 44100 Hz on one channel make a clip 0.1 seconds long.
        /// </summary>
        public static AudioClip SilentClip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

        /// <summary>A SoundConfig with a silent clip for every SoundType.</summary>
        public static SoundConfig SilentSoundConfig()
        {
            var config = ScriptableObject.CreateInstance<SoundConfig>();
            // Exactly one entry per SoundType value, each clip named after its enum value.
            foreach (SoundType type in Enum.GetValues(typeof(SoundType)))
                config.sounds.Add(new SoundConfig.SoundEntry { type = type, clip = SilentClip(type.ToString()) });
            return config;
        }

        public static SoundManager SoundManager(Transform parent = null)
        {
            var manager = Add<SoundManager>("SoundManager", parent);
            manager.config = SilentSoundConfig();
            // The sound manager gets the silent config and a pool size of 20.
            manager.poolSize = 20;
            return manager;
        }

        public static ButtonHoverSound HoverSound(Component button)
        {
            var hover = button.gameObject.AddComponent<ButtonHoverSound>();
            // The sound type is stored as the enum member's integer value.
            hover.type = (int)SoundType.Звук_наведения_на_кнопку_и_на_задания;
            return hover;
        }

        /// <summary>The in-game menu: a panel with the three volume sliders, back and reset buttons.</summary>
        public static SettingSoundUI SoundSettings(Transform parent, Button openButton)
        {
            // The panel opens from openButton and starts hidden. Its three sliders and two buttons
            // are created inside it.
            var settings = Add<SettingSoundUI>("SoundSettings", parent);
            settings.pathToDefaultAudioSetting = "AudioSettings";
            // The mixer is created directly and named "MainMixer".
            settings.audioMixer = new UnityEngine.Audio.AudioMixer { name = "MainMixer" };
            settings.activatePanelButton = openButton;
            var panel = Obj("SettingsPanel", settings.transform);
            settings.panel = panel;
            settings.generalVolumeSlider = Slider("General", panel.transform);
            settings.soundVolumeSlider = Slider("Sound", panel.transform);
            settings.musicVolumeSlider = Slider("Music", panel.transform);
            settings.backSaveAudioSettingButton = Button("Back", panel.transform, "Назад");
            settings.defaultSetAudioSettingButton = Button("Reset", panel.transform, "По умолчанию");
            panel.SetActive(false);
            return settings;
        }
    }
}
