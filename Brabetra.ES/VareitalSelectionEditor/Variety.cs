using System;
using System.Xml;

namespace Brabetra.ES.VareitalSelectionEditor
{
    /// <summary>
    /// State is kept as attributes on this element, so edits travel with the owning XmlDocument.
    /// </summary>
    public class Variety : XmlElement
    {
       
         /// <summary>
         /// Backed by the "Name" attribute; when it is absent, reads return an empty string rather
         /// than null.
         /// </summary>
         public String Variety_Name
        {
            get { return GetAttribute("Name"); }
            set {  SetAttribute("Name",value); }

        }
        /// <summary>
        /// Backed by the "ArabicName" attribute, with the same empty-string read when absent.
        /// </summary>
        public String Ar_Variety_Name
        {
            get { return GetAttribute("ArabicName"); }
            set {  SetAttribute("ArabicName",value); }

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="prefix">Namespace Prefex</param>
        /// <param name="lname">local name property</param>
        /// <param name="nsuri">the Namespace URI property</param>
        /// <param name="doc">The document that owns this node</param>

        internal Variety(string prefix, String lname, String nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
      
        }
       
   }

}
