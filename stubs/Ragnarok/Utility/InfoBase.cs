// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Utility
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml;

    /// <summary>
    /// Information read from "info.xml" in a sub-folder of a data folder (a data contract with no
    /// XML namespace; the root element's name is not checked).
    /// </summary>
    [DataContract(Namespace = "")]
    public class InfoBase
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>The folder the info file was read from.</summary>
        public string DirectoryPath { get; set; }

        /// <summary>One T per sub-folder of dir that holds a readable info.xml; a missing dir gives an empty list.</summary>
        public static List<T> ReadInfoDirectory<T>(string dir)
            where T : InfoBase
        {
            var result = new List<T>();
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return result;
            }
            var serializer = new DataContractSerializer(typeof(T));
            foreach (var sub in Directory.GetDirectories(dir))
            {
                var path = Path.Combine(sub, "info.xml");
                if (!File.Exists(path))
                {
                    continue;
                }
                try
                {
                    using (var reader = XmlReader.Create(path))
                    {
                        var info = (T)serializer.ReadObject(reader, false);
                        info.DirectoryPath = sub;
                        result.Add(info);
                    }
                }
                catch (Exception ex)
                {
                    Log.ErrorException(ex, "{0}: 情報ファイルを読み込めませんでした。", path);
                }
            }
            return result;
        }
    }
}
