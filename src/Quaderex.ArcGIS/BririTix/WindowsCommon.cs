using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;

namespace BririTix
{
	/// <summary>
	/// Provides methods to access Windows features
	/// </summary>
    internal static class WindowsCommon
	{
		/// <summary>
		/// Returns the path to source file
		/// </summary>
		/// <param name="type">Type to identify the source file</param>
		/// <returns>Source's path</returns>
		internal static string GetTypeSourcePath(Type type)
		{
            Logger.Info("Get " + type.ToString() + "'s path");
            return Path.GetDirectoryName(Assembly.GetAssembly(type).Location);
		}

		/// <summary>
		/// Returns the name of source file
		/// </summary>
		/// <param name="type">Type to identify the source file</param>
		/// <returns>Source's file name</returns>
		internal static string GetTypeSourceFile(Type type)
		{
            Logger.Info("Get " + type.ToString() + "'s source file");
            return Path.GetFileName(Assembly.GetAssembly(type).Location);
		}

		/// <summary>
		/// Returns the ProductVersion of the file that holds this assembly. The static Config
		/// constructor compares it with the stored "version" key to decide whether settings must be
		/// refreshed.
		/// </summary>
		internal static String getFileVersion()
		{
            Logger.Info("Get plug-in's version");
		    // Path and file name come from the same assembly, so this joins back to the assembly's
		    // own location.
		    FileVersionInfo version = FileVersionInfo.GetVersionInfo(Path.Combine(WindowsCommon.GetTypeSourcePath(typeof(WindowsCommon)), WindowsCommon.GetTypeSourceFile(typeof(WindowsCommon))));
		    return version.ProductVersion;
        }
    }
}
