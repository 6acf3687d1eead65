using System;
using System.IO;
using EVDEFEN.Commons.Core.RegistryControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// Points the collector's (and the server's) install folder at a new temporary folder, in
    /// the Mono registry the test run uses, and turns the trace on.
    /// </summary>
    public static class Sandbox
    {
        public static string Use()
        {
            string folder = Path.Combine(Path.GetTempPath(), "evdefen_test_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Registry mfpm = new Registry(@"SOFTWARE\EVDEFEN\MFPM");
            mfpm.WriteRegValue("PathInstall", folder);
            mfpm.WriteRegValue("Trace", 7);
            new Registry(@"SOFTWARE\EVDEFEN\DataCenter").WriteRegValue("PathInstall", Path.Combine(folder, "Server"));
            TraceManager.Initialize(@"SOFTWARE\EVDEFEN\MFPM");
            return folder;
        }

        public static Settings_MFPM Settings { get { return Settings_MFPM.Instance; } }
    }
}
