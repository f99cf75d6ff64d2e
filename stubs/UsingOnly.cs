// Stand-in: the outside namespaces Ivi.Visa.Interop (VISA COM interop) and FastReport.Export
// (FastReport) are only named in using lines of this program (SettingsOptionsControl.cs); no type
// of theirs is used. Neither library is served here, so each namespace is declared empty.
namespace Ivi.Visa.Interop
{
}

namespace FastReport.Export
{
}
