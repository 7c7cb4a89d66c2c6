/*
 * Bindable model for one equipment position. It pairs a MechaSlot with the icon, grade and grade
 * background image names taken from an EquipmentSlotItem, plus a selection command.
 */
using Gravity.DataBinding;

public class PositionInfoItem : BindableObject
{
	/// <summary>
	/// This class never assigns the command, so it stays null until the owner sets SelectedCommond.
	/// </summary>
	private ICommand selectedCommond;

	public PositionInfoItem()
	{

	}

	#region Binding property
	public ICommand SelectedCommond {
		get {
			return selectedCommond;
		}
		set {
			SetProperty<ICommand> (ref selectedCommond, value, "SelectedCommond");
		}
	}

	private Gravity.IxvoVia.MechaSlot slot;
	public Gravity.IxvoVia.MechaSlot Slot {
		get {
			return slot;
		}
		set {
			SetProperty<Gravity.IxvoVia.MechaSlot> (ref slot, value, "Slot");
		}
	}

	private string equipmentIconName;
	public string EquipmentIconName {
		get {
			return equipmentIconName;
		}
		set {
			SetProperty<string> (ref equipmentIconName, value, "EquipmentIconName");
		}
	}

	private string gradeImageName;
	public string GradeImageName {
		get {
			return gradeImageName;
		}
		set {
			SetProperty<string> (ref gradeImageName, value, "GradeImageName");
		}
	}

	private string imgaeGradeBgName;
	public string ImgaeGradeBgName {
		get {
			return imgaeGradeBgName;
		}
		set {
			SetProperty<string> (ref imgaeGradeBgName, value, "ImgaeGradeBgName");
		}
	}
	#endregion

	/// <summary>
	/// Fills the slot and the three image names but leaves SelectedCommond untouched. slotItem must
	/// not be null.
	/// </summary>
	public void SetPositionInfoItemInfo(Gravity.IxvoVia.MechaSlot slot, EquipmentSlotItem slotItem)
	{
		this.Slot = slot;
		this.EquipmentIconName = slotItem.IconName;
		this.GradeImageName = slotItem.GradeImageName;
		this.ImgaeGradeBgName = slotItem.ImgaeGradeBgName;
	}
}
