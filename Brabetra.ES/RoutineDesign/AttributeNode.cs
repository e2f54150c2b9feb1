/*
 * Typed XML element whose Cpt and Prop properties read and write same-named attributes; a missing
 * attribute reads as an empty string.
 */
using System.Xml;

namespace Brabetra.ES.RoutineDesign
{
    public class AttributeNode : System.Xml.XmlElement
    {
        public string Cpt
        {
            get { return base.GetAttribute("Cpt"); }
            set { base.SetAttribute("Cpt", value); }
        }

        public string Prop
        {
            get { return base.GetAttribute("Prop"); }
            set { base.SetAttribute("Prop", value); }
        }


        internal AttributeNode(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }

    }
}
