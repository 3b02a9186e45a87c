/*
 * Builds a throwaway SQLite catalog in its own temp folder for tests that read it. The constructor
 * creates the folder and then, through Execute, the schema and the seed rows. Execute and Scalar
 * each open a fresh connection from ConnectionString, and Dispose removes the whole folder.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Ein kleiner Katalog mit den Tabellen und Spalten, die Base.cs abfragt.
    /// Bild 1 (a.jpg in \Bilder\Urlaub, Volume ABCD1234) hat zwei Änderungen, Bild 2 (b.jpg) keine.
    /// </summary>
    public sealed class TestKatalog : IDisposable
    {
        /// <summary>
        /// Stored verbatim in volumes.info_wide_ch, so tests can compare what is read back against
        /// this constant.
        /// </summary>
        public const string Volume = "{\"VolumeSerialNumber\":\"ABCD1234\"}";

        /// <summary>
        /// The GUID in format N gives 32 hex digits without hyphens, so each instance gets its own
        /// folder and catalog.
        /// </summary>
        public string Ordner { get; } = Path.Combine(Path.GetTempPath(), "katalog-" + Guid.NewGuid().ToString("N"));
        public string Datei => Path.Combine(Ordner, "Katalog.luminar");
        public string ConnectionString => "Data Source=" + Datei + ";Version=3;UTF16Encoding=True;";

        public TestKatalog()
        {
            Directory.CreateDirectory(Ordner);
            // Path 1 links to both images. Only image 1 has history rows: state 11 is flagged
            // current and state 10 is not.
            Execute(
                "CREATE TABLE volumes (_id_int_64 INTEGER PRIMARY KEY, info_wide_ch TEXT);" +
                "CREATE TABLE paths (_id_int_64 INTEGER PRIMARY KEY, path_wide_ch TEXT, volume_id_int_64 INTEGER);" +
                "CREATE TABLE images (_id_int_64 INTEGER PRIMARY KEY, path_wide_ch TEXT, width INTEGER, height INTEGER, file_size_int_64 INTEGER, guid_wide_ch TEXT);" +
                "CREATE TABLE paths_images (_key_id_int_64 INTEGER, _val_id_int_64 INTEGER);" +
                "CREATE TABLE image_history_state_proxy (_image_id_int_64 INTEGER, _state_id_int_64 INTEGER, current INTEGER);" +
                "CREATE TABLE img_history_states (_id_int_64 INTEGER PRIMARY KEY, crop_info_wide_ch TEXT, data_wide_ch TEXT, guid_wide_ch TEXT, hash_wide_ch TEXT, " +
                "image_orientation_int_64 INTEGER, marked_to_delete_bool INTEGER, name_wide_ch TEXT, original_bool INTEGER);" +
                "INSERT INTO volumes VALUES (1, '" + Volume + "');" +
                "INSERT INTO paths VALUES (1, '\\Bilder\\Urlaub', 1);" +
                "INSERT INTO images VALUES (1, 'a.jpg', 640, 480, 1000, 'a1b2c3');" +
                "INSERT INTO images VALUES (2, 'b.jpg', 800, 600, 2000, 'd4e5f6');" +
                "INSERT INTO paths_images VALUES (1, 1), (1, 2);" +
                "INSERT INTO img_history_states VALUES (10, '', 'daten1', 'g1', 'h1', 0, 0, 'Belichtung', 0);" +
                "INSERT INTO img_history_states VALUES (11, '', 'daten2', 'g2', 'h2', 0, 0, 'Kontrast', 0);" +
                "INSERT INTO image_history_state_proxy VALUES (1, 10, 0), (1, 11, 1);");
        }

        public void Execute(string sql)
        {
            using (var con = new SQLiteConnection(ConnectionString))
            {
                con.Open();
                // The whole multi-statement script runs in this one call.
                new SQLiteCommand(sql, con).ExecuteNonQuery();
            }
        }

        public object Scalar(string sql)
        {
            using (var con = new SQLiteConnection(ConnectionString))
            {
                con.Open();
                // Returns the first column of the first row, or null when the query yields no
                // rows.
                return new SQLiteCommand(sql, con).ExecuteScalar();
            }
        }

        public void Dispose()
        {
            // The recursive delete removes the catalog file together with the folder.
            Directory.Delete(Ordner, true);
        }
    }
}
