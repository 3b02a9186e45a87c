/*
 * Reads and edits an SQLite image catalog: images, the folders and volumes they sit on, and the
 * history states linked to each image through the image_history_state_proxy table. Each method
 * creates its own connection from the stored connection string and closes it in a finally block,
 * so calls share nothing but that string. GetAenderungByImage returns states that carry the
 * proxy's image id and current flag. ImportAenderungen writes those back as a new state plus a new
 * link, and RemoveAenderungen deletes both. Volume rows hold a serial number wrapped in a small
 * JSON text, which VolumeHelper unwraps and SetNewVolumeSerialNumber wraps again.
 */
using Base.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;

namespace Base
{
    public class Base
    {
        /// <summary>
        /// This is the only state the class holds. Each call opens a fresh connection from it, and
        /// no connection outlives the call.
        /// </summary>
        private string _ConnectionString = string.Empty;

        public Base(string connectionString)
        {
            _ConnectionString = connectionString;
            // A null or empty argument falls back to a catalog file under the current user's
            // Pictures folder, with %USERPROFILE% expanded from the environment. SQLite version 3
            // and UTF-16 text encoding are set in the string.
            if (string.IsNullOrEmpty(_ConnectionString))
                _ConnectionString = Environment.ExpandEnvironmentVariables("Data Source=%USERPROFILE%\\Pictures\\Luminar 3 Catalog\\Luminar 3 Catalog\\Luminar 3 Catalog.luminar;Version=3;UTF16Encoding=True;");
        }

        /// <summary>
        /// Returns true only when Open succeeds. An open failure is rethrown, so the method never
        /// returns false.
        /// </summary>
        public bool TestConnection()
        {
            var sqliteCon = new SQLiteConnection(_ConnectionString);
            try
            {
                sqliteCon.Open();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on both paths, so the connection is closed whether Open succeeded or threw.
                sqliteCon.Close();
            }

            return true;
        }

        /// <summary>
        /// Lists each image with its folder, its volume text and its number of history states. Both
        /// arguments are optional filters that are combined with AND when both are given.
        /// </summary>
        public ObservableCollection<ImagesModel> GetFiles(int? imageId = null, string suchText = null)
        {
            ObservableCollection<ImagesModel> retVal = new ObservableCollection<ImagesModel>();
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                // The left joins keep images that have no folder, volume or state, with NULL in
                // those columns.
                string query = "SELECT " +
                    "images._id_int_64 AS Id, images.path_wide_ch As Name, " +
                    "paths.path_wide_ch AS Pfad, volumes.info_wide_ch AS Volume, " +
                    "Count(img_history_states.name_wide_ch) AS AenderungAnzahl " +
                    "FROM images " +
                    "left JOIN paths_images ON images._id_int_64 = paths_images._val_id_int_64 " +
                    "left JOIN paths ON paths_images._key_id_int_64 = paths._id_int_64 " +
                    "left join volumes ON paths.volume_id_int_64 = volumes._id_int_64 " +
                    "left JOIN image_history_state_proxy ON images._id_int_64 = image_history_state_proxy._image_id_int_64 " +
                    "left JOIN img_history_states ON image_history_state_proxy._state_id_int_64 = img_history_states._id_int_64 ";
                // imageId is an int, so only digits are formatted into the SQL text.
                if (imageId != null)
                    query += string.Format(" WHERE images._id_int_64 = '{0}' ", imageId.Value);
                // The search text is picked by WHERE or AND depending on the id filter. For
                // example, imageId 5 with "beach" gives WHERE images._id_int_64 = '5' AND (...
                // LIKE '%' || @suchText || '%' ...). This matches "beach" anywhere in the file
                // name or in the folder path.
                if (!string.IsNullOrEmpty(suchText))
                    query += (imageId != null ? " AND (" : " WHERE (") + "images.path_wide_ch LIKE '%' || @suchText || '%' OR paths.path_wide_ch LIKE '%' || @suchText || '%') ";
                // Grouping collapses the joined state rows into one row per image, folder and
                // volume. COUNT over the state name skips NULLs, so an image without states gets
                // 0.
                query += "GROUP BY Id, Name, Pfad, Volume ORDER BY Name, Pfad, AenderungAnzahl, Volume, Id;";

                if (imageId != null)
                    query += ";";

                sqliteCon.Open();
                var sqlitecmd = new SQLiteCommand(query, sqliteCon);
                // The parameter is bound only when the placeholder was added above.
                if (!string.IsNullOrEmpty(suchText))
                    sqlitecmd.Parameters.AddWithValue("@suchText", suchText);
                using (var reader = sqlitecmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // NULL columns come back as DBNull, whose ToString is an empty string. So
                        // a missing folder or volume shows as "" rather than null.
                        retVal.Add(new ImagesModel()
                        {
                            Id = Convert.ToInt32(reader["Id"]?.ToString()),
                            Name = reader["Name"]?.ToString(),
                            Pfad = reader["Pfad"]?.ToString(),
                            Volume = reader["Volume"]?.ToString(),
                            AenderungAnzahl = Convert.ToInt32(reader["AenderungAnzahl"]?.ToString())
                        });
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { sqliteCon.Close(); }

            return retVal;
        }

        /// <summary>
        /// Unlike GetFiles, this does not group, so it yields one row per image and state pair. An
        /// image with three states appears three times.
        /// </summary>
        public ObservableCollection<ImagesModel> GetFilesWithAenderung(int? imageId = null)
        {
            ObservableCollection<ImagesModel> retVal = new ObservableCollection<ImagesModel>();
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                string query = "SELECT " +
                    "images._id_int_64 AS Id, images.path_wide_ch As Name, " +
                    "paths.path_wide_ch AS Pfad, volumes.info_wide_ch AS Volume, " +
                    "img_history_states.name_wide_ch AS Aenderung, " +
                    "img_history_states._id_int_64 AS AenderungId " +
                    "FROM images " +
                    "left JOIN paths_images ON images._id_int_64 = paths_images._val_id_int_64 " +
                    "left JOIN paths ON paths_images._key_id_int_64 = paths._id_int_64 " +
                    "left join volumes ON paths.volume_id_int_64 = volumes._id_int_64 " +
                    "left JOIN image_history_state_proxy ON images._id_int_64 = image_history_state_proxy._image_id_int_64 " +
                    "left JOIN img_history_states ON image_history_state_proxy._state_id_int_64 = img_history_states._id_int_64 ";
                // Without an id, every image in the catalog is returned.
                if (imageId != null)
                    query += string.Format(" WHERE images._id_int_64 = '{0}';", imageId.Value);
                else
                    query += ";";

                sqliteCon.Open();
                var sqlitecmd = new SQLiteCommand(query, sqliteCon);
                using (var reader = sqlitecmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // For an image with no states, the left join gives a single row whose
                        // Aenderung and AenderungId are empty strings.
                        retVal.Add(new ImagesModel()
                        {
                            Id = Convert.ToInt32(reader["Id"]?.ToString()),
                            Name = reader["Name"]?.ToString(),
                            Pfad = reader["Pfad"]?.ToString(),
                            Volume = reader["Volume"]?.ToString(),
                            Aenderung = reader["Aenderung"]?.ToString(),
                            AenderungId = reader["AenderungId"]?.ToString()
                        });
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { sqliteCon.Close(); }

            return retVal;
        }

        /// <summary>
        /// Returns every history state linked to the given image, together with the proxy row's
        /// image id, state id and current flag. An unknown image id gives an empty collection.
        /// </summary>
        public ObservableCollection<img_history_statesModel> GetAenderungByImage(int imageId)
        {
            ObservableCollection<img_history_statesModel> retVal = new ObservableCollection<img_history_statesModel>();
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                // The query starts from images, so an existing image with no states still produces
                // one all-NULL state row. That row is filtered out below.
                string query = "SELECT " +
                     "img_history_states._id_int_64, img_history_states.crop_info_wide_ch, img_history_states.data_wide_ch, img_history_states.guid_wide_ch, " +
                     "img_history_states.hash_wide_ch, img_history_states.image_orientation_int_64, img_history_states.marked_to_delete_bool, " +
                     "img_history_states.name_wide_ch, img_history_states.original_bool, " +
                     "image_history_state_proxy._image_id_int_64 AS IHSP_IMAGE_ID, image_history_state_proxy._state_id_int_64 AS IHSP_PROXY_TO_STATE, " +
                     "image_history_state_proxy.current AS IHSP_PROXY_CURRENT " +
                    "FROM images " +
                    "left JOIN image_history_state_proxy ON images._id_int_64 = image_history_state_proxy._image_id_int_64 " +
                    "left JOIN img_history_states ON image_history_state_proxy._state_id_int_64 = img_history_states._id_int_64 ";

                // imageId is an int, so only digits enter the SQL text.
                query += string.Format(" WHERE images._id_int_64 = '{0}';", imageId);

                sqliteCon.Open();
                var sqlitecmd = new SQLiteCommand(query, sqliteCon);
                using (var reader = sqlitecmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Ein Bild ohne Änderungen liefert durch den left JOIN eine Zeile ohne Änderung.
                            if (reader["_id_int_64"] == DBNull.Value)
                                continue;

                            // Apart from the id, numeric and flag columns are kept as text.
                            // ImportAenderungen binds those same strings back unchanged.
                            retVal.Add(new img_history_statesModel()
                            {
                                _id_int_64 = Convert.ToInt32(reader["_id_int_64"]?.ToString()),
                                crop_info_wide_ch = reader["crop_info_wide_ch"]?.ToString(),
                                data_wide_ch = reader["data_wide_ch"]?.ToString(),
                                guid_wide_ch = reader["guid_wide_ch"]?.ToString(),
                                hash_wide_ch = reader["hash_wide_ch"]?.ToString(),
                                image_orientation_int_64 = reader["image_orientation_int_64"]?.ToString(),
                                marked_to_delete_bool = reader["marked_to_delete_bool"]?.ToString(),
                                name_wide_ch = reader["name_wide_ch"]?.ToString(),
                                original_bool = reader["original_bool"]?.ToString(),
                                IHSP_IMAGE_ID = reader["IHSP_IMAGE_ID"]?.ToString(),
                                IHSP_PROXY_TO_STATE = reader["IHSP_PROXY_TO_STATE"]?.ToString(),
                                IHSP_PROXY_CURRENT = reader["IHSP_PROXY_CURRENT"]?.ToString()
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { sqliteCon.Close(); }

            return retVal;
        }

        /// <summary>
        /// Returns the size, file size, folder, name and volume of one image.
        /// </summary>
        public ImageModel GetImageInformation(int imageId)
        {
            ImageModel retVal = new ImageModel();
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                string query = "SELECT " +
                     "images._id_int_64 AS ID, images.width AS Width, images.height AS Height, images.file_size_int_64 AS FSize, " +
                     "paths.path_wide_ch AS Pfad, images.path_wide_ch As Name, volumes.info_wide_ch AS Volume " +
                    "FROM images " +
                    "left JOIN paths_images ON images._id_int_64 = paths_images._val_id_int_64 " +
                    "left JOIN paths ON paths_images._key_id_int_64 = paths._id_int_64 " +
                    "left join volumes ON paths.volume_id_int_64 = volumes._id_int_64 " +
                    "left JOIN image_history_state_proxy ON images._id_int_64 = image_history_state_proxy._image_id_int_64 " +
                    "left JOIN img_history_states ON image_history_state_proxy._state_id_int_64 = img_history_states._id_int_64 ";

                query += string.Format(" WHERE images._id_int_64 = '{0}';", imageId);

                sqliteCon.Open();
                var sqlitecmd = new SQLiteCommand(query, sqliteCon);
                using (var reader = sqlitecmd.ExecuteReader())
                {
                    // The state joins can repeat the image once per state. All of those rows carry
                    // the same image fields, so the first one is enough.
                    while (reader.Read())
                    {
                        retVal = new ImageModel()
                        {
                            Id = Convert.ToInt32(reader["ID"]?.ToString()),
                            Width = Convert.ToInt32(reader["Width"]),
                            Height = Convert.ToInt32(reader["Height"]),
                            FSize = Convert.ToInt32(reader["FSize"]),
                            Pfad = reader["Pfad"]?.ToString(),
                            Name = reader["Name"]?.ToString(),
                            Volume = reader["Volume"]?.ToString(),
                        };
                        // Returning inside the using still runs the finally block, so the
                        // connection is closed.
                        return retVal;
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { sqliteCon.Close(); }

            // Reached only when the id has no row. The caller then gets an empty model with Id 0
            // and null strings.
            return retVal;
        }

        /// <summary>
        /// Finds an image id by matching width, height, file size and file name. Folder and volume
        /// are not compared, so the same file in another folder still matches.
        /// </summary>
        public int? GetImageInformationByModel(ImageModel image)
        {
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                string query = "SELECT " +
                     "images._id_int_64 AS ID, images.width AS Width, images.height AS Height, images.file_size_int_64 AS FSize, " +
                     "paths.path_wide_ch AS Pfad, images.path_wide_ch As Name, volumes.info_wide_ch AS Volume " +
                    "FROM images " +
                    "left JOIN paths_images ON images._id_int_64 = paths_images._val_id_int_64 " +
                    "left JOIN paths ON paths_images._key_id_int_64 = paths._id_int_64 " +
                    "left join volumes ON paths.volume_id_int_64 = volumes._id_int_64 " +
                    "left JOIN image_history_state_proxy ON images._id_int_64 = image_history_state_proxy._image_id_int_64 " +
                    "left JOIN img_history_states ON image_history_state_proxy._state_id_int_64 = img_history_states._id_int_64 ";

                // Width, height and size are ints formatted into the text, while the name goes
                // through a parameter.
                query += string.Format("WHERE images.width = '{0}' AND images.height = '{1}' AND images.file_size_int_64 = '{2}' ", image.Width, image.Height, image.FSize) +
                    "AND images.path_wide_ch = @name " +
                    "GROUP BY ID, Width, Height, FSize, Pfad, Name, Volume;";

                sqliteCon.Open();
                var sqlitecmd = new SQLiteCommand(query, sqliteCon);
                // A null name is bound as an empty string, so it matches only images whose stored
                // name is empty.
                sqlitecmd.Parameters.AddWithValue("@name", image.Name ?? string.Empty);
                using (var reader = sqlitecmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // When several images match, the id of the first row is returned.
                        return Convert.ToInt32(reader["ID"]?.ToString());
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { sqliteCon.Close(); }

            // null means no image has that size and name.
            return null;
        }

        /// <summary>
        /// Reads the guid column of one image by its id, which is passed as text.
        /// </summary>
        public string GetImageGuid(string imageId)
        {
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                string query = "SELECT guid_wide_ch FROM images WHERE images._id_int_64 = @imageId;";

                sqliteCon.Open();
                var sqlitecmd = new SQLiteCommand(query, sqliteCon);
                sqlitecmd.Parameters.AddWithValue("@imageId", imageId ?? string.Empty);
                using (var reader = sqlitecmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        // A NULL guid column is DBNull, which is not null, so it returns an empty
                        // string rather than null.
                        if (reader.FieldCount > 0 && reader[0] != null)
                            return reader[0].ToString();
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { sqliteCon.Close(); }

            // Reached when no image has that id.
            return null;
        }

        /// <summary>
        /// Collects the state ids linked to an image through the proxy table, as strings. An image
        /// without links yields an empty list.
        /// </summary>
        private List<string> GetIDsFromProxy(string _image_id_int_64)
        {
            List<string> retVal = new List<string>();
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                string query = "SELECT image_history_state_proxy._state_id_int_64 AS ID FROM image_history_state_proxy " +
                    "WHERE _image_id_int_64 = @imageId";
                sqliteCon.Open();
                var sqlitecmd = new SQLiteCommand(query, sqliteCon);
                sqlitecmd.Parameters.AddWithValue("@imageId", _image_id_int_64 ?? string.Empty);
                using (var reader = sqlitecmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        retVal.Add(reader["ID"]?.ToString());
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { sqliteCon.Close(); }

            return retVal;
        }

        /// <summary>
        /// Deletes all proxy links of an image and then the states they pointed to.
        /// </summary>
        public void RemoveAenderungen(string _image_id_int_64)
        {
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                // This must run before the DELETE below, because the proxy rows are the only
                // record of which states belong to this image.
                var listOfStats = GetIDsFromProxy(_image_id_int_64);

                string query = "DELETE FROM image_history_state_proxy " +
                    "WHERE _image_id_int_64 = @imageId ";
                sqliteCon.Open();
                var sqlitecmd = new SQLiteCommand(query, sqliteCon);
                sqlitecmd.Parameters.AddWithValue("@imageId", _image_id_int_64 ?? string.Empty);
                sqlitecmd.ExecuteNonQuery();

                // Each state is deleted by its own command, reusing the now-open connection. An
                // empty list deletes nothing more.
                foreach (var item in listOfStats)
                {
                    string qry = "DELETE FROM img_history_states WHERE _id_int_64 = @stateId";

                    sqlitecmd = new SQLiteCommand(qry, sqliteCon);
                    sqlitecmd.Parameters.AddWithValue("@stateId", item ?? string.Empty);
                    sqlitecmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { sqliteCon.Close(); }
        }

        /// <summary>
        /// Inserts a copy of a state under a new database-assigned id and links it to the image
        /// named in IHSP_IMAGE_ID. The model's own _id_int_64 and IHSP_PROXY_TO_STATE are not used.
        /// </summary>
        public void ImportAenderungen(img_history_statesModel statesModel)
        {
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                string query = "INSERT INTO img_history_states " +
                    "(crop_info_wide_ch, " +
                    "data_wide_ch, " +
                    "guid_wide_ch, " +
                    "hash_wide_ch, " +
                    "image_orientation_int_64, " +
                    "marked_to_delete_bool, " +
                    "name_wide_ch, " +
                    "original_bool) " +
                    "VALUES(" +
                    "@crop, " +
                    "@data, " +
                    "@guid, " +
                    "@hash, " +
                    "@orientation, " +
                    "@markedToDelete, " +
                    "@name, " +
                    "@original)";
                // The new state's id is taken as the highest id in the table right after the
                // insert.
                string maxCreatedID = "SELECT _id_int_64 AS ID FROM img_history_states WHERE _id_int_64 = (SELECT MAX(_id_int_64) FROM img_history_states); ";
                sqliteCon.Open();
                var sqlitecmd = new SQLiteCommand(query, sqliteCon);
                // Null model fields are bound as empty strings, not as NULL.
                sqlitecmd.Parameters.AddWithValue("@crop", statesModel.crop_info_wide_ch ?? string.Empty);
                sqlitecmd.Parameters.AddWithValue("@data", statesModel.data_wide_ch ?? string.Empty);
                sqlitecmd.Parameters.AddWithValue("@guid", statesModel.guid_wide_ch ?? string.Empty);
                sqlitecmd.Parameters.AddWithValue("@hash", statesModel.hash_wide_ch ?? string.Empty);
                sqlitecmd.Parameters.AddWithValue("@orientation", statesModel.image_orientation_int_64 ?? string.Empty);
                sqlitecmd.Parameters.AddWithValue("@markedToDelete", statesModel.marked_to_delete_bool ?? string.Empty);
                sqlitecmd.Parameters.AddWithValue("@name", statesModel.name_wide_ch ?? string.Empty);
                sqlitecmd.Parameters.AddWithValue("@original", statesModel.original_bool ?? string.Empty);
                sqlitecmd.ExecuteNonQuery();
                string id = string.Empty;

                // This runs only after the insert above has executed, so the maximum includes the
                // new row.
                sqlitecmd = new SQLiteCommand(maxCreatedID, sqliteCon);
                using (var reader = sqlitecmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // MAX yields at most one row. If the table were empty, id would stay an
                        // empty string.
                        id = reader["ID"]?.ToString();
                    }
                }

                // The link row must come last, since it needs the state id read above.
                var qry = "INSERT INTO image_history_state_proxy " +
                    "(_image_id_int_64, " +
                    "_state_id_int_64, " +
                    "current) " +
                    "VALUES(" +
                    "@imageId, " +
                    "@stateId, " +
                    "@current)";
                sqlitecmd = new SQLiteCommand(qry, sqliteCon);
                sqlitecmd.Parameters.AddWithValue("@imageId", statesModel.IHSP_IMAGE_ID ?? string.Empty);
                sqlitecmd.Parameters.AddWithValue("@stateId", id ?? string.Empty);
                sqlitecmd.Parameters.AddWithValue("@current", statesModel.IHSP_PROXY_CURRENT ?? string.Empty);
                sqlitecmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { sqliteCon.Close(); }
        }

        #region Volumes

        /// <summary>
        /// Lists each volume recorded in the catalog with its serial number and the drive letter
        /// currently showing that serial on this machine.
        /// </summary>
        public ObservableCollection<LaufwerkeModel> GetVolumes()
        {
            ObservableCollection<LaufwerkeModel> retVal = new ObservableCollection<LaufwerkeModel>();
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                sqliteCon.Open();
                var sqlitecmd = new SQLiteCommand("SELECT volumes.info_wide_ch AS Volume FROM volumes WHERE info_wide_ch IS NOT NULL " +
                    "; ", sqliteCon);
                using (var reader = sqlitecmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The WHERE clause excludes NULL, so GetString never meets DBNull here,
                        // and empty texts are skipped. The local drives are enumerated again for
                        // every volume row. A serial with no matching ready drive gives "?:\".
                        if (!string.IsNullOrEmpty(reader.GetString(0)))
                            retVal.Add(new LaufwerkeModel()
                            {
                                Volume = reader.GetString(0),
                                SerialNumber = VolumeHelper.GetSerialNumberFromVolume(reader.GetString(0)),
                                Drive = VolumeHelper.GetDriveByVolume(VolumeHelper.GetSerialNumberFromVolume(reader.GetString(0)))
                            });
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { sqliteCon.Close(); }

            return retVal;
        }

        /// <summary>
        /// Rewrites every volume row whose text equals the old serial wrapped, replacing it with
        /// the new serial wrapped the same way.
        /// </summary>
        public void SetNewVolumeSerialNumber(string volumeSerialNumber, string oldValue)
        {
            var sqliteCon = new SQLiteConnection(_ConnectionString);

            try
            {
                // For example, serial 1A2B becomes {"VolumeSerialNumber":"1A2B"}. This is the
                // exact text that GetSerialNumberFromVolume strips again.
                volumeSerialNumber = "{\"VolumeSerialNumber\":\"" + volumeSerialNumber + "\"}";
                oldValue = "{\"VolumeSerialNumber\":\"" + oldValue + "\"}";

                sqliteCon.Open();
                // Matching is on the whole text. If no row equals the old value, nothing changes
                // and no error is raised.
                var sqlitecmd = new SQLiteCommand("UPDATE volumes SET info_wide_ch=@newValue WHERE info_wide_ch=@oldValue;", sqliteCon);
                sqlitecmd.Parameters.AddWithValue("@newValue", volumeSerialNumber);
                sqlitecmd.Parameters.AddWithValue("@oldValue", oldValue);
                sqlitecmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { sqliteCon.Close(); }
        }

        #endregion
    }
}
