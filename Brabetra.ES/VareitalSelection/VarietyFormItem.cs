/*
 * Typed wrappers for the items of a variety-selection form and the dependencies between them, each
 * property reading or writing one string attribute. Absent attributes read as empty strings, and
 * the internal constructors keep creation inside this assembly.
 */
using System.Xml;

namespace Brabetra.ES.VareitalSelection {
    public class VarietyFormItem : XmlElement {
        /// <summary>
        /// The accessor names carry an Item prefix that the attributes lack, so ItemName is stored
        /// as Name and ItemCptName as CptName.
        /// </summary>
        public string ItemName {
            get {return GetAttribute("Name");}
            set {SetAttribute("Name", value);}
        }

        public string ItemDataType {
            get {return GetAttribute("DataType");}
            set {SetAttribute("DataType", value);}
        }

        public string ItemCptName {
            get {return GetAttribute("CptName");}
            set {SetAttribute("CptName", value);}
        }

        public string ItemPropName {
            get {return GetAttribute("PropName");}
            set {SetAttribute("PropName", value);}
        }

        /// <summary>
        /// Search, Required and Display are stored as text; nothing here converts them to flags.
        /// </summary>
        public string ItemSearch {
            get {return GetAttribute("Search");}
            set {SetAttribute("Search", value);}
        }

        public string ItemRequired {
            get {return GetAttribute("Required");}
            set {SetAttribute("Required", value);}
        }

        public string ItemDisplay {
            get {return GetAttribute("Display");}
            set {SetAttribute("Display", value);}
        }

        public string ItemSource {
            get {return GetAttribute("Source");}
            set {SetAttribute("Source", value);}
        }

        internal VarietyFormItem(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class ItemDependency : XmlElement {
        /// <summary>
        /// A dependency names a concept property by CptName and PropName and holds its type and the
        /// Prompt and PromptA texts, all as plain attributes.
        /// </summary>
        public string CptName {
            get {return GetAttribute("CptName");}
            set {SetAttribute("CptName", value);}
        }

        public string PropName {
            get {return GetAttribute("PropName");}
            set {SetAttribute("PropName", value);}
        }

        public string PropType {
            get {return GetAttribute("PropType");}
            set {SetAttribute("PropType", value);}
        }

        public string Prompt {
            get {return GetAttribute("Prompt");}
            set {SetAttribute("Prompt", value);}
        }

        public string PromptA {
            get {return GetAttribute("PromptA");}
            set {SetAttribute("PromptA", value);}
        }

        internal ItemDependency(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }
}
