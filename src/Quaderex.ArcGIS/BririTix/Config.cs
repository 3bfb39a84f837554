/*
 * Keeps a per-user settings file under LocalApplicationData, reads and writes string keys in it,
 * and can pass values through Security encryption. It also derives three colour bytes from project
 * label colours. The static constructor runs once, on first use of any member. It drops an
 * embedded web client file beside the host executable, makes sure the settings folder and default
 * files exist, and opens the settings file into the shared _Config. When the stored version key
 * differs from the assembly's product version, it copies selected values from the bundled
 * defaults. Every getter and setter goes through _Config, so when loading fails they log and
 * return empty or do nothing instead of throwing.
 */
using System;
using System.IO;
using System.Configuration;
using BririTix;
using System.Windows.Forms;
using Quaderex;

namespace BririTix
{
    class Config
    {
        /// <summary>
        /// Shared settings object opened by LoadConfig. It is null when opening failed, and every
        /// accessor checks for that before use.
        /// </summary>
        private static Configuration _Config;
        internal const string AppName = "Orbit Mobile Mapping";
        /// <summary>
        /// These colour bytes are set only by GetFovColor. They stay 0 until it has run once and
        /// then hold the last computed colour.
        /// </summary>
        internal static byte fovR = 0;
        internal static byte fovG = 0;
        internal static byte fovB = 0;
        internal static string sessionPass = "";

        internal static void GetFovColor(string category,PanoramaPhoto photo,string labelcoverage)
       {
            Logger.Info("GetFovColor Begin");
            //Kleuren voor de fov ophalen
            if (category.Equals("punt"))
            {
                try
                {
                    string label = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().FindProjectLabelForPhoto(photo);
                    string color = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetProjectLabelColor(label);
                    // Blue is assigned first. If a later conversion fails, the catch overwrites
                    // all three bytes, so no mix of new and fallback values remains.
                    string[] colors = color.Split(".".ToCharArray());
                    fovB = Convert.ToByte(colors[colors.Length - 1]);
                    fovG = Convert.ToByte(colors[colors.Length - 2]);
                    fovR = Convert.ToByte(colors[colors.Length - 3]);
                }
                catch
                {
                    // Every branch uses the same fallback triple: R=34, G=71, B=148.
                    fovG = 71;
                    fovB = 148;
                    fovR = 34;
                }
            }

            else if (category.Equals("lijn"))
            {
                try
                {
                    string label = labelcoverage;
                    string color = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetProjectLabelColor(label);
                    string[] colors = color.Split(".".ToCharArray());
                    fovB = Convert.ToByte(colors[colors.Length - 1]);
                    fovG = Convert.ToByte(colors[colors.Length - 2]);
                    fovR = Convert.ToByte(colors[colors.Length - 3]);
                }
                catch
                {
                    fovG = 71;
                    fovB = 148;
                    fovR = 34;
                }
            }

                else if (category.Equals("cone"))
            {
                try
                {
                    string label = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().FindProjectLabelForPhoto(photo);
                    string color = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetProjectLabelColor(label);
                    string[] colors = color.Split(".".ToCharArray());
                    fovB = Convert.ToByte(colors[colors.Length - 1]);
                    fovG = Convert.ToByte(colors[colors.Length - 2]);
                    fovR = Convert.ToByte(colors[colors.Length - 3]);
                }
                catch
                {
                    fovG = 71;
                    fovB = 148;
                    fovR = 34;
                }
            }

            else
            {
                try
                {
                    // The default is the first label. An empty label array makes index 0 throw,
                    // and the outer catch applies the fallback colour.
                    string[] labels = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetProjectLabels();
                    string label = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetProjectLabels()[0];
                    // The loop keeps overwriting label, so the last label whose use flag is true
                    // wins. If no label is flagged, the first label stays.
                    for (int i = 0; i < labels.Length; i++)
                    {
                        // A failure on one label is swallowed so the scan continues with the next
                        // one.
                        try
                        {
                            if (ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetProjectLabelUse(ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetProjectLabels()[i]))
                            {
                                label = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetProjectLabels()[i];
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    string color = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetProjectLabelColor(label);
                    string[] colors = color.Split(".".ToCharArray());
                    fovB = Convert.ToByte(colors[colors.Length - 1]);
                    fovG = Convert.ToByte(colors[colors.Length - 2]);
                    fovR = Convert.ToByte(colors[colors.Length - 3]);
                }
                catch
                {
                    fovG = 71;
                    fovB = 148;
                    fovR = 34;
                }
            }
            Logger.Info("GetFovColor End");
        }

        /// <summary>
        /// Just loads initial configurations: PasteWebClient(), CheckConfig() and 
        /// LoadConfig(). When it ends all the configuration file is set
        /// </summary>
        static Config()
        {
            Logger.Info("Config Load Begin");
            // The web client file is placed first. CheckConfig then writes the folder and default
            // files, so that on a first run LoadConfig opens a file that already holds the default
            // keys.
            PasteWebClient();

            CheckConfig(false);

            LoadConfig();
            if (_Config != null)
            {
                // GetConfigKey returns "" for a missing key, so a settings file with no version
                // entry also counts as outdated and triggers UpdateConfig.
                string oldversion = GetConfigKey("version");
                if (!oldversion.Equals(WindowsCommon.getFileVersion(), StringComparison.CurrentCultureIgnoreCase))
                {
                    UpdateConfig();
                }
            }

            Logger.Info("Config Load End");
        }

        /// <summary>
        /// Updates the configuration file with important values of last version
        /// </summary>
        private static void UpdateConfig()
        {
            Logger.Info("Config UpdateConfig Begin");
            // Copies of the bundled module and its config are written into the temp folder so the
            // default settings can be opened apart from the user's own file.
            string dir = System.Environment.GetEnvironmentVariable("temp");
            string config_dll = Path.Combine(dir, "Orbit.ArcGIS.dll.config");
            File.WriteAllBytes(config_dll, Quaderex.Properties.Resources.Quaderex_ArcGIS_dll);
            string module_dll = Path.Combine(dir, "Orbit.ArcGIS.dll");
            File.WriteAllBytes(module_dll, Quaderex.Properties.Resources.Quaderex_ArcGIS);
            // OpenExeConfiguration is given the module path and reads the sibling .config beside
            // it, which is the config copy written just above.
            Configuration oldConfig = ConfigurationManager.OpenExeConfiguration(module_dll);
            if (oldConfig != null)
            {
                string key = "";
                try
                {
                    key = "helpURL";
                    // Only helpURL is carried over from the defaults. Version is then stamped with
                    // the current product version so the next start skips this update. If the
                    // defaults lack helpURL, this line throws, version stays unstamped, the temp
                    // copies remain, and the update runs again on the next start.
                    SetConfigKey(key, oldConfig.AppSettings.Settings[key].Value);
                    key = "version";
                    SetConfigKey(key, WindowsCommon.getFileVersion());
                    File.Delete(config_dll);
                    File.Delete(module_dll);
                }
                catch (Exception e)
                {
                    // key holds the last key reached, so the log shows how far the copy got before
                    // failing.
                    Logger.Error("UpdateConfig(\"" + key + "\")", e);
                }
            }
            else
            {
                Logger.Debug("UpdateConfig: Configuration was not loaded");
            }
            Logger.Info("Config UpdateConfig End");
        }

        /// <summary>
        /// Just load the configuration file
        /// </summary>
        private static void LoadConfig()
        {
            // The path is the plug-in folder under LocalApplicationData plus this assembly's file
            // name. OpenExeConfiguration appends ".config" to it.
            string configFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"Orbit\Orbit for ArcGIS\" + WindowsCommon.GetTypeSourceFile(typeof(Config)));
            try
            {
                // On failure _Config stays null and the user sees an error box with
                // CONFIG_LOAD_ERROR. Later reads then return "" and writes are skipped.
                _Config = ConfigurationManager.OpenExeConfiguration(configFile);
            }
            catch (Exception e)
            {
                //Exception[0001]
                Logger.Error("Could not load configuration: " + configFile, e);
                MessageBox.Show(ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.CONFIG_LOAD_ERROR + ": Could not load configuration.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Checks the default configuration has been created (LocalApplicationData)
        /// </summary>
        ///  <param name="force">Overwrite the default configuration files</param>
        internal static void CheckConfig(bool force)
        {
            Logger.Info("Config CheckConfig Begin");
            // Orbit folder
            string configFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Orbit");
            // With force, CreateDirectory still leaves existing folders and their contents in
            // place. Force only matters for the files below, which are overwritten from embedded
            // resources.
            if (!Directory.Exists(configFolder) || force)
            {
                Directory.CreateDirectory(configFolder);
            }

            //Orbit for ArcGIS folder
            configFolder = Path.Combine(configFolder, "Orbit for ArcGIS");
            if (!Directory.Exists(configFolder) || force)
            {
                Directory.CreateDirectory(configFolder);
            }

            //log4net.config
            string targetConfigFile = Path.Combine(configFolder, "log4net.config");
            // The logger is pointed at the log4net file only when that file was just written. An
            // existing file is left as it is.
            if (!File.Exists(targetConfigFile) || force)
            {
                File.WriteAllBytes(targetConfigFile, Quaderex.Properties.Resources.log4net);
                Logger.UpdateLogger(targetConfigFile);
            }

             //ConfigFiles
            targetConfigFile = Path.Combine(configFolder, "Orbit.ArcGIS.dll");
            // The module copy and its config are each restored on their own, so deleting just one
            // of them brings back only that one on the next check.
            if (!File.Exists(targetConfigFile) || force)
            {
                File.WriteAllBytes(targetConfigFile, Quaderex.Properties.Resources.Quaderex_ArcGIS);
            }


            //Orbit.ArcGIS.dll.config
            targetConfigFile = Path.Combine(configFolder, "Orbit.ArcGIS.dll.config");
            if (!File.Exists(targetConfigFile) || force)
            {
                File.WriteAllBytes(targetConfigFile, Quaderex.Properties.Resources.Quaderex_ArcGIS_dll);
            }

            Logger.Info("Config CheckConfig End");
        }

        /// <summary>
        /// Writes the embedded web client bytes beside the host executable once. An existing file
        /// is never replaced, even if its content differs.
        /// </summary>
        internal static void PasteWebClient()
        {
            try
            {

                string configFolder = Application.StartupPath;

                string file = configFolder + "\\WebClient_api.swf";

                FileInfo fi = new FileInfo(file);

                if (fi.Exists)
                {
                    return;
                }

                byte[] programBytes = Quaderex.Properties.Resources.webclient_api;
                // The read-only attribute is cleared from the startup folder before writing and is
                // not restored afterwards.
                bool isReadOnly = ((File.GetAttributes(configFolder) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly); ;
                if (isReadOnly)
                {
                    File.SetAttributes(configFolder, File.GetAttributes(configFolder) & ~FileAttributes.ReadOnly);
                }
                File.WriteAllBytes(file, programBytes);
            }
            catch (Exception oException)
            {
                // Any failure is shown to the user with its message and otherwise ignored, so the
                // static constructor carries on.
                MessageBox.Show(oException.Message);
            }

        }

        /// <summary>
        /// Returns configuration value searching by key value
        /// </summary>
        /// <param name="key">Key used to search the value</param>
        /// <returns>The value if exists a match else empty string</returns>
        internal static string GetConfigKey(string key)
        {
            Logger.Info("Config GetConfigKey Begin");
            string result = "";
            if (_Config != null)
            {
                try
                {
                    // Checking the key list first avoids reading Value from a missing entry. That
                    // check ignores case under the current culture.
                    if (ArrayContains(_Config.AppSettings.Settings.AllKeys, key))
                    {
                        result = _Config.AppSettings.Settings[key].Value;
                    }
                    Logger.Debug("GetConfigKey(\"" + key + "\") = " + result);
                }
                catch (Exception e)
                {
                    Logger.Error("GetConfigKey(\"" + key + "\")", e);
                }
            }
            else
            {
                Logger.Debug("GetConfigKey(\"" + key + "\") = Configuration was not loaded");
            }
            Logger.Info("Config GetConfigKey End");
            return result;
        }

        /// <summary>
        /// Check if <paramref name="array"/> contains the given <paramref name="value"/>
        /// </summary>
        /// <param name="array">The array</param>
        /// <param name="value">Value to search</param>
        /// <returns>True if exists a match</returns>
        private static bool ArrayContains(string[] array, string value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                // The comparison ignores case, so "HelpURL" matches "helpURL". An empty array
                // returns false.
                if (array[i].Equals(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns configuration value searching by key value
        /// </summary>
        /// <param name="key">Key used to search the value</param>
        /// <returns>The value if exists a match else empty string</returns>
        internal static string GetEncryptedConfigKey(string key)
        {
            Logger.Info("Config GetEncryptedConfigKey Begin");
            string result = GetConfigKey(key);
            // An empty or missing value is returned as "" without any decryption attempt.
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    // If decryption throws, result keeps the stored encrypted text, and that text
                    // is what gets returned.
                    result = Security.psDecrypt(result);
                    Logger.Debug("GetEncryptedConfigKey(\"" + key + "\") value decrypted");
                }
                catch (Exception e)
                {
                    Logger.Error("GetEncryptedConfigKey(\"" + key + "\")", e);
                }
            }
            Logger.Info("Config GetEncryptedConfigKey End");
            return result;
        }

        /// <summary>
        /// Save the value and key pair in the configuration file
        /// </summary>
        /// <param name="key">Key used to search the value</param>
        /// <param name="value">Value to store</param>
        internal static void SetConfigKey(string key, string value)
        {
            Logger.Info("Config SetConfigKey Begin");
            if (_Config != null)
            {
                try
                {
                    // An existing key is updated in place and a new one is added. Either way the
                    // file is saved at once with only modified sections written, so every call
                    // writes to disk.
                    if (ArrayContains(_Config.AppSettings.Settings.AllKeys, key))
                    {
                        _Config.AppSettings.Settings[key].Value = value;
                        _Config.Save(ConfigurationSaveMode.Modified);
                        Logger.Debug("SetConfigKey(\"" + key + "\", \"" + value + "\") value updated");
                    }
                    else
                    {
                        _Config.AppSettings.Settings.Add(key, value);
                        _Config.Save(ConfigurationSaveMode.Modified);
                        Logger.Debug("SetConfigKey(\"" + key + "\", \"" + value + "\") new key added");
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("SetConfigKey(\"" + key + "\", \"" + value + "\")", e);
                }
            }
            else
            {
                Logger.Debug("SetConfigKey(\"" + key + "\", \"" + value + "\") = Configuration was not loaded");
            }
            Logger.Info("Config SetConfigKey End");
        }
        /// <summary>
        /// Encrypts value and stores it through SetConfigKey, and GetEncryptedConfigKey reads it
        /// back. If encryption throws, nothing is stored and the error is only logged.
        /// </summary>
        internal static void SetEncryptedConfigKey(string key, string value)
        {
            Logger.Info("Config SetEncryptedConfigKey Begin");
            try
            {
                SetConfigKey(key, Security.psEncrypt(value));
                Logger.Debug("SetEncryptedConfigKey(\"" + key + "\") new value set");
            }
            catch (Exception e)
            {
                Logger.Error("SetEncryptedConfigKey(\"" + key + "\")", e);
            }
            Logger.Info("Config SetEncryptedConfigKey End");
        }
    }
}
