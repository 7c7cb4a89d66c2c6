/*
 * Caches LuckDraw rows by uint ID and groups them by the leading digits of that ID. Instance
 * builds the helper once and fills the dictionary from ConfigLoader.Config. Both Get overloads
 * then scan every cached row and keep those whose ID, integer-divided by a fixed power of ten,
 * equals the enum value.
 */
using System.Collections.Generic;
using gamedef;

public class LuckDrawConfigHelper
{
    public enum Type
    {
        FreeGachabox = 1,
        SpecialFreeGachabox = 2,
        CollectGachabox = 3,
        SpecialCollectGachabox = 4,
        PurchaseGachaboxA = 5,
        SpecialPurchaseGachaboxA = 6,
        PurchaseGachaboxB = 7,
        SpecialPurchaseGachaboxB = 8,
    }

    public enum PetType
    {
        AdvancePet = 1,
        NormalPet = 2,
        SpecialNormalPet = 3,
        SpecialAdvancePet = 4,
        TutorialPet = 5,
        AchievementMissionRewards = 6,
    }

    private static LuckDrawConfigHelper instance;
    private Dictionary<uint, LuckDrawDefine> dic = new Dictionary<uint, LuckDrawDefine>();

    private LuckDrawConfigHelper() { }

    public static LuckDrawConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LuckDrawConfigHelper();
                instance.Init();
            }

            return instance;
        }
    }

    private void Init()
    {
        if (ConfigLoader.Config == null)
        {
            return;
        }

        LuckDrawFile data = ConfigLoader.Config.LuckDraw;

        foreach (var l in data.Property)
        {
            if (!dic.ContainsKey(l.ID))
            {
                dic.Add(l.ID, l);
            }
        }
    }

    public List<LuckDrawDefine> Get(Type type)
    {
        List<LuckDrawDefine> list = new List<LuckDrawDefine>();

        foreach (var l in dic)
        {
            // Seven-digit IDs carry the Type in their leading digit: 5000123 / 1000000 = 5 selects
            // PurchaseGachaboxA, while a six-digit ID gives 0 and matches nothing.
            int key = ((int)l.Key) / 1000000;

            if ((int)type == key)
            {
                list.Add(l.Value);
            }
        }

        return list;
    }

    public List<LuckDrawDefine> Get(PetType type)
    {
        List<LuckDrawDefine> list = new List<LuckDrawDefine>();

        foreach (var l in dic)
        {
            // Same scan with one digit fewer: 300042 / 100000 = 3 selects SpecialNormalPet. An
            // empty list comes back when nothing matches.
            int key = ((int)l.Key) / 100000;

            if ((int)type == key)
            {
                list.Add(l.Value);
            }
        }

        return list;
    }
}
