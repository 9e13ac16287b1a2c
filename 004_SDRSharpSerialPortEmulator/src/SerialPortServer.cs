/*
 * Runs the serial side of the emulator. Start opens the given COM port at 57,600 baud 8-N-1, hooks
 * the data-received event, and then idles until Stop sets the finish flag. Incoming text is
 * uppercased, buffered until a ';' arrives, and split into two-letter commands. Commands that set
 * frequency, mode or filter write request fields in RadioInfo for the SDRInterface loop to apply.
 * Queries answer from the Get fields that loop publishes, so replies can trail the radio by up to
 * one polling pass. Commands that match nothing are echoed back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO.Ports;

namespace SDRSharp.SerialPortEmulator
{
    public class SerialPortServer
    {
        /// <summary>
        /// Static, so the port and receive buffers are shared by every instance; the constructor
        /// resets both buffers.
        /// </summary>
        private static SerialPort port;
        private Random rnd = new Random();
        /// <summary>
        /// Set only by Stop; it ends the wait loop in Start.
        /// </summary>
        private bool bFinished;
        private static string sReceivedData;
        private static StringBuilder sbReceivedData;

        internal SerialPortServer()
        {
            sReceivedData = String.Empty;
            sbReceivedData = new StringBuilder();
        }

        /// <summary>
        /// Thread entry point; serialPort is the port number without the COM prefix, such as "5".
        /// Open throws if the port cannot be opened, and in that case the handler is never
        /// attached.
        /// </summary>
        internal void Start(object serialPort)
        {
            port = new SerialPort("COM" + serialPort.ToString(), 57600, Parity.None, 8, StopBits.One);
            port.Encoding = System.Text.Encoding.ASCII;
            port.RtsEnable = true;

            port.Open();
            
            port.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);

            do
            {
                // The loop only keeps the thread alive; all the work happens in port_DataReceived.
                Thread.Sleep(1);
            }
            while (!bFinished);
        }

        /// <summary>
        /// Sets the flag that ends Start's wait loop and closes the port; it does nothing if Start
        /// never created a port.
        /// </summary>
        internal void Stop()
        {
            if (port != null)
            {
                bFinished = true;
                port.Close();
            }
        }

        /// <summary>
        /// Runs once per received chunk. If the chunks "FA000" and "14200000;IF;" arrive, the first
        /// only waits in the buffer. The second makes the buffer "FA00014200000;IF;", which splits
        /// into "FA00014200000", "IF" and a trailing empty piece that Take drops; the buffer is
        /// then cleared through the last ';'. An empty piece between two consecutive ';' matches no
        /// command and is echoed back as a bare ';'.
        /// </summary>
        void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            sReceivedData = (sender as SerialPort).ReadExisting().ToUpper();

            sbReceivedData.Append(sReceivedData);

            // Parsing waits for a chunk containing ';'. Earlier partial text stays in the buffer,
            // and so does the text after the last ';', the start of the next command.
            if (sReceivedData.Contains(';'))
            {
                string[] sCommands = sbReceivedData.ToString().Split(';');
                sbReceivedData.Remove(0, sbReceivedData.ToString().LastIndexOf(';') + 1);

                foreach (String s in sCommands.Take(sCommands.Length - 1))
                {
                    // Set Mode
                    if (s.StartsWith("MD"))
                    {
                        if (s.Length >= 3)
                        {
                            // The third character is the mode code. '7' is accepted and echoed but
                            // sets no mode; '8' and any unlisted code get no reply.
                            char cMode = Convert.ToChar(s.Substring(2, 1));
                            if (cMode == '1' || cMode == '2' || cMode == '3' || cMode == '4' || cMode == '5' || cMode == '6' || cMode == '7' || cMode == '9' || cMode == '@' || cMode == '#')
                            {
                                switch (cMode)
                                {
                                    case '1':
                                        RadioInfo.SetMode = "LSB";
                                        break;
                                    case '2':
                                        RadioInfo.SetMode = "USB";
                                        break;
                                    case '3':
                                        RadioInfo.SetMode = "CW";
                                        break;
                                    case '4':
                                        RadioInfo.SetMode = "NFM";
                                        break;
                                    case '5':
                                        RadioInfo.SetMode = "AM";
                                        break;
                                    case '6':
                                        RadioInfo.SetMode = "WFM";
                                        break;
                                    // Both '6' and '9' select WFM, and the IF reply reports WFM as
                                    // '9'.
                                    case '9':
                                        RadioInfo.SetMode = "WFM";
                                        break;
                                    case '@':
                                        RadioInfo.SetMode = "DSB";
                                        break;
                                    case '#':
                                        RadioInfo.SetMode = "RAW";
                                        break;

                                    case '7':
                                    case '8':
                                        // Never used
                                        break;
                                }
                                // Example: "MD2" sets USB and replies "MD2;".
                                port.Write("MD" + cMode + ";");
                            }
                        }
                    }
                    else if (s.StartsWith("FA") || s.StartsWith("FB"))
                    {
                        // set the frequency
                        if (s.Length >= 13)
                        {
                            // A set needs FA or FB plus 11 digits, 13 characters in all; shorter
                            // forms are only queries.
                            string PassedFrequency = s.Substring(2).Trim();

                            Int32 iFreq = 0;
                            try
                            {
                                // int.Parse rejects non-digits and values above Int32.MaxValue, so
                                // 11-digit values from 2,147,483,648 up also take the fallback
                                // below.
                                iFreq = int.Parse(PassedFrequency);
                            }
                            catch
                            {
                                iFreq = 29999000;
                            }
                            // Stays non-zero until the SDR loop applies it.
                            RadioInfo.SetFrequency = iFreq;
                        }

                        // get the frequency
                        String FxResponseLetter = "FA";
                        if (s.StartsWith("FB"))
                        {
                            FxResponseLetter = "FB";
                        }

                        String sResponse = String.Empty;
                        // While a set is pending the requested value is echoed, so a client that
                        // reads right after a set sees its own value; 14200000 is written as
                        // "00014200000".
                        if (RadioInfo.SetFrequency > 0)
                        {
                            sResponse = String.Format("{0}{1:00000000000};", FxResponseLetter, RadioInfo.SetFrequency);
                        }
                        else
                        {
                            sResponse = String.Format("{0}{1:00000000000};", FxResponseLetter, RadioInfo.GetFrequency);
                        }
                        port.Write(sResponse);
                    }
                    else if (s.StartsWith("AI0"))
                    {
                        // AI0, AI1 and IF all get the same full status reply.
                        port.Write(GetIFFormatString());
                    }
                    else if (s.StartsWith("AI1"))
                    {
                        port.Write(GetIFFormatString());
                    }
                    else if (s.StartsWith("IF"))
                    {
                        port.Write(GetIFFormatString());
                    }
                    // Power on/off
                    else if (s.StartsWith("PS"))
                    {
                        // Only the bare query and PS1 are answered, both with PS1; other PS forms
                        // get no reply.
                        if (s == "PS" || s == "PS1")
                        {
                            port.Write("PS1;");
                        }
                    }
                    else if (s.StartsWith("GT"))
                    {
                        // Only the bare query is answered; GT followed by a value gets no reply.
                        if (s == "GT")
                        {
                            port.Write("GT001;");
                        }
                    }
                    // Get VFO A/B lock status
                    else if (s.StartsWith("LK"))
                    {
                        // Every LK command gets the same fixed reply.
                        port.Write("LK0;");
                    }
                    // Get Antenna.  AN2 is Ext.  Rig controls normally use pass-through, not AN;
                    else if (s.StartsWith("AN"))
                    {
                        // Only an exact "AN2" is echoed as AN2; every other AN form gets AN1.
                        string sAntennaResponse = "AN1;";
                        if (s == "AN2")
                        {
                            sAntennaResponse = "AN2;";
                        }
                        port.Write(sAntennaResponse);
                    }
                    else if (s == "ID")
                    {
                        // Only the bare query matches; other forms starting with ID fall through
                        // to the pass-through echo.
                        port.Write("ID005;");
                    }
                    // S-Meter
                    else if (s.StartsWith("SM"))
                    {
                        // Queued output not yet sent is dropped before the meter reading goes out.
                        port.DiscardOutBuffer();

                        Int32 iSMeterValue = GetSMeterValueFromText(RadioInfo.GetSMeterText);

                        // Example: the text "S9+21" becomes 30, is clamped to 15, and is sent as
                        // "SM0015;".
                        port.Write(String.Format("SM{0:0000};", iSMeterValue));
                    }
                    // Filter width
                    else if (s.StartsWith("FW"))
                    {
                        // if no full value is given then the client wants to GET the current IF bandwidth
                        if (s.Length <= 4)
                        {
                            // Example: a filter of 12000 is clamped to fit the four-digit field
                            // and sent as "FW9999;".
                            Int32 iBW = RadioInfo.GetFilter;

                            if (iBW > 9999)
                            {
                                iBW = 9999;
                            }

                            port.Write(String.Format("FW{0:0000};", iBW));
                        }
                        else
                        {
                            // otherwise, the client wants to SET the bandwidth
                            try
                            {
                                // Reads exactly four characters after FW: "FW2400" sets 2400 and
                                // sends no reply. A five-character command such as "FW123" makes
                                // Substring throw, and non-digits make the conversion throw; both
                                // are ignored.
                                int iTemp = Convert.ToInt32(s.Substring(2, 4));
                                RadioInfo.SetFilter = iTemp.ToString();
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Pass-through
                    else
                    {
                        port.Write(s + ";");
                    }
                }
            }
        }

        /// <summary>
        /// Builds the fixed-width status reply: "IF", an 11-digit frequency, a 5-character offset,
        /// 8 spaces, "000", the mode code, "00", 5 spaces and ';', 38 characters in all. At 7100000
        /// in USB it starts "IF0000710000000100" and carries mode code '2'. The mode codes mirror
        /// those MD accepts, with WFM sent as '9' and unknown modes as AM's '5'.
        /// </summary>
        private String GetIFFormatString()
        {
            String CurrDisplayedFrequency = String.Format("IF{0:00000000000}", RadioInfo.GetFrequency);
            String sOffset = "00100";
            // NFM and WFM put 05000 in the offset field; all other modes put 00100.
            if (RadioInfo.GetMode == "NFM" || RadioInfo.GetMode == "WFM")
            {
                sOffset = "05000";
            }

            String sModeNumber = String.Empty;

            switch (RadioInfo.GetMode)
            {
                case "LSB":
                    sModeNumber = "1";
                    break;
                 case "USB":
                    sModeNumber = "2";
                    break;
                case "CW":
                    sModeNumber = "3";
                    break;
               case "NFM":
                    sModeNumber = "4";
                    break;
                case "AM":
                    sModeNumber = "5";
                    break;
                case "WFM":
                    sModeNumber = "9";
                    break;
                case "DSB":
                    sModeNumber = "@";
                    break;
                case "RAW":
                    sModeNumber = "#";
                    break;
                default:
                    sModeNumber = "5";
                    break;
            }

            return CurrDisplayedFrequency +
                sOffset + "        " +
                "000" +
                sModeNumber + "00" + "     " + ";";
        }

        /// <summary>
        /// Turns GetSLevel text into a meter number: "S7" gives 7, and "S9+12" gives 21, which is
        /// clamped to 15. Any other shape gives 0.
        /// </summary>
        private int GetSMeterValueFromText(string sMeterText)
        {
            int iSMeter = 0;

            if (sMeterText.Length == 2)
            {
                iSMeter = Convert.ToInt32(sMeterText.Substring(1, 1));
            }
            else if (sMeterText.Contains('+'))
            {
                string[] arMeterSegments = sMeterText.Split('+');
                iSMeter = 9 + Convert.ToInt32(arMeterSegments[1]);
            }

            if (iSMeter > 15)
            {
                iSMeter = 15;
            }

            return iSMeter;
        }
    }
}
