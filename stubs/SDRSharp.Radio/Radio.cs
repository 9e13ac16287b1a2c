// Stand-in for the radio host's library (SDRSharp.Radio): the types, buffers and settings helpers
// that the plug-ins call, and only those.
using System;
using System.Configuration;
using System.Runtime.InteropServices;

namespace SDRSharp.Radio
{
    public enum DetectorType
    {
        NFM,
        WFM,
        AM,
        DSB,
        LSB,
        USB,
        CW,
        RAW
    }

    public enum ProcessorType
    {
        RawIQ,
        DecimatedAndFilteredIQ,
        DemodulatorOutput,
        FilteredAudioOutput
    }

    public unsafe interface IRealProcessor
    {
        double SampleRate { get; set; }
        bool Enabled { get; set; }
        void Process(float* buffer, int length);
    }

    public unsafe interface IIQProcessor
    {
        double SampleRate { get; set; }
        bool Enabled { get; set; }
        void Process(Complex* buffer, int length);
    }

    public struct Complex
    {
        public float Real;
        public float Imag;

        public Complex(float real, float imag)
        {
            Real = real;
            Imag = imag;
        }

        public static Complex operator +(Complex a, Complex b)
        {
            return new Complex(a.Real + b.Real, a.Imag + b.Imag);
        }

        public static Complex operator -(Complex a, Complex b)
        {
            return new Complex(a.Real - b.Real, a.Imag - b.Imag);
        }

        public static Complex operator *(Complex a, Complex b)
        {
            return new Complex(a.Real * b.Real - a.Imag * b.Imag, a.Real * b.Imag + a.Imag * b.Real);
        }

        public static Complex operator *(Complex a, float b)
        {
            return new Complex(a.Real * b, a.Imag * b);
        }
    }

    /// <summary>
    /// Unmanaged memory of length elements of elementSize bytes, zeroed, freed with the object.
    /// </summary>
    public sealed unsafe class UnsafeBuffer : IDisposable
    {
        private IntPtr _ptr;

        private UnsafeBuffer(int size)
        {
            _ptr = Marshal.AllocHGlobal(size);
            var bytes = (byte*)_ptr;
            for (var i = 0; i < size; i++)
                bytes[i] = 0;
        }

        public static UnsafeBuffer Create(int length, int elementSize)
        {
            return new UnsafeBuffer(length * elementSize);
        }

        public static implicit operator float*(UnsafeBuffer buffer)
        {
            return (float*)buffer._ptr;
        }

        public void Dispose()
        {
            if (_ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ptr);
                _ptr = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~UnsafeBuffer()
        {
            Dispose();
        }
    }

    /// <summary>
    /// Settings live in the appSettings of the running program's own config file.
    /// </summary>
    public static class Utils
    {
        public static string GetStringSetting(string name, string defaultValue)
        {
            return ConfigurationManager.AppSettings[name] ?? defaultValue;
        }

        public static bool GetBooleanSetting(string name)
        {
            bool value;
            return bool.TryParse(GetStringSetting(name, string.Empty), out value) && value;
        }

        public static int GetIntSetting(string name, int defaultValue)
        {
            int value;
            return int.TryParse(GetStringSetting(name, string.Empty), out value) ? value : defaultValue;
        }

        public static void SaveSetting(string name, object value)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var settings = config.AppSettings.Settings;
            if (settings[name] == null)
                settings.Add(name, Convert.ToString(value));
            else
                settings[name].Value = Convert.ToString(value);
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
