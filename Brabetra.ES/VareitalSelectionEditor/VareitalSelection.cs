/*
 * Declares two element types deriving from XmlElement that add no members; their internal
 * constructors only forward prefix, local name, namespace URI and owning document to the base.
 */
using System.Xml;
namespace Brabetra.ES.VareitalSelectionEditor
{
    public class Images : XmlElement
    {
        //constructor
        internal Images(string prefix, string lname, string nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }
    
    public class GeneralAttribute : XmlElement
    {
        //constructor
        internal GeneralAttribute(string prefix, string lname, string nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }
}
