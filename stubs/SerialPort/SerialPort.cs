// Stand-in for System.IO.Ports.SerialPort, compiled into the serial port emulator (004): Mono's
// own can't open a pseudo-terminal and never raises DataReceived. This one opens the named device
// file (for example COM5 in the working folder, a link to a pseudo-terminal made by socat), raises
// DataReceived from a reader thread, and has only the members 004 calls.
using System.Text;
using System.Threading;

namespace System.IO.Ports
{
    public class SerialPort
    {
        private readonly string _portName;
        private readonly StringBuilder _received = new StringBuilder();
        private FileStream _input;
        private FileStream _output;

        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            _portName = portName;
        }

        public Encoding Encoding { get; set; } = Encoding.ASCII;

        public bool RtsEnable { get; set; }

        public event SerialDataReceivedEventHandler DataReceived;

        public void Open()
        {
            _input = new FileStream(_portName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            _output = new FileStream(_portName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(Read) { IsBackground = true, Name = "Serial port " + _portName }.Start();
        }

        private void Read()
        {
            var buffer = new byte[256];
            try
            {
                int count;
                while ((count = _input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (_received)
                        _received.Append(Encoding.GetString(buffer, 0, count));
                    DataReceived?.Invoke(this, null);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public string ReadExisting()
        {
            lock (_received)
            {
                var text = _received.ToString();
                _received.Clear();
                return text;
            }
        }

        public void Write(string text)
        {
            var bytes = Encoding.GetBytes(text);
            _output.Write(bytes, 0, bytes.Length);
            _output.Flush();
        }

        /// <summary>
        /// Writes go out at once, so nothing waits to be discarded.
        /// </summary>
        public void DiscardOutBuffer()
        {
        }

        public void Close()
        {
            _input?.Dispose();
            _output?.Dispose();
        }
    }
}
