/*
 * Plain data classes filled row by row from the catalog queries. Most id, flag and numeric catalog
 * columns are kept as strings, so they pass between reads and inserts without conversion. Only
 * ImageModel and img_history_statesModel carry the Serializable attribute.
 */
using System;

namespace Base.Models
{
    [Serializable]
    public class ImageModel
    {
        public int Id { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// Filled with Convert.ToInt32 from the file size column.
        /// </summary>
        public int FSize { get; set; }
        public string Name { get; set; }
        public string Pfad { get; set; }
        public string Volume { get; set; }
    }

    [Serializable]
    public class img_history_statesModel
    {
        /// <summary>
        /// Filled on reads. ImportAenderungen ignores it because the database assigns the new id.
        /// </summary>
        public int _id_int_64 { get; set; }
        public string crop_info_wide_ch { get; set; }
        public string data_wide_ch { get; set; }
        public string guid_wide_ch { get; set; }
        public string hash_wide_ch { get; set; }
        public string image_orientation_int_64 { get; set; }
        public string marked_to_delete_bool { get; set; }
        public string name_wide_ch { get; set; }
        public string original_bool { get; set; }
        /// <summary>
        /// Decides which image an imported state gets linked to.
        /// </summary>
        public string IHSP_IMAGE_ID { get; set; }
        public string IHSP_PROXY_TO_STATE { get; set; }
        public string IHSP_PROXY_CURRENT { get; set; }
    }

    public class ImagesModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Pfad { get; set; }
        public string Volume { get; set; }
        /// <summary>
        /// Set only by GetFiles, while Aenderung and AenderungId are set only by
        /// GetFilesWithAenderung.
        /// </summary>
        public int AenderungAnzahl { get; set; }
        public string Aenderung { get; set; }
        public string AenderungId { get; set; }
    }

    public class LaufwerkeModel
    {
        public string Volume { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// Holds a letter plus ":\", or "?:\" when no ready drive has the serial.
        /// </summary>
        public string Drive { get; set; }
    }
}
