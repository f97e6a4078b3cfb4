/*
 * Holds one language's key/text pairs and parses them from JSON, XML or an older CSV layout. The
 * indexer scans the array in order, so the first entry with a matching key wins. A missing key
 * returns the caller's default, or logs an error and returns the empty marker when there is no
 * default.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace OBTAVEL.Localization
{
    [Serializable]
    public class LocalizationText
    {
        public const string empty = "####";

        /// <summary>
        /// Each entry is serialized as a String element inside the array.
        /// </summary>
        [XmlArrayItem("String")]
        public LocalTextData[] data;

        /// <summary>
        /// An empty defVal counts as no default. For example, this["title", "Menu"] returns "Menu"
        /// when the key is missing, while this["title"] returns "####".
        /// </summary>
        public string this[string key, string defVal = ""]
        {
            get
            {
                for (int i = 0; i < this.data.Length; i++)
                    if (this.data[i].key == key)
                        return this.data[i].text;

                if (string.IsNullOrEmpty(defVal))
                {
                    Debug.LogError("LocalizationManager: Text with key '" + key + "'  does not exist .");
                    return empty;
                }
                
                return defVal;
            }
        }

        /// <summary>
        /// Not part of the serialized data; set by library code after parsing.
        /// </summary>
        [XmlIgnore]
        public Languages.Language loaded_lang { get; internal set; }

        public static bool TryParse(string content, TextFormat format, out LocalizationText result, string lang_key = "")
        {
            switch (format)
            {
                // Both JSON variants are parsed the same way, into an object whose data array
                // holds the entries.
                case TextFormat.JsonSingleRoot:
                case TextFormat.JsonSeveralRoot:
                    result = JsonUtility.FromJson<LocalizationText>(content);
                    return true;

                case TextFormat.XmlSingleRoot:
                case TextFormat.XmlSeveralRoot:
                    // DTD processing is prohibited and no resolver is set, so the document cannot
                    // pull in external entities.
                    var serializer = new XmlSerializer(typeof(LocalizationText));
                    using (var reader = new StringReader(content))
                    using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        result = serializer.Deserialize(xmlReader) as LocalizationText;
                        return true;
                    }


                // The first CSV row must have a column named lang_key, otherwise parsing gives
                // false. Each row's key comes from the "Keys" column, and a missing language cell
                // becomes empty text.
                case TextFormat.Obsolete:
                    var csv_tables = CSVReader.Read(content);
                    var csv_data = new LocalTextData[csv_tables.Count];

                    if (csv_tables[0].ContainsKey(lang_key))
                    {
                        for (int i = 0; i < csv_tables.Count; i++)
                        {
                            csv_data[i] = new LocalTextData
                            {
                                key = csv_tables[i]["Keys"].ToString().Trim(),
                                text = csv_tables[i].TryGetValue(lang_key, out var cell) ? cell.ToString().Trim() : string.Empty
                            };
                        }

                        result = new LocalizationText { data = csv_data };
                        return true;
                    }

                    break;
            }

            result = null;
            return false;
        }
    }
}
