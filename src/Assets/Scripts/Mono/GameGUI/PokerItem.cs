/*
 * Shows an equipment item's active skill as a card. SetData fills the visuals and stores the item
 * as the skill owner; Init then shows or hides the card and, with external data, fetches the
 * matching BaseSkill from the player's SkillManager. The Skill setter moves the cooldown and timer
 * subscriptions from the old skill to the new one, and those events drive cdFx and the fill image.
 * A click is forwarded to the owning PokerController only when the skill can be taken.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PokerItem : MonoBehaviour, IPointerClickHandler
{
    public GameObject sender;

    public Image icon;

    public Image gradeIcon;

    public Text equipmentName;

    public Text level;

    public Text description;

    public Image fillAmount;

    public GameObject cdFx;

    public Text skillDesc;

    public GameObject[] stars;

    public PokerController owner;

    internal Quaternion originalLocalRotation;

    internal Vector3 originalLocalPosition;

    internal bool emptyPoker;

    BaseSkill skill;

    ICancelableSkill cancelableSkill;

    #region Inspactor Properties

    public int useTime = 1;

    #endregion

    public BaseSkill Skill
    {
        get
        {
            return skill;
        }
        set
        {
            // Reassigning the same skill returns early, so handlers are never subscribed twice.
            if(skill == value)
            {
                return;
            }

            // Unsubscribes from the old skill so its events stop updating this card.
            if(skill != null)
            {
                skill.OnCoolDown -= OnSkillCoolDown;
                skill.OnTimerChanged -= OnSkillTimerChanged;
            }

            skill = value;
            // Null when the skill does not implement ICancelableSkill, and CancelSkill then does
            // nothing.
            cancelableSkill = skill as ICancelableSkill;
            if (skill != null)
            {
                skill.OnCoolDown += OnSkillCoolDown;
                skill.OnTimerChanged += OnSkillTimerChanged;
            }
        }
    }

    void Start()
    {
        // Records the starting local pose in the internal fields, where other types in the
        // assembly can read it.
        originalLocalPosition = transform.localPosition;
        originalLocalRotation = transform.localRotation;

        cdFx.SetActive(false);

        fillAmount.fillAmount = 0;
    }

    void OnSkillCoolDown()
    {
        cdFx.SetActive(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (skill == null || !skill.SkillCanTake())
        {
            return;
        }

        owner.OnPinterClick(this);
    }

    public void SetData(EquipmentItemModel item)
    {
        icon.sprite = LoadSprite(item.IconName);
        gradeIcon.sprite = LoadSprite(item.GradeImageName);
        equipmentName.text = item.Name;
        level.text = string.Format("LV.{0}/{1}", item.Level, item.NestMechaItemUpgradeData.MaxLevel);
        description.text = item.NestMechaItemData.Description;
        skillDesc.text = item.ActiveSkill.SkillDescInfo;
        SetStarNumber(item.StarLevel);

        emptyPoker = false;

        // Init uses this as the key into PokerSkillList.
        skillOwner = item;
    }

    IActiveSkillOwner skillOwner;

    public void Init()
    {
        if (emptyPoker)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        bool useExternalData = GameData.Instance.UseExternalData;

        if (useExternalData && skillOwner != null)
        {
            SkillManager manager = PlayerController.Instance.skillManager;
            BaseSkill skill = null;
            // When no entry matches, skill stays null, so Skill is cleared and the old
            // subscriptions are removed.
            manager.PokerSkillList.TryGetValue(skillOwner, out skill);
            Skill = skill;
            return;
        }
    }

    public void CancelSkill()
    {
        if (cancelableSkill != null)
        {
            cancelableSkill.CancelSkill();
        }
    }

    void OnSkillTimerChanged(float timer)
    {
        if (fillAmount == null)
        {
            return; 
        }
        // A timer of 0.25 gives a fill of 0.75; any value of 1 or more empties it.
        var l = Mathf.Clamp01(1 - timer);
        fillAmount.fillAmount = l;
    }

    void SetStarNumber(int value)
    {
        // A value equal to stars.Length is allowed and lights every star; for example, 3 with 5
        // stars lights indices 0–2.
        if (value < 0 || value > stars.Length)
        {
            Debug.LogError("value out of range " + value, this);
            return;
        }

        for (int i = 0; i < stars.Length; ++i)
        {
            if (i < value)
            {
                stars[i].SetActive(true);
            }
            else
            {
                stars[i].SetActive(false);
            }
        }
    }

    Sprite LoadSprite(string name)
    {
        // Without a GameGUIInstance, the image gets a null sprite.
        if (GameGUIInstance.Instance == null)
        {
            return null;
        }
        var con = GameGUIInstance.Instance.GetComponent<IconNameConverter>();
        return (Sprite)con.Convert(name, typeof(Sprite));
    }
}
