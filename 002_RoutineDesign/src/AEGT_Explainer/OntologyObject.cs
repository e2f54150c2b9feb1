using System;
using System.Collections;
using System.Xml;

namespace Brabetra.ES
{
    public class OntologyObject : XmlElement
    {
        public OntologyObject(XmlDocument ontology, string elementName, string name)
            : base("", elementName, "", ontology)
        {
            SetAttribute("NameL", name);
        }
        public OntologyObject(XmlDocument ontology, string elementName, string name, string arabicName)
            : this(ontology, elementName, name)
        {
            SetArabicName(arabicName);
        }

        public bool SetArabicName(string arabicName) { SetAttribute("ArabicName", arabicName); return true; }
        public string GetArabicName() { return GetAttribute("ArabicName"); }
        public bool SetDefinition(string definition) { SetAttribute("Definition", definition); return true; }
        public string GetDefinition() { return GetAttribute("Definition"); }
        public bool SetArabicDefinition(string definition) { SetAttribute("ArabicDefinition", definition); return true; }
        public string GetArabicDefinition() { return GetAttribute("ArabicDefinition"); }
        public string GetModifcationStatus() { return GetAttribute("ModifcationStatus"); }

        public bool ModeifyName(string newName)
        {
            string oldName = GetAttribute("NameL");
            if (LocalName == "CONCEPT")
                foreach (XmlNode super in OwnerDocument.DocumentElement.SelectNodes("CONCEPT/SubConceptOf"))
                    if (super.InnerText == oldName)
                        super.InnerText = newName;
            SetAttribute("NameL", newName);
            SetAttribute("ModifcationStatus", "Modified");
            return true;
        }

        public bool DelChild(string elementName, string name)
        {
            XmlElement child = GetChild(elementName, name);
            if (child == null)
                return false;
            RemoveChild(child);
            return true;
        }

        protected XmlElement GetChild(string elementName, string name)
        {
            foreach (XmlNode child in SelectNodes(elementName))
                if (((XmlElement)child).GetAttribute("NameL") == name)
                    return (XmlElement)child;
            return null;
        }

        /// <summary>The names of the named children (properties of a concept, values of a property).</summary>
        public string[] GetChildern()
        {
            ArrayList names = new ArrayList();
            foreach (XmlNode child in SelectNodes("*[@NameL]"))
                names.Add(((XmlElement)child).GetAttribute("NameL"));
            return (string[])names.ToArray(typeof(string));
        }

        /// <summary>"name,arabicName" of each named child, sorted by name when sort is set.</summary>
        public string[] GetChildernPair(bool sort)
        {
            ArrayList pairs = new ArrayList();
            foreach (XmlNode child in SelectNodes("*[@NameL]"))
                pairs.Add(((XmlElement)child).GetAttribute("NameL") + "," + ((XmlElement)child).GetAttribute("ArabicName"));
            if (sort)
                pairs.Sort(StringComparer.Ordinal);
            return (string[])pairs.ToArray(typeof(string));
        }
    }
}
