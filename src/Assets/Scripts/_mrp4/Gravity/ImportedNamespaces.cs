// Namespaces that GameDataSet.cs imports but takes nothing from (what it uses lives elsewhere).
// Each declaration gives its import a namespace to find.

namespace Lanvilia
{
}

namespace Lanvilia.Debug
{
}

namespace Lanvilia.NetWork
{
}

namespace Lanvilia.NetWork.Protocol
{
}

namespace Lanvilia.Network
{
}

namespace Gravity.LuckDraw
{
}
