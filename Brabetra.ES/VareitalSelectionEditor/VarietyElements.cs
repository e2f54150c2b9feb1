/*
 * Typed wrappers for the elements of the variety-selection editor's document: countries and
 * regions with English and Arabic names, conditions, images and files. Each property reads or
 * writes one string attribute, and absent attributes read as empty strings. Regions only gives its
 * container tag a type.
 */
using System.Xml;
namespace Brabetra.ES.VareitalSelectionEditor
{
    public class Country : XmlElement
    {
        /// <summary>
        /// Country_Name and Ar_Country_Name map to the Name and ArabicName attributes; Region below
        /// uses the same pair.
        /// </summary>
        public string Country_Name
        {
            get { return GetAttribute("Name"); }
            set { SetAttribute("Name", value); }
        }
        public string Ar_Country_Name
        {
            get { return GetAttribute("ArabicName"); }
            set { SetAttribute("ArabicName", value); }
        }
        //constructor
        internal Country(string prefix, string lname, string nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }

    public class Regions : XmlElement
    {
        //constructor
        internal Regions(string prefix, string lname, string nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }

    public class Region : XmlElement
    {
        public string Region_Name
        {
            get { return GetAttribute("Name"); }
            set { SetAttribute("Name", value); }
        }
        public string Ar_Region_Name
        {
            get { return GetAttribute("ArabicName"); }
            set { SetAttribute("ArabicName", value); }
        }
        //constructor
        internal Region(string prefix, string lname, string nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }

    public class Condition : XmlElement
    {
        /// <summary>
        /// A condition names its concept and property in Cpt and Prop attributes, spelled
        /// differently from the pest-control Condition's Concept and Property.
        /// </summary>
        public string Cpt
        {
            get { return GetAttribute("Cpt"); }
            set { SetAttribute("Cpt", value); }
        }
        public string Prop
        {
            get { return GetAttribute("Prop"); }
            set { SetAttribute("Prop", value); }
        }
        public string Operator
        {
            get { return GetAttribute("Operator"); }
            set { SetAttribute("Operator", value); }
        }
        /// <summary>
        /// Hides XmlNode.Value, so the attribute is returned only through a Condition-typed
        /// reference; through XmlNode the element's null Value is seen.
        /// </summary>
        public new string Value
        {
            get { return GetAttribute("Value"); }
            set { SetAttribute("Value", value); }
        }
        //constructor
        internal Condition(string prefix, string lname, string nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }

    public class Image : XmlElement
    {
        public string Image_Name
        {
            get { return GetAttribute("Name"); }
            set { SetAttribute("Name", value); }
        }
        //constructor
        internal Image(string prefix, string lname, string nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }

    /// <summary>
    /// Within this namespace the simple name File resolves to this class rather than
    /// System.IO.File.
    /// </summary>
    public class File : XmlElement
    {
        public string File_Name
        {
            get { return GetAttribute("Name"); }
            set { SetAttribute("Name", value); }
        }
        //constructor
        internal File(string prefix, string lname, string nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }
}
