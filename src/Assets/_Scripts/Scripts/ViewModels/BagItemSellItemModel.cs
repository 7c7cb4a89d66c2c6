/*
 * Holds the display data for one bag item in a sell list as bindable properties. Every setter
 * hands its new value and the property's name to SetProperty. SetGameBagItemInfo fills the model
 * from an IBagItemCollect in one call.
 */
using Gravity.DataBinding;

public class BagItemSellItemModel : BindableObject 
{
	private string name;
	public string Name {
		get {
			return name;
		}
		set {
			// The name is passed as a string literal, so renaming a property means changing this
			// string too, or bindings keep listening under the old name.
			SetProperty<string> (ref name, value, "Name");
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

	private string bagDesc;
	public string BagDesc {
		get {
			return bagDesc;
		}
		set {
			SetProperty<string> (ref bagDesc, value, "BagDesc");
		}
	}


	private int count;
	public int Count {
		get {
			return count;
		}
		set {
			SetProperty<int> (ref count, value, "Count");
		}
	}

	private string gradeIconName;
	public string GradeIconName {
		get {
			return gradeIconName;
		}
		set {
			SetProperty<string> (ref gradeIconName, value, "GradeIconName");
		}
	}

	private bool isUseGradeIcon;
	public bool IsUseGradeIcon {
		get {
			return isUseGradeIcon;
		}
		set {
			SetProperty<bool> (ref isUseGradeIcon, value, "IsUseGradeIcon");
		}
	}

	private string frameBgName;
	public string FrameBgName {
		get {
			return frameBgName;
		}
		set {
			SetProperty<string> (ref frameBgName, value, "FrameBgName");
		}
	}

	private string iconBgName;
	public string IconBgName {
		get {
			return iconBgName;
		}
		set {
			SetProperty<string> (ref iconBgName, value, "IconBgName");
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

	private int sellPrices;
	public int SellPrices {
		get {
			return sellPrices;
		}
		set {
			SetProperty<int> (ref sellPrices, value, "SellPrices");
		}
	}

	/// <summary>
	/// Copies nine values from other, each through its own setter. FrameBgName is not copied, so it
	/// keeps whatever was assigned before. A null other throws on the first read.
	/// </summary>
	public void SetGameBagItemInfo(IBagItemCollect other)
	{
		Name = other.Name;
		Desc = other.Desc;
		Count = other.Count;
		GradeIconName = other.GradeIconName;
		IsUseGradeIcon = other.IsUseGradeIcon;
		IconBgName = other.IconBgName;
		IconName = other.IconName;
		BagDesc = other.BagDesc;
		SellPrices = other.SellPrices;
	}
}
