/*
 * Converts configuration tables, read through the per-table ConfigHelper singletons, into the
 * game's item, upgrade, shop, level and reward data objects. Most sections pair a Load...Data
 * method that returns a table's raw rows (null when the table file is missing) with a Load...
 * method that maps each row into its target type, plus Get... lookups by ID. Tables with several
 * rows per item become upgrade records: chosen rows supply defaults and start rows, and each row
 * adds one entry to the ListDataColumn value lists. Many fields are '/'-separated parallel lists
 * split by GetSplitList, and enum fields are matched by name through GetType. DataLoader keeps no
 * state, so every call rereads the helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using gamedef;
using System;
using Gravity;
using Gravity.IxvoVia;
using Gravity.ExcelSerializer;

/// <summary>
/// 数据加载类。
/// </summary>
public class DataLoader
{		
	/// <summary>
	/// Public, so callers can build their own DataLoader; the class has no fields, so such an
	/// instance behaves exactly like the shared one returned by Instance.
	/// </summary>
	public DataLoader() { }	

	/// <summary>
	/// Returns the one instance held by Nested; because Nested has a static constructor, that
	/// instance is created on the first read of this property, and the runtime's type
	/// initialization runs that creation once even when several threads read it first at the same
	/// time.
	/// </summary>
	public static DataLoader Instance
	{
		get { return Nested.instance; }	
	}

    #region Character(角色)
    /// <summary>
    /// Returns the actor table's raw rows, or null when the helper has no actor file; LoadActor and
    /// LoadActorLevel index into the result without a null check, so they need the file to be
    /// present.
    /// </summary>
    public List<ActorDefine> LoadActorData()
    {
        ActorFile file = ActorConfigHelper.Instance.GetActor();
        if (file == null)
            return null;
        List<ActorDefine> actorDynamicDataDefine = file.Property;
        return actorDynamicDataDefine;
    }   

	//读取我们自己定义CharacterItemData, 取代Actor
	public List<CharacterItemData> LoadActor()
	{
		// Both calls read the actor file separately; the level map is keyed by actor ID and holds
		// only actors whose level list exists.
		List<ActorDefine> actorList = this.LoadActorData();
		Dictionary<uint, List<ActorLevelDefine>> actorLevelList = this.LoadActorLevelData();
		List<CharacterItemData> characterItemData = new List<CharacterItemData>();
		for (int i = 0; i < actorList.Count; i ++)
		{
			ActorDefine actorDefine = actorList[i];
			CharacterItemData itemData = new CharacterItemData();
			itemData.ItemID = actorDefine.ItemID;
			// Enum fields are matched by name; a string with no matching member yields the enum's
			// zero value rather than an error.
			itemData.ItemType = DataLoader.GetType<ItemType>(actorDefine.ItemType);
			itemData.Character = DataLoader.GetType<CharacterEnum>(actorDefine.Character);
			itemData.IconName = actorDefine.IconName;
			itemData.ActorID = actorDefine.ID;
			itemData.AssetName = actorDefine.ResName;
			itemData.Name = actorDefine.Name;
			itemData.Phrase = actorDefine.Phrase;
			itemData.BagDescription = actorDefine.BagDesc;
			itemData.Description = actorDefine.Desc;
			// Derived by appending a literal suffix, so an actor with ItemID "A1" gets MechaID
			// "A1Mecha".
			itemData.MechaID = actorDefine.ItemID + "Mecha";
			// Grade is a number cast straight to MechaSlot here, whereas LoadMecha matches its
			// grade by enum name.
			itemData.Grade = (MechaSlot)actorDefine.Grade;
			// Each character gets a one-element payment list built from the actor row's own
			// Currency and Price.
			Payment cost = new Payment();
			cost.Currency = (CurrencyType)actorDefine.Currency;
			cost.Price = (int)actorDefine.Price;
			itemData.Payments = new List<Payment>();
			itemData.Payments.Add(cost);
			// InitLevel comes from the first level row of this actor, so every actor needs a
			// non-empty level list: a missing key makes the dictionary indexer throw
			// KeyNotFoundException and an empty list throws ArgumentOutOfRangeException.
			itemData.InitLevel = actorLevelList[actorDefine.ID][0].Level;
			itemData.AttackID = actorDefine.AttackID;
			itemData.SkillID = actorDefine.SkillID;
			characterItemData.Add(itemData);
		}
		return characterItemData;
	}
    //读取角色ID
    public ActorDefine GetActor(string actorId)
    {
        // The null check returns the same value on both branches, so the result is exactly what
        // the helper's lookup by string actor ID returns; GetItemIDByLinkID relies on this
        // overload for character links.
        ActorDefine actorDefine = ActorConfigHelper.Instance.Get(actorId);
        if (actorDefine != null)
            return actorDefine;
        return null;
    }
	//读取角色ItemID
	public ActorDefine GetActor(uint ItemID)
	{
		// Overload keyed by the numeric ItemID instead of the string actor ID; like the string
		// overload it passes the helper's result straight through.
		ActorDefine actorDefine = ActorConfigHelper.Instance.Get(ItemID);
		if (actorDefine != null)
			return actorDefine;
		return null;
	}

	/// <summary>
	/// Builds a map from actor ID to that actor's level rows as returned by the level helper's
	/// GetList. Actors whose list is null are left out, so indexer lookups for them throw later; a
	/// duplicate actor ID in the file makes Dictionary.Add throw ArgumentException. Returns null
	/// when the actor file is missing.
	/// </summary>
	public Dictionary<uint, List<ActorLevelDefine>> LoadActorLevelData()
	{
		ActorFile file = ActorConfigHelper.Instance.GetActor();
		if (file == null)
			return null;
		
		Dictionary<uint, List<ActorLevelDefine>> property = new Dictionary<uint, List<ActorLevelDefine>>();
		
		for(int i = 0; i < file.Property.Count; i ++)
		{
			List<ActorLevelDefine> actorLevelDefine = ActorLevelConfigHelper.Instance.GetList(file.Property[i].ID);
			if(actorLevelDefine != null)
			{
				property.Add(file.Property[i].ID, actorLevelDefine);
			}
		}
		return property;
	}

	//读取我们自己定义的角色升级表CharacterItemUpgradeData，取代 Actor表
	public List<CharacterItemUpgradeData> LoadActorLevel()
	{
		Dictionary<uint, List<ActorLevelDefine>> actorLevelList = this.LoadActorLevelData();
		List<ActorDefine> actorList = this.LoadActorData();
		List<CharacterItemUpgradeData> characterItemUpgradeData = new List<CharacterItemUpgradeData>();
		// One upgrade record per actor row, in file order; each actor needs an entry in the level
		// map, otherwise the indexer below throws KeyNotFoundException.
		for(int i = 0; i < actorList.Count; i ++)
		{
			CharacterItemUpgradeData actorTable = new CharacterItemUpgradeData();
			List<ActorLevelDefine> actorLevelDefine = actorLevelList[actorList[i].ID];
			actorTable.ItemID = actorList[i].ItemID;
			actorTable.ActorID = actorList[i].ID;
			// The Max* scalars are taken from the first level row only; values on later rows are
			// ignored for these fields.
			actorTable.MaxAttack = actorLevelDefine[0].MaxAttack;
			actorTable.MaxFightingCapacity = actorLevelDefine[0].MaxFightingCapacity;
			actorTable.MaxHP = actorLevelDefine[0].MaxHP;
			actorTable.MaxLevel = actorLevelDefine[0].MaxLevel;
			// Every column starts at row 1; HP defaults to the first row's HP, while
			// FightingCapacity and Attack default to the first row's Max values rather than their
			// per-level values.
			actorTable.HP = new ListDataColumn<int>();
            actorTable.HP.defaultValue  = actorLevelDefine[0].HP;
            actorTable.HP.rowStart = 1;

			actorTable.FightingCapacity = new ListDataColumn<int>();
			actorTable.FightingCapacity.rowStart = 1;
			actorTable.FightingCapacity.defaultValue = actorLevelDefine[0].MaxFightingCapacity;
			
			actorTable.Attack = new ListDataColumn<int>();
			actorTable.Attack.rowStart = 1;
            actorTable.Attack.defaultValue  = actorLevelDefine[0].MaxAttack;

			// Payments default to the last level row's Currency and Price, while the value list
			// filled below takes every row except the last.
			actorTable.Payments = new ObjectListDataColumn<Payment>();
			actorTable.Payments.rowStart = 1;
			actorTable.Payments.defaultValue = new Payment();
			actorTable.Payments.defaultValue.Currency = (CurrencyType)actorLevelDefine[actorLevelDefine.Count - 1].Currency;
			actorTable.Payments.defaultValue.Price = (int)actorLevelDefine[actorLevelDefine.Count - 1].Price;
			actorTable.Attack.valueList = new List<int>();
			actorTable.HP.valueList = new List<int>();
			actorTable.FightingCapacity.valueList = new List<int>();
			actorTable.Payments.valueList = new List<Payment>();
			
			// Attack, HP and FightingCapacity receive one value per level row, but Payments skip
			// the final row: with 4 level rows the stat lists hold 4 entries and Payments holds 3,
			// with its default carrying row 4's cost.
			for(int j = 0; j < actorLevelDefine.Count; j ++)
			{
				actorTable.Attack.valueList.Add(actorLevelDefine[j].Attack);
				actorTable.HP.valueList.Add(actorLevelDefine[j].HP);
				actorTable.FightingCapacity.valueList.Add(actorLevelDefine[j].FightingCapacity);
				
				if(j< actorLevelDefine.Count - 1)
				{
					Payment p = new Payment();
					p.Currency = (CurrencyType)actorLevelDefine[j].Currency;
					p.Price = (int)actorLevelDefine[j].Price;
                    actorTable.Payments.valueList.Add(p);
				}
				
			}
			characterItemUpgradeData.Add(actorTable);
		}
		return characterItemUpgradeData;

	}



    //读取角色等级ID
    public ActorLevelDefine GetActorLevel(uint actorLevelId)
    {
        // Looks a level row up by its compound ID directly; the two-argument overload shows how
        // that ID is formed.
        ActorLevelDefine actorLevelDefine = ActorLevelConfigHelper.Instance.Get(actorLevelId);
        if (actorLevelDefine != null)
            return actorLevelDefine;
        return null;
    }
	//读取角色等级角色ID和等级
	public ActorLevelDefine GetActorLevel(uint actorID, uint actorLvl)
	{
		// Level rows use the compound ID actorID * 100 + level, e.g. actor 12 at level 3 gives
		// 1203; a level of 100 or more lands in the next actor's range (actor 12, level 100 gives
		// 1300, the same as actor 13, level 0).
		uint actorLevelId = actorID * 100 + actorLvl;
		ActorLevelDefine actorLevelDefine = ActorLevelConfigHelper.Instance.Get(actorLevelId);
		if (actorLevelDefine != null)
			return actorLevelDefine;
		return null;
	}

    #endregion

    #region 宠物
    /// <summary>
    /// 读取宠物原始表。
    /// </summary>
    /// <returns></returns>
    public List<PetDefine> LoadPetData()
    {
        // Raw pet rows, or null when the pet file is missing; LoadPet and LoadPetLevel iterate the
        // result without a null check.
        PetFile file = PetConfigHelper.Instance.GetPet();
        if (file == null)
            return null;
        List<PetDefine> petDynamicDataDefine = file.Property;
        return petDynamicDataDefine;
    }
    //读取我们自己定义PetItemData, 取代Pet
    public List<PetItemData> LoadPet()
    {
        List<PetDefine> petList = LoadPetData();
        List<PetItemData> petItemData = new List<PetItemData>();
        for (int i = 0; i < petList.Count; i++)
        {
            PetItemData itemData = new PetItemData();
            PetDefine pet = petList[i];
			// PetID takes the row's numeric ItemID and ItemID takes the row's string ID; pet level
			// rows are fetched through the numeric one, while the map in LoadPetLevelData is keyed
			// by the string one.
			itemData.PetID = pet.ItemID;
			itemData.ItemID = pet.ID;
			itemData.ItemType = GetType<ItemType>(pet.ItemType);
            itemData.IconName = pet.IconName;
            itemData.AssetName = pet.ResName;
            itemData.Name = pet.Name;
            itemData.BagDescription = pet.BagDesc;
            itemData.Grade = (MechaSlot)pet.Grade;
            itemData.ConvertFragmentAmount = (int)pet.ConvertFragmentAmount;
            itemData.ConvertFragmentID = pet.ConvertFragmentID;
            itemData.Description = pet.Desc;
            // FragmentPrice becomes Prices, with FragmentID and FragmentType (matched by enum
            // name) naming the item paid with.
            Exchange cost = new Exchange();
            cost.Prices = (int)pet.FragmentPrice;
            cost.ItemID = pet.FragmentID;
            cost.ItemType = GetType<ItemType>(pet.FragmentType);
            itemData.FragmentPayment = cost;
            itemData.FactionItem = new FactionItemData();
            itemData.FactionItem.IconName = pet.FactionIconName;
            itemData.FactionItem.Name = pet.FactionName;
			itemData.SkillID = pet.SkillID;

            petItemData.Add(itemData);
        }
        return petItemData;
    }
    //读取宠物ID
    public PetDefine GetPet(string petId)
    {
        // Passes the helper's lookup by string pet ID straight through; GetPetMaxExpValue uses it
        // to find the pet.
        PetDefine petDefine = PetConfigHelper.Instance.Get(petId);
        if (petDefine != null)
            return petDefine;
        return null;
    }

	/// <summary>
	/// Sums Exp over levels 1 through MaxLevel, fetching each row by the compound ID ItemID * 100 +
	/// level; e.g. MaxLevel 3 adds the Exp of levels 1, 2 and 3. An unknown petId returns 0, and a
	/// level row that comes back null makes reading Exp throw NullReferenceException.
	/// </summary>
	public uint GetPetMaxExpValue(string petId)
	{
		uint exp = 0;
		PetDefine pet = this.GetPet(petId);
		if(pet == null)
			return exp;
		for(uint i = 0; i < pet.MaxLevel; i ++)
		{
			PetLevelDefine petLevel = this.GetPetLevel(pet.ItemID, i + 1);
			
			exp += petLevel.Exp;	
		}
		return exp;
	}

	/// <summary>
	/// Maps each pet's string ID to the level rows fetched by its numeric ItemID, so callers index
	/// by ID while the level helper is queried by ItemID. Pets without level rows are left out, a
	/// duplicate ID makes Add throw, and a missing pet file returns null.
	/// </summary>
	public Dictionary<string, List<PetLevelDefine>> LoadPetLevelData()
	{
		PetFile file = PetConfigHelper.Instance.GetPet();
		if (file == null)
			return null;

		Dictionary<string, List<PetLevelDefine>> property = new Dictionary<string, List<PetLevelDefine>>();

		for(int i = 0; i < file.Property.Count; i ++)
		{
			List<PetLevelDefine> petLevelDefine = PetLevelConfigHelper.Instance.GetList(file.Property[i].ItemID);
			if(petLevelDefine != null)
			{
				property.Add(file.Property[i].ID, petLevelDefine);
			}
		}
		return property;
	
	}
	//读取我们自己定义的PetItemUpgradeData，取代 pet1表
	public List<PetItemUpgradeData> LoadPetLevel()
	{
		// One upgrade record per pet in file order; every pet needs an entry in the level map, and
		// the Exp default below also needs at least two level rows.
		List<PetDefine> petList = LoadPetData();
		Dictionary<string, List<PetLevelDefine>> PetLevelList = LoadPetLevelData();
		List<PetItemUpgradeData> petItemUpgradeData = new List<PetItemUpgradeData>();
		for(int i = 0; i < petList.Count; i ++)
		{
			PetItemUpgradeData petTable = new PetItemUpgradeData();
			PetDefine pet = petList[i];
			petTable.ItemID = petList[i].ID;
			petTable.PetID = petList[i].ItemID;
			petTable.MaxLevel = (int)pet.MaxLevel;
			petTable.MaxFightingCapacity = (int)pet.MaxFightingCapacity;
			// Called through the shared Instance rather than this, which gives the same result
			// since DataLoader holds no state; it reads the pet and its level rows again by ID.
			petTable.MaxExp = (int)DataLoader.Instance.GetPetMaxExpValue(pet.ID);

			// Coin scale defaults to the first level row's GoldAdd, score scale to the last row's
			// ScoreAdd, and the exp column to the second-to-last row's Exp.
			petTable.CoinScaleColumn = new ListDataColumn<float>();
			petTable.CoinScaleColumn.valueList = new List<float>();
			petTable.CoinScaleColumn.defaultValue = PetLevelList[pet.ID][0].GoldAdd;
			petTable.CoinScaleColumn.rowStart = 1;

			petTable.FightingCapacity = new ListDataColumn<int>();
			petTable.FightingCapacity.valueList = new List<int>();
			// FightingCapacity defaults to the pet row's MaxFightingCapacity, not to a level row's
			// value.
			petTable.FightingCapacity.defaultValue = (int)pet.MaxFightingCapacity;
			petTable.FightingCapacity.rowStart = 1;
		
			petTable.ScoreScaleColumn = new ListDataColumn<float>();
			petTable.ScoreScaleColumn.valueList = new List<float>();
			petTable.ScoreScaleColumn.defaultValue = PetLevelList[pet.ID][PetLevelList[pet.ID].Count - 1].ScoreAdd;
			petTable.ScoreScaleColumn.rowStart = 1;

			petTable.ExpColumn = new ListDataColumn<int>();
			petTable.ExpColumn.valueList = new List<int>();
			// Count - 2 picks the second-to-last row: with 5 level rows this reads index 3; a pet
			// with a single level row gives index -1 and the indexer throws
			// ArgumentOutOfRangeException.
			petTable.ExpColumn.defaultValue = (int)PetLevelList[pet.ID][PetLevelList[pet.ID].Count - 2].Exp;
			petTable.ExpColumn.rowStart = 1;

			// Coin, fighting capacity and score lists take one value per level row, while Exp
			// skips the last row, so 5 rows give 5, 5, 5 and 4 entries. The map is indexed again
			// on each access.
			for(int j = 0; j < PetLevelList[pet.ID].Count; j ++)
			{
				petTable.CoinScaleColumn.valueList.Add (PetLevelList[pet.ID][j].GoldAdd);
				petTable.FightingCapacity.valueList.Add ((int)PetLevelList[pet.ID][j].FightingCapacity);
				petTable.ScoreScaleColumn.valueList.Add(PetLevelList[pet.ID][j].ScoreAdd);
				if(j < PetLevelList[pet.ID].Count - 1)
				{
					petTable.ExpColumn.valueList.Add((int)PetLevelList[pet.ID][j].Exp);
				}
			}
			petItemUpgradeData.Add(petTable);
		}
		return petItemUpgradeData;
	}
    //读取宠物等级ID
    public PetLevelDefine GetPetLevel(uint petLevelId)
    {
        PetLevelDefine petLevelDefine = PetLevelConfigHelper.Instance.Get(petLevelId);
        if (petLevelDefine != null)
            return petLevelDefine;
        return null;
    }
	//读取宠物等级宠物ID和等级
	public PetLevelDefine GetPetLevel(uint petID, uint petLvl)
	{
		// Same compound scheme as actor levels: pet 7 at level 12 gives 712.
		uint petLevelId = petID * 100 + petLvl;
		PetLevelDefine petLevelDefine = PetLevelConfigHelper.Instance.Get(petLevelId);
		if (petLevelDefine != null)
			return petLevelDefine;
		return null;
	}
    /// <summary>
    /// 读取宠物升星表。
    /// </summary>
    /// <returns></returns>
    public List<PetStarDefine> LoadPetStarData()
    {
		// Returns the pet star table's rows, or null when the file is missing; LoadPetStar and
		// LoadPetUpStarConsumptionType both read it.
		PetStarFile petStarFile = PetStarConfigHelper.Instance.GetPetStar();
		if (petStarFile == null)
			return null;
        List<PetStarDefine> petStarDefine = new List<PetStarDefine>();
		petStarDefine = petStarFile.Property;
        return petStarDefine;
    }

	//将Pet_Star原始表替换成目标表
	public List<PetItemStarUpgradeData> LoadPetStar()
	{
		// The star table holds several rows per pet ItemID; this groups them into one
		// PetItemStarUpgradeData per distinct ItemID, in order of first appearance, and attaches
		// currency row ranges computed once over the whole table.
		List<PetStarDefine> petStarFileList = LoadPetStarData();
		List<PetItemStarUpgradeData> petItemStarUpgradeData = new List<PetItemStarUpgradeData>();
		// The currency-to-star-range map is built from every row of the star table, so all pets
		// share the same CurrencyColumn ranges.
		Dictionary<int, List<uint>> dic = DataLoader.Instance.LoadPetUpStarConsumptionType ();
		List<string> itemIDList = new List<string>();
		// List.Contains keeps only the first occurrence of each ItemID, so rows for A, A, B, A
		// give [A, B]; the cost grows quadratically with the row count.
		for(int i = 0; i < petStarFileList.Count; i ++)//记录Pet_StarItem表有多少种宠物的ItemID
		{
			if(!itemIDList.Contains(petStarFileList[i].ItemID))
			{
				itemIDList.Add(petStarFileList[i].ItemID);
			}
		}

		for(int i = 0; i < itemIDList.Count; i ++)//是以宠物ItemID定义表里的数据
		{
			PetItemStarUpgradeData petTable = new PetItemStarUpgradeData();
			// MaxStarLevel is read from the table's first row for every pet, whatever that row's
			// ItemID.
			petTable.MaxStarLevel = (int)petStarFileList[0].MaxStarLevel;
			petTable.ItemID = itemIDList[i];
			petTable.CostColumn = new ListDataColumn<int>();
			petTable.CostColumn.defaultValue = default(int?);
			petTable.CostColumn.rowStart = 1;
			petTable.CostColumn.valueList = new List<int>();
			petTable.FragmentCostColumn = new ListDataColumn<int>();
			petTable.FragmentCostColumn.defaultValue = default(int?);
			petTable.FragmentCostColumn.rowStart = 1;
			petTable.FragmentCostColumn.valueList = new List<int>();
			// Scans all rows again for each ItemID, appending Price and FragmentCostColumn in
			// table order; FragmentID ends up holding the last matching row's value. For rows A,
			// A, B, A, pet A gets three entries in each cost list.
			for(int j = 0; j < petStarFileList.Count; j++)//这个for循环相当于for循环petStarFileList.Count次
			{
				PetStarDefine petStar = petStarFileList[j];
				if(petStar.ItemID != petTable.ItemID)
					continue;
				petTable.FragmentID = petStar.FragmentID;
				petTable.CostColumn.valueList.Add((int)petStar.Price);
				petTable.FragmentCostColumn.valueList.Add((int)petStar.FragmentCostColumn);
			}
			
			petTable.CurrencyColumn = new DataColumn<CurrencyType>();
			petTable.CurrencyColumn.defaultValue = default(CurrencyType?);
			petTable.CurrencyColumn.entryList = new List<DataColumn<CurrencyType>.Entry>();
			DataColumn<CurrencyType>.Entry entry = new DataColumn<CurrencyType>.Entry();
			// Checks currency codes 0, 1 and 2, the same three that LoadPetUpStarConsumptionType
			// collects; each code present in the map adds an entry from its lowest to its highest
			// star, e.g. dic[1] = [4, 9] gives rows 4 through 9 with value (CurrencyType)1.
			for(int j = 0; j < 3; j++)
			{
				if(dic.ContainsKey(j))
				{
					entry.rowStart = (int)dic[j][0];
					entry.rowEnd = (int)dic[j][1];
					entry.value = (CurrencyType)j;
					petTable.CurrencyColumn.entryList.Add(entry);
				}
			}
			petItemStarUpgradeData.Add(petTable);
		}		
		return petItemStarUpgradeData;	
	}
    /// <summary>
    /// 读取宠物升星表的ID
    /// </summary>
    /// <param name="petStarId"></param>
    /// <returns></returns>
    public PetStarDefine GetPetStar(uint petStarId)
    {
        // Passes the helper's lookup by numeric star row ID straight through.
        PetStarDefine petStarDefine = PetStarConfigHelper.Instance.Get(petStarId);
        if (petStarDefine != null)
            return petStarDefine;
        return null;
    }
	//读取宠物升星消耗类型
	public Dictionary<int, List<uint>> LoadPetUpStarConsumptionType()
	{	
		// For each currency code 0, 1 and 2, collects the star rows paid in it, sorts them by Star
		// and stores [lowest star, highest star] under that code; e.g. currency-0 rows with stars
		// 5, 1, 3 give dic[0] = [1, 5]. Codes with no rows are absent, and a missing star table
		// returns null.
		List<PetStarDefine> petStar = this.LoadPetStarData();
		if(petStar == null)
			return null;
		Dictionary<int, List<uint>> dic = new Dictionary<int, List<uint>>();
		List<PetStarDefine> goldLeast2TenCost = new List<PetStarDefine>();
		goldLeast2TenCost = DataLoader.CommonTools.FindAll<PetStarDefine>(petStar
		           , delegate(PetStarDefine p)
	               {
			 			 return p.Currency == 0;	  
		               }
	               );
		// FindAll returns null rather than an empty list when nothing matches, so both the null
		// test and the Count test guard the indexing below.
		if(goldLeast2TenCost != null && goldLeast2TenCost.Count > 0)
		{
			// Sorts the filtered list in place by Star ascending, so index 0 and the last index
			// hold the smallest and largest star.
			DataLoader.CommonTools.OrderBy<PetStarDefine, uint>(goldLeast2TenCost, delegate(PetStarDefine p)
			{
				return p.Star;
			}
			);
			// The key is the first element's Currency, which the filter has fixed to 0; each block
			// uses a different code, so Add never meets an existing key.
			dic.Add(goldLeast2TenCost[0].Currency, new List<uint>()); 
			dic[goldLeast2TenCost[0].Currency].Add(goldLeast2TenCost[0].Star);
			dic[goldLeast2TenCost[0].Currency].Add(goldLeast2TenCost[goldLeast2TenCost.Count - 1].Star);
		}
		
		
		// Same steps as the currency-0 block, for code 1.
		List<PetStarDefine> diamondLeast2TenCost = new List<PetStarDefine>();
		diamondLeast2TenCost = DataLoader.CommonTools.FindAll<PetStarDefine>(petStar
		           , delegate(PetStarDefine p)
	               {
			 			 return p.Currency == 1;	  
		               }
	               );
		if(diamondLeast2TenCost != null && diamondLeast2TenCost.Count > 0)
		{
			DataLoader.CommonTools.OrderBy<PetStarDefine, uint>(diamondLeast2TenCost, delegate(PetStarDefine p)
			{
				return p.Star;
			}
			);
			dic.Add(diamondLeast2TenCost[0].Currency, new List<uint>()); 
			dic[diamondLeast2TenCost[0].Currency].Add(diamondLeast2TenCost[0].Star);
			dic[diamondLeast2TenCost[0].Currency].Add(diamondLeast2TenCost[diamondLeast2TenCost.Count - 1].Star);
		}
		
		
		// Same steps again, for code 2.
		List<PetStarDefine> heartLeast2TenCost = new List<PetStarDefine>();
		heartLeast2TenCost = DataLoader.CommonTools.FindAll<PetStarDefine>(petStar
		           , delegate(PetStarDefine p)
	               {
			 			 return p.Currency == 2;	  
		               }
	               );
		if(heartLeast2TenCost != null && heartLeast2TenCost.Count > 0)
		{
			DataLoader.CommonTools.OrderBy<PetStarDefine, uint>(heartLeast2TenCost, delegate(PetStarDefine p)
			{
				return p.Star;
			}
			);
			dic.Add(heartLeast2TenCost[0].Currency, new List<uint>()); 
			dic[heartLeast2TenCost[0].Currency].Add(heartLeast2TenCost[0].Star);
			dic[heartLeast2TenCost[0].Currency].Add(heartLeast2TenCost[heartLeast2TenCost.Count - 1].Star);
		}
		return dic;
	}
    #endregion

    #region 碎片
    /// <summary>
    /// 读取碎片原始表。
    /// </summary>
    /// <returns></returns>
    public List<FragmentDefine> LoadFragmentData()
    {
        // Raw fragment rows, or null when the file is missing; LoadFragment iterates the result
        // without a null check.
        FragmentFile file = FragmentConfigHelper.Instance.GetFragment();
        if (file == null)
            return null;
        List<FragmentDefine> FragmentDynamicDataDefine = new List<FragmentDefine>();
        FragmentDynamicDataDefine = file.Property;
        return FragmentDynamicDataDefine;
    }
    //读取我们自己定义FragmentItemData, 取代Fragment
    public List<FragmentItemData> LoadFragment()
    {
        List<FragmentDefine> fragmentList = this.LoadFragmentData();
        List<FragmentItemData> FragmentItemData = new List<FragmentItemData>();
        for (int i = 0; i < fragmentList.Count; i++)
        {
            FragmentItemData itemData = new FragmentItemData();
            FragmentDefine fragment = fragmentList[i];
			itemData.BagDesc = fragment.BagDesc;
			itemData.Description = fragment.Desc;
			// A zero ExpProvideDataExp leaves ExpProvideData null and ignores ExpProvideDataPrice;
			// any non-zero exp builds the object with both values.
			if(fragment.ExpProvideDataExp != 0)
			{
				itemData.ExpProvideData = new ExpProvideData();
				itemData.ExpProvideData.Exp = (int)fragment.ExpProvideDataExp;
				itemData.ExpProvideData.Price = (int)fragment.ExpProvideDataPrice;
			}
			else
			{
				itemData.ExpProvideData = null;
			}
			// An empty FragmentExchangeRate ID leaves the rate null; otherwise the ID and
			// FragmentExchangeRatePrice fill a new ExchangeRate. Only string.Empty is tested, so a
			// null field takes the non-empty branch.
			if(fragment.FragmentExchangeRate != string.Empty)
			{
				itemData.FragmentExchangeRate = new ExchangeRate();
				itemData.FragmentExchangeRate.FragmentID = fragment.FragmentExchangeRate;
				itemData.FragmentExchangeRate.Rate = fragment.FragmentExchangeRatePrice;
			}
			else
			{
				itemData.FragmentExchangeRate = null;
			}

            itemData.Grade = (MechaSlot)fragment.Grade;
			itemData.IconBGName = fragment.IconBGName;
            itemData.IconName = fragment.IconName;
            itemData.Name = fragment.Name;
            itemData.SellPrice = (int)fragment.SellPrice;
			// Resolves the fragment's way IDs to description strings; GetWaysOfFragment looks the
			// fragment up again by this ID.
			itemData.Ways = this.GetWaysOfFragment(fragment.ID);
            itemData.ItemType = GetType<ItemType>(fragment.ItemType);
			itemData.ItemID = fragment.ID;

            FragmentItemData.Add(itemData);
        }
        return FragmentItemData;
    }
    //读取碎片ID
    public FragmentDefine GetFragment(string ID)
    {
        // Passes the helper's lookup by string fragment ID straight through.
        FragmentDefine fragmentDefine = FragmentConfigHelper.Instance.Get(ID);

        return fragmentDefine;
    }

	//根据碎片的ID读取获取途径， 返回获取途径的描述（string）
	public List<string> GetWaysOfFragment(string fragmentID)
	{
		// fragmentID must name an existing row, since the lookup result is dereferenced without a
		// null check.
		FragmentDefine fragmentdefine = FragmentConfigHelper.Instance.Get(fragmentID);
		List<string> ways = new List<string>();
		// An empty Ways field returns a one-element list holding that empty string, not an empty
		// list.
		if(fragmentdefine.Ways == string.Empty)
		{
			ways.Add(fragmentdefine.Ways);
		}
		else
		{
			// Splits on '/' and parses each part as a uint way ID, so "3/7" looks up ways 3 and 7.
			// IDs whose lookup returns null are skipped, while a non-numeric part, including the
			// empty one in "3//7", makes uint.Parse throw FormatException.
			string[] path = fragmentdefine.Ways.Split('/');
			foreach(string tempWay in path)
			{
				FragmentWaysDefine fragmentWaysDefine = GetFragmentWay(uint.Parse(tempWay));
				if(fragmentWaysDefine != null)
				{
					ways.Add(fragmentWaysDefine.Ways);
				}
				
			}
		}
		return ways;
	}

	//读取碎片的获取途径的原始表
	public FragmentWaysDefine GetFragmentWay(uint id)
	{
		// Single lookup in the fragment ways table by numeric ID.
		FragmentWaysDefine fragmentWaysDefine = FragmentWaysConfigHelper.Instance.Get(id);

		return fragmentWaysDefine;
	}
    #endregion

    #region 获取途径
    /// <summary>
    /// 读取获取途径原始表。
    /// </summary>
    /// <returns></returns>
    public List<CollectWayDefine> LoadCollectWayData()
    {
        // Raw collect-way rows, or null when the file is missing; LoadCollectWay iterates the
        // result without a null check.
        CollectWayFile file = CollectWayConfigHelper.Instance.GetCollectWay();
        if (file == null)
            return null;
		List<CollectWayDefine> CollectWayDynamicDataDefine = new List<CollectWayDefine>();
		CollectWayDynamicDataDefine = file.Property;
        return CollectWayDynamicDataDefine;
    }
    //读取我们自己定义CollectWayItemData, 取代CollectWay
    public List<CollectWayItemData> LoadCollectWay()
    {
        List<CollectWayDefine> collectWayList = this.LoadCollectWayData();
		List<CollectWayItemData> CollectWayItemData = new List<CollectWayItemData>();
        for (int i = 0; i < collectWayList.Count; i++)
        {
            CollectWayItemData itemData = new CollectWayItemData();
			CollectWayDefine CollectWay = collectWayList[i];
			itemData.Description = CollectWay.Description;
			itemData.ItemID = CollectWay.ID;
			itemData.LevelChapter = (int)CollectWay.LevelChapter;
			itemData.LevelID = (int)CollectWay.LevelID;
			// The stored value is cast to int and then to OpenPageType, so the page is chosen by
			// number, not by name.
			itemData.PageName =(OpenPageType)(int)CollectWay.PageName;
			itemData.PanelName = CollectWay.PanelName;
			itemData.Title = CollectWay.Title;
		
            CollectWayItemData.Add(itemData);
        }
        return CollectWayItemData;
    }
    //读取获取途径
    public CollectWayDefine GetCollectWay(string collectName)
    {
        // Passes the helper's lookup by name straight through.
        CollectWayDefine CollectWayDefine = CollectWayConfigHelper.Instance.Get(collectName);

        return CollectWayDefine;
    }
    #endregion

    #region 通用货币
    /// <summary>
    /// 读取通用货币原始表。
    /// </summary>
    /// <returns></returns>
    public List<CurrencyDefine> LoadCurrencyData()
    {
        // The currency table holds rows of several kinds; LoadWeapon, LoadCurrency, LoadHeart and
        // GetCurrencyItemData each reread it and keep the rows whose ItemType equals a given
        // string.
        CurrencyFile file = CurrencyConfigHelper.Instance.GetCurrencyData();
        if (file == null)
            return null;
        List<CurrencyDefine> CurrencyDynamicDataDefine = new List<CurrencyDefine>();
		CurrencyDynamicDataDefine = file.Property;
        return CurrencyDynamicDataDefine;
    }
	//读取WeaponItemData， 武器, 取代 Currency武器
	public List<WeaponItemData> LoadWeapon()
    {
        List<CurrencyDefine> currencyList = this.LoadCurrencyData();
        List<WeaponItemData> weaponItemData = new List<WeaponItemData>();
        for (int i = 0; i < currencyList.Count; i++)
        {
			// Exact, case-sensitive match: only rows typed "Weapon" become WeaponItemData.
			if(currencyList[i].ItemType == "Weapon")
			{
	            WeaponItemData itemData = new WeaponItemData();
	           	CurrencyDefine Currency = currencyList[i];
				itemData.ItemID = Currency.ID;
				itemData.ItemType = GetType<ItemType>(Currency.ItemType);
				itemData.IconName = Currency.IconName;
				itemData.Description = Currency.Des;
				itemData.Amount = Currency.Amount;
				itemData.Name = Currency.Name;

	            weaponItemData.Add(itemData);
			}
        }
        return weaponItemData;
    }
	//读取CurrencyItemData 货币， 取代 Currency货币
	public List<CurrencyItemData> LoadCurrency()
	{
		List<CurrencyDefine> currencyList = this.LoadCurrencyData();
		List<CurrencyItemData> currencyItemData = new List<CurrencyItemData>();
		for (int i = 0; i < currencyList.Count; i++)
		{
			if(currencyList[i].ItemType == "Currency")
			{
				CurrencyItemData itemData = new CurrencyItemData();
				CurrencyDefine Currency = currencyList[i];
				itemData.Amount = Currency.Amount;
				// Type is a number cast directly to CurrencyType.
				itemData.CurrencyType = (CurrencyType)Currency.Type;
				itemData.Description = Currency.Des;
				// A non-empty Extra is resolved to a currency row and that row's ID is stored, so
				// Extra must name an existing currency; a lookup returning null makes reading ID
				// throw NullReferenceException. An empty Extra stores null.
				if(Currency.Extra != string.Empty)
				{
					string extra = DataLoader.Instance.GetCurrency(Currency.Extra).ID;
					itemData.Extra = extra;
				}
				else
				{
					itemData.Extra = null;;
				}
				itemData.IconName = Currency.IconName;
				itemData.ItemID = Currency.ID.ToString();
				itemData.ItemType = GetType<ItemType>(Currency.ItemType);
				itemData.Name = Currency.Name;
				currencyItemData.Add(itemData);
			}
		}
		return currencyItemData;
	}
	//读取HeartItemData 体力， 取代 Currency货币
	public List<HeartItemData> LoadHeart()
	{
		List<CurrencyDefine> heartList = this.LoadCurrencyData();
		List<HeartItemData> heartItemData = new List<HeartItemData>();
		for (int i = 0; i < heartList.Count; i++)
		{
			// Heart rows map like currency rows but without a CurrencyType field, and their Extra
			// is resolved the same way.
			if(heartList[i].ItemType == "Heart")
			{
				HeartItemData itemData = new HeartItemData();
				CurrencyDefine heart = heartList[i];
				itemData.Amount = heart.Amount;
				itemData.Description = heart.Des;
				if(heart.Extra != string.Empty)
				{
					string extra = DataLoader.Instance.GetCurrency(heart.Extra).ID;
					itemData.Extra = extra;
				}
				else
				{
					itemData.Extra = null;;
				}
				itemData.IconName = heart.IconName;
				itemData.ItemID = heart.ID;
				itemData.ItemType = GetType<ItemType>(heart.ItemType);
				itemData.Name = heart.Name;
				heartItemData.Add(itemData);
			}
		}
		return heartItemData;
	}

	/// <summary>
	/// Returns the raw rows whose ItemType equals itemType exactly; a type with no rows gives an
	/// empty list.
	/// </summary>
	public List<CurrencyDefine> GetCurrencyItemData(string itemType)
	{
		List<CurrencyDefine> currencyDefinelist = this.LoadCurrencyData();
		List<CurrencyDefine> currencyItemDefinelist = new List<CurrencyDefine>();
		for(int i = 0; i < currencyDefinelist.Count; i ++)
		{
			if(currencyDefinelist[i].ItemType == itemType)
			{
				currencyItemDefinelist.Add(currencyDefinelist[i]);
			}
		}
		return currencyItemDefinelist;
	}

	//读取通用货币Currency定义表
	public CurrencyDefine GetCurrency(string currencyID)
	{
		// Passes the helper's lookup by string ID straight through; the currency and heart loaders
		// and GetItemIDByLinkID use it.
		CurrencyDefine currency = CurrencyConfigHelper.Instance.Get(currencyID);
		return currency;
	}
	
    #endregion

    #region 战魂
    /// <summary>
    /// 读取战魂原始表。
    /// </summary>
    /// <returns></returns>
    public List<PowerUpDefine> LoadPowerUpData()
    {
        // Raw power-up rows, or null when the file is missing; LoadPowerUp iterates the result
        // without a null check.
        PowerUpFile file = PowerUpConfigHelper.Instance.GetPowerUpData();
        if (file == null)
            return null;
        List<PowerUpDefine> PowerUpDynamicDataDefine = new List<PowerUpDefine>();
        PowerUpDynamicDataDefine = file.Property;
        return PowerUpDynamicDataDefine;
    }

    //读取我们自己定义PowerUpItemData, 取代PowerUp
    public List<PowerUpItemData> LoadPowerUp()
    {
        List<PowerUpDefine> powerUpList = this.LoadPowerUpData();
        List<PowerUpItemData> powerUpItemData = new List<PowerUpItemData>();
        for (int i = 0; i < powerUpList.Count; i++)
        {
            PowerUpItemData itemData = new PowerUpItemData();
            PowerUpDefine PowerUp = powerUpList[i];
			itemData.AbilityType = PowerUp.AbilityType;
			itemData.BagDescription = PowerUp.BagDescription;
			// Category and ItemType are matched by enum name, while EffectOpportunity and UseMode
			// are numeric codes cast directly.
			itemData.Category = GetType<PowerUpItemCategory>(PowerUp.Category);
			itemData.Description = PowerUp.Des;
			itemData.effectOpportunity = (EffectOpportunity)PowerUp.EffectOpportunity;
			itemData.IconName = PowerUp.IconName;
			// Only the value 1 sets isDeadRemove; any other number counts as false.
			itemData.isDeadRemove = PowerUp.IsDeadRemove == 1;
			itemData.ItemID = PowerUp.ID.ToString();
			itemData.ItemType = GetType<ItemType>(PowerUp.ItemType);
			itemData.Name = PowerUp.Name;
			itemData.SellPrice = (int)PowerUp.SellPrice;
			itemData.useMode = (UseMode)PowerUp.UseMode;
			itemData.value = PowerUp.LastTime;
			// Ways are resolved to description strings through GetCollectWayByPower, which looks
			// the power-up up again by ID.
			itemData.Ways = GetCollectWayByPower(PowerUp.ID);
		
            powerUpItemData.Add(itemData);
        }
        return powerUpItemData;
    }

	//读取Powerup表中的获取途径ID， 将ID转换成描述
	public List<string> GetCollectWayByPower(string powerUpID)
	{
		// Returns null, not an empty list, when the power-up is missing or its Ways field is
		// empty.
		PowerUpDefine powerUp = this.GetPowerUp(powerUpID);
		List<string> collectWayList = new List<string>();
		if(powerUp == null)
			return null;
		if(powerUp.Ways == string.Empty)
		{
			collectWayList.Add(powerUp.Ways);
			return null;
		}
		// Each '/' part is parsed as a uint and resolved through the fragment ways table, the same
		// table GetWaysOfFragment uses; here the lookup result is read without a null test, so
		// every listed ID needs a row.
		string[] collectPath = powerUp.Ways.Split('/');
		for(int i = 0; i < collectPath.Length; i ++)
		{
			FragmentWaysDefine fragmentWay =  FragmentWaysConfigHelper.Instance.Get(uint.Parse(collectPath[i]));
			collectWayList.Add(fragmentWay.Ways);
		}
		return collectWayList;
	}

	/// <summary>
	/// Passes the helper's lookup by string ID straight through.
	/// </summary>
	public PowerUpDefine GetPowerUp(string powerID)
	{
		PowerUpDefine powerUp = PowerUpConfigHelper.Instance.Get(powerID);
		return powerUp;
	}
    #endregion

    #region 礼包
    /// <summary>
    /// 读取礼包原始表。
    /// </summary>
    /// <returns></returns>
    public List<PackageDefine> LoadPackageData()
    {
        // Raw package rows, or null when the file is missing; LoadPackage iterates the result
        // without a null check.
        PackageFile file = PackageConfigHelper.Instance.GetPackageData();
        if (file == null)
            return null;
        List<PackageDefine> packageDynamicDataDefine = new List<PackageDefine>();
        packageDynamicDataDefine = file.Property;
        return packageDynamicDataDefine;
    }

    //读取我们自己定义packageDataItem, 取代Package
    public List<PackageItemData> LoadPackage()
    {
        List<PackageDefine> packageList = this.LoadPackageData();
        List<PackageItemData> packageItemData = new List<PackageItemData>();
        for (int i = 0; i < packageList.Count; i++)
        {
			PackageDefine package = packageList[i];
			// Rows with a null or empty ItemType are skipped, so the result can be shorter than
			// the table.
			if(!string.IsNullOrEmpty(package.ItemType))
			{
	            PackageItemData itemData = new PackageItemData();
	            itemData.AbilityType = GetType<ModifyDataType>(package.AbilityType);
				itemData.Addtion = package.Addtion;
				// Rewards are parsed from the package's '/'-separated fields by GetRewardData,
				// which looks the package up again by ID.
				itemData.Data = this.GetRewardData(package.ID);
				itemData.DataStartIndex = package.DataStartIndex;
				// Empty descriptions are stored as null; any other text is copied.
				if(package.Des == string.Empty)
				{
					itemData.Description = null;
				}
				else
				{
					itemData.Description = package.Des;
				}
				
				// These flags treat zero as false and any other number as true, unlike the == 1
				// tests in LoadPowerUp and LoadPetSkillLevel.
				itemData.EnableVIPConfig = package.EnableVIPConfig == 0 ? false : true;
				itemData.GiveFlagIndexs = GetGiveFlagIndexs(package.ID);
				itemData.IconName = package.IconName;
				itemData.IsRepeatBuy = package.IsRepeatBuy == 0?false:true;
				itemData.ItemCategory = GetType<PackageCategoryFlag>(package.ItemCategory);
				itemData.ItemID = package.ID;
				itemData.ItemType = GetType<ItemType>(package.ItemType);
				itemData.Name = package.Name;
                packageItemData.Add(itemData);
			}   
        }
        return packageItemData;
    }

	//根据已知ID读取礼包表
	public PackageDefine GetPackage(string packageID)
	{
		PackageDefine packageDefine = PackageConfigHelper.Instance.Get(packageID);
		return packageDefine;
	}
	//根据礼包的ID读取 礼包中物品相关信息
	public List<Reward> GetRewardData(string packageID)
	{
		// Splits DataID, DataCount and DataType on '/' into parallel arrays: IDs "a/b", counts
		// "2/5" and types "X/Y" give rewards (X, a, 2) and (Y, b, 5). The ID array sets the count,
		// so the other two need at least as many parts, and each count must parse as an int.
		PackageDefine pakcageInfo = GetPackage(packageID);
		if(pakcageInfo == null)
			return null;
		string[] itemIDStrArray = pakcageInfo.DataID.Split('/');
		string[] itemCountStrArray = pakcageInfo.DataCount.Split('/');
		string[] itemTypeStrArray = pakcageInfo.DataType.Split('/');
		// An empty field splits into a single empty part, so an empty first part in any of the
		// three fields returns null instead of a list.
		if(itemIDStrArray[0] == string.Empty || itemCountStrArray[0] == string.Empty || itemTypeStrArray[0] == string.Empty)
		{
			return null;
		}
		List<Reward> rewards = new List<Reward>();
		for(int i = 0; i < itemIDStrArray.Length; i ++)
		{
			rewards.Add( new Reward(DataLoader.GetType<ItemType>(itemTypeStrArray[i])
			       		, itemIDStrArray[i]
					   , int.Parse(itemCountStrArray[i])));
			
		}	
		return rewards;
	}

	//根据礼包ID读取赠送索引
	public List<int> GetGiveFlagIndexs(string packageID)
	{
		// A missing package or an empty GiveFlagIndexs returns null; otherwise each '/' part is
		// parsed as an int, so "0/2" gives [0, 2] and the empty part in "0//2" throws
		// FormatException.
		PackageDefine pakcageInfo = GetPackage(packageID);
		if(pakcageInfo == null)
			return null;
		if(pakcageInfo.GiveFlagIndexs == string.Empty)
		{
			return null;
		}
		string[] giveFlagIndexStr = pakcageInfo.GiveFlagIndexs.Split('/');
		List<int> giveFlagIndexsDefine = new List<int>();
		for(int i = 0; i < giveFlagIndexStr.Length; i ++)
		{
			giveFlagIndexsDefine.Add( int.Parse(giveFlagIndexStr[i]));
		}
		return giveFlagIndexsDefine;
	}
    #endregion

    #region 商品
    /// <summary>
    /// 读取商品原始表。
    /// </summary>
    /// <returns></returns>
    public List<ProductDefine> LoadProductData()
    {
        // Raw product rows, or null when the file is missing; LoadProduct iterates the result
        // without a null check.
        ProductFile file = ProductConfigHelper.Instance.GetProductData();
        if (file == null)
            return null;
        List<ProductDefine> productDynamicDataDefine = new List<ProductDefine>();
        productDynamicDataDefine = file.Property;
        return productDynamicDataDefine;
    }
    //读取我们自己定义ProductData, 取代Product
    public List<ProductData> LoadProduct()
    {
        List<ProductDefine> productList = this.LoadProductData();
        List<ProductData> productData = new List<ProductData>();
        for (int i = 0; i < productList.Count; i++)
        {
            ProductData itemData = new ProductData();
            ProductDefine product = productList[i];
			itemData.ckProductID = product.CkProductID.ToString();
			itemData.iosProductID = product.IosProductID;
			itemData.iosProductIndex = product.IosProductIndex;
			itemData.itemRef = new ProductDataRef();
			itemData.itemRef.Type = GetType<ProductType>(product.ItemRefType);
			itemData.itemRef.ItemID = product.ItemID;
			itemData.name = product.Name;
			// The operator-specific price is cast to int before decimal, so any fractional part is
			// dropped toward zero; LoadShop converts to decimal without the int step.
			itemData.price = (decimal)(int)LocalMode.GetPriceByOperator(product.Price);
			itemData.productID= product.ID.ToString();
            productData.Add(itemData);
        }
        return productData;
    }
	//读取表中的相关商品信息
	public ProductDefine GetProduct(string productID)
	{
		ProductDefine product = ProductConfigHelper.Instance.Get(productID);
		return product;
	}
    #endregion

    #region 商店
    /// <summary>
    /// 读取商店原始表。
    /// </summary>
    /// <returns></returns>
    public List<ShopDefine> LoadShopData()
    {
        // Raw shop rows, or null when the file is missing; LoadShop iterates the result without a
        // null check.
        ShopFile file = ShopConfigHelper.Instance.GetShopData();
        if (file == null)
            return null;
        List<ShopDefine> shopDynamicDataDefine = new List<ShopDefine>();
        shopDynamicDataDefine = file.Property;
        return shopDynamicDataDefine;
    }
	//读取ShopItemData 商店
	public Dictionary<int, ShopItemData> LoadShop()
	{
		// Returns a dictionary keyed by a running number rather than a list: rows whose Type is -1
		// are skipped and each kept row takes the next key starting at 1, so rows with Types 0, -1
		// and 3 get keys 1 and 2.
		List<ShopDefine> shopList = this.LoadShopData();
		int sortID = 0;
		Dictionary<int, ShopItemData> ShopItemData = new Dictionary<int, ShopItemData>();
		for (int i = 0; i < shopList.Count; i++)
		{	
			ShopItemData itemData = new ShopItemData();
			ShopDefine shop = shopList[i];
			if(shop.Type != -1)
			{
				sortID ++;
				itemData.Category = GetType<ShopCategory>(shop.Category);
				itemData.Currency = (CurrencyType)shop.ConsumeType;
				// GeneralPrice and IosPrice receive the same converted price.
				itemData.GeneralPrice = (decimal)LocalMode.GetPriceByOperator(shop.Price);
				itemData.IosPrice = (decimal)LocalMode.GetPriceByOperator(shop.Price);
				itemData.ShopPoint = shop.ShopPoint;
				if(shop.ProductID != string.Empty)
				{
					itemData.ProductID = shop.ProductID;
				}
				else
				{
					itemData.ProductID = null;
				}
				itemData.Type = GetType<ShopType>(shop.ShopType);
				// LinkType is matched twice, once for the reference's type and once to choose how
				// GetItemIDByLinkID resolves LinkItemID to an item ID.
				itemData.ItemRef = new ItemReferenceData(GetType<ItemType>(shop.LinkType), this.GetItemIDByLinkID(shop.LinkItemID, GetType<ItemType>(shop.LinkType)));
				ShopItemData.Add(sortID, itemData);
			}
		}
		return ShopItemData;
	} 

	/// <summary>
	/// Looks linkID up in the table matching type and returns the found row's ID, except for
	/// characters, where the actor is found by string ID and its ItemID is returned. Currency and
	/// Heart share the currency table. Any other type returns null, and a lookup returning null
	/// makes the dereference throw NullReferenceException.
	/// </summary>
	public string GetItemIDByLinkID(string linkID, ItemType type)
	{
		string itemID = null;
		switch(type)
		{
			case ItemType.Character:
			{				
				ActorDefine actor = this.GetActor(linkID);
				itemID = actor.ItemID;
				break;
			}
			case ItemType.Currency:
			{
				CurrencyDefine currency = this.GetCurrency(linkID);
				itemID = currency.ID;
				break;
			}
			case ItemType.PowerUpItem:
			{
				PowerUpDefine powerUp = this.GetPowerUp(linkID);
				itemID = powerUp.ID;
				break;
			}
			case ItemType.Package:
			{
				PackageDefine package = this.GetPackage(linkID);
				itemID = package.ID;
				break;
			}
			case ItemType.Heart:
			{
				CurrencyDefine heart = this.GetCurrency(linkID);
				itemID = heart.ID;
				break;
			}
		}
		return itemID;
	}


 
	//读取表中的相关商店信息
	public ShopDefine GetShop(uint shopID)
	{
		// Passes the helper's lookup by numeric shop row ID straight through.
		ShopDefine shop = ShopConfigHelper.Instance.Get(shopID);
		return shop;
	}
    #endregion
    #region 每日奖励


    /// <summary>
    /// 读取每日奖励原始表。
    /// </summary>
    /// <returns></returns>
    public List<DailyRewardsDefine> LoadDailyRewardsData()
    {
        // Raw daily reward rows, or null when the file is missing; LoadDailyRewards iterates the
        // result without a null check.
        DailyRewardsFile file = DailyRewardsConfigHelper.Instance.GetDailyRewards();
        if (file == null)
            return null;
        List<DailyRewardsDefine> dailyRewardsDynamicDataDefine = new List<DailyRewardsDefine>();
        dailyRewardsDynamicDataDefine = file.Property;
        return dailyRewardsDynamicDataDefine;
    }
    //读取DailyRewardData 每日奖励， 取代 DailyRewards每日奖励
    public List<DailyRewardData> LoadDailyRewards()
    {
        List<DailyRewardsDefine> dailyRewardsList = this.LoadDailyRewardsData();
        List<DailyRewardData> dailyRewardData = new List<DailyRewardData>();
        for (int i = 0; i < dailyRewardsList.Count; i++)
        {
            DailyRewardData itemData = new DailyRewardData();
            DailyRewardsDefine dailyRewards = dailyRewardsList[i];
			// The row ID is used as the day number.
			itemData.Day = dailyRewards.ID;
			itemData.Description = dailyRewards.Description;
			// Zero means false and any other number true.
			itemData.DoubleRewards = dailyRewards.DoubleRewards == 0?false:true;
			itemData.MinVipLevel = dailyRewards.MinVipLevel;
			itemData.Title = dailyRewards.Title;
			itemData.type = GetType<DailyRewardType>(dailyRewards.Type);

			itemData.Rewards = new List<Reward>();
			// RewardsID, RewardsType and RewardsCount are parallel '/' lists walked by the ID
			// list's length, so "a/b", "X/Y", "1/3" give two rewards. An empty RewardsID still
			// yields one empty element whose count must parse, and a null field makes GetSplitList
			// return null, so reading Count throws.
			List<string> dailyRWItemIDList = GetSplitList(dailyRewards.RewardsID, '/');
			List<string> dailyRWItemTypeList = GetSplitList(dailyRewards.RewardsType, '/');
			List<string> dailyRWItemCountList = GetSplitList(dailyRewards.RewardsCount, '/');
			for(int j = 0; j < dailyRWItemIDList.Count; j ++)
			{
				Reward reward = new Reward();
				reward.ItemID = dailyRWItemIDList[j];
				reward.ItemType = GetType<ItemType>(dailyRWItemTypeList[j]);
				reward.Amount = int.Parse(dailyRWItemCountList[j]);
				itemData.Rewards.Add(reward);
			}
            dailyRewardData.Add(itemData);
        }
        return dailyRewardData;
    }

    #endregion

    #region 关卡挑战
    /// <summary>
    /// 读取关卡挑战原始表。
    /// </summary>
    /// <returns></returns>
    public List<LevelChallengeDefine> LoadLevelChallengeData()
    {
        // Raw level challenge rows, or null when the file is missing.
        LevelChallengeFile file = LevelChallengeConfigHelper.Instance.GetLevelChallengeData();
        if (file == null)
            return null;
        List<LevelChallengeDefine> levelChallengeDynamicDataDefine = new List<LevelChallengeDefine>();
        levelChallengeDynamicDataDefine = file.Property;
        return levelChallengeDynamicDataDefine;
    }
    //读取LevelConfig 关卡挑战， 取代 LevelChallengeData关卡挑战
    public List<Gravity.IxvoVia.LevelConfig> LoadLevelChallenge()
    {
        // Produces one LevelConfig per challenge row, setting only ResetChallengeCountPrice from
        // the row's Price.
        List<LevelChallengeDefine> levelChallengeList = this.LoadLevelChallengeData();
        List<Gravity.IxvoVia.LevelConfig> levelConfig = new List<Gravity.IxvoVia.LevelConfig>();
        for (int i = 0; i < levelChallengeList.Count; i++)
        {
            Gravity.IxvoVia.LevelConfig itemData = new Gravity.IxvoVia.LevelConfig();
            LevelChallengeDefine levelChallenge = levelChallengeList[i];
			itemData.ResetChallengeCountPrice = levelChallenge.Price;
            levelConfig.Add(itemData);
        }
        return levelConfig;
    }

    #endregion

    #region 关卡章节
    /// <summary>
    /// 读取关卡章节原始表。
    /// </summary>
    /// <returns></returns>
    public List<LevelChapterData> LoadLevelChapter()
    {
        // Property is read straight off the helper's result, with no null check like the
        // Load...Data methods have, so the chapter file must be loaded.
        List<LevelChaptersDefine> LevelChaptersList = LevelChaptersConfigHelper.Instance.GetLevelChaptersData().Property;
        List<LevelChapterData> LevelChapterData = new List<LevelChapterData>();
        for (int i = 0; i < LevelChaptersList.Count; i++)
        {
            LevelChapterData itemData = new LevelChapterData();
            LevelChaptersDefine LevelChaptersDefine = LevelChaptersList[i];

			itemData.ChapterID = LevelChaptersDefine.ID;
			itemData.ChapterName = LevelChaptersDefine.ChapterName;
			// UnlockPayment pairs the numeric UnlockConsumy, cast to CurrencyType, with
			// UnlockPrice.
			itemData.ConditionChapterID = LevelChaptersDefine.ConditionChapterID;
			itemData.UnlockPayment = new Payment();
			itemData.UnlockPayment.Currency = (CurrencyType)LevelChaptersDefine.UnlockConsumy;
			itemData.UnlockPayment.Price = LevelChaptersDefine.UnlockPrice;
			itemData.UnlockStarNumber = LevelChaptersDefine.UnlockStarNumber;
			itemData.levelIDs = new List<int> ();
			// Empty segments are skipped before parsing, so "1//2/" gives [1, 2] and an empty
			// field gives an empty list rather than throwing.
			List<string> levelIDsList = DataLoader.GetSplitList(LevelChaptersDefine.levelIDs, '/');
			for(int j = 0; j < levelIDsList.Count; j ++)
			{
				if(levelIDsList[j] != string.Empty)
				{
					itemData.levelIDs.Add(int.Parse(levelIDsList[j]));
				}
			}
            LevelChapterData.Add(itemData);
        }
        return LevelChapterData;
    }


    #endregion

    #region 关卡数据
    /// <summary>
    /// 读取关卡数据原始表。
    /// </summary>
    /// <returns></returns>
    public List<LevelData> LoadLevelsData()
    {
        // Builds one LevelData per level row, pulling task fields from a separate task table and
        // reward lists from '/'-separated parallel fields; the levels file must be loaded, since
        // Property is read without a null check.
        List<LevelsDataDefine> LevelsDataList = LevelsDataConfigHelper.Instance.GetLevelsData().Property;
        List<LevelData> LevelData = new List<LevelData>();
        for (int i = 0; i < LevelsDataList.Count; i++)
        {
            LevelData itemData = new LevelData();
            LevelsDataDefine LevelsDataDefine = LevelsDataList[i];
			itemData.LevelID = LevelsDataDefine.ID;
			itemData.ChapterID = LevelsDataDefine.ChapterID;
			itemData.SceneName = LevelsDataDefine.SceneName;
			itemData.HeartCount = LevelsDataDefine.HeartCount;
			itemData.ChallengeCount = LevelsDataDefine.ChallengeCount;
			itemData.levelCategory = DataLoader.GetType<LevelCategory>(LevelsDataDefine.LevelCategory);
			itemData.adviceAttack = LevelsDataDefine.AdviceAttack;
			itemData.attackFactor = LevelsDataDefine.AttackFactor;
			itemData.dogFoodProbability = LevelsDataDefine.DogFoodProbability;
			// dogFoodRange and ThresholdRange are each built from a Min and Max pair on the row.
			itemData.dogFoodRange = new LevelData.Range();
			itemData.dogFoodRange.MaxValue = LevelsDataDefine.DogFoodMax;
			itemData.dogFoodRange.MinValue = LevelsDataDefine.DogFoodMin;
			itemData.heartCountFailedReturn = LevelsDataDefine.HeartCountFailedReturn;
			// TaskLinkID must name an existing task row, since the lookup result is read without a
			// null check; the task type is matched by name against KPIType.
			LevelTaskDefine levelTask = LevelTaskConfigHelper.Instance.Get(LevelsDataDefine.TaskLinkID);
			itemData.TaskType = GetType<KPIType>(levelTask.TaskType);
			itemData.TaskTypeDescription = levelTask.TaskTypeDescription;
			itemData.TaskTypeIconName = levelTask.TaskTypeIconName;

			itemData.TargetValueA = LevelsDataDefine.TargetValueA;
			itemData.TargetValueB = LevelsDataDefine.TargetValueB;
			itemData.TargetValueC = LevelsDataDefine.TargetValueC;
			itemData.ThresholdRange = new LevelData.Range();
			itemData.ThresholdRange.MaxValue = LevelsDataDefine.RangeMax; 
			itemData.ThresholdRange.MinValue = LevelsDataDefine.RangeMin;
			// First-clear rewards are optional: an empty ID field gives null, otherwise the ID,
			// type and count fields are split into parallel lists walked by the ID list's length.
			if(LevelsDataDefine.FirstClearRewardsID != string.Empty)
			{
				itemData.FirstClearRewards = new List<Reward>();
				List<string> firstClearRewardsID = DataLoader.GetSplitList(LevelsDataDefine.FirstClearRewardsID, '/');
				List<string> firstClearRewardsType =  DataLoader.GetSplitList(LevelsDataDefine.FirstClearRewardsType, '/');
				List<string> firstClearRewardsCount =  DataLoader.GetSplitList(LevelsDataDefine.FirstClearRewardsCount, '/');
				for(int j = 0; j < firstClearRewardsID.Count; j ++)
				{
					Reward reward = new Reward();
					reward.ItemID = firstClearRewardsID[j];
					reward.ItemType = DataLoader.GetType<ItemType>(firstClearRewardsType[j]);
					reward.Amount = int.Parse(firstClearRewardsCount[j]);	
					itemData.FirstClearRewards.Add(reward);
				}
			}
			else
			{
				itemData.FirstClearRewards = null;
			}

			
			// Fixed rewards have no empty check, so an empty FixedRewardsID yields one empty ID
			// whose count field must still parse as an int.
			itemData.FixedRewards = new List<Reward>();
			List<string> fixedRewardsID = DataLoader.GetSplitList(LevelsDataDefine.FixedRewardsID, '/');
			List<string> fixedRewardsType =  DataLoader.GetSplitList(LevelsDataDefine.FixedRewardsType, '/');
			List<string> fixedRewardsCount =  DataLoader.GetSplitList(LevelsDataDefine.FixedRewardsCount, '/');
			for(int j = 0; j < fixedRewardsID.Count; j ++)
			{
				Reward reward = new Reward();
				reward.ItemID = fixedRewardsID[j];
				reward.ItemType = DataLoader.GetType<ItemType>(fixedRewardsType[j]);
				reward.Amount = int.Parse(fixedRewardsCount[j]);
				itemData.FixedRewards.Add(reward);
			}


			// Five parallel lists describe each random reward: RangeID and RangeType form the item
			// reference, RangeMaxCount and RangeMinCount the amount bounds, RangeThreshold the
			// threshold; all are indexed by the ID list's length, so IDs "a/b" need two parts in
			// each of the other four fields.
			itemData.RandomRewards = new List<LevelData.RandomReward>();
			List<string> randomRewardIDs =  DataLoader.GetSplitList(LevelsDataDefine.RangeID,'/');
			List<string> randomRewardTypes = DataLoader.GetSplitList(LevelsDataDefine.RangeType, '/');
			List<string> randomRewardMaxCounts = DataLoader.GetSplitList(LevelsDataDefine.RangeMaxCount, '/');
			List<string> randomRewardMinCounts = DataLoader.GetSplitList(LevelsDataDefine.RangeMinCount, '/');
			List<string> randomRewardThreshold = DataLoader.GetSplitList(LevelsDataDefine.RangeThreshold, '/');

			for(int j = 0; j < randomRewardIDs.Count; j ++)
			{
				LevelData.RandomReward randomReward = new LevelData.RandomReward();
				randomReward.ItemRef = new ItemReferenceData(DataLoader.GetType<ItemType>(randomRewardTypes[j]), randomRewardIDs[j]);
				randomReward.MaxAmount = int.Parse(randomRewardMaxCounts[j]);
				randomReward.MinAmount = int.Parse(randomRewardMinCounts[j]);
				randomReward.Threshold = int.Parse(randomRewardThreshold[j]);
				itemData.RandomRewards.Add(randomReward);
			}
            LevelData.Add(itemData);
        }
        return LevelData;
    }


    #endregion


    #region 关卡章节星数
    /// <summary>
    /// 读取关卡章节星数原始表。
    /// </summary>
    /// <returns></returns>
    public List<LevelChapterStarItemData> LoadLevelChapterStar()
    {
        // One record per chapter star row: the row ID becomes MissionID and ClaimLevel is matched
        // by name; the file must be loaded, since Property is read without a null check.
        List<LevelChapterStarDefine> LevelChapterStarList = LevelChapterStarConfigHelper.Instance.GetLevelChapterStarData().Property;
        List<LevelChapterStarItemData> LevelChapterStarItemData = new List<LevelChapterStarItemData>();
        for (int i = 0; i < LevelChapterStarList.Count; i++)
        {
            LevelChapterStarItemData itemData = new LevelChapterStarItemData();
            LevelChapterStarDefine LevelChapterStarDefine = LevelChapterStarList[i];
			itemData.ChapterID = LevelChapterStarDefine.ChapterID;
			itemData.ClaimLevel = GetType<ClaimLevelChapterRewardFlag>(LevelChapterStarDefine.ClaimLevel);
			itemData.MissionID = LevelChapterStarDefine.ID;
			itemData.TargetStarNumber = LevelChapterStarDefine.TargetStarNumber;
			itemData.Rewards = new List<Reward>();
			// Rewards follow the same parallel '/' pattern as the daily rewards, walked by the
			// RewardsID list.
			List<string> rewardIDList = GetSplitList(LevelChapterStarDefine.RewardsID, '/');
			List<string> rewardTypeList = GetSplitList(LevelChapterStarDefine.RewardsType, '/');
			List<string> rewardCountList = GetSplitList(LevelChapterStarDefine.RewardsCount, '/');
			for(int j = 0; j < rewardIDList.Count; j ++)
			{
				Reward rewardItem = new Reward();
				rewardItem.ItemID = rewardIDList[j];
				rewardItem.ItemType = GetType<ItemType>(rewardTypeList[j]);
				rewardItem.Amount = int.Parse(rewardCountList[j]);
				itemData.Rewards.Add(rewardItem);
			}

            LevelChapterStarItemData.Add(itemData);
        }
        return LevelChapterStarItemData;
    }


    #endregion

    #region 特殊道具
    /// <summary>
    /// 读取特殊道具原始表。
    /// </summary>
    /// <returns></returns>
    public List<SpecialItemData> LoadSpecialItem()
    {
        List<SpecialItemsDefine> SpecialItemList = SpecialItemsConfigHelper.Instance.GetSpecialItemData().Property;
        List<SpecialItemData> SpecialItemData = new List<SpecialItemData>();
        for (int i = 0; i < SpecialItemList.Count; i++)
        {
            SpecialItemData itemData = new SpecialItemData();
            SpecialItemsDefine SpecialItemDefine = SpecialItemList[i];
			itemData.ItemID = SpecialItemDefine.ID;
			itemData.ItemType = GetType<ItemType>(SpecialItemDefine.ItemType);
			itemData.ItemCategory = GetType<SpecialItemData.Category>(SpecialItemDefine.ItemCategory);
			itemData.IconName = SpecialItemDefine.IconName;
			itemData.Name = SpecialItemDefine.Name;
			// For the Other category the descriptions and ExtraInfo are null whatever the row
			// holds; every other category turns empty descriptions into null and always gets an
			// ExtraValue from ExtraInfoInt and ExtraInfoFloat.
			if(itemData.ItemCategory == Gravity.IxvoVia.SpecialItemData.Category.Other)
			{
				itemData.ExtraInfo = null;
				itemData.BagDescription = null;
				itemData.Description = null;
			}
			else
			{
				if(SpecialItemDefine.BagDescription == string.Empty)
				{
					itemData.BagDescription = null;
				}
				else
				{
					itemData.BagDescription = SpecialItemDefine.BagDescription;
				}


				if(SpecialItemDefine.Description == string.Empty)
				{
					itemData.Description = null;
				}
				else
				{
					itemData.Description = SpecialItemDefine.Description;
				}
				

				itemData.ExtraInfo = new ExtraValue();
				itemData.ExtraInfo.IntValue = SpecialItemDefine.ExtraInfoInt;
				itemData.ExtraInfo.FloatValue = SpecialItemDefine.ExtraInfoFloat;
			}
            SpecialItemData.Add(itemData);
        }
        return SpecialItemData;
    }

	public SpecialItemsDefine GetSpecialItems(string ID)
	{
		// Passes the helper's lookup by string ID straight through.
		return SpecialItemsConfigHelper.Instance.Get(ID);
	}
    #endregion

    #region 拾取道具
    /// <summary>
    /// 读取拾取道具原始表。
    /// </summary>
    /// <returns></returns>
    public List<PickUpItemData> LoadPickUpItem()
    {
        // Maps each pick-up row field by field, with ItemType matched by enum name; the file must
        // be loaded, since Property is read without a null check.
        List<PickUpItemsDefine> PickUpItemList = PickUpItemsConfigHelper.Instance.GetPickUpData().Property;
        List<PickUpItemData> PickUpItemData = new List<PickUpItemData>();
        for (int i = 0; i < PickUpItemList.Count; i++)
        {
            PickUpItemData itemData = new PickUpItemData();
            PickUpItemsDefine PickUpItemDefine = PickUpItemList[i];
			itemData.ItemID = PickUpItemDefine.ID;
			itemData.IconName = PickUpItemDefine.IconName;
			itemData.ItemType = GetType<ItemType>(PickUpItemDefine.ItemType);
			itemData.Name = PickUpItemDefine.Name;
			itemData.Description = PickUpItemDefine.Des;
			itemData.BagDescription = PickUpItemDefine.BagDescription;
			itemData.AbilityType = PickUpItemDefine.AbilityType;
            PickUpItemData.Add(itemData);
        }
        return PickUpItemData;
    }

	public PickUpItemsDefine GetPickUp(string ID)
	{
		// Passes the helper's lookup by string ID straight through.
		return PickUpItemsConfigHelper.Instance.Get(ID);
	}
    #endregion

    #region 拾取道具等级
    /// <summary>
    /// 读取拾取道具等级原始表。
    /// </summary>
    /// <returns></returns>
    public List<PickUpItemUpgradeData> LoadPickUpLevel()
    {
        // Rereads the pick-up item table and fetches each item's level rows by item ID; the first
        // level row supplies MaxLevel, FragmentID and both columns' defaults and start rows, so
        // every item needs at least one level row.
        List<PickUpItemsDefine> PickUpItemList = PickUpItemsConfigHelper.Instance.GetPickUpData().Property;
        List<PickUpItemUpgradeData> PickUpLevelData = new List<PickUpItemUpgradeData>();
        for (int i = 0; i < PickUpItemList.Count; i++)
        {
            PickUpItemUpgradeData itemData = new PickUpItemUpgradeData();
            PickUpItemsDefine PickUpItemDefine = PickUpItemList[i];
			List<PickUpItemLevelDefine> PickUpLevelDefineList = PickUpItemLevelConfigHelper.Instance.GetList(PickUpItemDefine.ID);
			PickUpItemLevelDefine PickUpLevelDefineItem = PickUpLevelDefineList[0];
			itemData.ItemID = PickUpItemDefine.ID;
			itemData.MaxLevel = PickUpLevelDefineItem.MaxLevel;

			itemData.FragmentID = PickUpLevelDefineItem.FragmentID;
			itemData.ValueColumn = new ListDataColumn<float>();
			itemData.ValueColumn.defaultValue = PickUpLevelDefineItem.DefaultValue;
			itemData.ValueColumn.rowStart = PickUpLevelDefineItem.ValueRowStart;
			itemData.ValueColumn.valueList = new List<float>();

			itemData.CostColumn = new ListDataColumn<int>();
			itemData.CostColumn.defaultValue = PickUpLevelDefineItem.DefaultPrice;
			itemData.CostColumn.rowStart = PickUpLevelDefineItem.PriceRowStart;
			itemData.CostColumn.valueList = new List<int>();


			// Zero acts as an empty cell: rows whose Value is 0 are skipped, so values 0, 1.5, 2
			// give [1.5, 2]. Prices are filtered the same way in a separate pass, so the two lists
			// can differ in length.
			for(int j = 0; j < PickUpLevelDefineList.Count; j ++)
			{
				if(PickUpLevelDefineList[j].Value != 0)
				{
					itemData.ValueColumn.valueList.Add(PickUpLevelDefineList[j].Value);
				}
			}
			for(int j = 0; j < PickUpLevelDefineList.Count; j ++)
			{
				if(PickUpLevelDefineList[j].Price != 0)
				{
					itemData.CostColumn.valueList.Add(PickUpLevelDefineList[j].Price);
				}
			}


            PickUpLevelData.Add(itemData);
        }
        return PickUpLevelData;
    }

	//读取拾取道具中的道具等级
	public PickUpItemLevelDefine GetPickUpLevel(uint ID)
	{
		// Passes the helper's lookup by numeric level row ID straight through.
		return PickUpItemLevelConfigHelper.Instance.Get(ID);                                     
	}
    #endregion

    #region 复活道具
    /// <summary>
    /// 读取复活道具商城表。
    /// </summary>
    /// <returns></returns>
    public List<ReviveItemData> LoadReviveItem()
    {
		// Reads one fixed shop row by ID and returns a list with a single ReviveItemData, or null
		// if that lookup returns null.
		ShopDefine shop = ShopConfigHelper.Instance.Get(600001);
		if(shop == null)
			return null;
        List<ReviveItemData> ReviveItemData = new List<ReviveItemData>();
		int mapSortID = 0;
            ReviveItemData itemData = new ReviveItemData();
			mapSortID ++;
			// mapSortID starts at 0 and is incremented once, so the only item always has ItemID 1.
			itemData.ItemID = mapSortID;
			itemData.ProductID = shop.ProductID;
			itemData.GeneralItemPayment = new Payment();
			itemData.GeneralItemPayment.Currency = (CurrencyType)shop.ConsumeType;
			// General and iOS payments are identical, both built from the row's ConsumeType and
			// its operator price cut to int.
			itemData.GeneralItemPayment.Price = (int)LocalMode.GetPriceByOperator(shop.Price);
			itemData.IOSItemPayment = new Payment();
			itemData.IOSItemPayment.Currency = (CurrencyType)shop.ConsumeType;
			itemData.IOSItemPayment.Price = (int)LocalMode.GetPriceByOperator(shop.Price);
            ReviveItemData.Add(itemData);
        return ReviveItemData;
    }

	

    #endregion

    #region Vip信息
    /// <summary>
    /// 读取Vip信息原始表。
    /// </summary>
    /// <returns></returns>
    public List<VipData> LoadVIP()
    {
        // One VipData per VIP mission row; Type is matched by KPIType name and the daily rewards
        // come from three parallel '/' fields walked by the ID list.
        List<VIPMissionDefine> VIPMissionList = VIPMissionConfigHelper.Instance.GetVIPMissionData().Property;
        List<VipData> VipData = new List<VipData>();
        for (int i = 0; i < VIPMissionList.Count; i++)
        {
            VipData itemData = new VipData();
            VIPMissionDefine VIPMissionDefine = VIPMissionList[i];
			itemData.VipLevel = VIPMissionDefine.VipLevel;
			itemData.VipIcon = VIPMissionDefine.VipIcon;
			itemData.VipTitle = VIPMissionDefine.VipTitle;
			itemData.Description = VIPMissionDefine.Description;
			itemData.ShopPackageID = VIPMissionDefine.ShopPackageID;
			itemData.ForeverPackageID = VIPMissionDefine.ForeverPackageID;
			itemData.Type = GetType<KPIType>(VIPMissionDefine.Type);
			itemData.TargetValue = VIPMissionDefine.TargetValue;
			List<string> dailyRewardsIDs = GetSplitList(VIPMissionDefine.DailyRewardsID, '/');
			List<string> dailyRewardsTypes = GetSplitList(VIPMissionDefine.DailyRewardsType, '/');
			List<string> dailyRewardsCounts = GetSplitList(VIPMissionDefine.DailyRewardsCount, '/');
			itemData.DailyRewards = new List<Reward>();
			for(int j = 0; j < dailyRewardsIDs.Count; j ++)
			{
				Reward reward = new Reward();
				reward.ItemID = dailyRewardsIDs[j];
				reward.ItemType = GetType<ItemType>(dailyRewardsTypes[j]);
				reward.Amount = int.Parse(dailyRewardsCounts[j]);
				itemData.DailyRewards.Add(reward);
			}

            VipData.Add(itemData);
        }
        return VipData;
    }

    #endregion
    #region 积分赛
    public List<LadderGroupData> LoadGroup()
    {
        // Builds one ladder group per grade-group row, turning its RowStart, RowEnd and
        // RewardValue fields into rank range entries.
        List<GradeGroupDefine> GradeGroupList = GradeGroupConfigHelper.Instance.GetGradeGroupData().Property;

        List<LadderGroupData> LadderGroupData = new List<LadderGroupData>();
        for (int i = 0; i < GradeGroupList.Count; i++)
        {
            LadderGroupData itemData = new LadderGroupData();
            GradeGroupDefine gradeGroupDefine = GradeGroupList[i];
			itemData.Group = GetType<LadderTournamentGroup>(gradeGroupDefine.Group);
			itemData.IconName = gradeGroupDefine.IconName;
			itemData.MissionID = gradeGroupDefine.MissionID;
			itemData.Name = gradeGroupDefine.Name;
			itemData.RankRewardColumn = new ObjectDataColumn<string>();
			// The three '/' lists are parallel and walked by RowStart's length: starts "1/4", ends
			// "3/10" and values "p/q" give one entry for rows 1 to 3 with p and one for rows 4 to
			// 10 with q; RewardDefault becomes the column default.
			List<string> rowStarts = GetSplitList(gradeGroupDefine.RowStart, '/');
			List<string> rowEnds = GetSplitList(gradeGroupDefine.RowEnd, '/'); 
			List<string> values = GetSplitList(gradeGroupDefine.RewardValue, '/');
			itemData.RankRewardColumn.defaultValue = gradeGroupDefine.RewardDefault;
			itemData.RankRewardColumn.entryList = new List<ObjectDataColumn<string>.Entry>();
			for(int j = 0; j < rowStarts.Count; j++)
			{
				ObjectDataColumn<string>.Entry entry = new ObjectDataColumn<string>.Entry();
				entry.rowStart = int.Parse(rowStarts[j]);
				entry.rowEnd = int.Parse(rowEnds[j]);
				entry.value = values[j];
				itemData.RankRewardColumn.entryList.Add(entry);
			}

            LadderGroupData.Add(itemData);
        }
        return LadderGroupData;
    }

    public List<LadderRewardData> LoadGroupReward()
    {
        // One LadderRewardData per group-reward row, keyed by its ID, with rewards from parallel
        // '/' fields walked by the ID list.
        List<GroupRewardDefine> GroupRewardList = GroupRewardConfigHelper.Instance.GetGroupRewardData().Property;

        List<LadderRewardData> LadderRewardData = new List<LadderRewardData>();
        for (int i = 0; i < GroupRewardList.Count; i++)
        {
            LadderRewardData itemData = new LadderRewardData();
            GroupRewardDefine GroupRewardDefine = GroupRewardList[i];
			itemData.RewardID = GroupRewardDefine.ID;
			itemData.Rewards = new List<Reward>();
			List<string> rewardIDs = GetSplitList(GroupRewardDefine.RewardID, '/');
			List<string> rewardTypes = GetSplitList(GroupRewardDefine.RewardType, '/');
			List<string> rewardCounts = GetSplitList(GroupRewardDefine.RewardCount, '/');
			for(int j = 0; j < rewardIDs.Count; j ++)
			{
				Reward reward = new Reward();
				reward.ItemID = rewardIDs[j];
				reward.ItemType = GetType<ItemType>(rewardTypes[j]);
				reward.Amount = int.Parse(rewardCounts[j]);
				itemData.Rewards.Add(reward);
			}
            LadderRewardData.Add(itemData);
        }
        return LadderRewardData;
    }

    public List<LadderMissionData> LoadGroupMission()
    {
        List<GroupMissionDefine> GroupMissionList = GroupMissionConfigHelper.Instance.GetGroupMissionData().Property;

        List<LadderMissionData> LadderMissionData = new List<LadderMissionData>();
        for (int i = 0; i < GroupMissionList.Count; i++)
        {
            LadderMissionData itemData = new LadderMissionData();
            GroupMissionDefine GroupMissionDefine = GroupMissionList[i];
			itemData.MissionID = GroupMissionDefine.ID;
			// The raw Description is used as a format string with TargetValue as argument {0}:
			// "Win {0} matches" with 5 gives "Win 5 matches"; a placeholder index above 0 throws
			// FormatException.
			itemData.Description = string.Format(GroupMissionDefine.Description, GroupMissionDefine.TargetValue);
			itemData.TypeIconName = GroupMissionDefine.TypeIconName;
			itemData.Type = GetType<KPIType>(GroupMissionDefine.Type);
			itemData.TypeFormatDescription = GroupMissionDefine.TypeFormatDescription;
			itemData.TargetValue = GroupMissionDefine.TargetValue;
			itemData.Rewards = new List<Reward>();
			List<string> rewardIDs = GetSplitList(GroupMissionDefine.RewardID, '/');
			List<string> rewardTypes = GetSplitList(GroupMissionDefine.RewardType, '/');
			List<string> rewardCounts = GetSplitList(GroupMissionDefine.RewardCount, '/');
			for(int j = 0; j < rewardIDs.Count; j ++)
			{
				Reward reward = new Reward();
				reward.ItemID = rewardIDs[j];
				reward.ItemType = GetType<ItemType>(rewardTypes[j]);
				reward.Amount = int.Parse(rewardCounts[j]);
				itemData.Rewards.Add(reward);
			}
            LadderMissionData.Add(itemData);
        }
        return LadderMissionData;
    }
    #endregion


	#region 主动技能数据
	/// <summary>
	/// Builds one record per skill ID the helper lists: the first level row supplies the type,
	/// unlock level, maxima, point count and both columns' defaults and start rows, and every row
	/// adds one ExtraValue and one StarValue in row order. Each listed ID needs a non-empty level
	/// list.
	/// </summary>
	public List<ActiveSkillItemData> LoadActorSkillLevel()
	{
		List<ActiveSkillItemData> actorSkillLevelDefine = new List<ActiveSkillItemData>();
		List<string> actorSkillLevelIDList = ActorSkillLevelConfigHelper.Instance.GetSkillIDList();
		for(int i = 0; i < actorSkillLevelIDList.Count; i ++)
		{
			List<ActorSkillLevelDefine> actorSkillLevelList = ActorSkillLevelConfigHelper.Instance.GetList(actorSkillLevelIDList[i]);
			ActiveSkillItemData actorSkillItemData = new ActiveSkillItemData();
			ActorSkillLevelDefine actorSkillLevel = actorSkillLevelList[0];
			actorSkillItemData.ActiveSkillType = GetType<SkillType>(actorSkillLevel.ActiveSkillType);
			actorSkillItemData.ActiveSkillUnlockLevel = actorSkillLevel.ActiveSkillUnlockLevel;
			actorSkillItemData.ExtraMaxValue = actorSkillLevel.ExtraMaxValue;
			actorSkillItemData.InitUIPointCount = actorSkillLevel.InitUIPointCount;
			actorSkillItemData.ItemID = actorSkillLevel.ItemID;
			actorSkillItemData.SkillMaxValue = actorSkillLevel.SkillMaxValue;
			actorSkillItemData.ExtraValueColumn = new ListDataColumn<float>();
			actorSkillItemData.ExtraValueColumn.defaultValue = actorSkillLevel.ExtraDefault;
			actorSkillItemData.ExtraValueColumn.rowStart = actorSkillLevel.ExtraRowStart;
			actorSkillItemData.ExtraValueColumn.valueList = new List<float>();
			actorSkillItemData.StarUpValueColumn = new ListDataColumn<float>();
			actorSkillItemData.StarUpValueColumn.defaultValue = actorSkillLevel.StarDefault;
			actorSkillItemData.StarUpValueColumn.rowStart = actorSkillLevel.StarRowStart;
			actorSkillItemData.StarUpValueColumn.valueList = new List<float>();
			for(int j = 0; j < actorSkillLevelList.Count; j ++)
			{
				actorSkillItemData.ExtraValueColumn.valueList.Add(actorSkillLevelList[j].ExtraValue);
				actorSkillItemData.StarUpValueColumn.valueList.Add(actorSkillLevelList[j].StarValue);
			}
			actorSkillLevelDefine.Add(actorSkillItemData);
		}
		return actorSkillLevelDefine;
	}
	#endregion 

	#region 宠物技能数据
	/// <summary>
	/// Same shape as LoadActorSkillLevel for pet skills: fields from the first row plus per-row
	/// CoolDownValue and SkillParaValue lists.
	/// </summary>
	public List<PetSkillData> LoadPetSkillLevel()
	{
		List<PetSkillData> petSkillLevelDefine = new List<PetSkillData>();
		List<string> petSkillLevelIDList = PetSkillLevelConfigHelper.Instance.GetSkillIDList();
		for(int i = 0; i < petSkillLevelIDList.Count; i ++)
		{
			List<PetSkillLevelDefine> petSkillLevelList = PetSkillLevelConfigHelper.Instance.GetList(petSkillLevelIDList[i]);
			PetSkillData petSkillData = new PetSkillData();
			PetSkillLevelDefine petSkillLevel = petSkillLevelList[0];
			petSkillData.SkillID = petSkillLevel.SkillID;
			// Empty titles and an empty format string become null; the other text fields are
			// copied even when empty.
			if(petSkillLevel.TitleA == string.Empty)
			{
				petSkillData.TitleA = null;
			}
			else
			{
				petSkillData.TitleA = petSkillLevel.TitleA;
			}

			if(petSkillLevel.TitleB == string.Empty)
			{
				petSkillData.TitleB = null;
			}
			else
			{
				petSkillData.TitleB = petSkillLevel.TitleB;
			}

			if(petSkillLevel.SkillParaFormat == string.Empty)
			{
				petSkillData.SkillParaFormat = null;
			}
			else
			{
				petSkillData.SkillParaFormat = petSkillLevel.SkillParaFormat;
			}

			petSkillData.SkillDescName = petSkillLevel.SkillDescName;
			petSkillData.SkillDescInfo = petSkillLevel.SkillDescInfo;
			petSkillData.SkillIconName = petSkillLevel.SkillIconName;
			petSkillData.MaxPara = petSkillLevel.MaxPara;
			// Only the value 1 counts as true for both flags.
			petSkillData.IsApplyDragonRunes = (petSkillLevel.IsApplyDragonRunes == 1)?true:false;
			petSkillData.IsReviveSkill = (petSkillLevel.IsReviveSkill == 1)?true:false;
			petSkillData.SkillCoolDownFormat = petSkillLevel.SkillCoolDownFormat;
			petSkillData.MaxCoolDown = petSkillLevel.MaxCoolDown;
			petSkillData.CoolDownColumn = new ListDataColumn<float>();
			petSkillData.CoolDownColumn.defaultValue = petSkillLevel.CoolDownDefault;
			petSkillData.CoolDownColumn.rowStart = petSkillLevel.CoolDownRowStart;
			petSkillData.CoolDownColumn.valueList = new List<float>();
			petSkillData.EffectNames = new List<string>();
			// Each '/' part is copied as an effect name; an empty field gives a single empty name.
			List<string> effectNameList = GetSplitList(petSkillLevel.EffectNames, '/');
			for(int j = 0; j < effectNameList.Count; j ++)
			{
				petSkillData.EffectNames.Add(effectNameList[j]);
			}
			petSkillData.SkillParaColumn = new ListDataColumn<float>();
			petSkillData.SkillParaColumn.defaultValue = petSkillLevel.SkillParaDefault;
			petSkillData.SkillParaColumn.rowStart = petSkillLevel.SkillParaRowStart;
			petSkillData.SkillParaColumn.valueList = new List<float>();
			for(int j = 0; j < petSkillLevelList.Count; j ++)
			{
				petSkillData.CoolDownColumn.valueList.Add(petSkillLevelList[j].CoolDownValue);
				petSkillData.SkillParaColumn.valueList.Add(petSkillLevelList[j].SkillParaValue);
			}
			petSkillLevelDefine.Add(petSkillData);
		}
		return petSkillLevelDefine;
	}
	#endregion
	
	#region 机甲数据
	public List<MechaItemData> LoadMecha()
	{
		List<MechaItemData> mechaItemDatas = new List<MechaItemData>();
		// Property is read straight off GetMecha(), so the mecha file must be loaded.
		List<MechaDefine> mechaDefines = MechaConfigHelper.Instance.GetMecha().Property;

		for(int i = 0; i < mechaDefines.Count; i ++)
		{
			MechaItemData mechaItemData = new MechaItemData();
			MechaDefine mechaDefine = mechaDefines[i];
			mechaItemData.ItemID = mechaDefine.ItemID;
			mechaItemData.ItemType = GetType<ItemType>(mechaDefine.ItemType);
			mechaItemData.IconName = mechaDefine.IconName;
			mechaItemData.AssetName = mechaDefine.AssetName;
			mechaItemData.Name = mechaDefine.Name;
			mechaItemData.CharacterID = mechaDefine.CharacterID;
			mechaItemData.UnlockEvoleLevel = mechaDefine.UnlockEvoleLevel;
			mechaItemData.UnlockRunesLevel = mechaDefine.UnlockRunesLevel;
			mechaItemData.Description = mechaDefine.Description;
			mechaItemData.BagDescription = mechaDefine.BagDescription;
			mechaItemData.InitLevel = mechaDefine.InitLevel;
			mechaItemData.InitStarLevel = mechaDefine.InitStarLevel;
			mechaItemData.InitRunesLevel = mechaDefine.InitRunesLevel;
			// Grade is matched by enum name here, unlike the numeric casts in LoadActor, LoadPet
			// and LoadFragment.
			mechaItemData.Grade = GetType<MechaSlot>(mechaDefine.Grade);
			mechaItemData.ActiveSkillID = mechaDefine.ActiveSkillID;
			mechaItemDatas.Add(mechaItemData);
		}
		return mechaItemDatas;
	}
	#endregion

	#region 机甲升级数据
	public List<MechaItemUpgradeData> LoadMechaLevel()
	{
		List<MechaItemUpgradeData> mechaUpgradeDatas = new List<MechaItemUpgradeData> ();
		// For each mecha ID, the first level row supplies MaxLevel, the maxima and every column's
		// default and start row, and each row adds an attack, defense, fighting capacity and
		// payment value. Unlike LoadActorLevel, the payment list takes every row, including the
		// last.
		List<string> mechaIDList = MechaLevelConfigHelper.Instance.GetMechaIDList();
		for(int i = 0; i < mechaIDList.Count; i ++)
		{
			List<MechaLevelDefine> mechaUpgradeList = MechaLevelConfigHelper.Instance.GetList(mechaIDList[i]);
			MechaLevelDefine mechaUpgradeDefine = mechaUpgradeList[0];
			MechaItemUpgradeData mechaUpgradeData = new MechaItemUpgradeData();
			mechaUpgradeData.ItemID = mechaUpgradeDefine.ItemID;
			mechaUpgradeData.MaxLevel = mechaUpgradeDefine.MaxLevel;
			mechaUpgradeData.Attack = new ListDataColumn<float>();
			mechaUpgradeData.Attack.defaultValue = mechaUpgradeDefine.AttackDefault;
			mechaUpgradeData.Attack.rowStart = mechaUpgradeDefine.AttackRowStart;
			mechaUpgradeData.Attack.valueList = new List<float>();
			mechaUpgradeData.MaxFightingCapacity = mechaUpgradeDefine.MaxFightingCapacity;

			mechaUpgradeData.FightingCapacity = new ListDataColumn<int>();
			mechaUpgradeData.FightingCapacity.defaultValue = (int)mechaUpgradeDefine.FightingCapacityDefault;
			mechaUpgradeData.FightingCapacity.rowStart = mechaUpgradeDefine.FightingCapacityRowStart;
			mechaUpgradeData.FightingCapacity.valueList = new List<int>();
			mechaUpgradeData.MaxDefense = mechaUpgradeDefine.MaxDefense;

			mechaUpgradeData.Defense = new ListDataColumn<float>();
			mechaUpgradeData.Defense.defaultValue = mechaUpgradeDefine.DefenseDefault;
			mechaUpgradeData.Defense.rowStart = mechaUpgradeDefine.DefenseRowStart;
			mechaUpgradeData.Defense.valueList = new List<float>();
			mechaUpgradeData.CurrencyColumn = new ObjectListDataColumn<Payment>();
			mechaUpgradeData.CurrencyColumn.defaultValue = new Payment();
			mechaUpgradeData.CurrencyColumn.defaultValue.Currency = (CurrencyType)mechaUpgradeDefine.CurrencyDefault;
			mechaUpgradeData.CurrencyColumn.defaultValue.Price = mechaUpgradeDefine.PriceDefault;
			mechaUpgradeData.CurrencyColumn.rowStart = mechaUpgradeDefine.CurrencyRowStart;
			mechaUpgradeData.CurrencyColumn.valueList = new List<Payment>();
			for(int j = 0; j < mechaUpgradeList.Count; j ++)
			{
				mechaUpgradeData.Attack.valueList.Add(mechaUpgradeList[j].AttackValue);
				mechaUpgradeData.Defense.valueList.Add(mechaUpgradeList[j].DefenseValue);
				mechaUpgradeData.FightingCapacity.valueList.Add( mechaUpgradeList[j].FightingCapacityValue);
				Payment payment = new Payment();
				payment.Currency = (CurrencyType)mechaUpgradeList[j].CurrencyValue;
				payment.Price = mechaUpgradeList[j].PriceValue;
				mechaUpgradeData.CurrencyColumn.valueList.Add(payment);
			}
			mechaUpgradeDatas.Add(mechaUpgradeData);
		}
		return mechaUpgradeDatas;

	}

	#endregion

	#region 机甲进化数据
	public List<MechaEvolveUpgradeData> LoadMechaEvolve()
	{
		List<MechaEvolveUpgradeData> mechaEvolveUpgradeDatas = new List<MechaEvolveUpgradeData>();
		// One record per ItemID the evolve helper lists; the first row supplies MaxStarLevel and
		// the buy-to-max payment, copied into both the general and iOS payment, and each row adds
		// its attack IDs string, currency cost and fragment costs.
		List<string> itemIDList = MechaEvolveConfigHelper.Instance.GetItemIDList();
		for(int i = 0; i < itemIDList.Count; i ++)
		{
			MechaEvolveUpgradeData  mechaEvolveUpgradeData = new MechaEvolveUpgradeData();
			List<MechaEvolveDefine> mechaEvolveDefinelist = MechaEvolveConfigHelper.Instance.GetList(itemIDList[i]);
			MechaEvolveDefine mechaEvolveDefine = mechaEvolveDefinelist[0];
			mechaEvolveUpgradeData.ItemID = mechaEvolveDefine.ItemID;
			mechaEvolveUpgradeData.MaxStarLevel = mechaEvolveDefine.MaxStarLevel;
			mechaEvolveUpgradeData.GeneralFinalEvolvePayment = new Payment();
			mechaEvolveUpgradeData.GeneralFinalEvolvePayment.Currency = (CurrencyType)mechaEvolveDefine.BuyMaxCurrency;
			mechaEvolveUpgradeData.GeneralFinalEvolvePayment.Price = mechaEvolveDefine.BuyMaxPrice;
			mechaEvolveUpgradeData.IOSFinalEvolvePayment = new Payment();
			mechaEvolveUpgradeData.IOSFinalEvolvePayment.Currency = (CurrencyType)mechaEvolveDefine.BuyMaxCurrency;
			mechaEvolveUpgradeData.IOSFinalEvolvePayment.Price = mechaEvolveDefine.BuyMaxPrice;
			mechaEvolveUpgradeData.AttackIDs = new List<string>();
			mechaEvolveUpgradeData.CostColumn = new List<Payment>();
			mechaEvolveUpgradeData.CostFramentColumn = new List<MechaEvolveCosts>();
			for(int j = 0; j < mechaEvolveDefinelist.Count; j ++)
			{
				mechaEvolveUpgradeData.AttackIDs.Add(mechaEvolveDefinelist[j].AttackIDs);
				Payment payment = new Payment();
				payment.Currency = (CurrencyType)mechaEvolveDefinelist[j].CostCurrency;
				payment.Price = mechaEvolveDefinelist[j].CostPrice;
				mechaEvolveUpgradeData.CostColumn.Add(payment);
				MechaEvolveCosts mechaEvolveCosts = new MechaEvolveCosts();
				// CostFramentType and CostFramentCount are parallel '/' lists of fragment item IDs
				// and counts, so "f1/f2" with "3/5" gives f1 x3 and f2 x5, the count stored as
				// MechaFragment.Price.
				List<string> costFULls = GetSplitList(mechaEvolveDefinelist[j].CostFramentType, '/');
				List<string> costCounts = GetSplitList(mechaEvolveDefinelist[j].CostFramentCount, '/');
				mechaEvolveCosts.Costs = new List<MechaFragment>();
				for(int k = 0; k < costFULls.Count; k ++)
				{
					MechaFragment mechaFragment = new MechaFragment();
					mechaFragment.ItemID = costFULls[k];
					mechaFragment.Price = int.Parse(costCounts[k]);
					mechaEvolveCosts.Costs.Add(mechaFragment);
				}
				mechaEvolveUpgradeData.CostFramentColumn.Add(mechaEvolveCosts);
			}
			mechaEvolveUpgradeDatas.Add(mechaEvolveUpgradeData);
		}
		return mechaEvolveUpgradeDatas;
	}

	#endregion

	#region 机甲能量数据
	public List<MechaRunesData> LoadMechaRunes()
	{
		List<MechaRunesData> mechaRunesDatas = new List<MechaRunesData>();
		// One record per ItemID the runes helper lists, built from that item's runes rows.
		List<string> itemIDList = MechaRunesConfigHelper.Instance.GetItemIDList();

		for(int i = 0; i < itemIDList.Count; i ++)
		{
			List<MechaRunesDefine> mechaRunesDefinesList = MechaRunesConfigHelper.Instance.GetList(itemIDList[i]);
			MechaRunesDefine mechaRunesDefine = mechaRunesDefinesList[0];
			MechaRunesData mechaRunesData = new MechaRunesData();
			mechaRunesData.ItemID = mechaRunesDefine.ItemID;
			mechaRunesData.MaxRunesLevel = mechaRunesDefine.MaxRunesLevel;
			mechaRunesData.IconName = mechaRunesDefine.IconName;
			mechaRunesData.GeneralFinalRunesPayment = new Payment();
			mechaRunesData.GeneralFinalRunesPayment.Currency = (CurrencyType)mechaRunesDefine.BuyMaxType;
			mechaRunesData.GeneralFinalRunesPayment.Price = mechaRunesDefine.BuyMaxPrice;
			mechaRunesData.IosFinalRunesPayment = new Payment();
			mechaRunesData.IosFinalRunesPayment.Currency = (CurrencyType)mechaRunesDefine.BuyMaxType;
			mechaRunesData.IosFinalRunesPayment.Price = mechaRunesDefine.BuyMaxPrice;
			// Effects come only from the first row: EffectType, Value and UnlockLevel are parallel
			// '/' lists walked by the Value list, and float.Parse reads values with the current
			// culture's decimal separator.
			List<string> effectTypes = GetSplitList(mechaRunesDefine.EffectType, '/');
			List<string> values = GetSplitList(mechaRunesDefine.Value, '/');
			List<string> unlockLevels = GetSplitList(mechaRunesDefine.UnlockLevel, '/');
			mechaRunesData.MechaRunesEffect = new List<MechaRunesEffect>();
			for(int j = 0; j < values.Count; j ++)
			{
				MechaRunesEffect mechaRunesEffect = new MechaRunesEffect();
				mechaRunesEffect.EffectType = GetType<ModifyDataType>(effectTypes[j]);
				mechaRunesEffect.UnlockLevel = int.Parse(unlockLevels[j]);
				mechaRunesEffect.Value = float.Parse(values[j]);
				mechaRunesData.MechaRunesEffect.Add(mechaRunesEffect);
			}
			mechaRunesData.CostColumn = new List<Payment>();
			mechaRunesData.CostFragmentColumn = new List<MechaFragment>();
			// Every row, the first included, adds one currency cost and one fragment cost, so both
			// lists have as many entries as there are rows.
			for(int j = 0; j < mechaRunesDefinesList.Count; j ++)
			{
				Payment payment = new Payment();
				payment.Currency = (CurrencyType)mechaRunesDefinesList[j].CostType;
				payment.Price = mechaRunesDefinesList[j].CostPrice;
				mechaRunesData.CostColumn.Add(payment);
				MechaFragment mechaFragment = new MechaFragment();
				mechaFragment.ItemID = mechaRunesDefinesList[j].FramentType;
				mechaFragment.Price = mechaRunesDefinesList[j].FramentPrice;
				mechaRunesData.CostFragmentColumn.Add(mechaFragment);
			}
			mechaRunesDatas.Add(mechaRunesData);
		}
		return mechaRunesDatas;
	}

	#endregion
	
	#region 机甲商店数据
	public List<MechaProductData> LoadMechaProduct()
	{
		List<MechaProductData> mechaProductDatas = new List<MechaProductData>();
		// Reads the runes helper, not a product table: for each runes ItemID the first row's
		// ItemRefID, ItemID and the two final product IDs form one MechaProductData.
		List<string> itemIDList = MechaRunesConfigHelper.Instance.GetItemIDList();
		for(int i = 0; i < itemIDList.Count; i ++)
		{
			List<MechaRunesDefine> mechaRunesDefinesList = MechaRunesConfigHelper.Instance.GetList(itemIDList[i]);
			MechaRunesDefine mechaRunesDefine = mechaRunesDefinesList[0]; 
			MechaProductData mechaProductData = new MechaProductData();
			mechaProductData.ItemRefID = mechaRunesDefine.ItemRefID;
			mechaProductData.ItemID = mechaRunesDefine.ItemID;
			mechaProductData.FinalEvolveProductID = mechaRunesDefine.FinalEvolveProductID;
			mechaProductData.FinalRunesProductID = mechaRunesDefine.FinalRunesProductID;
			mechaProductDatas.Add(mechaProductData);
		}
		return mechaProductDatas;
	}
	#endregion
	
	#region 工具
	//通用类型转换
	public static T GetType<T>(string typeName)
	{
		// Walks every value of enum T and returns the first whose name equals typeName exactly, so
		// "Heart" finds ItemType.Heart but "heart" does not; no match, including null or empty
		// input, returns default(T), the zero value. Enum.GetValues throws ArgumentException when
		// T is not an enum.
		foreach(T b in System.Enum.GetValues(typeof(T)))
		{
			if(b.ToString() == typeName)
				return b;
		}
		return default(T);
	}	
	/// <summary>
	/// 通用的字符分割
	/// </summary>
	/// <param name="orgion">需要分割的字符</param>
	/// <param name="bte">分割符</param>
	/// <returns></returns>
	public static List<string> GetSplitList(string orgion, char bte)
	{
		// A null input returns null, which callers that read Count do not guard; an empty string
		// returns one empty element, and "a//b" keeps the empty middle as ["a", "", "b"].
		if(orgion == null)
			return null;
		List<string> list = new List<string>();
		string[] bos = orgion.Split(bte);
		for (int i = 0; i < bos.Length; i ++)
		{
			list.Add(bos[i]);
		}
		return list;
	}
	#endregion

	/// <summary>
	/// Holder type for the single DataLoader behind Instance.
	/// </summary>
	private class Nested
	{
		/// <summary>
		/// Created when Nested is first used, which only DataLoader.Instance does.
		/// </summary>
		internal static readonly DataLoader instance = new DataLoader();

		/// <summary>
		/// An explicit static constructor keeps the type from being marked beforefieldinit, so the
		/// field initializer runs on first access instead of at an earlier point the runtime may
		/// choose.
		/// </summary>
		static Nested() { }
	}

	//通用函数
	public class CommonTools
	{
		/// <summary>
		/// Predicate used by Find and FindAll.
		/// </summary>
		public delegate bool FindHandler<T>(T item);
		/// <summary>
		/// Key selector used by the sorts and by Select.
		/// </summary>
		public delegate TKey SelectHandler<TSource, TKey>(TSource source);

		/// <summary>
		/// Sorts in place ascending with a quadratic exchange sort: for each position i, any later
		/// element with a smaller key is swapped in. Keys 3, 1, 2 become 1, 3, 2 after i = 0 and 1,
		/// 2, 3 after i = 1. Keys are recomputed for every comparison, and equal keys can change
		/// relative order.
		/// </summary>
		public static void OrderBy<T, TKey>(T[] array, SelectHandler<T, TKey> handler) where TKey : System.IComparable<TKey>
		{
			for (int i = 0; i < array.Length-1; i++)
            {
                for (int j = i + 1; j < array.Length; j++)
                {
					if (handler(array[i]).CompareTo(handler(array[j])) > 0)
                    {
                        T temp = array[i];
                        array[i] = array[j];
                        array[j] = temp;
                    }
                }
            }
		}
		
		/// <summary>
		/// List version of the same ascending exchange sort; LoadPetUpStarConsumptionType uses it
		/// to order star rows by Star.
		/// </summary>
		public static void OrderBy<T, TKey>(List<T> array, SelectHandler<T, TKey> handler) where TKey : System.IComparable<TKey>
		{
			for (int i = 0; i < array.Count-1; i++)
            {
                for (int j = i + 1; j < array.Count; j++)
                {
					if (handler(array[i]).CompareTo(handler(array[j])) > 0)
                    {
                        T temp = array[i];
                        array[i] = array[j];
                        array[j] = temp;
                    }
                }
            }
		}

		/// <summary>
		/// Descending counterpart that swaps when the earlier key compares lower, so keys 1, 3, 2
		/// become 3, 1, 2 and then 3, 2, 1. TKey is bound by the non-generic IComparable, so a
		/// value-type key passed to CompareTo is boxed.
		/// </summary>
		public static void OrderByDescending<T, TKey>(T[] array, SelectHandler<T, TKey> handler) where TKey : System.IComparable
		{
			for (int i = 0; i < array.Length-1; i++)
            {
                for (int j = i + 1; j < array.Length; j++)
                {
					if (handler(array[i]).CompareTo(handler(array[j])) < 0)
                    {
                        T temp = array[i];
                        array[i] = array[j];
                        array[j] = temp;
                    }
                }
            }
		}

		/// <summary>
		/// List version of the descending exchange sort.
		/// </summary>
		public static void OrderByDescending<T, TKey>(List<T> array, SelectHandler<T, TKey> handler) where TKey : System.IComparable
		{
			for (int i = 0; i < array.Count-1; i++)
            {
                for (int j = i + 1; j < array.Count; j++)
                {
					if (handler(array[i]).CompareTo(handler(array[j])) < 0)
                    {
                        T temp = array[i];
                        array[i] = array[j];
                        array[j] = temp;
                    }
                }
            }
		}

		/// <summary>
		/// Returns the first element the handler accepts, or default(T) when none does, which for
		/// reference types looks the same as a matching null element.
		/// </summary>
		public static T Find<T>(T[] array, FindHandler<T> handler)
		{
			foreach (var item in array)
			{
				if (handler(item))
				{
					return item;
				}
			}
			return default(T);
		}
		/// <summary>
		/// Returns the matches in order, but null rather than an empty array when nothing matches,
		/// so callers must test for null.
		/// </summary>
		public static T[] FindAll<T>(T[] array, FindHandler<T> handler)
		{
			var list = new List<T>();

			foreach (var item in array)
			{
				if (handler(item))
				{
					list.Add(item);
				}
			}

			return list.Count > 0 ? list.ToArray() : null;
		}   
		
		/// <summary>
		/// List version with the same null-on-no-match result; a match returns a new list, not the
		/// input.
		/// </summary>
		public static List<T> FindAll<T>(List<T> array, FindHandler<T> handler)
		{
			var list = new List<T>();

			foreach (var item in array)
			{
				if (handler(item))
				{
					list.Add(item);
				}
			}

			return list.Count > 0 ? list : null;
		}
		/// <summary>
		/// Maps each element through the handler into a new array of the same length and order.
		/// </summary>
		public static TKey[] Select<T, TKey>(T[] array, SelectHandler<T, TKey> handler)
		{
			TKey[] result = new TKey[array.Length];

			for (int i = 0; i < array.Length; i++)
			{
				result[i] = handler(array[i]);
			}

			return result;
		}

		/// <summary>
		/// Fills an array first, then copies it into a new list in the same order.
		/// </summary>
		public static List<TKey> Select<T, TKey>(List<T> array, SelectHandler<T, TKey> handler)
		{
			TKey[] result = new TKey[array.Count];

			for (int i = 0; i < array.Count; i++)
			{
				result[i] = handler(array[i]);
			}

			List<TKey> list = new List<TKey>();
			for(int i = 0; i < result.Length; i ++)
			{
				list.Add(result[i]);
			}
			return list;
		}
	}
}
