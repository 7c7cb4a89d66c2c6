/*
 * EquipmentSuitSkill binds a passive suit skill's data to the AbilitySkillModel that SkillManager
 * returns for its type. UpdateSkillWithStartCount turns a star count into one of three grades and
 * writes that grade's value into the skill model. SuitSkillLevelInfo builds a bindable row for one
 * grade: a title and description formatted with that grade's star threshold and value, the skill
 * icon, and a flag marking the skill's current grade.
 */
using Gravity.IxvoVia;
using Gravity.DataBinding;

public class EquipmentSuitSkill
{
	private PassivitySkillItemData nestSuitSkillItemData;
	public PassivitySkillItemData NestSuitSkillItemData {
		get {
			return nestSuitSkillItemData;
		}
	}

	private AbilitySkillModel skillModel;
	public AbilitySkillModel SkillModel { 
		get {
			return skillModel;
		}
		set {
			skillModel = value;
		}
	}

	private EquipmentSuitSkillGrade skillGrade;
	public EquipmentSuitSkillGrade SkillGrade{
		get {
			return skillGrade;
		}
	}

	/// <summary>
	/// The skill model is fetched once here; later grade updates change its Value in place.
	/// </summary>
	public EquipmentSuitSkill(PassivitySkillItemData suitSkillItemData) 
	{
		nestSuitSkillItemData = suitSkillItemData;
		skillModel = SkillManager.GetSkill (nestSuitSkillItemData.SuitSkillType);
	}

	/// <summary>
	/// Thresholds: 15 or more stars gives Grade_C with the growth value at 15, 9 to 14 gives
	/// Grade_B with the value at 9, and anything lower, zero or negative included, gives Grade_A
	/// with OriginalValue. For example, 12 stars gives Grade_B and GetValue(9). Until the first
	/// call, SkillGrade holds the enum's default.
	/// </summary>
	public void UpdateSkillWithStartCount(int starCount)
	{
		float value = 0f;
		if (starCount >= 15) {
			skillGrade = EquipmentSuitSkillGrade.Grade_C;
			value = nestSuitSkillItemData.GrowthValueColumn.GetValue (15);
		} else if (starCount >= 9) {
			skillGrade = EquipmentSuitSkillGrade.Grade_B;
			value = nestSuitSkillItemData.GrowthValueColumn.GetValue (9);
		} else {
			skillGrade = EquipmentSuitSkillGrade.Grade_A;
			value = nestSuitSkillItemData.OriginalValue;
		}
		skillModel.Value = value;
	}

}

public class SuitSkillLevelInfo : BindableObject
{

	public SuitSkillLevelInfo(EquipmentSuitSkill suitSkill, EquipmentSuitSkillGrade _level) 
	{
		// Passing the enum's default means "use the skill's current grade", and that row is always
		// flagged as current.
		if (_level == default(EquipmentSuitSkillGrade)) {
			this.Level = (int)suitSkill.SkillGrade;
			_level = suitSkill.SkillGrade;
			IsCurrentLevelInfo = true;
		} else {
			this.Level = (int)_level;
			if (_level == suitSkill.SkillGrade) {
				IsCurrentLevelInfo = true;
			}
		}

		IconName = suitSkill.SkillModel.SkillIconName;
		// The description gets the star threshold as {0} and the value as {1}; the title gets only
		// the threshold. Grade_A shows 3 stars here. A grade matching no case leaves Title and
		// Desc null.
		switch (_level) {
		case EquipmentSuitSkillGrade.Grade_A: 
			{
				Desc = string.Format (suitSkill.NestSuitSkillItemData.GrowthFormatDescription, 
					3,
					suitSkill.NestSuitSkillItemData.OriginalValue);
				Title = string.Format (suitSkill.NestSuitSkillItemData.ActivateDescription, 
					3);
				break;
			}

		case EquipmentSuitSkillGrade.Grade_B: 
			{
				Desc = string.Format (suitSkill.NestSuitSkillItemData.GrowthFormatDescription, 
					9,
					suitSkill.NestSuitSkillItemData.GrowthValueColumn.GetValue(9));
				Title = string.Format (suitSkill.NestSuitSkillItemData.ActivateDescription, 
					9);
				break;
			}

		case EquipmentSuitSkillGrade.Grade_C: 
			{
				Desc = string.Format (suitSkill.NestSuitSkillItemData.GrowthFormatDescription, 
					15,
					suitSkill.NestSuitSkillItemData.GrowthValueColumn.GetValue(15));
				Title = string.Format (suitSkill.NestSuitSkillItemData.ActivateDescription, 
					15);
				break;
			}

		default: {
				break;
			}
		}
	}

	#region Binding property
	private int level;
	public int Level {
		get {
			return level;
		}
		set {
			SetProperty<int> (ref level, value, "Level");
		}
	}

	private string title;
	public string Title {
		get {
			return title;
		}
		set {
			SetProperty<string> (ref title, value, "Title");
		}
	}

	private string desc;
	public string Desc {
		get {
			return desc;
		}
		set {
			SetProperty<string> (ref desc, value, "Desc");
		}
	}

	private string iconName;
	public string IconName {
		get {
			return iconName;
		}
		set {
			SetProperty<string> (ref iconName, value, "IconName");
		}
	}

	private bool isCurrentLevelInfo;
	public bool IsCurrentLevelInfo {
		get {
			return isCurrentLevelInfo;
		}
		set {
			SetProperty<bool> (ref isCurrentLevelInfo, value, "IsCurrentLevelInfo");
		}
	}
	#endregion
}
