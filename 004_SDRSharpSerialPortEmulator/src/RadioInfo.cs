namespace SDRSharp.SerialPortEmulator
{
    /// <summary>
    /// The state that the serial port server and the SDR interface exchange. Set values are
    /// requests from the serial port, cleared by the SDR interface once applied; Get values are
    /// the radio's state as last read.
    /// </summary>
    public static class RadioInfo
    {
        public static double SetFrequency;
        public static double GetFrequency { get; set; }
        public static string SetMode { get; set; } = string.Empty;
        public static string GetMode { get; set; } = string.Empty;
        public static string SetFilter { get; set; } = string.Empty;
        public static int GetFilter { get; set; }
        public static int GetBandwidth { get; set; }
        public static string GetSMeterText { get; set; } = string.Empty;
    }
}
