/*
 * View model for one pet gacha box type. Prices and currency icons come from the box config, and
 * the claim commands ask the server service to open one box or a sequence. Free status is driven
 * by FormatCountDown, which the caller feeds with the server's countdown reply. When the free
 * status flips, the model adds itself to or removes itself from the normal or advanced pet lottery
 * red-point node, and UpdateCountDown requests a new countdown only while the box is not free.
 */
using System;

using Gravity.DataBinding;
using Gravity.IxvoVia;

public class PetGachaboxModel : BindableObject
{
    Gachabox nestGachabox;
    GachaboxConfig nestConfig;
    int clickGachaButton;
    string countDown;
    bool isFree;

    BooleanEvent openGachaboxEvent = new BooleanEvent();
    BooleanEvent idleFxEvent = new BooleanEvent();
    BooleanEvent openFxEvent = new BooleanEvent();

    public PetGachaboxModel(GachaboxType type)
    {
        GameDataSet dataSet = GameDataSet.Instance;

        nestGachabox = dataSet.GetGachabox(type);
        nestConfig = nestGachabox.Config;

        ClaimCommnad = new RelayCommand(ClaimGachabox);
        ClaimMultipleCommand = new RelayCommand(ClaimMultipleGachabox);
    }

    public int ClickGachaButton
    {
        get { return clickGachaButton; }
        set
        {
            SetProperty(ref clickGachaButton, value);
        }
    }

    public string CountDown
    {
        get { return countDown; }
        set { SetProperty(ref countDown, value); }
    }

    public bool IsFree
    {
        get { return isFree; }
        set
        {
            // The red-point list is touched only on an actual change, so the same model is not
            // added twice.
            if (SetProperty(ref isFree, value))
            {
                // Any type other than AdvancePet maps to the normal lottery node.
                BaseNodeType baseNodeType = BaseNodeType.NormalPetLottery;

                if (nestConfig.Type == GachaboxType.AdvancePet)
                {
                    baseNodeType = BaseNodeType.AdvancePetLottery;
                }

                if (isFree)
                {
                    RedPointUtility.AddItem(baseNodeType, this);
                }
                else
                {
                    RedPointUtility.RemoveItem(baseNodeType, this);
                }
            }
        }
    }

    public BooleanEvent OpenGachaboxEvent
    {
        get { return openGachaboxEvent; }
        set { SetProperty(ref openGachaboxEvent, value); }
    }

    public BooleanEvent IdleFxEvent 
    {
        get { return idleFxEvent; }
        set { SetProperty(ref idleFxEvent, value); }
    }
    public BooleanEvent OpenFxEvent
    {
        get { return openFxEvent; }
        set { SetProperty(ref openFxEvent, value); }
    }

    public GachaboxType Type
    {
        get { return nestConfig.Type; }
    }

    public int OncePrice
    {
        get { return nestConfig.OncePrice.Price; }
    }

    public string OnceCurrencyIcon
    {
        get { return PlayerCharacter.ConvertMoneyTypeToIconName(nestConfig.OncePrice.Currency); }
    }

    public int MultiplePrice
    {
        get { return nestConfig.MultiplePrice.Price; }
    }

    public string MultipleCurrencyIcon
    {
        get { return PlayerCharacter.ConvertMoneyTypeToIconName(nestConfig.MultiplePrice.Currency); }
    }

    public ICommand ClaimCommnad { get; private set; }
    public ICommand ClaimMultipleCommand { get; private set; }

    public void UpdateCountDown()
    {
        // While the box is free, no countdown is requested.
        if (isFree)
            return;
        ClientService.Instance.ServerService.GetFreeGachaboxCountdown(nestConfig.Type);
    }

    public void FormatCountDown(bool hasCountdown, TimeSpan remainTime)
    {
        // With no countdown the box is free, and the countdown text keeps its previous value.
        IsFree = !hasCountdown;

        if (isFree)
            return;

        // TotalHours folds days into hours: 1 day, 2 hours, 3 minutes and 4 seconds shows as
        // "26:03:04".
        CountDown = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)remainTime.TotalHours, remainTime.Minutes, remainTime.Seconds);
    }

    void ClaimGachabox()
    {
        PlayConfirmAudio();

        // The value goes up by one and then back to zero, giving bindings on ClickGachaButton a
        // change for each click.
        ClickGachaButton++;
        ClickGachaButton = 0;
        ClientService.Instance.ServerService.OpenGachabox(nestConfig.Type);
    }

    private void ClaimMultipleGachabox()
    {
        PlayConfirmAudio();
        // A multiple claim plays the sound but does not pulse ClickGachaButton.
        ClientService.Instance.ServerService.OpenSequenceGachaBox(nestConfig.Type);
    }

    public void ResetState()
    {
    }

    private void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }
}
