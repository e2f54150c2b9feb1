/*
 * Typed XML element that adds nothing to the base element.
 */
using System.Xml;


namespace Brabetra.ES.RoutineDesign
{
    public class Questions : System.Xml.XmlElement
    {
        internal Questions(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }
}
