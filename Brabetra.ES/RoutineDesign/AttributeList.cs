/*
 * Typed XML element that adds nothing to the base element.
 */
namespace Brabetra.ES.RoutineDesign
{
    public class AttributeList : System.Xml.XmlElement
    {
        internal AttributeList(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }
}
