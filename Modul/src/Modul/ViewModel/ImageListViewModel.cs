/*
 * Opens a catalog database chosen by the user, lists its images filtered by a search text, and
 * shows the recorded edits of the selected image. It can also move an image's edit history between
 * catalogs as a zip archive. Export gathers the history rows, the image data, cache state files
 * and preview folders into a temporary folder beside the target file and zips it. Import unpacks
 * such an archive, finds the matching local image, replaces its history rows and copies the cache
 * files back. MySettings is read from settings.xml in OnViewLoad and written by DoSave after each
 * directory choice.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.ComponentModel.Composition;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;
using System.Threading.Tasks;
using System.IO.Compression;

using Base.Models;
using Navigation;
using Base;

using Microsoft.Win32;
using System.Windows.Threading;
using Module.Model;

namespace Modul.ViewModel
{
    /// <summary>
    /// Eine ViewModelBasisklasse. Dies ist die Logische Abbildung Der View.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageListViewModel : ViewModelBase
    {
        /// <summary>
        /// The default catalog folder sits under the user profile; OnSelectLuminarFile replaces it
        /// with the folder of the chosen catalog file, and export and import use its CacheDocuments
        /// and PreviewCache subfolders.
        /// </summary>
        private string LuminarCatalogDirectory = Environment.ExpandEnvironmentVariables(@"%USERPROFILE%\Pictures\Luminar 3 Catalog\Luminar 3 Catalog\");
        /// <summary>
        /// Settings are kept next to the executable, not in the user profile.
        /// </summary>
        private string settingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"settings.xml");

        /// <summary>
        /// Klasse startet
        /// </summary>

        #region <-- overrides -->

        protected override void OnStartLoading(object sender, DoWorkEventArgs e)
        {
            base.OnStartLoading(sender, e);

            RefreshObject retVal = new RefreshObject();

            if (this._Base != null)
            {
                retVal.IsConnected = this._Base.TestConnection();

                if (retVal.IsConnected)
                {
                    // An empty or null search text is passed as null, so GetFiles then gets the
                    // same arguments as an unfiltered load.
                    if (!String.IsNullOrEmpty(this.SuchText))
                        retVal.Files = this._Base.GetFiles(null, this.SuchText);
                    else
                        retVal.Files = this._Base.GetFiles(null, null);
                }
            }

            e.Result = retVal;
        }

        protected override void OnFinishedLoading(object sender, RunWorkerCompletedEventArgs e)
        {
            ImageListViewModel.RefreshObject r = null;

            if (e != null && e.Result != null && e.Result is ImageListViewModel.RefreshObject)
                r = e.Result as ImageListViewModel.RefreshObject;

            if (r == null)
                return;

            // Files is replaced only when the run returned a list, so without a connection the
            // previous list stays shown.
            this.IsConnected = r.IsConnected;

            if (r.Files != null)
                this.Files = r.Files;

            base.OnFinishedLoading(sender, e);
        }

        #endregion

        /// <summary>
        /// Empfängt die Werte aus der Harddisk.
        /// </summary>
        public class RefreshObject : ViewModelBase.RefreshObjectBase
        {
            public bool IsConnected { get; set; }

            public ObservableCollection<ImagesModel> Files { get; set; }

            public RefreshObject()
                : base()
            {
            }
        }


        /// <summary>
        /// Basis Klasse für den allgemeinen Zugriff.
        /// </summary>
        private Base.Base _Base = null;

        /// <summary>
        /// Die Einstellungen der Anwendung.
        /// </summary>
        public Settings MySettings
        {
            get { return this.mySettings; }
            set
            {
                this.mySettings = value;

                OnPropertyChanged("MySettings");
            }
        }

        /// <summary>
        /// Holds default values until OnViewLoad reads settings.xml.
        /// </summary>
        private Settings mySettings = new Settings();

        #region <-- Definitionen -->

        /// <summary>
        /// Gibt an ob exportiert werden kann.
        /// </summary>
        public bool CanExport
        {
            get { return this.canExport; }
            set
            {
                this.canExport = value;

                OnPropertyChanged("CanExport");
            }
        }

        private bool canExport;

        /// <summary>
        /// Statusanzeiger der Verbindung zu Base.
        /// </summary>
        public bool IsConnected
        {
            get { return this.isConnected; }
            set
            {
                this.isConnected = value;

                OnPropertyChanged("IsConnected");

                // The filter panel follows the connection state: it opens when connected and
                // closes when not.
                this.IsExpanded = this.IsConnected;
            }
        }

        private bool isConnected;

        /// <summary>
        /// hält die Information ob der Filter geöffnet ist.
        /// </summary>
        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set
            {
                this.isExpanded = value;

                OnPropertyChanged("IsExpanded");
            }
        }

        private bool isExpanded;

        /// <summary>
        /// Liste mit allen angezeigten Bildern.
        /// </summary>
        public ObservableCollection<ImagesModel> Files
        {
            get { return this.files; }
            set
            {
                this.files = value;

                OnPropertyChanged("Files");
            }
        }

        private ObservableCollection<ImagesModel> files;

        public ImagesModel SelectedFile
        {
            get { return this.selectedFile; }
            set
            {
                this.selectedFile = value;

                OnPropertyChanged("SelectedFile");

                // Clearing the selection disables export and returns before any database access.
                if (SelectedFile != null)
                    CanExport = true;
                else
                {
                    CanExport = false;
                    return;
                }

                // BusyText is saved and restored so that a caption set by another operation
                // survives the selection.
                string oldBusyText = BusyText;
                BusyText = "Lade Änderungen...";
                IsBusy = true;

                // The edit text is loaded once per model: after the first selection it is stored
                // in SelectedFile.Aenderung, and later selections of the same item skip the query.
                if (String.IsNullOrEmpty(SelectedFile?.Aenderung))
                {
                    ObservableCollection<ImagesModel> aenderungen = this._Base.GetFilesWithAenderung(SelectedFile.Id);

                    // Entries are joined with CRLF and the trailing separator is cut, e.g. edits A
                    // and B give A\r\nB\r\n and then A\r\nB.
                    string aenderungStr = "";
                    foreach (ImagesModel aenderung in aenderungen)
                    {
                        aenderungStr += aenderung.Aenderung + "\r\n";
                    }

                    if (aenderungStr.Length >= 2)
                        aenderungStr = aenderungStr.Substring(0, aenderungStr.Length - 2);

                    // When no edits are found, a placeholder is stored, so this item is not
                    // queried again.
                    if (String.IsNullOrEmpty(aenderungStr))
                        aenderungStr = "Keine Änderungen vorhanden.";

                    SelectedFile.Aenderung = aenderungStr;
                }

                IsBusy = false;
                BusyText = oldBusyText;

                // Erst jetzt steht die Aenderung fest, die die View anzeigt.
                OnPropertyChanged("SelectedFile");
            }
        }

        private ImagesModel selectedFile = null;

        /// <summary>
        /// Luminar Datenbank Datei
        /// </summary>
        public string LuminarFile
        {
            get { return this.luminarFile; }
            set
            {
                this.luminarFile = value;

                OnPropertyChanged("LuminarFile");
            }
        }

        private string luminarFile;

        /// <summary>
        /// Suchfeld
        /// </summary>
        public string SuchText
        {
            get
            {
                // Reads and writes share one lock because OnStartLoading reads this value during
                // loading.
                lock (locker)
                {
                    return this.suchText;
                }
            }
            set
            {
                lock (locker)
                {
                    this.suchText = value;
                }

                OnPropertyChanged("SuchText");
            }
        }

        private string suchText;

        /// <summary>
        /// Command für Datei wählen.
        /// </summary>
        public ICommand SelectLuminarFile { get; set; }

        /// <summary>
        /// Command für Export.
        /// </summary>
        public ICommand ExportAenderungen { get; set; }

        /// <summary>
        /// Command für Import.
        /// </summary>
        public ICommand ImportAenderungen { get; set; }

        /// <summary>
        /// Command für Suche.
        /// </summary>
        public ICommand SucheEintrag { get; set; }

        /// <summary>
        /// Command für das Bild Öffnen.
        /// </summary>
        public ICommand OpenPicture { get; set; }


        #endregion

        /// <summary>
        /// Konstruktor
        /// </summary>
        [ImportingConstructor]
        public ImageListViewModel()
            : base()
        {
            SelectLuminarFile = new DelegateCommand(OnSelectLuminarFile);
            ExportAenderungen = new DelegateCommand(OnExportAenderungen);
            ImportAenderungen = new DelegateCommand(OnImportAenderungen);
            SucheEintrag = new DelegateCommand(OnSucheEintrag);
            OpenPicture = new DelegateCommand(OnOpenPicture);
        }

        /// <summary>
        /// Handle Export Ändernungen
        /// </summary>
        private void OnExportAenderungen(object obj)
        {
            // History rows and image data are read before any dialog, so SelectedFile must be set,
            // which CanExport reflects.
            ObservableCollection<img_history_statesModel> aenderungen = _Base.GetAenderungByImage(SelectedFile.Id);
            ImageModel currentImageToExport = _Base.GetImageInformation(SelectedFile.Id);

            bool copyOrgPicture = false;
            // Answering No means the target system lacks the original, so the image file itself is
            // copied into the archive.
            if (MessageBox.Show("Ist das Originalbild auf dem Zielsystem vorhanden?", "Originalbild vorhanden?", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No)
                copyOrgPicture = true;

            // An image Foto.jpg with Id 42 suggests Foto.jpg.42.lche; the same Foto.jpg.42 stem
            // names the temporary folder and the two XML files, which import tells apart by the
            // .img.xml suffix.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog()
            {
                FileName = String.Format("{0}.{1}.lche", SelectedFile.Name, SelectedFile.Id),
                Filter = "Luminar Catalog Helper Export|*.lche",
                RestoreDirectory = false,
                AddExtension = true,
                CheckFileExists = false,
                OverwritePrompt = false,
                InitialDirectory = MySettings.lastSelectedExportDirectory,
                Title = "Export Datei Speichern unter..."
            };

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string oldBusyText = this.BusyText;
                this.BusyText = "Export";
                this.IsBusy = true;
                OnPropertyChanged("IsBusy");

                // Start followed by Wait lets the method continue only once the archive exists, so
                // the restored busy state, DoSave and the success message come after the export.
                Task task = new Task(() =>
                {
                    // The temporary folder is created beside the chosen target file, not in a
                    // system temp folder.
                    string tmpPath = Path.Combine(new FileInfo(saveFileDialog.FileName).Directory.FullName, String.Format("{0}.{1}", SelectedFile.Name, SelectedFile.Id));
                    // Set inside the task; DoSave after Wait writes it to settings.xml.
                    MySettings.lastSelectedExportDirectory = new FileInfo(saveFileDialog.FileName).Directory.FullName;

                    // Ordner erstellen, falls nicht vorhanden.
                    if (!Directory.Exists(tmpPath))
                        Directory.CreateDirectory(tmpPath);

                    // Die Änderungen in diesen Ordner exportieren.
                    Base.Serialize.SerializeObjectToXML(aenderungen, Path.Combine(tmpPath, String.Format("{0}.{1}.xml", SelectedFile.Name, SelectedFile.Id)));

                    // Die Image Informationen
                    Base.Serialize.SerializeObjectToXML(currentImageToExport, Path.Combine(tmpPath, String.Format("{0}.{1}.img.xml", SelectedFile.Name, SelectedFile.Id)));

                    // Das orginalbild kopieren, wenn gewünscht.
                    if (copyOrgPicture)
                    {
                        try
                        {
                            // The source path is rebuilt from the drive that currently holds the
                            // stored volume serial, plus the stored folder and name; if this
                            // fails, only the original is left out and the export goes on.
                            string sourcePath = VolumeHelper.GetDriveByVolume(VolumeHelper.GetSerialNumberFromVolume(currentImageToExport.Volume)) + currentImageToExport.Pfad + @"\" + currentImageToExport.Name;
                            File.Copy(sourcePath, Path.Combine(tmpPath, currentImageToExport.Name), true);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Originalbild konnte nicht kopiert werden, der Export enthält es nicht.\r\n\r\nException:" + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }

                    string cacheStateDir = Path.Combine(LuminarCatalogDirectory, @"CacheDocuments");
                    string previewCacheDir = Path.Combine(LuminarCatalogDirectory, @"PreviewCache");
                    // Each history row contributes its .state file, its folder named by
                    // guid_wide_ch, and the preview folder of its image.
                    foreach (img_history_statesModel aenderung in aenderungen)
                    {
                        // The value from GetImageGuid selects the preview folder: its first two
                        // and next two characters form the two-level PreviewCache path, e.g. a
                        // value starting ab12 maps to PreviewCache\ab\12.
                        string guidPic = _Base.GetImageGuid(aenderung.IHSP_IMAGE_ID);

                        // state file in den Ordner kopieren.
                        if (File.Exists(Path.Combine(cacheStateDir, aenderung.guid_wide_ch + ".state")))
                        {
                            File.Copy(Path.Combine(cacheStateDir, aenderung.guid_wide_ch + ".state"), Path.Combine(tmpPath, aenderung.guid_wide_ch + ".state"), true);
                        }

                        // Dateien für die guid_wide_ch Übertragen.
                        if (Directory.Exists(Path.Combine(cacheStateDir, aenderung.guid_wide_ch)))
                        {
                            CopyHelper.CopyFolder(Path.Combine(cacheStateDir, aenderung.guid_wide_ch), Path.Combine(tmpPath, aenderung.guid_wide_ch));
                        }

                        // Kopie der Bildvorschau, da new Guid bei jedem Speichern, muss Guid auch bei diesen Bildern verwendet werden.
                        if (!String.IsNullOrEmpty(guidPic) && Directory.Exists(Path.Combine(previewCacheDir, guidPic.Substring(0, 2))))
                        {
                            if (Directory.Exists(Path.Combine(previewCacheDir, guidPic.Substring(0, 2), guidPic.Substring(2, 2))))
                            {
                                string tmpPreviewPathIn = Path.Combine(previewCacheDir, guidPic.Substring(0, 2), guidPic.Substring(2, 2));
                                string tmpPreviewPathOut = Path.Combine(tmpPath, guidPic.Substring(0, 2), guidPic.Substring(2, 2));

                                if (!Directory.Exists(tmpPreviewPathOut))
                                    Directory.CreateDirectory(tmpPreviewPathOut);

                                CopyHelper.CopyFolder(tmpPreviewPathIn, tmpPreviewPathOut);
                            }
                        }
                    }

                    // Temporärer Ordner in die endgültige Datei verpacken.
                    if (File.Exists(saveFileDialog.FileName))
                        File.Delete(saveFileDialog.FileName);

                    // ZipFile.CreateFromDirectory throws when the target file exists, hence the
                    // deletion just above; since the dialog has OverwritePrompt off, an existing
                    // archive is replaced without asking.
                    System.IO.Compression.ZipFile.CreateFromDirectory(tmpPath, saveFileDialog.FileName);

                    // Temporären Ordner löschen.
                    Directory.Delete(tmpPath, true);
                });

                task.Start();
                task.Wait();

                this.IsBusy = false;
                BusyText = oldBusyText;
                // Persists the export directory that was set inside the task.
                DoSave();

                MessageBox.Show(@"Exportiert nach " + saveFileDialog.FileName + @".", "Exportiert", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Handle Import Ändernungen
        /// </summary>
        private void OnImportAenderungen(object obj)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog()
            {
                Filter = "Luminar Catalog Helper Export|*.lche",
                RestoreDirectory = true,
                CheckFileExists = true,
                CheckPathExists = true,
                InitialDirectory = MySettings.lastSelectedImportDirectory,
                Title = "Luminar Catalog Helper Export wählen"
            };

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string oldBusyText = this.BusyText;
                this.BusyText = "Import";
                this.IsBusy = true;
                OnPropertyChanged("IsBusy");

                // The import directory is saved before unpacking, so it is kept even if the import
                // stops later.
                MySettings.lastSelectedImportDirectory = new FileInfo(openFileDialog.FileName).Directory.FullName;
                DoSave();

                FileInfo fi = new FileInfo(openFileDialog.FileName);
                // Strips the extension from the file name, e.g. Foto.jpg.42.lche gives
                // Foto.jpg.42; the archive is unpacked into a folder of that name next to the
                // executable.
                string extractName = fi.Name.Replace(fi.Extension, "");
                string extractPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, extractName);
                string cacheStateDir = Path.Combine(LuminarCatalogDirectory, @"CacheDocuments");

                // Sicherstellen dass leerer Ordner verwenndet wird.
                if (!Directory.Exists(extractPath))
                    Directory.CreateDirectory(extractPath);
                else
                {
                    // if directory exists we make sure it's empty!
                    Directory.Delete(extractPath, true);
                    Directory.CreateDirectory(extractPath);
                }

                // ExtractToDirectory fails on files that already exist, which is why the folder
                // was recreated empty above; Wait keeps the XML search below from running before
                // extraction ends.
                Task task_entpacken = new Task(() =>
                {
                    ZipFile.ExtractToDirectory(openFileDialog.FileName, extractPath);
                });

                task_entpacken.Start();
                task_entpacken.Wait();

                string xmlFile = String.Empty;
                string xmlIMGFile = String.Empty;

                // Only top-level XML files count: a name ending in .img.xml is the image data, any
                // other is the history list, and with several candidates the last one enumerated
                // wins.
                foreach (string file in Directory.EnumerateFiles(extractPath, "*.xml", SearchOption.TopDirectoryOnly))
                {
                    if (file.EndsWith(".img.xml"))
                    {
                        xmlIMGFile = file;
                    }
                    else if (file.EndsWith(".xml") && !file.EndsWith(".img.xml"))
                    {
                        xmlFile = file;
                    }
                }

                ObservableCollection<img_history_statesModel> importSettings = Base.Serialize.SerializeObjectFromXML<ObservableCollection<img_history_statesModel>>(Path.Combine(extractPath, xmlFile));
                ImageModel importImageSettings = Base.Serialize.SerializeObjectFromXML<ImageModel>(Path.Combine(extractPath, xmlIMGFile));
                // Looks up the local image matching the exported image data; null means the target
                // catalog does not hold that image yet.
                int? imageId = _Base.GetImageInformationByModel(importImageSettings);


                // For an unknown image, the user saves the original somewhere and the configured
                // program is started to register it; the import must then be run again, and no
                // history is written in this branch.
                if (imageId == null)
                {


                    // Image muss noch von Luminar eingepflegt werden. Bilder in Verzeichnis kopieren und Luminar starten.
                    MessageBox.Show("Das Bild wurde nicht gefunden.\r\nBitte Speichern Sie das Bild im folgenden Dialog in dem gewünschten Ordner.\r\nIm Anschluss startet Luminar um die Bildinformationen einzulesen.\r\nNach dem Beenden von Luminar kann der Import erneut durchgeführt werden.", "Bild nicht vorhanden", MessageBoxButton.OK, MessageBoxImage.Information);

                    System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                    saveFileDialog.FileName = importImageSettings.Name;
                    saveFileDialog.Title = "Bild Speichern unter...";
                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string importImagePath = Path.Combine(extractPath, importImageSettings.Name);
                        // The name comes from the archive's XML, so the copy happens only when the
                        // resulting path stays inside the extraction folder; the program is
                        // started either way.
                        if (IsInsideDirectory(extractPath, importImagePath))
                            File.Copy(importImagePath, saveFileDialog.FileName, true);

                        Process.Start(MySettings.LuminarExe);
                    }

                    this.IsBusy = false;
                    BusyText = oldBusyText;

                    OnLoad();
                }
                else if (MessageBox.Show($"Bisherige Einstellungen des Bildes werden glöscht und {importSettings.Count} importiert.\r\nMöchten Sie fortfahren?", "Importiert", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    Directory.Delete(extractPath, true);

                    this.IsBusy = false;
                    BusyText = oldBusyText;

                    OnLoad();
                }
                else
                {
                    // With BackupDatabase set, the catalog folder is zipped before any row
                    // changes, and WaitAll makes sure the backup is finished first.
                    if (MySettings.BackupDatabase)
                    {
                        Task task_backup = Task.Factory.StartNew(() =>
                        {
                            DoBackup();
                        });
                        Task.WaitAll(task_backup);
                    }

                    Task task = new Task(() =>
                    {
                        try
                        {
                            ObservableCollection<img_history_statesModel> dateienInDerDB = _Base.GetAenderungByImage(imageId.Value);
                            // Sicherstellen dass Daten Konsistent sind.
                            foreach (var importedDataSet in importSettings)
                            {
                                // An imported row whose image id differs from the stored row with
                                // the same _id_int_64 takes over that stored row's guid, hash,
                                // proxy and image id, so it points at this catalog's image and
                                // cache files.
                                if (importedDataSet.IHSP_IMAGE_ID != dateienInDerDB.Where(w => w._id_int_64 == importedDataSet._id_int_64).FirstOrDefault().IHSP_IMAGE_ID)
                                {
                                    importedDataSet.guid_wide_ch = dateienInDerDB.Where(w => w._id_int_64 == importedDataSet._id_int_64).FirstOrDefault().guid_wide_ch;
                                    importedDataSet.hash_wide_ch = dateienInDerDB.Where(w => w._id_int_64 == importedDataSet._id_int_64).FirstOrDefault().hash_wide_ch;
                                    importedDataSet.IHSP_PROXY_TO_STATE = dateienInDerDB.Where(w => w._id_int_64 == importedDataSet._id_int_64).FirstOrDefault().IHSP_PROXY_TO_STATE;
                                    importedDataSet.IHSP_IMAGE_ID = dateienInDerDB.Where(w => w._id_int_64 == importedDataSet._id_int_64).FirstOrDefault().IHSP_IMAGE_ID;
                                    importedDataSet._id_int_64 = dateienInDerDB.Where(w => w._id_int_64 == importedDataSet._id_int_64).FirstOrDefault()._id_int_64;
                                }
                            }
                        }
                        catch
                        {
                            // Reached when any step above throws, for example when an imported
                            // _id_int_64 has no stored row and FirstOrDefault yields null; every
                            // imported row then gets the looked-up image id, while rows already
                            // adjusted keep their other taken-over values.
                            foreach (img_history_statesModel imgImport in importSettings)
                            {
                                imgImport.IHSP_IMAGE_ID = imageId.Value.ToString();
                            }
                        }

                        // Alle Änderungen die dazu gefunden wurden werden gelöscht.
                        _Base.RemoveAenderungen(importSettings.FirstOrDefault()?.IHSP_IMAGE_ID ?? imageId.Value.ToString());

                        // Änderungen in die Datenbank schreiben.
                        foreach (img_history_statesModel imgHistory in importSettings)
                        {
                            // Sicherstellen dass Fehlerhafte Spezial Zeichen entfernt werden.
                            imgHistory.name_wide_ch = imgHistory.name_wide_ch.Replace("'", "");

                            // Dateien aus dem temporären Ordner in den Richtigen Ordner kopieren:
                            //   - guid-de-datei
                            //   - Ordner 

                            // state file in den Ordner kopieren.
                            string stateSource = Path.Combine(extractPath, imgHistory.guid_wide_ch + ".state");
                            string stateTarget = Path.Combine(cacheStateDir, imgHistory.guid_wide_ch + ".state");
                            // guid_wide_ch comes from the archive, so both paths must stay inside
                            // the extraction and cache folders; a value whose ..\ segments lead
                            // out of them is skipped.
                            if (IsInsideDirectory(extractPath, stateSource) && IsInsideDirectory(cacheStateDir, stateTarget) && File.Exists(stateSource))
                            {
                                File.Copy(stateSource, stateTarget, true);
                            }

                            // Dateien für die guid_wide_ch Übertragen.
                            string guidSourceDir = Path.Combine(extractPath, imgHistory.guid_wide_ch);
                            string guidTargetDir = Path.Combine(cacheStateDir, imgHistory.guid_wide_ch);
                            // The same containment check applies to the row's folder, and
                            // CopyHelper.CopyFolder runs only when both paths pass and the source
                            // exists.
                            if (IsInsideDirectory(extractPath, guidSourceDir) && IsInsideDirectory(cacheStateDir, guidTargetDir) && Directory.Exists(guidSourceDir))
                            {
                                CopyHelper.CopyFolder(guidSourceDir, guidTargetDir);
                            }

                            // Änderung in die Datenbank importieren.
                            this._Base.ImportAenderungen(imgHistory);
                        }

                        // Die Bild-Vorschauen (Ordner mit den ersten zwei Zeichen der Bild-Guid) in den Previw Cache kopieren.
                        string previewCacheDir = Path.Combine(LuminarCatalogDirectory, @"PreviewCache");
                        // Every top-level archive folder with a two-character name counts as a
                        // preview folder and is merged into PreviewCache under the same name,
                        // matching the ab\12 layout written by export.
                        foreach (var dir in Directory.EnumerateDirectories(extractPath).Where(d => Path.GetFileName(d).Length == 2))
                        {
                            CopyHelper.CopyFolder(dir, Path.Combine(previewCacheDir, Path.GetFileName(dir)));
                        }
                    });

                    task.Start();
                    // The extraction folder is deleted only after the task, the message and the
                    // reload, as the final step.
                    task.Wait();

                    MessageBox.Show(@"Importiert von " + openFileDialog.FileName + @".", "Importiert", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.IsBusy = false;
                    BusyText = oldBusyText;
                    OnLoad();

                    // verwendeten Temporären Ordner wieder löschen.
                    Directory.Delete(extractPath, true);
                }
            }
        }

        /// <summary>
        /// Resolves both paths and tests a case-insensitive prefix; the forced trailing separator
        /// keeps base C:\Temp\x from matching C:\Temp\xy\a, and C:\Temp\x\..\y resolves to
        /// C:\Temp\y and is rejected.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private void DoBackup()
        {
            // Without a chosen catalog file there is no folder to back up.
            if (!String.IsNullOrEmpty(LuminarFile))
            {
                string sOldBusyText = this.BusyText;
                this.BusyText = "Backup";

                FileInfo fiLuminarFile = new FileInfo(LuminarFile);
                // Zips the whole folder holding the catalog file into its parent folder, named
                // with the date as dd.MM.yyyy and an unpadded hour, minute and second, e.g.
                // 9:05:03 ends the name with _9_5_3.zip.
                ZipFile.CreateFromDirectory(fiLuminarFile.DirectoryName, Path.Combine(new DirectoryInfo(fiLuminarFile.DirectoryName).Parent.FullName, String.Format("Luminar_{0}_{1}_{2}_{3}.zip", DateTime.Now.ToString("dd.MM.yyyy"), DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second)));

                this.BusyText = sOldBusyText;
            }
        }

        /// <summary>
        /// Handle Suche Eintrag
        /// </summary>
        private void OnSucheEintrag(object obj)
        {
            // Reloading is the whole search, because OnStartLoading reads the current SuchText.
            OnLoad();
        }

        private void OnOpenPicture(object obj)
        {
            ImagesModel model = obj as ImagesModel;
            if (model != null)
            {
                string fullFilePath = String.Empty;
                try
                {
                    fullFilePath = VolumeHelper.GetDriveByVolume(VolumeHelper.GetSerialNumberFromVolume(model.Volume)) + model.Pfad + @"\" + model.Name;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Dateipfad konnte nicht zusammengestellt werden.\r\n\r\nException:" + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                // Opens only an existing file, through the shell's program for its type; when
                // building the path failed above, the check fails and nothing opens.
                if (File.Exists(fullFilePath))
                    Process.Start(fullFilePath);
            }
        }

        /// <summary>
        /// Wählt die Luminar Datenbank aus, um auf die Datenbank zugreifen zu können.
        /// </summary>
        /// <param name="obj"></param>
        private void OnSelectLuminarFile(object obj)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog()
            {
                Filter = "Luminar Datenbank|*.luminar",
                RestoreDirectory = true,
                CheckFileExists = true,
                CheckPathExists = true,
                InitialDirectory = MySettings.lastSelectedLuminarCatalogDirectory,
                Title = "Luminar Datenbank wählen"
            };

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Remembered so the next dialog opens in this folder; DoSave below persists it.
                MySettings.lastSelectedLuminarCatalogDirectory = new FileInfo(openFileDialog.FileName).Directory.FullName;
                LuminarFile = openFileDialog.FileName;

                _Base = new Base.Base(@"Data Source=" + LuminarFile + @";Version=3;UTF16Encoding=True;");

                // From here on, export and import use the cache folders beside the chosen catalog
                // file instead of the profile default.
                LuminarCatalogDirectory = new FileInfo(LuminarFile).Directory.FullName;

                DoSave();
                OnLoad();
            }
        }

        /// <summary>
        /// Wird gerufen wenn der View Aufgebaut wurde. Hier können vorbereitungen vorgenommen werden wie Daten nachladen und Anzeigenspzifische Einstellungen.
        /// </summary>
        public override void OnViewLoad()
        {
            // On the first start the defaults are written to disk; otherwise the saved settings
            // replace the defaults.
            if (File.Exists(settingsFile))
            {
                MySettings = Serialize.SerializeObjectFromXML<Settings>(settingsFile);
            }
            else
                Serialize.SerializeObjectToXML(MySettings, settingsFile);

            base.OnViewLoad();
        }

        /// <summary>
        /// Wird beim Speichern vorbereitet.
        /// </summary>
        public override void DoSave(object parameter = null)
        {
            // Writes MySettings to settings.xml; export, import and file selection call it after
            // changing a stored directory.
            Serialize.SerializeObjectToXML(MySettings, settingsFile);
        }
    }
}
