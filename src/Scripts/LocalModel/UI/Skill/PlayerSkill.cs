using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill button: the progress image fills over the skill's CoolDownTime, and then clicks are
/// enabled. Instance points to the last one to wake.
/// </summary>
public class PlayerSkill : MonoBehaviour
{
    private static PlayerSkill instance;
    public static PlayerSkill Instance { get { return instance; } }

    public bool isOpenSkill;
    private Image progress;
    private Image skillIcon;
    private ParticleSystem clickEffect;
    private ParticleSystem maxEffect;
    public BaseSkill skill;
    private bool canUseSkill = false;
    private bool isCooling;
    public Sprite[] skillIcons;
    float timer;

    void Awake()
    {
        instance = this;
        // Child 0 must hold the progress Image and child 1 the icon Image.
        progress = transform.GetChild(0).GetComponent<Image>();
        skillIcon = transform.GetChild(1).GetComponent<Image>();
        maxEffect = transform.FindChild("UI_Change_huo").GetComponent<ParticleSystem>();
        clickEffect = transform.FindChild("UI_Trail_Skill").GetComponent<ParticleSystem>();
    }

    void Start()
    {
        UIEventListenerForUGUI.Get(gameObject).onClick = OnClickSkill;
        // The skill is unlocked only above level 1.
        isOpenSkill = LocalMode.Instance.levelID > 1;
        Init();
    }

    void OnEnable()
    {
        // When the button is re-enabled on level 1 or below while the skill is open, the cooldown
        // state is cleared.
        if (isOpenSkill && LocalMode.Instance.levelID <= 1)
            ResetSkill();
        GlobleEvent.StartAnimtionOver += InitOver;
        GlobleEvent.SkillEnd += SkillEnd;
        GlobleEvent.GamePause += GamePause;
    }

    void OnDisable()
    {
        GlobleEvent.StartAnimtionOver -= InitOver;
        GlobleEvent.SkillEnd -= SkillEnd;
        GlobleEvent.GamePause -= GamePause;
    }

    void Init()
    {
        progress.fillAmount = 0;
        skillIcon.sprite = GetSkillIcon(BagManager.Instance.CurrentMechaItem.ActiveSkill.SkillIconName);
        SetButtonStatus(false);
    }

    void InitOver()
    {
        isCooling = true;
    }

    void CoolingTime(float time)
    {
        if (canUseSkill == true) return;
        // Smaller values are ignored, so the bar never moves back before a click resets it.
        if (time < progress.fillAmount) return;
        // At 0.99 or above, the bar snaps full and the button is enabled. canUseSkill then blocks
        // updates until the next click.
        if (time >= 0.99f)
        {
            canUseSkill = true;
            SetButtonStatus(true);
            time = 1;
            maxEffect.gameObject.SetActive(true);
            maxEffect.Play();
        }
        progress.fillAmount = time;
    }

    public void OnClickSkill(GameObject go)
    {
        if (!isOpenSkill)
            return;
        canUseSkill = false;
        progress.fillAmount = 0;
        maxEffect.gameObject.SetActive(false);
        clickEffect.gameObject.SetActive(true);
        clickEffect.Play();
        skill.TakeSkill();
        SetButtonStatus(false);
    }

    public Sprite GetSkillIcon(string skillIconName)
    {
        foreach (Sprite sprite in skillIcons)
        {
            if (sprite.name == skillIconName)
                return sprite;
        }
        return null;
    }

    void SetButtonStatus(bool isEnable)
    {
        GetComponent<Image>().raycastTarget = isEnable;
        skillIcon.color = isEnable ? Color.white : Color.black;
    }

    void Update()
    {
        if (isCooling == false) return;
        // The ratio is taken before deltaTime is added, so the first frame reads 0. For example,
        // timer 5 with CoolDownTime 10 gives a fill of 0.5.
        float time = timer / skill.CoolDownTime;
        timer += Time.deltaTime;
        CoolingTime(time);
        // Cooling stops once the ratio reaches 1. SkillEnd or StartAnimtionOver starts it again.
        if (time >= 1)
        {
            timer = 0;
            isCooling = false;
        }
    }

    void SkillEnd()
    {
        isCooling = true;
    }

    void ResetSkill()
    {
        timer = 0;
        progress.fillAmount = 0;
        canUseSkill = false;
        maxEffect.gameObject.SetActive(false);
        clickEffect.gameObject.SetActive(false);
        SetButtonStatus(false);
    }

    void GamePause(bool isPause)
    {
        // This sets the global time scale, so deltaTime and this cooldown also stop while paused.
        Time.timeScale = isPause ? 0 : 1;
    }
}
