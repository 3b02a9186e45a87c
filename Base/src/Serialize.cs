/*
 * Converts objects to and from XML with XmlSerializer, either as strings through the extension
 * methods or as files. GetLongFilename builds file paths for the file helpers, in the
 * application's base folder.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Base
{
    public static class Serialize
    {
        /// <summary>
        /// Returns object, so the caller must cast the result to T. Invalid XML makes XmlSerializer
        /// throw, and the exception is passed on unchanged.
        /// </summary>
        public static object DeserializeObject<T>(this string toDeserialize)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                System.IO.StringReader textReader = new System.IO.StringReader(toDeserialize);
                return xmlSerializer.Deserialize(textReader);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The serializer is built for the static type T, not the runtime type of the value.
        /// </summary>
        public static string SerializeObject<T>(this T toSerialize)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                System.IO.StringWriter textWriter = new System.IO.StringWriter();
                xmlSerializer.Serialize(textWriter, toSerialize);
                return textWriter.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// StreamWriter creates the file or overwrites it.
        /// </summary>
        public static void SerializeObjectToXML<T>(T item, string FilePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (StreamWriter fileWriter = new StreamWriter(FilePath))
            {
                serializer.Serialize(fileWriter, item);
            }
        }

        /// <summary>
        /// A missing file or XML that does not match T throws to the caller.
        /// </summary>
        public static T SerializeObjectFromXML<T>(string FilePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (StreamReader fileReader = new StreamReader(FilePath))
            {
                return (T)serializer.Deserialize(fileReader);
            }
        }

        public static string GetLongFilename(string filename)
        {
            // For example, "settings" becomes settings.xml in the application's base directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"{filename}.xml");
        }
    }
}
