// The Game scene, built in code as the scene file would hold it (see DESIGN.md, "The scenes"): the
// managers and their settings, the hunters' cards, the panels, the map, the clock, the management
// screen, the cutscene object and the tutorials. Art is blank placeholder.
using System.Collections.Generic;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// Builds the Game scene's whole object tree in code. Build is the entry point, and each Build*
    /// helper returns the objects that later steps wire into the managers.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Each entry becomes one map point in BuildMap, so point i+1 is titled MapPoints[i]. For
        /// example, "Point1" gets the first name. Adding a name adds a point.
        /// </summary>
        public static readonly string[] MapPoints = { "Рынок", "Порт", "Кладбище", "Таверна" };

        /// <summary>
        /// Each tuple holds a tag's title and the names of its positive and negative skill.
        /// BuildTagManager turns every tuple into a tag, and BuildManagement sells each positive
        /// name in the shop.
        /// </summary>
        static readonly (string tag, string positive, string negative)[] PhysicalTags =
        {
            ("Выносливость", "Живучий", "Хилый"),
            ("Скрытность", "Тихий", "Шумный"),
            ("Расследование", "Проницательный", "Рассеянный"),
            ("Ловкость", "Акробат", "Неуклюжий"),
            ("Бой", "Громила", "Трус"),
        };

        /// <summary>
        /// Same layout as PhysicalTags, for the magical tag list. The management shop also uses
        /// these five positive names.
        /// </summary>
        static readonly (string tag, string positive, string negative)[] MagicalTags =
        {
            ("Защита от магии", "Защищённый", "Проклятый"),
            ("Знания", "Архивариус", "Невежда"),
            ("Алхимия", "Мастер зелий", "Отравленный"),
            ("Убеждение", "Оратор", "Косноязычный"),
            ("Чувство искажений", "Диагност", "Слепой к магии"),
        };

        /// <summary>
        /// The order of steps matters. The sound manager exists before the task manager takes it.
        /// The settings exist before the cutscene needs them. The hunter cards and the clock exist
        /// before the tutorial points at them. The map exists before it is listed for activation.
        /// </summary>
        public static void Build()
        {
            var sound = SoundManager();
            var managers = Obj("Managers");
            // Collects the scene's managers in its fields. Each field is filled as soon as the
            // matching manager is made below.
            var singletones = managers.AddComponent<SingletoneManager>();

            var hud = Add<Canvas>("HUD");
            var settingsButton = Button("SettingsButton", hud.transform, "Меню");
            // The HUD's menu button is handed over as the button that opens the sound settings
            // panel.
            var settings = SoundSettings(hud.transform, settingsButton);

            var cards = BuildCharacters();
            BuildCharacterInfo();
            var map = BuildMap();
            BuildTaskPanels();
            // The cutscene gets the settings component, so it depends on the settings built above.
            var cutscene = BuildCutscene(settings);
            // The management screen is built now but its panel is hidden at the end of Build.
            var management = BuildManagement();

            singletones.textureLoaderManager = Add<TextureLoaderManager>("TextureLoaderManager", managers.transform);
            singletones.tagManager = BuildTagManager(managers.transform);

            var taskManager = Add<TaskManager>("TaskManager", managers.transform);
            // These three strings are the folder and file names the task manager reads its random
            // and story task data from.
            taskManager.pathToRandomTasks = "RandomTasks";
            taskManager.pathToStoryTaks = "StoryTasks";
            taskManager.storyTaskFileName = "task.json";
            // Each Vector2 carries two numbers: 40 and 60, then 20 and 30. The task manager reads
            // them for random-task timing.
            taskManager.randomTimeForRandomTask = new Vector2(40, 60);
            taskManager.randomTimeGenerationRandomTask = new Vector2(20, 30);
            taskManager.isGenerateRandomTasks = true;
            taskManager.isGenerateStoryTasks = true;
            // Must equal the stepName of the first step made in BuildTutorial ("FirstTask").
            // Otherwise the task manager names a step that the tutorial does not have.
            taskManager.nameTutorialStep = "FirstTask";
            taskManager.soundManager = sound;
            singletones.taskManager = taskManager;

            var characterManager = Add<CharacterManager>("CharacterManager", managers.transform);
            // The folder name and the three file names the character manager reads each hunter's
            // portrait, data and description from.
            characterManager.pathCharacters = "Characters";
            characterManager.imageFileName = "portrait.png";
            characterManager.dataFileName = "data.json";
            characterManager.descriptionFileName = "description.txt";
            // The manager is given the canvas and the three cards from BuildCharacters, in their
            // Hunter1 to Hunter3 order.
            characterManager.panelCanvas = cards.canvas;
            characterManager.controllers = cards.controllers;
            // Six entries of 100 each. The character manager reads the XP needed for each level-up
            // from this list.
            characterManager.countXPForLevelUp = new List<int> { 100, 100, 100, 100, 100, 100 };
            characterManager.timeAnimationAddingXP = 0.5f;
            singletones.characterManager = characterManager;

            // The clock must exist before the next line, because the tutorial's "Clock" step
            // targets its object.
            singletones.timeController = BuildClock(hud.transform);
            // The tutorial's "Hunter" step is aimed at the first hunter card, Hunter1.
            singletones.tutorialManager = BuildTutorial(cards.controllers[0].gameObject, singletones.timeController.gameObject);
            singletones.phaseController = BuildPhases(hud.transform);

            var gold = Add<GoldController>("Gold", hud.transform);
            gold.goldText = Label("Value", gold.transform, "0");
            singletones.goldController = gold;
            var crystals = Add<CrystallController>("Crystals", hud.transform);
            crystals.valueText = Label("Value", crystals.transform, "0");
            singletones.crystallController = crystals;
            singletones.cutsceneController = cutscene;
            // map[0].transform.parent is the "Map" object from BuildMap, so the whole map is the
            // object listed for activation when the game starts.
            singletones.activateOnStartGame = new List<GameObject> { map[0].transform.parent.gameObject };

            // The window manager is a root object with no fields set.
            Add<WindowManager>("WindowManager");
            BuildTextTutorials();

            var sun = Obj("Sun");
            // The controller is handed the Sun object's transform with an added angle of -90.
            var sunController = Obj("SunController").AddComponent<SunPositionController>();
            sunController.sun = sun.transform;
            sunController.addingAngle = -90;

            var back = Add<LoadSceneController>("BackToMenu", hud.transform);
            back.backToMenuButton = Button("BackButton", back.transform, "В меню");
            // "Menu" must match the scene name registered in Program.Start for the load to find a
            // builder.
            back.targetScene = "Menu";

            // The management panel starts hidden, although its controller and UI are already
            // wired.
            management.PanelUI.SetActive(false);
        }

        /// <summary>
        /// Makes the tag manager and fills its two tag lists from the tuple tables.
        /// </summary>
        static TagManager BuildTagManager(Transform parent)
        {
            var tags = Add<TagManager>("TagManager", parent);
            // Turns one tuple into a TagData. The positive skill is flagged isPositive true and
            // the negative one false, and each gets a 1x1 sprite named after the skill.
            TagData Tag((string tag, string positive, string negative) t) => new TagData
            {
                title = t.tag,
                positiveSkill = new SkillData { title = t.positive, sprite = BlankSprite(t.positive), isPositive = true },
                negativeSkill = new SkillData { title = t.negative, sprite = BlankSprite(t.negative), isPositive = false },
            };
            // Both lists keep the table order, so the tags come out in the same order as the rows
            // above.
            tags.physycalTags = PhysicalTags.Select(Tag).ToList();
            tags.magicalTags = MagicalTags.Select(Tag).ToList();
            return tags;
        }

        /// <summary>A hunter card: portrait, nickname, level, XP bar and three skill slots.</summary>
        static CharacterUIController Card(string name, Transform parent, bool descriptionSkills, bool withContent)
        {
            var card = Add<CharacterUIController>(name, parent);
            // The card's root object carries the Button that reports a click on the hunter.
            card.clickOnCharacter = card.gameObject.AddComponent<Button>();
            // Without withContent the parts go straight under the card, so the portrait becomes
            // the first child.
            var content = withContent ? Obj("Content", card.transform).transform : card.transform;
            card.image = Add<RawImage>("Portrait", content);
            card.nameField = Label("Nickname", content);
            card.level = Label("Level", content);
            // The back bar is 100 wide and the XP bar starts at width 0, so an empty bar is the
            // start state.
            card.xpBackBar = Add<Image>("XPBack", content);
            ((RectTransform)card.xpBackBar.transform).sizeDelta = new Vector2(100, 10);
            card.xpBar = Add<Image>("XP", content);
            ((RectTransform)card.xpBar.transform).sizeDelta = new Vector2(0, 10);
            // A grey at 30% of each channel is stored as the card's dark image colour.
            card.darkImageColor = new Color(0.3f, 0.3f, 0.3f);
            // Always exactly three skill slots, named Skill1 to Skill3. Each has an Icon object
            // holding a background Image, a Sprite child, and a Tip with its text.
            for (int i = 0; i < 3; i++)
            {
                var ability = Add<AbilityUI>("Skill" + (i + 1), content);
                ability.parentObject = Obj("Icon", ability.transform);
                ability.backImage = ability.parentObject.AddComponent<Image>();
                ability.icon = Add<Image>("Sprite", ability.parentObject.transform);
                ability.tipObject = Obj("Tip", ability.transform);
                ability.tipText = Label("Text", ability.tipObject.transform);
                // Green and red are stored as the good-skill and bad-skill colours for every slot.
                ability.goodSkill = Color.green;
                ability.badSkill = Color.red;
                ability.isDescriptionUI = descriptionSkills;
                card.abilities.Add(ability);
            }
            return card;
        }

        /// <summary>
        /// The hunter cards sit on their own canvas with overrideSorting set. Range(1, 3) yields 1,
        /// 2 and 3, giving Hunter1 to Hunter3.
        /// </summary>
        static (Canvas canvas, List<CharacterUIController> controllers) BuildCharacters()
        {
            var canvas = Add<Canvas>("CharactersPanel");
            canvas.overrideSorting = true;
            var controllers = Enumerable.Range(1, 3).Select(i => Card("Hunter" + i, canvas.transform, false, false)).ToList();
            return (canvas, controllers);
        }

        /// <summary>
        /// The info panel reuses the card builder with descriptionSkills true, so its skill slots
        /// are set up as description slots.
        /// </summary>
        static void BuildCharacterInfo()
        {
            var ui = Add<CharacterInfoPanelUI>("CharacterInfoUI");
            ui.panel = Obj("Panel", ui.transform);
            ui.characterUIController = Card("Hunter", ui.panel.transform, true, false);
            ui.tags = Label("Skills", ui.panel.transform);
            ui.description = Label("Description", ui.panel.transform);
            ui.close = Button("Close", ui.panel.transform, "Закрыть");
            Add<CharacterInfoPanelController>("CharacterInfo").ui = ui;
        }

        /// <summary>
        /// Makes one TaskOnMapController per MapPoints entry under a single "Map" object and
        /// returns them in table order.
        /// </summary>
        static List<TaskOnMapController> BuildMap()
        {
            var map = Obj("Map");
            // A single style named "default" with four 1x1 sprites. Every point gets a list
            // holding this same style instance.
            var style = new TaskOnMapStyle { title = "default", defaultIcon = BlankSprite("default"), detailIcon = BlankSprite("detail"), inProgresIcon = BlankSprite("progress"), imageIcon = BlankSprite("image") };
            var points = new List<TaskOnMapController>();
            for (int i = 0; i < MapPoints.Length; i++)
            {
                var point = Add<TaskOnMapController>("Point" + (i + 1), map.transform);
                point.titlePlace = MapPoints[i];
                point.styles = new List<TaskOnMapStyle> { style };
                // Every point gets the same timings: 5 for timeGoToTask and 10 for timeDoing.
                point.timeGoToTask = 5;
                point.timeDoing = 10;
                // imageIcon is an Image on the point object itself, while defaultIcon is an "Icon"
                // child.
                point.imageIcon = point.gameObject.AddComponent<Image>();
                point.defaultIcon = Add<Image>("Icon", point.transform);
                point.panel = Obj("Panel", point.transform);
                // The header's RectTransform is handed over as the object to repaint, and the
                // title label is placed inside it.
                point.titleTaskObjectForRepaint = (RectTransform)Obj("Header", point.panel.transform).transform;
                point.title = Label("Title", point.titleTaskObjectForRepaint);
                point.timer = Label("Timer", point.panel.transform);
                point.detailIcon = Add<Image>("Detail", point.panel.transform);
                point.inProgressImage = Add<Image>("InProgress", point.panel.transform);
                // detailUI lists only the detail icon and defaultHideUI only the default icon.
                // These are the objects the point switches between.
                point.detailUI = new List<GameObject> { point.detailIcon.gameObject };
                point.defaultHideUI = new List<GameObject> { point.defaultIcon.gameObject };
                points.Add(point);
            }
            return points;
        }

        /// <summary>
        /// Builds the task info, choice and end-of-task panels, then the popup and task-row
        /// templates with their managers.
        /// </summary>
        static void BuildTaskPanels()
        {
            // Task panel with three hunter slots.
            var taskUI = Add<TaskInfoPanelUI>("TaskInfoUI");
            taskUI.panel = Obj("Panel", taskUI.transform);
            taskUI.title = Label("Title", taskUI.panel.transform);
            taskUI.description = Label("Description", taskUI.panel.transform);
            taskUI.preview = Add<RawImage>("Preview", taskUI.panel.transform);
            taskUI.closePanelTask = Button("Close", taskUI.panel.transform, "Закрыть");
            taskUI.startTask = Button("StartTask", taskUI.panel.transform, "Отправить");
            for (int i = 1; i <= 3; i++)
            {
                // Slots are built with withContent true, so GetChild(0) below is the "Content"
                // object. Turning withContent off would make it the portrait instead.
                var card = Card("Slot" + i, taskUI.panel.transform, false, true);
                var slot = card.gameObject.AddComponent<CharacterUIInTaskInfoPanelController>();
                slot.characterUI = card;
                slot.parent = card.transform.GetChild(0).gameObject;
                taskUI.charactersList.Add(slot);
            }
            Add<TaskInfoPanelController>("TaskInfo").ui = taskUI;

            // Mid-task choice panel with three option buttons.
            var choiceUI = Add<ChoicesPanelUI>("ChoiceUI");
            choiceUI.panel = Obj("Panel", choiceUI.transform);
            choiceUI.Title = Label("Title", choiceUI.panel.transform);
            choiceUI.description = Label("Text", choiceUI.panel.transform);
            choiceUI.image = Add<RawImage>("Image", choiceUI.panel.transform);
            // Three option buttons, Option1 to Option3. Each has its own Button and a "Text"
            // label, added to the choice UI's list in order.
            for (int i = 1; i <= 3; i++)
            {
                var option = Add<ChoiceButtonController>("Option" + i, choiceUI.panel.transform);
                option.clickButton = option.gameObject.AddComponent<Button>();
                option.choiceText = Label("Text", option.transform);
                choiceUI.buttons.Add(option);
            }
            // The result view is a sibling of the choice panel under ChoiceUI, not a child of it.
            choiceUI.resultPanel = Obj("Result", choiceUI.transform);
            choiceUI.resultField = Label("Text", choiceUI.resultPanel.transform);
            choiceUI.resultImage = Add<RawImage>("Image", choiceUI.resultPanel.transform);
            choiceUI.closeResultPanel = Button("Close", choiceUI.resultPanel.transform, "Закрыть");
            Add<ChoicePanelController>("ChoicePanel").ui = choiceUI;

            // End-of-task result panel.
            var endUI = Add<EndTaskInfoPanelUI>("EndTaskInfoUI");
            endUI.panel = Obj("Panel", endUI.transform);
            var p = endUI.panel.transform;
            // The four result textures are 1x1 blanks.
            endUI.PositiveResult = BlankTexture();
            endUI.NegativeResult = BlankTexture();
            endUI.PositiveCharacterUp = BlankTexture();
            endUI.NegativeCharacterDown = BlankTexture();
            endUI.panelResult = Obj("Result", p);
            endUI.panelResultLeft = Add<RawImage>("Left", endUI.panelResult.transform);
            endUI.panelResultRight = Add<RawImage>("Right", endUI.panelResult.transform);
            endUI.title = Label("Title", p);
            endUI.description = Label("Description", p);
            endUI.resultImage = Add<RawImage>("Image", p);
            endUI.resultImage2 = Add<RawImage>("Image2", p);
            endUI.rewardParent = Obj("Reward", p);
            endUI.reward = Label("Text", endUI.rewardParent.transform);
            endUI.charactersParent = Obj("Hunters", p);
            endUI.charPanelResultLeft = Add<RawImage>("Left", endUI.charactersParent.transform);
            endUI.charPanelResultRight = Add<RawImage>("Right", endUI.charactersParent.transform);
            endUI.resultImageCharacter = Add<RawImage>("Arrow", endUI.charactersParent.transform);
            // Three result slots, Hunter1 to Hunter3. Each holds a name, an XP label and two bars
            // under a "Content" object.
            for (int i = 1; i <= 3; i++)
            {
                var slot = Add<CharacterUIInEndTaskInfoPanel>("Hunter" + i, endUI.charactersParent.transform);
                slot.parent = Obj("Content", slot.transform);
                slot.characterName = Label("Name", slot.parent.transform);
                slot.xp = Label("XP", slot.parent.transform);
                slot.charXP = Add<Image>("Bar", slot.parent.transform);
                slot.nextXP = Add<Image>("NextBar", slot.parent.transform);
                endUI.charactersList.Add(slot);
            }
            // One new-skill block holding a text, one portrait and, per kind, a background and an
            // icon.
            var newSkill = Obj("NewSkill", p);
            endUI.textNewSkill = Label("Text", newSkill.transform, "Новый навык!").gameObject;
            var portrait = Add<RawImage>("Portrait", newSkill.transform);
            endUI.PortetsAddSkillsGameObject.Add(newSkill);
            endUI.PortetsAddSkills.Add(portrait);
            // The kinds are added in the order Magic, Physic, Other, so index 0 of both lists is
            // magic, 1 is physic and 2 is other.
            foreach (var kind in new[] { "Magic", "Physic", "Other" })
            {
                endUI.BackIconsNewSkill.Add(Add<Image>(kind + "Back", newSkill.transform).gameObject);
                endUI.IconsNewSkill.Add(Add<Image>(kind + "Icon", newSkill.transform).gameObject);
            }
            endUI.resumeButton = Button("Resume", p, "Продолжить");
            Add<EndTaskInfoPanelController>("EndTaskInfo").ui = endUI;

            // Popups and the rows of tasks in progress, each with its prefab.
            var prefabs = Obj("Prefabs", null, false);
            var popup = Add<PopupUI>("Popup", prefabs.transform);
            popup.buttonClick = popup.gameObject.AddComponent<Button>();
            popup.title = Label("Title", popup.transform);
            popup.description = Label("Text", popup.transform);
            var popups = Add<PopupManager>("Popups");
            popups.popupPrefab = popup;
            // Popups are placed under the manager's own transform, read as a RectTransform.
            popups.popupParent = (RectTransform)popups.transform;

            var row = Add<TaskInProgressUI>("TaskRow", prefabs.transform);
            row.title = Label("Title", row.transform);
            row.description = Label("Text", row.transform);
            row.status = Label("Status", row.transform);
            row.time = Label("Time", row.transform);
            var rows = Add<TaskInProgressUIManager>("TasksInProgress");
            rows.prefab = row;
            // Rows are placed under the row manager's own transform.
            rows.uiParent = rows.transform;
        }

        /// <summary>
        /// The cutscene object holds a MediaPlayer with durationSeconds set to 3, the controller, a
        /// black background, a display and two choice buttons. All of these start hidden or
        /// disabled.
        /// </summary>
        static ControllerCutscene BuildCutscene(SettingSoundUI settings)
        {
            var go = Obj("Cutscene");
            var player = go.AddComponent<MediaPlayer>();
            player.durationSeconds = 3;
            var cutscene = go.AddComponent<ControllerCutscene>();
            cutscene.mediaPlayer = player;
            cutscene.soundUI = settings;
            cutscene.blackBackground = Add<Image>("Black", go.transform).gameObject;
            cutscene.blackBackground.SetActive(false);
            cutscene.display = Add<DisplayUGUI>("Display", go.transform);
            cutscene.display.enabled = false;
            cutscene.firstSelect = Button("ChoiceA", go.transform, "Помочь");
            cutscene.secondSelect = Button("ChoiceB", go.transform, "Отказать");
            cutscene.firstSelect.gameObject.SetActive(false);
            cutscene.secondSelect.gameObject.SetActive(false);
            // Five video paths, kept in this order for the controller's list.
            cutscene.Paths = new List<string> { "Videos/cutscene1.mp4", "Videos/choice.mp4", "Videos/choice_a.mp4", "Videos/choice_b.mp4", "Videos/cutscene3.mp4" };
            return cutscene;
        }

        /// <summary>
        /// The controller gets a ManagementPanelUI on its own object and a ManagementUI child
        /// (MUI). Only the ManagementUI is returned, so Build can hide its panel.
        /// </summary>
        static ManagementUI BuildManagement()
        {
            var controller = Add<ManagementPanelController>("ManagementPanel");
            controller.ui = controller.gameObject.AddComponent<ManagementPanelUI>();
            var ui = Add<ManagementUI>("Management", controller.transform);
            controller.MUI = ui;
            ui.PanelUI = Obj("Panel", ui.transform);
            var p = ui.PanelUI.transform;
            ui.Title = Label("Title", p);
            ui.CharacterImage = Add<RawImage>("Portrait", p);
            ui.NextCharactedButton = Button("Next", p, ">");
            ui.BackCharactedButton = Button("Back", p, "<");
            ui.GoldText = Label("Gold", p);
            ui.CrystalText = Label("Crystals", p);
            ui.MagicTypePanelInfo = BlankSprite("magic");
            ui.PhysicTypePanelInfo = BlankSprite("physic");
            ui.NegativeTypePanelInfo = BlankSprite("negative");

            var shop = Obj("Shop", p).transform;
            // Twelve shop titles: a random physical skill, the five physical positives, a random
            // magical skill, then the five magical positives. Buy1 is the random physical skill,
            // Buy2 to Buy6 are physical, Buy7 is the random magical skill, and Buy8 to Buy12 are
            // magical.
            var titles = new[] { "Случайный физический навык" }.Concat(PhysicalTags.Select(t => t.positive))
                .Concat(new[] { "Случайный магический навык" }).Concat(MagicalTags.Select(t => t.positive)).ToList();
            for (int i = 0; i < titles.Count; i++)
            {
                // No caption is passed, so Button adds no "Text" child. The button gets only the
                // "Price" label, an "Icon" and a "Title".
                var button = Button("Buy" + (i + 1), shop);
                Label("Price", button.transform, "100");
                ui.skillsUI.Add(new ManagementUI.SkillUI
                {
                    Skill = new SkillData { title = titles[i], sprite = BlankSprite(titles[i]), isPositive = true },
                    Icon = Add<Image>("Icon", button.transform),
                    Title = Label("Title", button.transform),
                });
            }

            // Three skill slots. Each adds an Image to SkillsPanel, an "Info" image with its own
            // Button to SkillPanelInfo, and a title label. All three lists share the same index.
            for (int i = 1; i <= 3; i++)
            {
                var slot = Add<Image>("SkillSlot" + i, p);
                ui.SkillsPanel.Add(slot);
                var info = Add<Image>("Info", slot.transform);
                info.gameObject.AddComponent<Button>();
                ui.SkillPanelInfo.Add(info);
                ui.SkillPanelTitle.Add(Label("Title", slot.transform));
            }
            // The reset button is wired here in code, straight to the UI's FreeAllSkills.
            Button("ResetSkills", p, "Сбросить навыки").onClick.AddListener(ui.FreeAllSkills);

            ui.FreeAbilityPanel = Obj("FreeAbility", p);
            Label("Text", ui.FreeAbilityPanel.transform, "Избавиться от черты за 345 золота?");
            ui.ApplyFreeAbility = Button("Apply", ui.FreeAbilityPanel.transform, "Избавиться");
            var closeFree = Button("Close", ui.FreeAbilityPanel.transform, "Отмена");
            // Cancel only hides the panel. The panel also starts hidden on the next line.
            closeFree.onClick.AddListener(() => ui.FreeAbilityPanel.SetActive(false));
            ui.FreeAbilityPanel.SetActive(false);

            ui.EndManagementButton = Button("EndManagement", p, "Завершить");
            return ui;
        }

        /// <summary>
        /// Builds the tutorial canvas and its four steps. hunter and clock are the objects two of
        /// the steps highlight.
        /// </summary>
        static TutorialManager BuildTutorial(GameObject hunter, GameObject clock)
        {
            var tutorial = Add<TutorialManager>("TutorialManager");
            // The tutorial starts switched on.
            tutorial.isOnTutorial = true;
            tutorial.MainCanvas = Add<Canvas>("TutorialCanvas", tutorial.transform);
            var overlay = Obj("Overlay", tutorial.MainCanvas.transform);
            tutorial.tutorialOverlay = overlay;
            tutorial.dimmedBackground = Add<Image>("Dim", overlay.transform);
            tutorial.highlightCircle = (RectTransform)Add<Image>("Highlight", overlay.transform).transform;
            tutorial.infoPanel = (RectTransform)Obj("Info", overlay.transform).transform;
            tutorial.descriptionText = Label("Text", tutorial.infoPanel);
            tutorial.OkImage = Add<Image>("Ok", tutorial.infoPanel).gameObject;
            // FirstTask dims the screen, pauses, and uses a 120 by 120 highlight. Hunter waits for
            // a pointer Enter on the hunter card, which the "enter" console command can raise.
            // Clock is shown on the OK button.
            tutorial.tutorialSteps = new List<TutorialStep>
            {
                new TutorialStep { stepName = "FirstTask", description = "Появилось задание. Нажмите на него.", isBlackbackgroundOpen = true, isPause = true, highlightScale = new Vector2(120, 120) },
                new TutorialStep { stepName = "Map", description = "Карта города." },
                new TutorialStep { stepName = "Hunter", description = "Наведите на охотника.", typeEvent = TypeEvent.Enter, targetImage = hunter, highlightScale = new Vector2(80, 80) },
                new TutorialStep { stepName = "Clock", description = "Часы показывают время дня. Нажмите ОК.", isRenderToOkButton = true, targetImage = clock },
            };
            return tutorial;
        }

        /// <summary>
        /// The clock holds a dial image, a day label, and the speed-up and normal-speed buttons.
        /// </summary>
        static TimeController BuildClock(Transform hud)
        {
            var clock = Add<TimeController>("Clock", hud);
            clock.RenderTime = Add<Image>("Dial", clock.transform);
            clock.dayText = Label("Day", clock.transform);
            // The clock is given 10 for realOneSecondTimeForCountGameMinute and 3 for
            // ForceTimeScale. The speed-up button sits alongside.
            clock.realOneSecondTimeForCountGameMinute = 10;
            clock.toSpeedUp = Button("SpeedUp", clock.transform, ">>");
            clock.toNormalSpeed = Button("NormalSpeed", clock.transform, ">");
            clock.ForceTimeScale = 3;
            return clock;
        }

        static PhaseController BuildPhases(Transform hud)
        {
            var phases = Add<PhaseController>("Phase", hud);
            phases.phaseTitle = Label("Title", phases.transform);
            // 480 minutes is 8 hours, so the first day starts at 8:00 when counted from midnight.
            phases.firstDayStartTimeMinutes = 480;
            phases.isLog = true;
            phases.toNextPhaseButtons = new List<Button> { Button("NextPhase", phases.transform, "Следующая фаза") };
            // One visual object per phase type, named after the enum value, such as "MainVisual".
            // Each is listed against its type in phases.visuals.
            foreach (var type in new[] { PhaseType.Main, PhaseType.EndMain, PhaseType.Managment, PhaseType.Story })
                phases.visuals.Add(new PhaseVisual { type = type, visuals = new List<GameObject> { Obj(type + "Visual", phases.transform) } });
            return phases;
        }

        /// <summary>
        /// newTutorialManager's panel, text, close button, tutorials and animator are private
        /// serialized fields, so they are set through Set by field name. Each name must match the
        /// field exactly.
        /// </summary>
        static void BuildTextTutorials()
        {
            var manager = Add<newTutorialManager>("TextTutorial");
            var panel = Obj("Panel", manager.transform);
            Add<Image>("Background", panel.transform);
            var text = Label("Text", panel.transform);
            var close = Button("Close", panel.transform, "Понятно");
            // Four tutorial entries, each pairing an ID with the text shown for it.
            var tutorials = new[]
            {
                new TutorialData { tutorialID = "ManagemantDay1_1", tutorialText = "Между днями можно покупать навыки охотникам." },
                new TutorialData { tutorialID = "ManagementDay1_2", tutorialText = "Кнопками по краям листайте охотников." },
                new TutorialData { tutorialID = "ManagementDay2", tutorialText = "Отрицательные черты можно убрать за золото." },
                new TutorialData { tutorialID = "FractionDay2", tutorialText = "В городе появились фракции." },
            };
            Set(manager, "tutorialPanel", panel);
            Set(manager, "tutorialText", text);
            Set(manager, "closeButton", close);
            Set(manager, "tutorials", tutorials);
            var animator = manager.gameObject.AddComponent<Animator>();
            animator.stateLength = 0.75f; // the panel's close animation
            Set(manager, "animator", animator);
            // These two strings are the Animator parameter names the manager uses: a trigger to
            // close and a bool to show.
            manager.CloseTrigger = "Close";
            manager.ShowBool = "Show";
        }

        /// <summary>Sets a [SerializeField] private field, as the inspector does.</summary>
        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
