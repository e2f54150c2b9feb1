/*
 * Loads and edits an ontology kept as one XML document whose root holds CONCEPT elements, each
 * with PROPERTY children, next to instance elements named after their concept. Loading sends
 * CONCEPT and PROPERTY tags through the CreateElement override, so they come back as Concept and
 * Property objects that the lookups then cast to. A concept's parent is the text of its
 * SubConceptOf child. Concepts without one, or with empty text, are roots, and the name queries
 * all go through SelectNames.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Xml;

namespace Brabetra.ES
{
    public class Ontology : XmlDocument
    {
        public Ontology()
        {
        }
        public Ontology(string fileName)
        {
            Load(fileName);
        }

        /// <summary>
        /// XmlDocument's loader calls this overload for each element it reads, so only unprefixed,
        /// un-namespaced CONCEPT and PROPERTY tags become typed objects; any other tag falls back
        /// to a plain XmlElement.
        /// </summary>
        public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
        {
            XmlElement e = null;
            if (prefix == "" && namespaceURI == "" && localName == "CONCEPT")
                e = new Concept(this, "");
            else if (prefix == "" && namespaceURI == "" && localName == "PROPERTY")
                e = new Property(this, "");
            if (e == null)
                return base.CreateElement(prefix, localName, namespaceURI);
            // the reader sets the element's own attributes
            e.RemoveAttribute("NameL");
            return e;
        }

        public Concept CreateConcept(string cptName)
        {
            Concept cpt = new Concept(this, cptName);
            DocumentElement.AppendChild(cpt);
            return cpt;
        }

        public Concept GetConcept(string cptName)
        {
            // Linear scan over the root's CONCEPT children that returns the first whose NameL
            // matches exactly, or null; the cast relies on the element having come from
            // CreateElement or CreateConcept.
            foreach (XmlNode cpt in DocumentElement.SelectNodes("CONCEPT"))
                if (((XmlElement)cpt).GetAttribute("NameL") == cptName)
                    return (Concept)cpt;
            return null;
        }

        public string[] GetConcepts()
        {
            return SelectNames("CONCEPT", null);
        }

        /// <summary>Concepts whose SubConceptOf is empty.</summary>
        public StringCollection GetRootConcepts()
        {
            StringCollection roots = new StringCollection();
            roots.AddRange(SelectNames("CONCEPT", ""));
            return roots;
        }

        public string[] GetChildConcepts(string cptName)
        {
            return SelectNames("CONCEPT", cptName);
        }

        /// <summary>Deletes the concept with its properties and instances; its sub-concepts become roots.</summary>
        public bool DelConcept(string cptName)
        {
            Concept cpt = GetConcept(cptName);
            if (cpt == null)
                return false;
            // Children are re-parented before the concept is removed, while the name lookups can
            // still find them; properties leave with the concept element itself.
            foreach (string child in GetChildConcepts(cptName))
                GetConcept(child).SetSuperConcept("");
            foreach (Instance inst in GetInstances(cptName))
                DocumentElement.RemoveChild(inst.inst);
            DocumentElement.RemoveChild(cpt);
            return true;
        }

        public Instance GetInstance(string cptName, string instanceName)
        {
            foreach (Instance inst in GetInstances(cptName))
                if (inst.inst.GetAttribute("NameL") == instanceName)
                    return inst;
            return null;
        }

        private ArrayList GetInstances(string cptName)
        {
            ArrayList list = new ArrayList();
            // Any element child of the root whose tag equals the concept name counts as an
            // instance, and each one is wrapped in a new Instance.
            foreach (XmlNode node in DocumentElement.ChildNodes)
                if (node.NodeType == XmlNodeType.Element && node.LocalName == cptName)
                    list.Add(new Instance((XmlElement)node));
            return list;
        }

        private string[] SelectNames(string elementName, string superConcept)
        {
            ArrayList names = new ArrayList();
            foreach (XmlNode node in DocumentElement.SelectNodes(elementName))
            {
                XmlNode super = node.SelectSingleNode("SubConceptOf");
                // A null superConcept disables the filter, and a missing SubConceptOf counts as
                // "". For a concept whose SubConceptOf is Crop, passing "Crop" selects it and
                // passing "" does not.
                if (superConcept == null || (super == null ? "" : super.InnerText) == superConcept)
                    names.Add(((XmlElement)node).GetAttribute("NameL"));
            }
            return (string[])names.ToArray(typeof(string));
        }
    }
}
