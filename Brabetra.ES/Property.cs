/*
 * A PROPERTY element of the ontology whose type, prompts and limits are string attributes and
 * whose allowed values are VALUE children keyed by NameL. The value methods build on
 * OntologyObject's child helpers and refuse duplicate names on add and rename.
 */
using System;
using System.Xml;

namespace Brabetra.ES
{
    public class Property : Brabetra.ES.OntologyObject
    {
        public Property(XmlDocument ontology, string propName)
            : base(ontology, "PROPERTY", propName)
        {
        }
        public Property(XmlDocument ontology, string propName, string propArabicName)
            : base(ontology, "PROPERTY", propName, propArabicName)
        {
        }
        public Property(XmlDocument ontology, XmlElement e)
            : base(ontology, "PROPERTY", "")
        {
            // Attributes and children of the source element are imported into this document, and
            // an imported NameL replaces the empty name the base constructor set. ImportNode
            // copies, so the source keeps its children and the indexes stay valid.
            for (int i = 0; i < e.Attributes.Count; i++)
                SetAttributeNode((XmlAttribute)ontology.ImportNode(e.Attributes[i], true));
            for (int i = 0; i < e.ChildNodes.Count; i++)
                AppendChild(ontology.ImportNode(e.ChildNodes[i], true));
        }

        public string Type
        {
            get { return GetAttribute("Type"); }
            set { SetAttribute("Type", value); }
        }

        public bool SetPrompt(string prompt) { SetAttribute("Prompt", prompt); return true; }
        public string GetPrompt() { return GetAttribute("Prompt"); }
        public bool SetArabicPrompt(string prompt) { SetAttribute("ArabicPrompt", prompt); return true; }
        public string GetArabicPrompt() { return GetAttribute("ArabicPrompt"); }
        public bool SetUpperLimit(string limit) { SetAttribute("UpperLimit", limit); return true; }
        public string GetUpperLimit() { return GetAttribute("UpperLimit"); }
        public bool SetLowerLimit(string limit) { SetAttribute("LowerLimit", limit); return true; }
        public string GetLowerLimit() { return GetAttribute("LowerLimit"); }

        public bool AddValue(string value)
        {
            // Names compare exactly and case-sensitively, so adding Wheat twice fails while wheat
            // is a new value.
            if (GetValue(value) != null)
                return false;
            XmlElement v = OwnerDocument.CreateElement("VALUE");
            v.SetAttribute("NameL", value);
            AppendChild(v);
            return true;
        }
        public bool AddValue(string value, string arabicValue)
        {
            // The Arabic name is written only when the value was actually added; a duplicate
            // leaves the existing Arabic name untouched.
            if (!AddValue(value))
                return false;
            GetValue(value).SetAttribute("ArabicName", arabicValue);
            return true;
        }
        public string[] GetValues(bool sort)
        {
            // GetChildern returns every named child, not only VALUE elements, and the sort is
            // ordinal.
            string[] values = GetChildern();
            if (sort)
                Array.Sort(values, StringComparer.Ordinal);
            return values;
        }
        public string[] GetValuesPair(bool sort)
        {
            return GetChildernPair(sort);
        }
        public bool DelValue(string value)
        {
            return DelChild("VALUE", value);
        }
        public bool ModifyValue(string value, string newValue)
        {
            XmlElement v = GetValue(value);
            // Renaming a value to its own name succeeds. Renaming A to B fails when A is missing
            // or B already exists.
            if (v == null || (value != newValue && GetValue(newValue) != null))
                return false;
            v.SetAttribute("NameL", newValue);
            return true;
        }
        public bool ModifyValue(string value, string newValue, string newArabicValue)
        {
            if (!ModifyValue(value, newValue))
                return false;
            // After the rename, the value is found under its new name.
            GetValue(newValue).SetAttribute("ArabicName", newArabicValue);
            return true;
        }
        public string GetValueInAr(string value)
        {
            XmlElement v = GetValue(value);
            // Null means there is no such value; an existing value without an Arabic name gives an
            // empty string.
            return v == null ? null : v.GetAttribute("ArabicName");
        }

        private XmlElement GetValue(string value)
        {
            return GetChild("VALUE", value);
        }
    }
}
