/*
 * Writes one object to an XML file, overwriting any existing file, and reads it back with
 * XmlSerializer for the static type T.
 */
using System.IO;
using System.Xml.Serialization;

namespace Belnonex.Common
{
    public static class Serializer
    {
        public static void Serialize<T>(T value, string filePath)
        {
            string folder = Path.GetDirectoryName(filePath);
            // A bare file name has an empty folder, which CreateDirectory would reject, so it is
            // skipped.
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);

            using (var stream = File.Create(filePath))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }

        public static T Deserialize<T>(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
