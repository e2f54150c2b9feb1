/*
 * Builds and edits a CONCEPT node of an ontology XML document. Its PROPERTY children hold the
 * concept's properties, and a single SubConceptOf child names its parent concept. Properties are
 * appended directly under the concept and found again by their NameL attribute. Instances are not
 * stored under the concept: CreateInstance builds a separate element named after the concept and
 * appends it to the document root.
 */
using System.Xml;

namespace Brabetra.ES
{
    public class Concept : Brabetra.ES.OntologyObject
    {
       
        public Concept(XmlDocument ontology, string cptName)
            : base(ontology, "CONCEPT", cptName)
        {
        }
        public Concept(XmlDocument ontology, string cptName, string cptArabicName)
            : base(ontology, "CONCEPT", cptName, cptArabicName)
        {
        }
        /// <summary>
        /// Rebuilds a concept from an existing element. Attributes are cloned first, so NameL comes
        /// from e rather than from the empty name passed to the base. Each PROPERTY child is
        /// wrapped in a Property and detached from e. Only the non-property children are left for
        /// the final copy.
        /// </summary>
        public Concept(XmlDocument ontology,XmlElement e)
            : base(ontology, "CONCEPT", "")
        {
            // add attribute
            for (int i = 0; i < e.Attributes.Count; i++)
                SetAttributeNode((XmlAttribute)e.Attributes[i].CloneNode(true));
            // add and remove the properties node
            XmlNodeList props = e.SelectNodes("PROPERTY");
            for (int i = 0; i < props.Count; i++)
            {
                Property p = new Property(this.OwnerDocument, (XmlElement)props[i]);
                this.AppendChild(p);
                e.RemoveChild(props[i]);
            }
            // add other nodes
            for (int i = 0; i < e.ChildNodes.Count; i++)
            {
                // ImportNode makes each copied child belong to this concept's document, which may
                // differ from the document that owns e.
                this.AppendChild(this.OwnerDocument.ImportNode(e.ChildNodes[i].CloneNode(true), true));
            }
        }

        public Property CreateProperty(string propName) 
        {
            Property p = new Property(this.OwnerDocument, propName);
            this.AppendChild(p);
            return p;
        }
        public Property CreateProperty(string propName, string propArabicName)
        {
            Property p = new Property(this.OwnerDocument,propName, propArabicName);
            this.AppendChild(p);
            return p;
        }
        public Property GetProperty(string propName) 
        { 
            // Returns the first PROPERTY child whose NameL equals propName, or null if none
            // matches.
            return (Property)this.SelectSingleNode("PROPERTY[@NameL="+XPathLiteral(propName)+"]"); 
        }
        /// <summary>
        /// Quotes a value as an XPath string literal. A value that contains both quote kinds is
        /// split with concat: a'b"c becomes concat('a',"'",'b"c'). A null value becomes ''.
        /// </summary>
        private static string XPathLiteral(string value)
        {
            if (value == null)
                value = "";
            if (value.IndexOf('\'') < 0)
                return "'" + value + "'";
            if (value.IndexOf('"') < 0)
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }
        /// <summary>
        /// Returns true whatever DelChild does.
        /// </summary>
        public bool DelProperty(string propName)
        {
            DelChild("PROPERTY", propName);
            return true;
        }
        public string[] GetProperties()
        {
            return GetChildern();
        }
        public string[] GetPropertiesPair() 
        {
            return GetChildernPair(true);
        }
        /// <summary>
        /// Keeps at most one SubConceptOf child. The first call creates it with a text node, and
        /// later calls overwrite its text.
        /// </summary>
        public bool SetSuperConcept(string superCptName) 
        {
            XmlNode SubConceptOf = this.SelectSingleNode("SubConceptOf");
            if (SubConceptOf == null) 
            {
                SubConceptOf = this.OwnerDocument.CreateNode(XmlNodeType.Element, "SubConceptOf", "");
                XmlNode textNode = this.OwnerDocument.CreateNode(XmlNodeType.Text, "", "");
                textNode.Value = superCptName;
                SubConceptOf.AppendChild(textNode);
                this.AppendChild(SubConceptOf);
            } 
            else
                SubConceptOf.InnerText = superCptName;
            return true;
        }
        public string GetSuperConcept() 
        {
            XmlNode SubConceptOf = this.SelectSingleNode("SubConceptOf");
            if (SubConceptOf != null)
                return SubConceptOf.InnerText;
            else
                return null;
        }
        /// <summary>
        /// Precondition: this concept must carry a NameL attribute. That value is used as the new
        /// element's tag, so it must be a legal XML name, and every property name must be one too.
        /// </summary>
        public Instance CreateInstance(string instanceName) 
        {
            Instance I = new Instance();

            I.inst = this.OwnerDocument.CreateElement(this.Attributes["NameL"].Value);
            I.inst.SetAttribute("NameL", instanceName);
            
            string[] properties=GetProperties();
            for (int j = 0; j < properties.Length; j++)
            {
                // Each property becomes an empty child element named after that property, ready
                // for values to be filled in later.
                I.inst.AppendChild(this.OwnerDocument.CreateElement(properties[j])); 
            }

            // The instance is attached to the document element, not to this concept.
            this.OwnerDocument.DocumentElement.AppendChild(I.inst);
            return I;
        }

    }
}
