/*
 * Saves and loads the one SettingInfo as XML in "settings.config" beside the application. Get
 * returns a new SettingInfo with its built-in defaults when the file is missing. Errors while
 * reading an existing file propagate.
 */
using System;
using System.IO;

namespace DranoVel.Core
{
    public class SettingFactory
    {
        private static string settingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.config");

        public static void Save(SettingInfo info)
        {
            SerializeHelper.SaveToFile(info, settingPath);

        }

        public static SettingInfo Get()
        {
            if (File.Exists(settingPath))
                return (SettingInfo)SerializeHelper.LoadFromFile(typeof(SettingInfo), settingPath);
            return new SettingInfo();
        }

    }

}
