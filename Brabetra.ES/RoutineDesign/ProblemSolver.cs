/*
 * Typed XML element whose name attributes are exposed as properties. GetSpecialList returns its
 * first Special child, or null when there is none.
 */
using System.Xml;

namespace Brabetra.ES.RoutineDesign
{
    public class ProblemSolver : System.Xml.XmlElement
    {


        public string PS_Name
        {
            get { return base.GetAttribute("Name"); }
            set { base.SetAttribute("Name", value); }
        }

        public string Arabic_Name
        {
            get { return base.GetAttribute("ArabicName"); }
            set { base.SetAttribute("ArabicName", value); }
        }



        internal ProblemSolver(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }

        public Special GetSpecialList()
        {
            return (Special)(this.SelectSingleNode("Special"));

        }
    }
}
