/*
 * Static settings for the map views: a config file path and two further values.
 */
using System;

namespace TorviTro.Main.Views.Map.Utils
{
    class MapParams
    {
        /// <summary>
        /// The path is built from the application's base directory, so it does not depend on the
        /// current working directory.
        /// </summary>
        public static String MonitorConfigFile = AppDomain.CurrentDomain.BaseDirectory + "Config\\Monitor.xml";

        public static String ConfigKey = "?D?#\u008DT3?";

        public static bool IsEncryption = true;
    }
}
