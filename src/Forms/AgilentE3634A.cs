using LORREVEX.Framework.Forms;

namespace LORREVEX.Forms
{
    /// <summary>
    /// Power supply representation class for Agilent E3634A; it speaks the commands of its
    /// sibling model E3632A, with limits of 50 V and 7 A.
    /// </summary>
    public class AgilentE3634A : AgilentE3632A
    {
        public AgilentE3634A(Line communication, bool isRS232) :
            base(communication, isRS232)
        {
            VoltageMaximum = 50;
        }
    }
}
