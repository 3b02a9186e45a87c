/*
 * Checks Base.Base and its helpers against a catalog built by TestKatalog; xUnit creates a new
 * instance, and with it a new TestKatalog, for each test and disposes it afterwards. The expected
 * values assume a.jpg with id 1 and two history rows (guids g1 and g2, changes Belichtung and
 * Kontrast) and b.jpg with id 2 and none, both in \Bilder\Urlaub on TestKatalog.Volume.
 */
using Base;
using Base.Models;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class BaseTests : System.IDisposable
    {
        private readonly TestKatalog katalog = new TestKatalog();
        private readonly Base.Base basis;

        public BaseTests()
        {
            basis = new Base.Base(katalog.ConnectionString);
        }

        public void Dispose() => katalog.Dispose();

        [Fact]
        public void GetFiles_listet_Bilder_mit_Ordner_Volume_und_Anzahl_Aenderungen()
        {
            Assert.True(basis.TestConnection());
            var files = basis.GetFiles();

            // The files are expected in the order a.jpg, b.jpg, and AenderungAnzahl counts each
            // image's history rows: 2 for a.jpg, 0 for b.jpg.
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, files.Select(f => f.Name));
            Assert.Equal("\\Bilder\\Urlaub", files[0].Pfad);
            Assert.Equal(TestKatalog.Volume, files[0].Volume);
            Assert.Equal(new[] { 2, 0 }, files.Select(f => f.AenderungAnzahl));
            Assert.Equal("b.jpg", basis.GetFiles(2).Single().Name);
        }

        [Fact]
        public void GetFiles_sucht_im_Dateinamen_und_im_Ordner()
        {
            // The search text matches part of the file name or of the folder: "b.j" finds only
            // b.jpg, "Urlaub" finds both, and with id 2 both filters apply.
            Assert.Equal("b.jpg", basis.GetFiles(null, "b.j").Single().Name);
            Assert.Equal(2, basis.GetFiles(null, "Urlaub").Count);
            Assert.Empty(basis.GetFiles(null, "gibtsnicht"));
            Assert.Equal("b.jpg", basis.GetFiles(2, "Urlaub").Single().Name);
        }

        [Fact]
        public void GetFilesWithAenderung_liefert_eine_Zeile_je_Aenderung()
        {
            var aenderungen = basis.GetFilesWithAenderung(1);
            Assert.Equal(new[] { "Belichtung", "Kontrast" }, aenderungen.Select(a => a.Aenderung).OrderBy(a => a));

            // An image without changes still gives one row, whose Aenderung is null or empty.
            var ohne = basis.GetFilesWithAenderung(2).Single();
            Assert.Equal("b.jpg", ohne.Name);
            Assert.True(string.IsNullOrEmpty(ohne.Aenderung));
        }

        [Fact]
        public void Export_schreibt_Aenderungen_und_Bildinformation_die_der_Import_wieder_liest()
        {
            // The exported history rows and image information are written to XML in the catalog
            // folder and read back with the same types.
            string aenderungenXml = Path.Combine(katalog.Ordner, "a.jpg.1.xml");
            string bildXml = Path.Combine(katalog.Ordner, "a.jpg.1.img.xml");
            Serialize.SerializeObjectToXML(basis.GetAenderungByImage(1), aenderungenXml);
            Serialize.SerializeObjectToXML(basis.GetImageInformation(1), bildXml);

            var aenderungen = Serialize.SerializeObjectFromXML<ObservableCollection<img_history_statesModel>>(aenderungenXml);
            var bild = Serialize.SerializeObjectFromXML<ImageModel>(bildXml);

            Assert.Equal(new[] { "g1", "g2" }, aenderungen.Select(a => a.guid_wide_ch).OrderBy(g => g));
            // The ids come back as strings, and only g2 is the row marked as the current proxy.
            Assert.All(aenderungen, a => Assert.Equal("1", a.IHSP_IMAGE_ID));
            Assert.Equal("1", aenderungen.Single(a => a.guid_wide_ch == "g2").IHSP_PROXY_CURRENT);
            Assert.Equal(new object[] { 1, 640, 480, 1000, "a.jpg", "\\Bilder\\Urlaub", TestKatalog.Volume },
                new object[] { bild.Id, bild.Width, bild.Height, bild.FSize, bild.Name, bild.Pfad, bild.Volume });

            // The string round trip through the SerializeObject and DeserializeObject extension
            // methods must keep the name as well.
            var alsText = (ImageModel)bild.SerializeObject().DeserializeObject<ImageModel>();
            Assert.Equal(bild.Name, alsText.Name);
            Assert.Empty(basis.GetAenderungByImage(2));
        }

        [Fact]
        public void Import_findet_das_Bild_und_ersetzt_seine_Aenderungen()
        {
            var exportiert = basis.GetAenderungByImage(1);
            var bild = basis.GetImageInformation(1);
            // A model with a.jpg's size and dimensions but the name b.jpg finds nothing, so the
            // name takes part in the lookup.
            Assert.Null(basis.GetImageInformationByModel(new ImageModel { Width = 640, Height = 480, FSize = 1000, Name = "b.jpg" }));

            int? imageId = basis.GetImageInformationByModel(bild);
            Assert.Equal(1, imageId);

            basis.RemoveAenderungen(imageId.ToString());
            // Scalar's result is compared as an object, so the count must be given as a long: a
            // boxed int 0 would not equal it. Counting the whole table works because only image 1
            // has history rows.
            Assert.Equal(0L, katalog.Scalar("SELECT COUNT(*) FROM img_history_states"));
            // Only g2 is imported again, so image 1 ends with the single Kontrast change and a
            // count of 1.
            foreach (var aenderung in exportiert.Where(a => a.guid_wide_ch == "g2"))
                basis.ImportAenderungen(aenderung);

            var neu = basis.GetAenderungByImage(1).Single();
            Assert.Equal("Kontrast", neu.name_wide_ch);
            Assert.Equal("daten2", neu.data_wide_ch);
            Assert.Equal(1, basis.GetFiles(1).Single().AenderungAnzahl);
        }

        [Fact]
        public void SetNewVolumeSerialNumber_schreibt_die_neue_Seriennummer()
        {
            string alt = VolumeHelper.GetSerialNumberFromVolume(TestKatalog.Volume);
            Assert.Equal("ABCD1234", alt);
            // A volume text holding only a VolumeSerial entry of "1" yields no serial number.
            Assert.Null(VolumeHelper.GetSerialNumberFromVolume("{\"VolumeSerial\":\"1\"}"));

            // The new serial number comes first, the old one second; afterwards image 1's volume
            // text carries the new one.
            basis.SetNewVolumeSerialNumber("5678EFAB", alt);

            Assert.Equal("5678EFAB", VolumeHelper.GetSerialNumberFromVolume(basis.GetFiles(1).Single().Volume));
        }

        [Fact]
        public void GetImageGuid_und_CopyFolder_fuer_Vorschau_und_Statusordner()
        {
            Assert.Equal("a1b2c3", basis.GetImageGuid("1"));
            // The id is passed as a string, and an id without an image gives null.
            Assert.Null(basis.GetImageGuid("99"));

            string quelle = Path.Combine(katalog.Ordner, "PreviewCache", "a1", "b2");
            Directory.CreateDirectory(Path.Combine(quelle, "unter"));
            File.WriteAllText(Path.Combine(quelle, "unter", "vorschau.jpg"), "x");
            string ziel = Path.Combine(katalog.Ordner, "Export");

            // The file two folders deep must arrive at the same relative path under the target, so
            // CopyFolder copies subfolders recursively.
            CopyHelper.CopyFolder(Path.Combine(katalog.Ordner, "PreviewCache"), ziel);

            Assert.Equal("x", File.ReadAllText(Path.Combine(ziel, "a1", "b2", "unter", "vorschau.jpg")));
        }
    }
}
