/*
 * One localized string entry, with its key and text serialized as XML attributes.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace OBTAVEL.Localization
{
    [System.Serializable]
    public class LocalTextData
    {
        [XmlAttribute]
        public string key;
        [XmlAttribute]
        public string text;
    }
}
