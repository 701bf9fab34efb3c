/*
 * Returns the user's documents folder (SpecialFolder.Personal) as the add-in's working directory,
 * creating it if it is absent.
 */
using System;
using System.IO;

namespace PowerPointAddIn.Core
{
	public static class AppParameters
	{
		public static string GetDocDirectory()
		{
			var workDir = GetDefaultDataFolder();
			return workDir;
		}

		private static string GetDefaultDataFolder()
		{
			var tmpDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			Directory.CreateDirectory(tmpDir);
			return tmpDir;
		}
	}
}
