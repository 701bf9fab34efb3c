/*
 * Provides layout metrics, namely the primary screen height and a fixed 1920×1080 design size,
 * plus the user's Documents folder as the data directory, creating it when absent.
 */
using System;
using System.IO;
using System.Windows;

namespace AlneTro.Core
{
    public static class AppParameters
    {
        public static double AppHeight => SystemParameters.PrimaryScreenHeight;

        public static Size DesignScreen { get; } = new(1920, 1080);

        public static string GetDocDirectory()
        {
            return GetDefaultDataFolder();
        }

        private static string GetDefaultDataFolder()
        {
            var root = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            Directory.CreateDirectory(root);
            return root;
        }
    }
}
