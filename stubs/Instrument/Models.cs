// Stand-in for the power supplies the drivers in src/Forms speak to: each model's commands, answer
// formats and limits, taken from what its driver writes, parses and compares.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Instrument
{
    internal static class Models
    {
        /// <summary>
        /// The simulated instrument for a model name, or null. Limits are the maxima the driver
        /// states; the terminator is that of the model's RS-232 line, "\n" with gpib.
        /// </summary>
        public static Supply Create(string model, int units, bool gpib)
        {
            Supply supply;
            switch (model.ToUpperInvariant())
            {
                case "TOELLNER8805": supply = Toellner8805(); break;
                case "TOELLNER887X": supply = Toellner887x(); break;
                case "TOELLNER8952": supply = Toellner8952(); break;
                case "GOSSENSSP": supply = GossenSsp(); break;
                case "AGILENTE3632A": supply = Agilent("E3632A", 1, 30, 7, 15); break;
                case "AGILENTE3634A": supply = Agilent("E3634A", 1, 50, 7, 50); break;
                case "AGILENTE3640A": supply = Agilent("E3640A", 1, 20, 3, 8); break;
                case "AGILENTE3649A": supply = Agilent("E3649A", 2, 50, 7, 35); break;
                case "AGILENTN6700B": supply = AgilentN6700B(); break;
                case "VELLEMANPS3005D": supply = new VellemanPS3005D(); break;
                case "LAMBDA": supply = new Lambda(units); break;
                default: return null;
            }
            if (gpib) supply.Terminator = "\n";
            return supply;
        }

        /// <summary>
        /// GPIB. "V 05.500;*OPC?" and friends; set points read back as "00.000"; "M?" gives
        /// "voltage, current".
        /// </summary>
        private static Supply Toellner8805()
        {
            ScpiSupply supply = new ScpiSupply("TOELLNER,TOE8805,0,1.00", 1, 30, 120, "\n");
            supply.AddSetPoints("V", "C", "EX", "00.000");
            supply.Add("S", c => c.Sense ? "1" : "0", (c, a) => c.Sense = Supply.Switch(a));
            supply.Add("FAN", c => c.Fan ? "1" : "0", (c, a) => c.Fan = Supply.Switch(a));
            supply.Add("M", c => Supply.Format(c.MeasuredVoltage, "00.000") + ", " + Supply.Format(c.MeasuredCurrent, "00.000"), null);
            return supply;
        }

        /// <summary>
        /// RS-232, \r\n. Set points read back as "000.00"; sense is EXT or INT.
        /// </summary>
        private static Supply Toellner887x()
        {
            ScpiSupply supply = new ScpiSupply("TOELLNER,TOE887x,0,1.00", 1, 100, 100, "\r\n");
            supply.AddSetPoints("VOLT", "CURR", "OUTP", "000.00");
            supply.AddMeasurements("MEAS:VOLT", "MEAS:CURR", "000.00");
            supply.Add("SENS:VOLT:DET", c => c.Sense ? "EXT" : "INT", (c, a) => c.Sense = Supply.Choice(a, "EXT", "INT") == "EXT");
            return supply;
        }

        /// <summary>
        /// RS-232, \r\n, two outputs chosen with "INST OUTn" or ":INST:NSEL n"; OUTP switches both
        /// outputs together (the driver syncs its channels). The driver takes its limits from the
        /// model in the second *IDN? field.
        /// </summary>
        private static Supply Toellner8952()
        {
            ScpiSupply supply = new ScpiSupply("TOELLNER,TOE8952-60,0,1.00", 2, 60, 7, "\r\n");
            supply.AddSetPoints("VOLT", "CURR", "OUTP", "00.000");
            supply.Add("OUTP", null, (c, a) => { foreach (Channel channel in supply.Channels) channel.Output = Supply.Switch(a); });
            supply.AddMeasurements("MEAS:VOLT", "MEAS:CURR", "00.000");
            supply.Add("SENS:VOLT:DET", c => c.Sense ? "EXT" : "INT", (c, a) => c.Sense = Supply.Choice(a, "EXT", "INT") == "EXT");
            supply.Add("INST", c => "OUT" + c.Number, (c, a) => supply.Select(Supply.Choice(a, "OUT1", "OUT2") == "OUT1" ? 1 : 2));
            supply.Add("INST:NSEL", c => c.Number.ToString(), (c, a) => supply.Select(int.TryParse(a, out int n) ? n : 0));
            supply.Add("SYST:REM", null, (c, a) => { });
            return supply;
        }

        /// <summary>
        /// RS-232, \n. Answers repeat the header: "USET +012.500", "ISET +01.2500", "MODE OFF", and
        /// while on "MODE  CV" (or "MODE  CC" when the current is limited).
        /// </summary>
        private static Supply GossenSsp()
        {
            ScpiSupply supply = new ScpiSupply(null, 1, 30, 120, "\n") { EchoHeader = true };
            supply.Add("USET", c => Supply.Format(c.Voltage, "+000.000"), (c, a) => c.Voltage = Supply.Number(a, c.MaxVoltage));
            supply.Add("ISET", c => Supply.Format(c.Current, "+00.0000"), (c, a) => c.Current = Supply.Number(a, c.MaxCurrent));
            supply.Add("OUT", c => c.Output ? "ON" : "OFF", (c, a) => c.Output = Supply.Switch(a));
            supply.Add("MODE", c => c.Output ? (c.CurrentLimited ? " CC" : " CV") : "OFF", null);
            supply.Add("UOUT", c => Supply.Format(c.MeasuredVoltage, "+000.000"), null);
            supply.Add("IOUT", c => Supply.Format(c.MeasuredCurrent, "+00.0000"), null);
            return supply;
        }

        /// <summary>
        /// Agilent E36xx, RS-232 (\n) or GPIB. Numbers are answered as "+5.00000000E+00"; the
        /// voltage range (HIGH/LOW) is kept, and LOW, the range after *RST, refuses a voltage above
        /// lowMaximum; two-output models select with INST:NSEL.
        /// </summary>
        private static Supply Agilent(string model, int channels, double maxVoltage, double maxCurrent, double lowMaximum)
        {
            ScpiSupply supply = new ScpiSupply("Agilent Technologies," + model + ",0,1.0-1.0-1.0", channels, maxVoltage, maxCurrent, "\n");
            AddAgilent(supply);
            supply.Add("VOLT", null, (c, a) => c.Voltage = Supply.Number(a, c.Range == "LOW" ? lowMaximum : c.MaxVoltage));
            supply.Add("VOLT:RANG", c => c.Range, (c, a) => c.Range = Supply.Choice(a, "HIGH", "LOW"));
            supply.Add("SYST:REM", null, (c, a) => { });
            if (channels > 1) supply.Add("INST:NSEL", c => c.Number.ToString(), (c, a) => supply.Select(int.TryParse(a, out int n) ? n : 0));
            return supply;
        }

        /// <summary>
        /// GPIB, four channels addressed with "(@n)", each holding one of the modules the driver
        /// knows (SYST:CHAN:MOD?) with that module's limits.
        /// </summary>
        private static Supply AgilentN6700B()
        {
            string[] modules = { "N6773A", "N6774A", "N6775A", "N6776A" };
            double[] maxVoltages = { 20, 35, 60, 100 };
            double[] maxCurrents = { 15, 8.5, 5, 3 };
            ScpiSupply supply = new ScpiSupply("Agilent Technologies,N6700B,0,1.0", 4, 0, 0, "\n");
            for (int i = 0; i < 4; i++)
            {
                Channel channel = supply.Channels[i];
                channel.Module = modules[i];
                channel.MaxVoltage = maxVoltages[i];
                channel.MaxCurrent = maxCurrents[i];
                channel.Reset();
            }
            AddAgilent(supply);
            supply.Add("OUTP:STAT", c => c.Output ? "1" : "0", (c, a) => c.Output = Supply.Switch(a));
            supply.Add("SYST:CHAN:MOD", c => c.Module, null);
            supply.Add("DISP:VIEW", null, (c, a) => Supply.Choice(a, "METER1", "METER4"));
            return supply;
        }

        private static void AddAgilent(ScpiSupply supply)
        {
            const string format = "+0.00000000E+00;-0.00000000E+00";
            supply.AddSetPoints("VOLT", "CURR", "OUTP", format);
            supply.AddMeasurements("MEAS:VOLT", "MEAS:CURR", format);
        }
    }

    /// <summary>
    /// Velleman PS3005D: commands and answers have no terminator. A command ends where its syntax
    /// ends ("OUT1", "VSET1?"); a set value ("VSET1:05.50") applies while its digits arrive, as
    /// nothing marks its end. Answers have fixed lengths: VSET1? 5, ISET1? 6, VOUT1? 5, IOUT1? 5,
    /// STATUS? one byte (0x40 output on, 0x01 constant voltage).
    /// </summary>
    internal class VellemanPS3005D : Supply
    {
        private static readonly string[] Commands = { "VSET1:", "ISET1:", "OUT0", "OUT1", "VSET1?", "ISET1?", "VOUT1?", "IOUT1?", "STATUS?" };
        private readonly StringBuilder input = new StringBuilder();

        public VellemanPS3005D() : base(1, 30, 5, string.Empty)
        {
        }

        public override void Receive(char c, TextWriter output)
        {
            Channel channel = Channels[0];
            if (IsSetting(input.ToString()) && !char.IsDigit(c) && c != '.') input.Clear();
            input.Append(c);
            string text = input.ToString();
            if (IsSetting(text))
            {
                if (double.TryParse(text.Substring(6), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double value))
                {
                    if (text[0] == 'V') channel.Voltage = Math.Min(value, channel.MaxVoltage);
                    else channel.Current = Math.Min(value, channel.MaxCurrent);
                }
                return;
            }
            string reply = null;
            switch (text)
            {
                case "OUT0": channel.Output = false; break;
                case "OUT1": channel.Output = true; break;
                case "VSET1?": reply = Format(channel.Voltage, "00.00"); break;
                case "ISET1?": reply = Format(channel.Current, "00.000"); break;
                case "VOUT1?": reply = Format(channel.MeasuredVoltage, "00.00"); break;
                case "IOUT1?": reply = Format(channel.MeasuredCurrent, "0.000"); break;
                case "STATUS?": reply = ((char)((channel.Output ? 0x40 : 0) | (channel.CurrentLimited ? 0 : 0x01))).ToString(); break;
                default:
                    // Input that cannot begin a command is dropped from the front.
                    while (input.Length > 0 && !Commands.Any(command => command.StartsWith(input.ToString()))) input.Remove(0, 1);
                    return;
            }
            input.Clear();
            if (reply != null) Answer(reply, output);
        }

        public override void Restart()
        {
            input.Clear();
        }

        private static bool IsSetting(string text)
        {
            return text.StartsWith("VSET1:") || text.StartsWith("ISET1:");
        }
    }

    /// <summary>
    /// TDK-Lambda Genesys units in parallel on one RS-232 line (\r), addressed with "ADR n" (no
    /// answer for a unit that does not exist, and then no unit answers). Each addressed command
    /// answers "OK" or an error code; GRST and GOUT reach every unit and answer nothing. "PV?" and
    /// "PC?" repeat the set point as it was sent. Units run as master (unit 0) and slaves: the
    /// output voltage is unit 0's set voltage while it is on, and the load current is shared by the
    /// units that are on, each limited by its own and unit 0's current set point. "DVC?" gives measured voltage, set voltage, measured
    /// current, set current, over-voltage and under-voltage limits.
    /// </summary>
    internal class Lambda : LineSupply
    {
        private const string Identity = "LAMBDA,GEN30-50";
        private const double RatedVoltage = 30, RatedCurrent = 50;
        private int address = -1;

        public Lambda(int units) : base(Math.Max(units, 1), RatedVoltage, RatedCurrent, "\r")
        {
        }

        protected override string Execute(string command)
        {
            string[] parts = command.Split(new[] { ' ' }, 2);
            string header = parts[0].ToUpperInvariant();
            string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (header)
            {
                case "ADR":
                    address = int.TryParse(argument, out int unit) && unit >= 0 && unit < Channels.Length ? unit : -1;
                    return address < 0 ? null : "OK";
                case "GRST":
                    Reset();
                    return null;
                case "GOUT":
                    foreach (Channel each in Channels) each.Output = argument == "1" || argument.ToUpperInvariant() == "ON";
                    return null;
            }
            if (address < 0) return null;
            Channel channel = Channels[address];
            try
            {
                switch (header)
                {
                    case "IDN?": return Identity;
                    case "CLS": case "AST": return "OK";
                    case "RST": channel.Reset(); return "OK";
                    case "PV": channel.Voltage = Lambda.Number(argument, RatedVoltage, "E01"); return "OK";
                    case "PC": channel.Current = Lambda.Number(argument, RatedCurrent, "C03"); return "OK";
                    case "PV?": return Format(channel.Voltage, "00.000");
                    case "PC?": return Format(channel.Current, "00.000");
                    case "OUT": channel.Output = Switch(argument); return "OK";
                    case "OUT?": return channel.Output ? "ON" : "OFF";
                    case "DVC?": return string.Join(",", Format(OutputVoltage, "00.000"), Format(channel.Voltage, "00.000"), Format(UnitCurrent(channel), "00.000"), Format(channel.Current, "00.000"), Format(RatedVoltage * 1.2, "00.000"), Format(0, "00.000"));
                    default: return "C01";
                }
            }
            catch (CommandError e)
            {
                return e.Message.StartsWith("-") ? "C03" : e.Message;
            }
        }

        private double OutputVoltage
        {
            get { return Channels[0].Output ? Channels[0].Voltage : 0.0; }
        }

        private double UnitCurrent(Channel channel)
        {
            if (!channel.Output) return 0.0;
            double share = OutputVoltage / Channel.LoadResistance / Channels.Count(each => each.Output);
            return Math.Min(share, Math.Min(channel.Current, Channels[0].Current));
        }

        private static double Number(string text, double maximum, string error)
        {
            try
            {
                return Supply.Number(text, maximum);
            }
            catch (CommandError e)
            {
                throw new CommandError(e.Message.StartsWith("-222") ? error : "C03");
            }
        }

        public override void Reset()
        {
            base.Reset();
            address = -1;
        }
    }
}
