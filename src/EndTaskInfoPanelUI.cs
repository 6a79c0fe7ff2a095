/*
 * Fills and shows the result panel that appears when a task finishes. Open makes the panel visible
 * and calls Setup, which reads a TaskInProgress to fill the character XP rows, an optional
 * new-skill highlight, the reward text, the description, the title and the textures for a win or a
 * loss. Close hides the panel and also tells EndTaskInfoPanelController to close. The SoundManager
 * is found in Start and looked up again in Setup if it is still missing, and a result sound is
 * played for each outcome.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RawData;
using TMPro;

public class EndTaskInfoPanelUI : MonoBehaviour
{
	public Texture PositiveResult;
	public Texture NegativeResult;
	public Texture PositiveCharacterUp;
	public Texture NegativeCharacterDown;
	public RawImage panelResultLeft;
	public RawImage panelResultRight;
	public RawImage charPanelResultLeft;
	public RawImage charPanelResultRight;

	public GameObject panel;
	public GameObject panelResult;
	public TMP_Text title;
	public TMP_Text description;
	public GameObject rewardParent;
	public TMP_Text reward;
	public RawImage resultImage;
	public RawImage resultImage2;
	public RawImage resultImageCharacter;
	public Button resumeButton;
	public GameObject charactersParent;

	public List<CharacterUIInEndTaskInfoPanel> charactersList;
	public List<GameObject> PortetsAddSkillsGameObject;
	public List<RawImage> PortetsAddSkills;
	public List<GameObject> IconsNewSkill;
	public List<GameObject> BackIconsNewSkill;
	public GameObject textNewSkill;

    public SoundManager soundManager;

	void Start() {
        soundManager = FindAnyObjectByType<SoundManager>();
		// The resume button is wired once here, so Close runs at most once per click, however
		// often the panel is opened.
		resumeButton.onClick.AddListener(() => Close());
	}

	public void SetStatusVisible(bool visible) {
        panel.SetActive(visible);


    }

    public void Open(TaskInProgress taskInProgress) {
		SetStatusVisible(true);
		Setup(taskInProgress);
	}

	public void Close() {
		SetStatusVisible(false);
		EndTaskInfoPanelController.Instance.Close();
	}

	public void Setup(TaskInProgress taskInProgress) {
        panelResult.SetActive(true);

        // Every character row is reset before the rows for this task are filled, so rows left over
        // from an earlier task do not show stale data.
        foreach (CharacterUIInEndTaskInfoPanel x in charactersList)
        {
            x.OnOpen();
        }


		int index = 0;
		// Rows are filled by position, so charactersList needs at least as many entries as
		// infoCharactersXP, and extra rows keep only their OnOpen state.
		foreach (InfoCharacterXP xp in taskInProgress.infoCharactersXP)
		{
			charactersList[index].Init(xp.ch, xp);

			index++;
		}
		// The portrait slot is hidden by default and shown again only when a skill was gained.
		PortetsAddSkillsGameObject.First().SetActive(false);

		if (taskInProgress.infoCharactersXP.Any())
		{
			print($"-----------------------INFO ADD XP{taskInProgress.infoCharactersXP.Count()}");
		}

		// Only the first gained skill is shown, even when several characters gained skills.
		if (taskInProgress.infoCharactersAddSkills.Any())
		{

			print($"-----------------------INFO ADD SKILLS{taskInProgress.infoCharactersAddSkills.Count()}------------");
			textNewSkill.SetActive(true);
			PortetsAddSkillsGameObject.First().SetActive(true);
			PortetsAddSkills.First().texture = taskInProgress.infoCharactersAddSkills.First().character.rawData.texture;

			var skill = taskInProgress.infoCharactersAddSkills.First().skill;
			// Magical is checked before physical, so a skill tagged as both uses icon 0. A skill
			// with neither tag uses icon 2, so both icon lists need at least three entries.
			int indexIcon = skill.IsMagical ? 0 : skill.IsPhysical ? 1 : 2;

			IconsNewSkill.ForEach(x => x.SetActive(false));
			BackIconsNewSkill.ForEach(x => x.SetActive(false));

			IconsNewSkill[indexIcon].SetActive(true);
			IconsNewSkill[indexIcon].GetComponent<Image>().sprite = taskInProgress.infoCharactersAddSkills.First().skill.sprite;
			BackIconsNewSkill[indexIcon].SetActive(true);
		}

		TaskData taskData = taskInProgress.taskData;

		// The reward text is cleared before any lines are added, so rewards from an earlier task
		// do not build up.
		reward.text = "";
		// The character panel is shown only for a win.
		charactersParent.SetActive(taskInProgress.result.isWin);

		if (taskInProgress.result.isWin) {
			rewardParent.SetActive(true);
			// Each reward line is added only for an amount above zero. For example, gold 150 and
			// crystall 0 produce a single line with 150.
			if (taskData.rewardData.gold > 0)
				reward.text += "+ " + taskData.rewardData.gold.ToString() + " золота\n";
			if (taskData.rewardData.crystall > 0)
				reward.text += "+ " + taskData.rewardData.crystall.ToString() + " кристаллов\n";

			// This lookup covers the case where Setup runs before Start has set soundManager.
			if (soundManager == null)
			{
				soundManager = FindAnyObjectByType<SoundManager>();
			}
            soundManager.PlaySound(SoundType.Открытие_результата_успешно_выполненного);

			// When the task had choices, the text comes from the option selected in the first
			// choice, not from the task's general result text.
			if (taskData.choices != null && taskData.choices.Count > 0)
				description.text = taskData.choices[0].rawData.Choices[taskData.choices[0].selectedIndex].ResultPositiveText;
			else
				description.text = taskData.resultPositive;

			title.text = "Задание выполнено";

			title.color = Color.green;
			resultImage2.texture = taskInProgress.taskData.resultPositiveTexture;
			resultImageCharacter.texture = PositiveCharacterUp;
			resultImage.texture = taskInProgress.taskData.resultPositiveTexture;
            panelResultRight.texture = PositiveResult;
            panelResultLeft.texture = PositiveResult;
            charPanelResultRight.texture =	PositiveResult;
            charPanelResultLeft.texture = PositiveResult;
		}
		else {
            rewardParent.SetActive(false);

            if (soundManager == null)
            {
                soundManager = FindAnyObjectByType<SoundManager>();
            }
            soundManager.PlaySound(SoundType.Открытие_результата_о_провале);

            if (taskData.choices != null && taskData.choices.Count > 0)
				description.text = taskData.choices[0].rawData.Choices[taskData.choices[0].selectedIndex].ResultNegativeText;
			else
				description.text = taskData.resultNegative;

			title.text = "Задание провалено";
			title.color = Color.red;

			resultImage2.texture = taskInProgress.taskData.resultNegativeTexture;
			resultImageCharacter.texture = NegativeCharacterDown;
			resultImage.texture = taskInProgress.taskData.resultNegativeTexture;
            panelResultRight.texture = NegativeResult;
            panelResultLeft.texture = NegativeResult;
            charPanelResultRight.texture = NegativeResult;
            charPanelResultLeft.texture = NegativeResult;

        }
	}

	/// <summary>
	/// Passes the start request to TaskInfoPanelController, so this panel keeps no task state of
	/// its own.
	/// </summary>
	public void StartTask() {
		TaskInfoPanelController.Instance.StartTask();
	}
}
