/*
 * Maps fixed file names to paths in the per-user SubVersionOne folder and keeps JSON there: the
 * list of selectable items, the settings object, and a delete for the item list. Load falls back
 * to an empty list when the file is missing or can't be parsed, while LoadSettings only guards
 * against a missing file. Nothing here creates the folder. EventLogger.Init creates that same
 * folder, and File.WriteAllText fails if it is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SubVersionOne.ViewModel;
using System.Windows.Forms;

namespace SubVersionOne
{
    public static class LocalStorageProvider
    {

        public static string LocalStorageFile
        {
            get { return GetPath("data.sto"); }
        }

        public static string PasswordStorageFile
        {
            get { return GetPath("D8A06355-2CC2-4188-8783-3308361FF8C0.cph"); }
        }

        public static string LogFile
        {
            // Same path that EventLogger.Init builds for its log.
            get { return GetPath("SubVersionOne.log"); }
        }

        public static string ConfigurationFile
        {
            // Holds the JSON written by SaveSettings, despite the .xml extension.
            get { return GetPath("SubVersionOne.xml"); }
        }

        public static string GetPath(string filename)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SubVersionOne", filename);
        }


        public static List<SelectableItemViewModel> Load()
        {
            if (File.Exists(LocalStorageFile))
            {
                using (var sr = new StreamReader(LocalStorageFile))
                {
                    // Any read or parse failure returns an empty list, so a corrupt file reads as
                    // having no saved items rather than stopping the caller.
                    try
                    {
                        var json = sr.ReadToEnd();
                        return JsonConvert.DeserializeObject<List<SelectableItemViewModel>>(json);
                    }
                    catch
                    {
                        return new List<SelectableItemViewModel>();
                    }

                }
            }
            EventLogger.Info("File doesn't exist.");
            return new List<SelectableItemViewModel>();

        }

        public static void Save(List<SelectableItemViewModel> viewModel)
        {
            var json = JsonConvert.SerializeObject(viewModel);
            // Overwrites the whole file, so the list passed in replaces every item saved before.
            File.WriteAllText(LocalStorageFile, json);
        }

        public static SettingsViewModel LoadSettings()
        {
            if (File.Exists(ConfigurationFile))
            {
                using (var sr = new StreamReader(ConfigurationFile))
                {
                    // Unlike Load, a parse error here is not caught and reaches the caller.
                    var json = sr.ReadToEnd();
                    var model = JsonConvert.DeserializeObject<SettingsViewModel>(json);
                    return model;
                }
            }
            EventLogger.Info("File doesn't exist.");
            return new SettingsViewModel();
        }

        /// <summary>
        /// Saves MainStatic.Settings, the instance that the settings panel edits and that the fetch
        /// and the message read.
        /// </summary>
        public static void SaveSettings()
        {
            var json = JsonConvert.SerializeObject(ViewModelLocator.MainStatic.Settings);
            File.WriteAllText(ConfigurationFile, json);
        }

        public static void Clear()
        {
            if (File.Exists(LocalStorageFile))
            {
                File.Delete(LocalStorageFile);
            }
        }
    }
}
