// Namespaces of the maker's framework that first-commit files import but take nothing from that this tree
// lacks (what they use lives elsewhere). Each declaration gives its import a namespace to find.

// BossEnemy.cs
namespace IxvoViaDev.Common
{
}

// BossEnemy.cs
namespace IxvoViaDev.GameFramework
{
}

// ActiveSkillModel.cs, CharacteItemModel.cs, CharacterItemModel.cs, TurretAbilitySkillModel.cs
namespace Gravity.DevTools.MessageSystem
{
}

// GameDataSet.cs (its ILogger is Gravity.ILogger)
namespace Gravity.GameLog
{
}

// ImprintViewModel.cs
namespace Gravity.UIMessageSystem
{
}

// TaskViewModel.cs, InGamePowerUpShop.cs
namespace OfflineDataFramework
{
}
