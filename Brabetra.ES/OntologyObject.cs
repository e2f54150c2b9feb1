/*
 * Base for ontology elements, which carry their name in the NameL attribute plus optional Arabic
 * name and definition attributes. Renaming through ModeifyName also rewrites the references held
 * elsewhere in the owner document: instance tags and SubConceptOf texts for a concept, and value
 * elements inside instances for a property. Child lookups, deletion and the name lists all key on
 * NameL.
 */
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

        /// <summary>
        /// These setters always return true and accept any string, including an empty one.
        /// </summary>
        public bool SetArabicName(string arabicName) { SetAttribute("ArabicName", arabicName); return true; }
        public string GetArabicName() { return GetAttribute("ArabicName"); }
        public bool SetDefinition(string definition) { SetAttribute("Definition", definition); return true; }
        public string GetDefinition() { return GetAttribute("Definition"); }
        public bool SetArabicDefinition(string definition) { SetAttribute("ArabicDefinition", definition); return true; }
        public string GetArabicDefinition() { return GetAttribute("ArabicDefinition"); }
        public string GetModifcationStatus() { return GetAttribute("ModifcationStatus"); }

        public bool ModeifyName(string newName)
        {
            // The old name is read before anything changes, because the last steps overwrite
            // NameL.
            string oldName = GetAttribute("NameL");
            // The branch is chosen by tag. A CONCEPT renames its instances and parent references,
            // and a PROPERTY with a parent renames its value elements in that concept's instances;
            // any other tag, or a detached property, only gets its own NameL changed.
            if (LocalName == "CONCEPT")
            {
                // instances are elements named after their concept
                RenameChildren(OwnerDocument.DocumentElement, oldName, newName);
                // Only SubConceptOf children of root-level CONCEPT elements are checked, and only
                // exact text matches change, so a concept whose parent was Crop still points at it
                // after Crop becomes Wheat.
                foreach (XmlNode super in OwnerDocument.DocumentElement.SelectNodes("CONCEPT/SubConceptOf"))
                    if (super.InnerText == oldName)
                        super.InnerText = newName;
            }
            else if (LocalName == "PROPERTY" && ParentNode != null)
                // the instances of its concept hold its value in an element named after it
                foreach (XmlNode inst in OwnerDocument.DocumentElement.ChildNodes)
                    if (inst.LocalName == ((XmlElement)ParentNode).GetAttribute("NameL"))
                        RenameChildren(inst, oldName, newName);
            SetAttribute("NameL", newName);
            // ModifcationStatus is set on every rename, even when the new name equals the old one.
            SetAttribute("ModifcationStatus", "Modified");
            return true;
        }

        private void RenameChildren(XmlNode parent, string oldName, string newName)
        {
            // XML tags cannot be renamed in place, so matching children are collected first and
            // then each is replaced by a new element; replacing them while walking ChildNodes
            // would change the live list being enumerated.
            ArrayList children = new ArrayList();
            foreach (XmlNode child in parent.ChildNodes)
                if (child.NodeType == XmlNodeType.Element && child.LocalName == oldName)
                    children.Add(child);
            foreach (XmlElement child in children)
            {
                // Attributes are copied as clones while child nodes are moved. Each AppendChild
                // takes the first child out of the old element, which is what ends the while loop.
                XmlElement renamed = OwnerDocument.CreateElement(newName);
                foreach (XmlAttribute attribute in child.Attributes)
                    renamed.SetAttributeNode((XmlAttribute)attribute.CloneNode(true));
                while (child.HasChildNodes)
                    renamed.AppendChild(child.FirstChild);
                parent.ReplaceChild(renamed, child);
            }
        }

        public bool DelChild(string elementName, string name)
        {
            // Only the first match is removed; false means no child with that tag and NameL
            // exists.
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
            // Any element child with a NameL attribute counts, whatever its tag.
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
            // The sort is ordinal over the joined strings, so equal names fall back to the Arabic
            // name, and "Maize,x" sorts before "Maize2,y" because ',' precedes '2'.
            if (sort)
                pairs.Sort(StringComparer.Ordinal);
            return (string[])pairs.ToArray(typeof(string));
        }
    }
}
