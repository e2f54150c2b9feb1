/*
 * Wraps a Variable element that names a concept and a property through its Concept and Prop
 * attributes. Getters return an empty string when the attribute is absent, and setters add or
 * overwrite it. Only code in this assembly can construct one.
 */
using System;
using System.Xml;

namespace Brabetra.ES.RoutineDesign
{
	/// <summary>
	/// Summary description for Variable.
	/// </summary>
    public class Variable : XmlElement
    {
        #region properties

        public string Concept
        {
            get
            {
                return GetAttribute("Concept");
            }
            set
            {
                SetAttribute("Concept", value);
            }
        }

        public string Prop
        {
            get
            {
                return GetAttribute("Prop");
            }
            set
            {
                SetAttribute("Prop", value);
            }
        }

        #endregion properties

        internal Variable(String prefix, String lname, String nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
	}
}
