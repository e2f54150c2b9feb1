/*
 * Typed wrappers for the elements of a pest-control document, each exposing its XML attributes as
 * string properties. Every getter reads through GetAttribute, which yields an empty string when
 * the attribute is absent. Every setter adds or overwrites the attribute with no parsing or
 * checks. The constructors are internal and match XmlElement's own, so these objects are created
 * only from within this assembly.
 */
using System;
using System.Xml;

namespace Brabetra.ES.PestControl
{
    /// <summary>
    /// Culturalpractices, Operations, BiologicalControlAgents and PreConditions add nothing to
    /// XmlElement; they only give their tags a distinct type.
    /// </summary>
    public class Culturalpractices : XmlElement {
        internal Culturalpractices(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Operations : XmlElement {
        internal Operations(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class BiologicalControlAgents : XmlElement {
        internal BiologicalControlAgents(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class PreConditions : XmlElement {
        internal PreConditions(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Operation : XmlElement {
        public string Title {
            get {return GetAttribute("Title");}
            set {SetAttribute("Title", value);}
        }

        internal Operation(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Pesticide : XmlElement {
        /// <summary>
        /// The property names differ from the stored attributes: English_Name is kept in Name, and
        /// the Arabic fields in ArabicName and ArabicActiveIngredient.
        /// </summary>
        public string English_Name {
            get {return GetAttribute("Name");}
            set {SetAttribute("Name", value);}
        }

        public string Arabic_Name {
            get {return GetAttribute("ArabicName");}
            set {SetAttribute("ArabicName", value);}
        }

        public string Active_Ingredient {
            get {return GetAttribute("ActiveIngredient");}
            set {SetAttribute("ActiveIngredient", value);}
        }

        public string Arabic_Active_Ingredient {
            get {return GetAttribute("ArabicActiveIngredient");}
            set {SetAttribute("ArabicActiveIngredient", value);}
        }

        /// <summary>
        /// Concentration, rate and interval are free text; no unit or number format is imposed on
        /// them.
        /// </summary>
        public string Concentration {
            get {return GetAttribute("Concentration");}
            set {SetAttribute("Concentration", value);}
        }

        public string RateOfApplication {
            get {return GetAttribute("RateOfApplication");}
            set {SetAttribute("RateOfApplication", value);}
        }

        public string PreHarvestInterval {
            get {return GetAttribute("PreHarvestInterval");}
            set {SetAttribute("PreHarvestInterval", value);}
        }

        public string Notes {
            get {return GetAttribute("Notes");}
            set {SetAttribute("Notes", value);}
        }

        internal Pesticide(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Agent : XmlElement {
        /// <summary>
        /// AgentName maps to the Name attribute, not to the element's tag name.
        /// </summary>
        public string AgentName {
            get {return GetAttribute("Name");}
            set {SetAttribute("Name", value);}
        }

        public string Arabic_Name {
            get {return GetAttribute("ArabicName");}
            set {SetAttribute("ArabicName", value);}
        }

        public string Category_Name {
            get {return GetAttribute("Category");}
            set {SetAttribute("Category", value);}
        }

        public string Arabic_CategoryName {
            get {return GetAttribute("CategoryArabicName");}
            set {SetAttribute("CategoryArabicName", value);}
        }

        internal Agent(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class CulturalOperation : XmlElement {
        /// <summary>
        /// The new modifier hides XmlNode.Name, so code that holds this object as an XmlNode or
        /// XmlElement gets the tag name instead of this attribute.
        /// </summary>
        public new string Name {
            get {return GetAttribute("Name");}
            set {SetAttribute("Name", value);}
        }

        public string Arabic_Name {
            get {return GetAttribute("ArabicName");}
            set {SetAttribute("ArabicName", value);}
        }

        public string Category_Name {
            get {return GetAttribute("Category");}
            set {SetAttribute("Category", value);}
        }

        public string Arabic_CategoryName {
            get {return GetAttribute("CategoryArabicName");}
            set {SetAttribute("CategoryArabicName", value);}
        }

        internal CulturalOperation(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class NodeName : XmlElement {
        /// <summary>
        /// Hides XmlNode.Value, which is null for an element; the text lives in a Value attribute
        /// and is reached only through a NodeName-typed reference.
        /// </summary>
        public new string Value {
            get {return GetAttribute("Value");}
            set {SetAttribute("Value", value);}
        }

        internal NodeName(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Condition : XmlElement {
        /// <summary>
        /// Holds one test as Concept, Property, Operator and Value attributes, with the names
        /// spelled out in full, unlike the Cpt and Prop of the variety editor's Condition.
        /// </summary>
        public string Concept {
            get {return GetAttribute("Concept");}
            set {SetAttribute("Concept", value);}
        }

        public string Property {
            get {return GetAttribute("Property");}
            set {SetAttribute("Property", value);}
        }

        public string Operator {
            get {return GetAttribute("Operator");}
            set {SetAttribute("Operator", value);}
        }

        public new string Value {
            get {return GetAttribute("Value");}
            set {SetAttribute("Value", value);}
        }

        internal Condition(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }
}
