// BoxStandIn stands in for the box, the gateway device that EBOX configures. It is not a
// rebuild of the box and holds nothing of its firmware: it only plays the peer that EBOX's TCP
// jobs talk to, as src/ sends and expects it (SolidifyWin 固化, MQTTNet/HTTPNet download and
// clear, ListenSet status polling started by 监听). It listens on one address and port, parses
// each frame, checks the inner CRC of data frames (CRC-16/MODBUS, low byte first), answers the
// way the program waits for, and prints what it received per section. TCP only: on the serial
// link every frame would also carry an outer CRC, which this program does not handle.
//
// Usage: BoxStandIn PORT [ADDRESS] [--box-version N]
//   ADDRESS defaults to 127.0.0.1; N (default 1) is the version byte put in the version echo.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BoxStandIn
{
    internal static class Program
    {
        internal static byte BoxVersion = 0x01;
        private static int s_nextId;

        private static int Main(string[] args)
        {
            var positional = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--box-version" && i + 1 < args.Length) BoxVersion = (byte)int.Parse(args[++i]);
                else positional.Add(args[i]);
            }
            if (positional.Count < 1 || !int.TryParse(positional[0], out int port) || port < 1 || port > 65535)
            {
                Console.WriteLine("Usage: BoxStandIn PORT [ADDRESS] [--box-version N]   (ADDRESS defaults to 127.0.0.1)");
                return 2;
            }
            IPAddress address = positional.Count > 1 ? IPAddress.Parse(positional[1]) : IPAddress.Loopback;
            var listener = new TcpListener(address, port);
            listener.Start();
            Console.WriteLine($"BoxStandIn (a stand-in for the box, TCP only) listening on {address}:{port}, box version {BoxVersion:X2}. Ctrl+C ends it.");
            while (true)
            {
                Socket socket = listener.AcceptSocket();
                int id = Interlocked.Increment(ref s_nextId);
                var thread = new Thread(() => new Connection(socket, id).Run()) { IsBackground = true };
                thread.Start();
            }
        }

        /// <summary>CRC-16/MODBUS: init 0xFFFF, reflected polynomial 0xA001, no final XOR.</summary>
        internal static int Crc16Modbus(IList<byte> data, int count)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }

        internal static string Hex(IList<byte> data, int count)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < count && i < data.Count; i++) sb.Append(data[i].ToString("X2")).Append(' ');
            return sb.ToString().TrimEnd();
        }
    }

    /// <summary>One TCP connection from the program: a download, an MQTT/HTTP job or a polling link.</summary>
    internal sealed class Connection
    {
        private const int AnswerDelayMs = 40;    // the program clears its receive text just after sending
        private const int FrameGapMs = 1000;     // the rest of a started frame must come within this
        private const int IdleEndMs = 100;       // 06/07 data frames have no length and end when the line goes idle
        private const int MaxChunk = 1280;       // MQTTNet/HTTPNet split longer 06/07 frames into 1280-byte pieces

        private static readonly string[] Names = { "", "serial data", "Ethernet data", "local data", "local parameters", "version", "MQTT", "HTTP", "status" };
        private readonly Socket _socket;
        private readonly string _tag;
        private readonly List<byte> _in = new List<byte>();
        private readonly byte[] _buf = new byte[4096];
        private readonly HashSet<int> _requested = new HashSet<int>();
        private readonly int[] _frames = new int[9];
        private readonly List<int>[] _items = { null, null, null, null, null, null, new List<int>(), new List<int>() };
        private List<byte> _pending;    // 06/07 payload collected over pieces until its CRC closes
        private int _pendingType, _pendingPieces, _polls;
        private byte[] _lastFrame, _lastAnswer;

        public Connection(Socket socket, int id)
        {
            _socket = socket;
            _tag = $"[{id}]";
        }

        private static string Name(int type) => type >= 1 && type <= 8 ? $"{Names[type]} ({type:X2})" : $"type {type:X2}";

        private void Say(string text) => Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {_tag} {text}");

        public void Run()
        {
            Say($"connected from {_socket.RemoteEndPoint}");
            try
            {
                while (Fill(4, -1)) HandleFrame();
            }
            catch (SocketException ex)
            {
                Say($"socket error: {ex.Message}");
            }
            if (_pending != null) Say($"unfinished {Name(_pendingType)} data ({_pending.Count} bytes) dropped");
            Say($"closed{(_polls > 0 ? $"; status polls answered: {_polls}" : "")}");
            _socket.Close();
        }

        /// <summary>Waits until <paramref name="count"/> bytes are buffered. waitMs -1 waits without limit.</summary>
        private bool Fill(int count, int waitMs)
        {
            while (_in.Count < count)
            {
                if (waitMs >= 0 && !_socket.Poll(waitMs * 1000, SelectMode.SelectRead)) return false;
                int n = _socket.Receive(_buf);
                if (n == 0) return false;
                for (int i = 0; i < n; i++) _in.Add(_buf[i]);
            }
            return true;
        }

        private byte[] Take(int count)
        {
            byte[] frame = _in.GetRange(0, count).ToArray();
            _in.RemoveRange(0, count);
            return frame;
        }

        private void DropIncomplete(string what)
        {
            Say($"{what}: incomplete or unknown bytes dropped, no answer: {Program.Hex(_in, 16)}{(_in.Count > 16 ? " ..." : "")}");
            _in.Clear();
        }

        private void HandleFrame()
        {
            if (_in[0] != 0x01 || _in[1] != 0x66 || _in[2] < 1 || _in[2] > 3)
            {
                Fill(4096, IdleEndMs);
                DropIncomplete("not a 01 66 frame");
                return;
            }
            int kind = _in[2], type = _in[3], length = 4;
            if (kind == 1 && type == 5) length = 5;
            else if (kind == 2 && (type == 1 || type == 2))
            {
                if (!Fill(6, FrameGapMs)) { DropIncomplete(Name(type)); return; }
                length = 4 + (_in[4] | _in[5] << 8);
                if (length < 10) { DropIncomplete($"{Name(type)} with length field {length - 4}"); return; }
            }
            else if (kind == 2 && type == 3) length = 4 + 18;
            else if (kind == 2 && type == 4) length = 4 + 264;
            else if (kind == 2 && (type == 6 || type == 7))
            {
                Fill(4 + MaxChunk, IdleEndMs);
                length = Math.Min(_in.Count, 4 + MaxChunk);
            }
            else if (kind == 2) { Fill(4096, IdleEndMs); DropIncomplete($"data frame of {Name(type)}"); return; }
            if (!Fill(length, FrameGapMs)) { DropIncomplete(Name(type)); return; }
            byte[] frame = Take(length);

            // The program sends a frame again only after it got no answer, so only a frame equal to
            // an unanswered previous one is its retry. Any other frame is counted, equal or not.
            bool repeat = _lastFrame != null && _lastAnswer == null && type != 8 && Same(frame, _lastFrame);
            if (repeat)
            {
                Say($"{Name(type)} frame repeated by the program: not answered (was not answered before), not counted");
                return;
            }
            byte[] answer = kind == 1 ? Request(frame) : kind == 3 ? Finish(frame) : Data(frame);
            _lastFrame = frame;
            _lastAnswer = answer;
            if (answer != null) Answer(answer);
        }

        private static bool Same(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
            return true;
        }

        private void Answer(byte[] answer)
        {
            Thread.Sleep(AnswerDelayMs);
            _socket.Send(answer);
        }

        private byte[] Request(byte[] frame)
        {
            int type = frame[3];
            if (type == 8)
            {
                _polls++;
                Say($"status request (08) #{_polls}: answered with its echo");
                return frame;
            }
            if (type < 1 || type > 7)
            {
                Say($"request of unknown {Name(type)}: not answered");
                return null;
            }
            _requested.Add(type);
            _frames[type] = 0;
            if (type == 6 || type == 7) _items[type].Clear();
            if (type != 5)
            {
                Say($"request {Name(type)}: echoed");
                return frame;
            }
            Say($"version request (05): program version {frame[4]:X2}, answered with box version {Program.BoxVersion:X2}{(frame[4] != Program.BoxVersion ? " (differs: the program will report 软件版本和固件版本不兼容)" : "")}");
            return new byte[] { frame[0], frame[1], frame[2], frame[3], Program.BoxVersion };
        }

        private byte[] Finish(byte[] frame)
        {
            int type = frame[3];
            if (type < 1 || type > 7 || type == 5)
            {
                Say($"finish of unknown {Name(type)}: not answered");
                return null;
            }
            string note = _requested.Contains(type) ? "" : " (note: no request for this section on this connection)";
            if (type == 6 || type == 7)
            {
                if (_pending != null) { Say($"unfinished {Name(_pendingType)} data ({_pending.Count} bytes) dropped"); _pending = null; }
                List<int> items = _items[type];
                Say(items.Count == 0
                    ? $"finish {Name(type)}: no data frames since the request, so the {Names[type]} settings were cleared{note}"
                    : $"finish {Name(type)}: {items.Count} item(s) of {string.Join(", ", items)} bytes (inner CRC included) in {_frames[type]} frame(s){note}");
                _frames[type] = 0;
                items.Clear();
            }
            else
            {
                Say($"finish {Name(type)}: {_frames[type]} data frame(s) received{note}");
                _frames[type] = 0;
            }
            return frame;
        }

        private byte[] Data(byte[] frame)
        {
            int type = frame[3];
            byte[] header = { frame[0], frame[1], frame[2], frame[3] };
            int n = frame.Length - 4;
            if (type == 6 || type == 7) return Piece(frame, type);

            // Types 01-04: payload, then its CRC, then 00 00 (types 01/02 start with their LE16 length).
            int crc = Program.Crc16Modbus(new ArraySegment<byte>(frame, 4, n - 4), n - 4);
            int got = frame[frame.Length - 4] | frame[frame.Length - 3] << 8;
            if (crc != got)
            {
                Say($"{Name(type)} frame of {n} payload bytes: inner CRC {got:X4}, expected {crc:X4}: not answered");
                return null;
            }
            string tail = frame[frame.Length - 2] == 0 && frame[frame.Length - 1] == 0 ? "" : $", trailer {frame[frame.Length - 2]:X2} {frame[frame.Length - 1]:X2} instead of 00 00";
            string note = _requested.Contains(type) ? "" : " (note: no request for this section on this connection)";
            _frames[type]++;
            Say($"{Name(type)} frame {_frames[type]}: {n} payload bytes, inner CRC ok{tail}{note}");
            if (type == 4) PrintParameters(frame);
            return header;
        }

        /// <summary>One 06/07 piece. Pieces add up until the last two bytes are the CRC of the rest.</summary>
        private byte[] Piece(byte[] frame, int type)
        {
            if (_pending != null && type != _pendingType)
            {
                Say($"unfinished {Name(_pendingType)} data ({_pending.Count} bytes) dropped");
                _pending = null;
            }
            if (_pending == null) { _pending = new List<byte>(); _pendingType = type; _pendingPieces = 0; }
            for (int i = 4; i < frame.Length; i++) _pending.Add(frame[i]);
            _pendingPieces++;
            _frames[type]++;
            int n = _pending.Count;
            byte[] header = { 0x01, 0x66, 0x02, (byte)type };
            if (n >= 3 && Program.Crc16Modbus(_pending, n - 2) == (_pending[n - 2] | _pending[n - 1] << 8))
            {
                _items[type].Add(n);
                Say($"{Name(type)} item {_items[type].Count}: {n} bytes in {_pendingPieces} frame(s), inner CRC ok{(_requested.Contains(type) ? "" : " (note: no request)")}");
                _pending = null;
                return header;
            }
            if (frame.Length - 4 == MaxChunk)
            {
                Say($"{Name(type)} piece of {MaxChunk} bytes, item continues ({n} bytes so far)");
                return header;
            }
            Say($"{Name(type)} data of {n} bytes: inner CRC does not match, not answered");
            _frames[type] -= _pendingPieces;
            _pending = null;
            return null;
        }

        private static readonly string[] Modes = { "master", "slave", "listen" };
        private static readonly string[] Bauds = { "1200", "2400", "4800", "9600", "19200", "28800", "38400", "43000", "56000", "57600", "115200", "128000", "256000" };
        private static readonly string[] Parities = { "EVEN", "ODD", "NONE" };
        private static readonly string[] StopBits = { "0.5", "1", "1.5", "2" };
        private static readonly string[] DataBits = { "8", "7" };

        private static string Pick(string[] table, int index) => index >= 0 && index < table.Length ? table[index] : "?";

        /// <summary>Prints the parameter frame, laid out as SolidifyWin.SendLocalPara builds it.</summary>
        private void PrintParameters(byte[] frame)
        {
            int p = 4;
            int U16(int at) => frame[p + at] | frame[p + at + 1] << 8;
            string Ip(int at) => $"{frame[p + at]}.{frame[p + at + 1]}.{frame[p + at + 2]}.{frame[p + at + 3]}";
            var sb = new StringBuilder();
            int modules = U16(0);
            sb.AppendLine($"    remote modules: {modules} (repeated: {U16(106)}), download port value {U16(2)} (host port mode + 1)");
            for (int m = 0; m < Math.Min(modules, 17); m++)
                sb.AppendLine($"    module {m + 1}: DI {frame[p + 108 + 6 * m]}, AI {frame[p + 109 + 6 * m]}, AI32 {U16(112 + 6 * m)}");
            sb.AppendLine($"    frame counts: serial write {frame[p + 210]} read {frame[p + 211]}, Ethernet write {frame[p + 212]} read {frame[p + 213]}, local write {frame[p + 214]} read {frame[p + 215]}");
            sb.AppendLine($"    Ethernet listen flag: {U16(216)}");
            for (int k = 0; k < 2; k++)
            {
                int b = 218 + 14 * k;
                int mode = U16(b + 2), baud = U16(b + 4), parity = U16(b + 6), stop = U16(b + 8), data = U16(b + 10);
                sb.AppendLine($"    serial port {frame[p + b]}: mode {mode} ({Pick(Modes, mode)}), baud index {baud} ({Pick(Bauds, baud)}), parity {parity} ({Pick(Parities, parity)}), "
                    + $"stop {stop} ({Pick(StopBits, stop - 1)}), data {data} ({Pick(DataBits, data - 1)}), byte timeout {U16(b + 12)} ms");
            }
            int netMode = U16(246);
            sb.Append($"    Ethernet: mode {netMode} ({Pick(Modes, netMode)}), IP {Ip(248)}, mask {Ip(252)}, gateway {Ip(256)}");
            Console.WriteLine(sb.ToString());
        }
    }
}
