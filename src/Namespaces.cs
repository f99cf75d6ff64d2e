// Namespaces that this program's files only name in using lines (and in the unused alias
// Strings); a namespace declared in another assembly is not visible unless it holds a type.
namespace LORREVEX.Framework.Forms.Devices
{
}

namespace LORREVEX.Framework.Files
{
}

namespace LORREVEX.Framework.Data
{
}

namespace LORREVEX.Framework.Utility
{
}

namespace LORREVEX.Framework.Network
{
}

namespace LORREVEX.Integration.Strings
{
}
