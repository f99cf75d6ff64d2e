namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// Main form of a licensed program; the program's licence name is Program.LicenseProgramName.
    /// </summary>
    public class LicensedMainForm : MainForm
    {
        public LicensedMainForm()
        {
        }

        public LicensedMainForm(Program program)
            : base(program)
        {
        }
    }
}
