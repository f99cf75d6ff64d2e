// Namespaces of the framework that the framework's own files only name in using lines.
namespace LORREVEX.Framework.HAL
{
}

namespace LORREVEX.Framework.Options.Migration
{
}

namespace LORREVEX.Framework.Defs
{
}

namespace LORREVEX.Framework.Others
{
}
