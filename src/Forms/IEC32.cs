using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Forms
{
    /// <summary>
    /// The IEC bus line: a GPIB line on board BoardId whose instrument address is PortNumber,
    /// which the main form sets from the primary address.
    /// </summary>
    public class IEC32 : NIGPIB
    {
        public IEC32(Framework.Logger.Logger logger, Trace trace, string title, LineOptions lineOptions, int instance) :
            base(logger, trace, title, lineOptions, instance)
        {
        }
    }
}
