// Stand-in for the maker's settings library (Torritix.Asimov.UserSettings): reads appSettings, with defaults.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Torritix.Asimov.UserSettings.Configuration.Constants;

namespace Torritix.Asimov.UserSettings.Configuration.Constants
{
    public enum AutomationModes
    {
        Notify,
        Silent
    }
}

namespace Torritix.Asimov.UserSettings.Configuration
{
    public static class Settings
    {
        public static ScheduleSettings Schedule { get; } = new ScheduleSettings();
        public static UpdateFilterSettings UpdateFilter { get; } = new UpdateFilterSettings();

        internal static string Read(string key, string fallback)
        {
            return ConfigurationManager.AppSettings[key] ?? fallback;
        }
    }

    public class ScheduleSettings
    {
        public AutomationModes AutomationMode { get; } = (AutomationModes)Enum.Parse(typeof(AutomationModes), Settings.Read("AutomationMode", "Notify"));
        public bool SystemRestartDeferral { get; } = bool.Parse(Settings.Read("SystemRestartDeferral", "false"));
    }

    public class UpdateFilterSettings
    {
        public List<string> UpdateTypes { get; } = Settings.Read("UpdateTypes", "BIOS,Firmware,Driver,Application").Split(',').Select(type => type.Trim()).ToList();
    }
}
