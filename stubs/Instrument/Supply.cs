// Stand-in for the power supplies the drivers in src/Forms speak to: the state of a simulated
// supply and the command handling its models share (see Models.cs and Program.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Instrument
{
    /// <summary>
    /// One output. While it is on, the voltage is the set voltage and the current that of a fixed
    /// load, limited by the current set point; off measures 0.
    /// </summary>
    internal class Channel
    {
        public const double LoadResistance = 10.0;

        public int Number;
        public double MaxVoltage, MaxCurrent;
        public string Module;
        public double Voltage, Current;
        public bool Output, Sense, Fan;
        public string Range;

        public double MeasuredVoltage
        {
            get { return Output ? Voltage : 0.0; }
        }

        public double MeasuredCurrent
        {
            get { return Output ? Math.Min(Voltage / LoadResistance, Current) : 0.0; }
        }

        public bool CurrentLimited
        {
            get { return Output && Voltage / LoadResistance > Current; }
        }

        public void Reset()
        {
            Voltage = 0.0;
            Current = MaxCurrent;
            Output = Sense = Fan = false;
            Range = "LOW";
        }
    }

    /// <summary>
    /// A command the instrument refuses; the message is its entry in the error queue.
    /// </summary>
    internal class CommandError : Exception
    {
        public CommandError(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A simulated supply: receives the characters of its line one at a time and writes its answers,
    /// each followed by the terminator, flushing after every answer.
    /// </summary>
    internal abstract class Supply
    {
        public Channel[] Channels;
        public string Terminator;

        protected Supply(int channels, double maxVoltage, double maxCurrent, string terminator)
        {
            Channels = new Channel[channels];
            for (int i = 0; i < channels; i++)
            {
                Channels[i] = new Channel { Number = i + 1, MaxVoltage = maxVoltage, MaxCurrent = maxCurrent };
            }
            Terminator = terminator;
            Reset();
        }

        public abstract void Receive(char c, TextWriter output);

        /// <summary>
        /// A new connection starts: input not yet complete is dropped.
        /// </summary>
        public abstract void Restart();

        public virtual void Reset()
        {
            foreach (Channel channel in Channels) channel.Reset();
        }

        protected void Answer(string reply, TextWriter output)
        {
            output.Write(reply + Terminator);
            output.Flush();
        }

        public static string Format(double value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A set point: a number from 0 to the maximum.
        /// </summary>
        public static double Number(string text, double maximum)
        {
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)) throw new CommandError("-104,\"Data type error\"");
            if (value < 0 || value > maximum) throw new CommandError("-222,\"Data out of range\"");
            return value;
        }

        public static bool Switch(string text)
        {
            switch (text.ToUpperInvariant())
            {
                case "1": case "ON": return true;
                case "0": case "OFF": return false;
            }
            throw new CommandError("-224,\"Illegal parameter value\"");
        }

        public static string Choice(string text, params string[] choices)
        {
            string value = text.ToUpperInvariant();
            if (Array.IndexOf(choices, value) < 0) throw new CommandError("-224,\"Illegal parameter value\"");
            return value;
        }
    }

    /// <summary>
    /// A supply whose commands end with \r, \n or \r\n.
    /// </summary>
    internal abstract class LineSupply : Supply
    {
        private readonly StringBuilder line = new StringBuilder();

        protected LineSupply(int channels, double maxVoltage, double maxCurrent, string terminator)
            : base(channels, maxVoltage, maxCurrent, terminator)
        {
        }

        public override void Receive(char c, TextWriter output)
        {
            if (c != '\r' && c != '\n')
            {
                line.Append(c);
                return;
            }
            if (line.Length == 0) return;
            string reply = Execute(line.ToString().Trim());
            line.Clear();
            if (reply != null) Answer(reply, output);
        }

        public override void Restart()
        {
            line.Clear();
        }

        /// <summary>
        /// Runs one command line and returns its answer, or null when there is none.
        /// </summary>
        protected abstract string Execute(string command);
    }

    /// <summary>
    /// A SCPI-like supply: a line holds commands separated by ';', each a header and an optional
    /// argument; "HEADER?" is a query. An argument "(@n)" addresses channel n, otherwise the
    /// selected channel is used. Refused commands go to the error queue (SYST:ERR?).
    /// </summary>
    internal class ScpiSupply : LineSupply
    {
        private readonly Dictionary<string, Func<Channel, string>> queries = new Dictionary<string, Func<Channel, string>>();
        private readonly Dictionary<string, Action<Channel, string>> settings = new Dictionary<string, Action<Channel, string>>();
        private readonly Queue<string> errors = new Queue<string>();
        private int selected;

        /// <summary>
        /// Gossen style: an answer repeats the query's header ("USET?" gives "USET +012.500").
        /// </summary>
        public bool EchoHeader;

        public ScpiSupply(string identity, int channels, double maxVoltage, double maxCurrent, string terminator)
            : base(channels, maxVoltage, maxCurrent, terminator)
        {
            if (identity != null) Add("*IDN", c => identity, null);
            Add("*RST", null, (c, a) => Reset());
            Add("*CLS", null, (c, a) => errors.Clear());
            Add("*OPC", c => "1", null);
            Add("SYST:ERR", c => errors.Count > 0 ? errors.Dequeue() : "+0,\"No error\"", null);
        }

        public void Add(string header, Func<Channel, string> query, Action<Channel, string> setting)
        {
            if (query != null) queries[header] = query;
            if (setting != null) settings[header] = setting;
        }

        /// <summary>
        /// Voltage and current set points (queried in the given format) and the output switch.
        /// </summary>
        public void AddSetPoints(string voltage, string current, string output, string format)
        {
            Add(voltage, c => Format(c.Voltage, format), (c, a) => c.Voltage = Number(a, c.MaxVoltage));
            Add(current, c => Format(c.Current, format), (c, a) => c.Current = Number(a, c.MaxCurrent));
            Add(output, c => c.Output ? "1" : "0", (c, a) => c.Output = Switch(a));
        }

        public void AddMeasurements(string voltage, string current, string format)
        {
            Add(voltage, c => Format(c.MeasuredVoltage, format), null);
            Add(current, c => Format(c.MeasuredCurrent, format), null);
        }

        /// <summary>
        /// Selects the channel later commands without "(@n)" address.
        /// </summary>
        public void Select(int number)
        {
            if (number < 1 || number > Channels.Length) throw new CommandError("-222,\"Data out of range\"");
            selected = number - 1;
        }

        public override void Reset()
        {
            base.Reset();
            selected = 0;
        }

        protected override string Execute(string command)
        {
            List<string> replies = new List<string>();
            foreach (string part in command.Split(';'))
            {
                string text = part.Trim();
                if (text.Length == 0) continue;
                int space = text.IndexOf(' ');
                string header = (space < 0 ? text : text.Substring(0, space)).TrimStart(':').ToUpperInvariant();
                string argument = space < 0 ? string.Empty : text.Substring(space + 1).Trim();
                bool query = header.EndsWith("?");
                header = header.TrimEnd('?');
                try
                {
                    Channel channel = Channels[selected];
                    int list = argument.IndexOf("(@");
                    if (list >= 0)
                    {
                        if (!int.TryParse(argument.Substring(list + 2).TrimEnd(')'), out int number) || number < 1 || number > Channels.Length) throw new CommandError("-222,\"Data out of range\"");
                        channel = Channels[number - 1];
                        argument = argument.Substring(0, list).Trim().TrimEnd(',').Trim();
                    }
                    if (query && queries.TryGetValue(header, out Func<Channel, string> get))
                    {
                        replies.Add(EchoHeader ? header + " " + get(channel) : get(channel));
                    }
                    else if (!query && settings.TryGetValue(header, out Action<Channel, string> set))
                    {
                        set(channel, argument);
                    }
                    else
                    {
                        throw new CommandError("-113,\"Undefined header\"");
                    }
                }
                catch (CommandError e)
                {
                    errors.Enqueue(e.Message);
                }
            }
            return replies.Count > 0 ? string.Join(";", replies) : null;
        }
    }
}
