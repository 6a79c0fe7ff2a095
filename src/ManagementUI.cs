/*
 * Runs the between-days management screen, where the player pages through hunters, buys skills
 * with gold or crystals and pays to remove negative skills. Init must run first: it fills shop
 * icons and titles, splits skillsUI into a physical and a magical shop, and selects a hunter.
 * NextChar and BackChar then move that selection through CharacterManager's controllers. Every
 * purchase or removal goes through selectedCharacterUIController. After that, CheckContainsSkills
 * hides shop entries the hunter already owns and UpdateRender redraws currency, title and the
 * three skill slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ManagementUI : MonoBehaviour
{

    /// <summary>
    /// Init sets this again after its own NextChar call, so the day-one tutorial step appears only
    /// on the player's first forward press.
    /// </summary>
    public bool isFirstNextCharPress = true;

    /// <summary>
    /// Init takes the first six entries as skillsUIphysic and the last six as skillsUImagic, and
    /// the first entry of each half becomes a random-skill button.
    /// </summary>
    public List<SkillUI> skillsUI;
    public List<SkillUI> skillsUIphysic;
    public List<SkillUI> skillsUImagic;
    public List<CharacterData> characterUIControllers;
    public CharacterData selectedCharacter;
    public CharacterUIController selectedCharacterUIController;
    public string[] DELETENamesCharacter;
    public string[] DELETEAbilityCharacter;
    public string[] DELETEAllAbility;
    [SerializeField] public GameObject PanelUI;
    [SerializeField] public RawImage CharacterImage;
    [SerializeField] public TMP_Text Title;
    [SerializeField] public Button NextCharactedButton;
    [SerializeField] public Button BackCharactedButton;
    [SerializeField] public List<Image> SkillsPanel;
    [SerializeField] public List<Image> SkillPanelInfo;
    [SerializeField] public List<TMP_Text> SkillPanelTitle;
    [SerializeField] public Sprite MagicTypePanelInfo;
    [SerializeField] public Sprite PhysicTypePanelInfo;
    [SerializeField] public Sprite NegativeTypePanelInfo;
    [SerializeField] public GameObject FreeAbilityPanel;
    [SerializeField] public Button ApplyFreeAbility;
    [SerializeField] public Button EndManagementButton;
    [SerializeField] public TMP_Text GoldText;
    [SerializeField] public TMP_Text CrystalText;

    public SoundManager soundManager;

    /// <summary>
    /// The code expects Title's parent object to carry the Button and a child named "Price" with a
    /// TMP_Text, and it shows or hides that parent to put the entry in or out of the shop.
    /// </summary>
    [Serializable]
    public class SkillUI
    {
        public SkillData Skill;
        public Image Icon;
        public TMP_Text Title;
    }

    // Start is called before the first frame update
    void Start()
    {
        // These handlers work on the hunter chosen by Init, which has to run before the buttons
        // are used.
        NextCharactedButton.onClick.AddListener(NextChar);
        BackCharactedButton.onClick.AddListener(BackChar);

        EndManagementButton.onClick.AddListener(EndManagement);
        
        soundManager = FindAnyObjectByType<SoundManager>();
        
        
    }

    /// <summary>
    /// Buys a random unowned skill, charging crystals when isMagic is true and gold otherwise; the
    /// shop buttons pass 50. Nothing is charged when the hunter has three skills or the balance is
    /// short, e.g. 40 gold minus 50 is -10 and returns.
    /// </summary>
    public void AddRandomSkill(bool isMagic, int price = 100)
    {
        if(selectedCharacterUIController.data.skills.Count >= 3)
            return;
        
        SkillData additionSkill = null;
        if (!isMagic)
        {
            if (SingletoneBase<GoldController>.instance.Value - price < 0)
                return;
            
            // Except drops skills the hunter already has, and the int overload of Random.Range
            // excludes its upper bound, so with five candidates the drawn index is 1 to 4.
            List<SkillData> Skills= skillsUIphysic.Select(x=>x.Skill).Except(selectedCharacterUIController.data.skills).ToList();
            
            additionSkill = Skills[Random.Range(1, Skills.Count)];
            if(additionSkill == null)
                return;
            
            // Gold is removed only after a skill was picked, so the earlier returns cost nothing.
            SingletoneBase<GoldController>.instance.RemoveValue(price);
        }
        else if (isMagic)
        {
            if (SingletoneBase<CrystallController>.instance.Value - price < 0)
                return;
            
            List<SkillData> Skills = skillsUImagic.Select(x=>x.Skill).Except(selectedCharacterUIController.data.skills).ToList();
            
            additionSkill = Skills[Random.Range(1, Skills.Count())];
            if(additionSkill == null)
                return;
            
            SingletoneBase<CrystallController>.instance.RemoveValue(price);
        }
        if(additionSkill == null)
            return;
        
        print("CheckRandomSkill");
        selectedCharacterUIController.AddSkill(additionSkill);
        
        CheckContainsSkills();
    }

    /// <summary>
    /// Moves the selection one hunter forward and rebuilds every shop listener. The listeners read
    /// selectedCharacterUIController at click time, so BackChar can leave them as they are.
    /// </summary>
    public void NextChar()
    {
        if (isFirstNextCharPress)
        {
            isFirstNextCharPress = false;
            newTutorialManager.instance.ShowTutorial("ManagementDay1_2");
        }
            
        var controllers = SingletoneBase<CharacterManager>.instance.GetControllers;
        // IndexOf gives -1 when nothing is selected, so index + 1 picks the first controller; at
        // the last of three controllers index is 2, 3 <= 3 holds and nothing changes.
        var index = controllers.IndexOf(selectedCharacterUIController);

        if (controllers.Count <= index + 1)
            return;
        
        selectedCharacterUIController = controllers[index+1];
        selectedCharacter = selectedCharacterUIController.data; 
        
        
        // Each entry is shown again before CheckContainsSkills hides the new hunter's skills, and
        // old listeners are cleared so repeated presses do not stack purchases.
        foreach (var magicSkil in skillsUImagic)
        {
            magicSkil.Title.transform.parent.GetComponent<Button>().onClick.RemoveAllListeners();
            magicSkil.Title.transform.parent.gameObject.SetActive(true);
            if (magicSkil == skillsUImagic.FirstOrDefault())
            {     
                // The first magical entry sells a random magical skill for 50 crystals instead of
                // its own skill, and its price label is overwritten to match.
                magicSkil.Title.transform.parent.GetComponent<Button>().onClick.AddListener(()=>{AddRandomSkill(true, 50);});
                magicSkil.Title.transform.parent.Find("Price").GetComponentInChildren<TMP_Text>().text = 50.ToString();
                continue;
            }
            // Other entries find their skill by title when clicked and call BuySkill at its
            // default price of 100.
            magicSkil.Title.transform.parent.GetComponent<Button>().onClick.AddListener(()=>{BuySkill(skillsUImagic.Where(x=> x.Title.text == magicSkil.Title.text).FirstOrDefault().Skill);});
        }
        foreach (var physicSkil in skillsUIphysic)
        {
            physicSkil.Title.transform.parent.GetComponent<Button>().onClick.RemoveAllListeners();
            physicSkil.Title.transform.parent.gameObject.SetActive(true);

            if (physicSkil == skillsUIphysic.FirstOrDefault())
            {
                // The first physical entry likewise sells a random physical skill for 50 gold.
                physicSkil.Title.transform.parent.GetComponent<Button>().onClick.AddListener(()=>{AddRandomSkill(false, 50);});
                physicSkil.Title.transform.parent.Find("Price").GetComponentInChildren<TMP_Text>().text = 50.ToString();
                continue;
            }
            physicSkil.Title.transform.parent.GetComponent<Button>().onClick.AddListener(()=>{BuySkill(skillsUIphysic.Where(x=> x.Title.text == physicSkil.Title.text).FirstOrDefault().Skill);});
        }
        
        if(soundManager == null)
            soundManager = FindAnyObjectByType<SoundManager>();
        
        soundManager.PlaySound(SoundType.Звук_перелистывания_охотников);
        CheckContainsSkills();
    }

    public void EndManagement()
    {
        print("закончтиь менеджмент");
        
        SingletoneBase<PhaseController>.instance.ToNextPhase();
        PanelUI.SetActive(false);
    }
    /// <summary>
    /// Moves the selection one hunter back; at the first hunter index - 1 is -1 and nothing
    /// changes. Entries are only shown again here, because the NextChar listeners do not depend on
    /// the selection.
    /// </summary>
    public void BackChar()
    {
        var controllers = SingletoneBase<CharacterManager>.instance.GetControllers;
        var index = controllers.IndexOf(selectedCharacterUIController);
        
        if(0 > index - 1)
            return;
        
        selectedCharacterUIController = controllers[index-1];
        selectedCharacter = selectedCharacterUIController.data;
        
        foreach (var magicSkil in skillsUImagic)
        {
            magicSkil.Title.transform.parent.gameObject.SetActive(true);
        }
        foreach (var physicSkil in skillsUIphysic)
        {
            physicSkil.Title.transform.parent.gameObject.SetActive(true);
        }
        
        if(soundManager == null)
            soundManager = FindAnyObjectByType<SoundManager>();
        
        soundManager.PlaySound(SoundType.Звук_перелистывания_охотников);
        CheckContainsSkills();
    }

    /// <summary>
    /// Charges 345 gold by default, which is what the apply button wired in OpenFreeAbilityPanel
    /// pays.
    /// </summary>
    public void FreeNegariveAbility(SkillData skill, int price = 345)
    {
        if (SingletoneBase<GoldController>.instance.Value - price < 0)
            return;
        
        SingletoneBase<GoldController>.instance.RemoveValue(price);
        selectedCharacterUIController.RemoveSkill(skill);
        CheckContainsSkills();
    }

    public void OpenFreeAbilityPanel(string nameSkill)
    {
        print(nameSkill);
        
        // Clearing first makes the apply button free only the most recently chosen skill. The
        // skill is looked up by title at click time, and the first match among the selected
        // hunter's skills is freed.
        ApplyFreeAbility.onClick.RemoveAllListeners();
        ApplyFreeAbility.onClick.AddListener(() =>
            FreeNegariveAbility(selectedCharacter.skills.Where(x => x.title == nameSkill).FirstOrDefault()));
        
        FreeAbilityPanel.SetActive(true);
    }

    /// <summary>
    /// Removes every skill without charging. The loop ends only because RemoveSkill takes the skill
    /// out of this same list, as selectedCharacter is the controller's data.
    /// </summary>
    public void FreeAllSkills()
    {
        if(selectedCharacter != null)
            while (selectedCharacter.skills.Count > 0)
            {
                selectedCharacterUIController.RemoveSkill(selectedCharacter.skills[0]);
            }
        
        UpdateRender();
        
    }
    /// <summary>
    /// Physical skills cost gold and magical ones crystals, 100 by default. A full hunter, or a
    /// balance below the price such as 99 against 100, gets a refusal sound instead.
    /// </summary>
    public void BuySkill(SkillData skill, int price = 100)
    {

        if(soundManager == null)
            soundManager = FindAnyObjectByType<SoundManager>();
        
        if(selectedCharacterUIController.data.skills.Count >= 3)
        {
            soundManager.PlaySound(SoundType.Звук_попытки_покупки_навыка_когда_предел_навыков);
            print("Хорошая попытка купить больше навыков, Тарин, но нет!");
            return;
        }
            
        if (skill.IsPhysical)
        {
            if (SingletoneBase<GoldController>.instance.Value - price < 0)
            {
                soundManager.PlaySound(
                    SoundType.Звук_попытки_покупки_навыка_когда_недостаточно_денег);
                return;
            }

            SingletoneBase<GoldController>.instance.RemoveValue(price);

        }
        else if (skill.IsMagical)
        {
            if (SingletoneBase<CrystallController>.instance.Value - price < 0)
            {
                soundManager.PlaySound(
                    SoundType.Звук_попытки_покупки_навыка_когда_недостаточно_денег);
                return;
            }
                
            SingletoneBase<CrystallController>.instance.RemoveValue(price);
        }
        
        selectedCharacterUIController.AddSkill(skill);
        CheckContainsSkills();
    }

    /// <summary>
    /// Currency labels update only when their controllers exist. The title joins previous, current
    /// and next nicknames with a tab at either end, so the first of three hunters reads as a tab
    /// followed by " - A - B".
    /// </summary>
    public void UpdateRender()
    {
        if (SingletoneBase<GoldController>.instance != null)
        {
            GoldText.text = SingletoneBase<GoldController>.instance.Value.ToString();
        }


        if (SingletoneBase<CrystallController>.instance != null)
        {
            CrystalText.text = SingletoneBase<CrystallController>.instance.Value.ToString();
        }

        var controllers = SingletoneBase<CharacterManager>.instance.GetControllers;
        var index = controllers.IndexOf(selectedCharacterUIController);

        var next = controllers.Count <= index + 1 ? "\t" : controllers[index + 1].data.rawData.nickname;
        var back = 0 > index - 1 ? "\t" : controllers[index - 1].data.rawData.nickname;

        var current = selectedCharacter.rawData.nickname;
        
        Title.text = back + " - " + current + " - " +  next;
        CharacterImage.texture = selectedCharacter.rawData.texture;
        
        DELETEAbilityCharacter = selectedCharacter.skills.Select(x => x.title).ToArray();
        
        
        // Always fills three slots, so SkillsPanel, SkillPanelInfo and SkillPanelTitle need at
        // least three entries each. Listeners are cleared on each filled slot, so only negative
        // skills end up clickable.
        for (int i = 0; i < 3; i++)
        {
            if (i < selectedCharacter.skills.Count)
            {
                SkillsPanel[i].gameObject.SetActive(true);
                SkillsPanel[i].sprite = selectedCharacter.skills[i].sprite;

                SkillPanelInfo[i].gameObject.GetComponent<Button>().onClick.RemoveAllListeners();

                if (!selectedCharacter.skills[i].isPositive)
                {
                    SkillPanelInfo[i].sprite = NegativeTypePanelInfo;
                    print($"{selectedCharacter.rawData.characterName} {i} {selectedCharacter.skills[i].title}");
                    // Copied to a local so each slot's listener keeps its own title instead of
                    // reading the list when clicked.
                    var title = selectedCharacter.skills[i].title;
                    
                    var gameSkilObj = SkillPanelInfo[i].gameObject;

                    gameSkilObj.GetComponent<Button>().onClick.RemoveAllListeners();
                    
                    gameSkilObj.GetComponent<Button>().onClick.AddListener(()=>{OpenFreeAbilityPanel(title);});
                }
                else if (selectedCharacter.skills[i].IsMagical)
                {
                    SkillPanelInfo[i].sprite = MagicTypePanelInfo;
                }
                else if (selectedCharacter.skills[i].IsPhysical)
                {
                    SkillPanelInfo[i].sprite = PhysicTypePanelInfo;
                }

                SkillPanelTitle[i].text = selectedCharacter.skills[i].title;
            }
            else
            {
                SkillsPanel[i].gameObject.SetActive(false);
                SkillPanelTitle[i].text = "Чтоб тебе пусто было";
            }
        }
    }

    /// <summary>
    /// Needs at least one controller in CharacterManager, because the first one's data is read at
    /// once.
    /// </summary>
    public void Init()
    {
        var controllers = SingletoneBase<CharacterManager>.instance.GetControllers;
        selectedCharacterUIController = controllers.FirstOrDefault();
        selectedCharacter = selectedCharacterUIController.data;
        
        
        DELETENamesCharacter = controllers.Select(c=>c.data.rawData.characterName).ToArray();

        foreach (var skillUi in skillsUI)
        {
            // A shop skill whose title matches a tag's positiveSkill is swapped for that instance,
            // so purchases add it to hunters; entries without a match keep their own skill.
            var allTags = SingletoneBase<TagManager>.instance.physycalTags.Concat(SingletoneBase<TagManager>.instance.magicalTags);
            var matchingTag = allTags.FirstOrDefault(tag => tag.positiveSkill != null && skillUi.Skill != null && tag.positiveSkill.title == skillUi.Skill.title);

            if (matchingTag != null)
            {
                skillUi.Skill = matchingTag.positiveSkill;
            }
        }
        
        foreach (var skillUI in skillsUI)
        {
            skillUI.Title.text = skillUI.Skill.title;
            skillUI.Icon.sprite = skillUI.Skill.sprite;
        }

        skillsUIphysic = skillsUI.Take(6).ToList();
        skillsUImagic = skillsUI.TakeLast(6).ToList();
        
        CheckContainsSkills();
        // With no hunter selected, NextChar selects the first one and wires up the shop listeners,
        // so BackChar returns at once. The flag is cleared during that NextChar so the tutorial is
        // not shown, then set again for the player's first press.
        isFirstNextCharPress = false;
        selectedCharacterUIController = null;
        NextChar();
        isFirstNextCharPress = true;
        BackChar();
    }

    /// <summary>
    /// Hides shop entries for positive skills the hunter owns, matched by title, then redraws. It
    /// never shows entries again: NextChar and BackChar do that before calling it, and purchases
    /// only add skills, so hiding is enough there.
    /// </summary>
    public void CheckContainsSkills()
    {
        IEnumerable<string> PhysicSkillsCharacter = selectedCharacter.skills.Where(x=> x.isPositive).Where(x=>x.IsPhysical).Select(x=>x.title);
        IEnumerable<string> MagicSkillsCharacter = selectedCharacter.skills.Where(x=> x.isPositive).Where(x=>x.IsMagical).Select(x=>x.title);
        var skillsMagicUI = skillsUImagic.Where(x => MagicSkillsCharacter.Contains(x.Skill.title)).ToList();
        var skillsPhysicUI = skillsUIphysic.Where(x => PhysicSkillsCharacter.Contains(x.Skill.title)).ToList();

        foreach (var magicSkil in skillsMagicUI)
        {
            magicSkil.Title.transform.parent.gameObject.SetActive(false);
        }
        
        foreach (var physicSkil in skillsPhysicUI)
        {
            physicSkil.Title.transform.parent.gameObject.SetActive(false);
        }

        UpdateRender();
    }

    /// <summary>
    /// Shows the panel and, only on day 0 or day 1, the matching tutorial step.
    /// </summary>
    public void Open()
    {
        PanelUI.SetActive(true);
        if(SingletoneBase<TimeController>.instance.day == 0)
            newTutorialManager.instance.ShowTutorial("ManagemantDay1_1");
        else if(SingletoneBase<TimeController>.instance.day == 1)
            newTutorialManager.instance.ShowTutorial("ManagementDay2");
    }
}
