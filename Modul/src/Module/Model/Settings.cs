/*
 * A plain serializable holder for the last chosen catalog, export and import directories, an
 * executable path, and a flag that says whether the database should be backed up.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using static System.Environment;
using Navigation.Model;

namespace Module.Model
{
    [Serializable]
    public class Settings
    {
        public string lastSelectedLuminarCatalogDirectory { get; set; }
        public string lastSelectedExportDirectory { get; set; }
        public string lastSelectedImportDirectory { get; set; }
        public string LuminarExe { get; set; }
        public bool BackupDatabase { get; set; }
    }
}
