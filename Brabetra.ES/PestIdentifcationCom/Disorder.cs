/*
 * Typed wrappers over XmlElement for pest identification data, where each property reads its value
 * with GetAttribute and writes it with SetAttribute on the same element. Because GetAttribute
 * returns an empty string for a missing attribute, unset properties read as empty rather than
 * null. Disorder also computes the next free rule number from the ID attributes of nodes below it.
 * Every constructor is internal and passes the prefix, local name, namespace and owner document on
 * to XmlElement, so only this assembly can create these elements.
 */
using System;
using System.Xml;

namespace Brabetra.ES.PestIdentifcationCom {
    /// <summary>
    /// Disorder_Name and Class_Name map to the Name and Class attributes, the same ones the import
    /// code sets directly on Disorder elements.
    /// </summary>
    public class Disorder : XmlElement {
        public string Disorder_Name {
            get {return GetAttribute("Name");}
            set {SetAttribute("Name", value);}
	    }
        
        public string Arabic_Name  {
            get {return GetAttribute("ArabicName");}
            set {SetAttribute("ArabicName", value);}
	    }

        public string Class_Name {
            get {return GetAttribute("Class");}
            set {SetAttribute("Class", value);}
	    }

        public string Arabic_ClassName {
            get { return GetAttribute("ClassArabicName"); }
            set { SetAttribute("ClassArabicName", value); }
        }

        /// <summary>
        /// Returns one more than the largest rule number among the nodes selected by path relative
        /// to this element. With IDs Rule3 and rule7 it returns 8, and when nothing is selected it
        /// returns 1.
        /// </summary>
        public int GetNewRuleId(string path) {
            int RuleIndex = 0;
            XmlNodeList rl = this.SelectNodes(path);
            int newId;
            foreach(XmlNode x in rl) {
                // Each selected node needs an ID attribute, and what remains after removing Rule
                // and rule must parse as an int. An ID such as RULE5 throws FormatException, and a
                // missing ID throws NullReferenceException.
                newId = int.Parse((x.Attributes["ID"].Value).Replace("Rule", "").Replace("rule",""));
                // RuleIndex starts at 0, so IDs of zero or below never raise it and the result is
                // at least 1.
                if(newId > RuleIndex) RuleIndex = newId;
            }
            RuleIndex++;
            return RuleIndex;
        }


        /// <summary>
        /// The owner document passed here becomes the new element's OwnerDocument.
        /// </summary>
        internal Disorder(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    /// <summary>
    /// Countries, Images, Questionnaire, PlantParts, Questions, ValidValues and Observations add no
    /// members, so each only gives its element a distinct .NET type.
    /// </summary>
    public class Countries : XmlElement {
        internal Countries(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Country : XmlElement {
	    public String Country_Name
	    {
            get {return GetAttribute("Name");}
            set {SetAttribute("Name", value);}
	    }
        
        public String Arabic_Name
        {
            get {return GetAttribute("ArabicName");}
            set {SetAttribute("ArabicName", value);}
	    }
	        
        internal Country(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    /// <summary>
    /// Rule_ID maps to the ID attribute read by Disorder.GetNewRuleId, so a stored ID must be an
    /// integer, optionally prefixed by Rule or rule, for that method to succeed.
    /// </summary>
    public class Rule : XmlElement {
        public string Rule_ID
	    {
            get {return GetAttribute("ID");}
            set {SetAttribute("ID", value);}
	    }
        public string Rule_Name
	    {
            get {return GetAttribute("Name");}
            set {SetAttribute("Name", value);}
	    }

        public string Certainty {
            get {return GetAttribute("Certainty");}
            set {SetAttribute("Certainty", value);}
	        }

        public string Phase {
            get {return GetAttribute("Phase");}
            set {SetAttribute("Phase", value);} 
	        }

        /// <summary>
        /// GrowsStage is stored under exactly that attribute name, which is separate from the
        /// GrowthStages attribute on PlantPart.
        /// </summary>
        public string GrowsStage {
            get {return GetAttribute("GrowsStage");}
            set {SetAttribute("GrowsStage", value);} 
	        }

        internal Rule(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Images : XmlElement {
        internal Images(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Image : XmlElement {
        public string Image_Name
	    {
            get {return GetAttribute("Name");}
            set {SetAttribute("Name", value);}
	    }

        public string Description
	    {
            get {return GetAttribute("Description");}
            set {SetAttribute("Description", value);}
	        
	    }
	
	        
        internal Image(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }


    /// <summary>
    /// Each Tuple_ property maps to the attribute named after its suffix, such as Tuple_Val to Val,
    /// while Arabic_Prompt maps to ArabicPrompt.
    /// </summary>
    public class Tuple : XmlElement {
        public string Tuple_Cpt
	    {
            get {return GetAttribute("Cpt");}
            set {SetAttribute("Cpt", value);}
	    }

        public string Tuple_Prop
	    {
            get {return GetAttribute("Prop");}
            set {SetAttribute("Prop", value);}
	    }
        public string Tuple_Operator
	    {
            get {return GetAttribute("Operator");}
            set {SetAttribute("Operator", value);}
	    }
        public string Tuple_Val
	    {
            get {return GetAttribute("Val");}
            set {SetAttribute("Val", value);}
	    }
        public string Tuple_Indicator
	    {
            get {return GetAttribute("Indicator");}
            set {SetAttribute("Indicator", value);}
	    }


         public string Tuple_Prompt
	    {
            get {return GetAttribute("Prompt");}
            set {SetAttribute("Prompt", value);}
	        
            }
	
            public string Arabic_Prompt
	    {
            get {return GetAttribute("ArabicPrompt");}
            set {SetAttribute("ArabicPrompt", value);}
	        
	    }
	        
        internal Tuple(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)
        {}
    }

    public class Questionnaire : XmlElement {
        internal Questionnaire(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}

    }

    public class PlantParts : XmlElement {
        internal PlantParts(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class PlantPart : XmlElement {

        public string ConceptName
	    {
            get {return GetAttribute("ConceptName");}
            set {SetAttribute("ConceptName", value);}
	    }
        public string GrowthStages
	    {
            get {return GetAttribute("GrowthStages");}
            set {SetAttribute("GrowthStages", value);}
	    }

        internal PlantPart(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    /// <summary>
    /// PropertyName maps to the Name attribute, not to an attribute called PropertyName.
    /// </summary>
    public class Property : XmlElement {
        public  string PropertyName
	    {
            get {return GetAttribute("Name");}
            set {SetAttribute("Name", value);}
	    }

        public string PrimaryObservation
	    {
            get {return GetAttribute("PrimaryObservation");}
            set {SetAttribute("PrimaryObservation", value);}
	    }
	
        internal Property(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    /// <summary>
    /// Property names match their attribute strings exactly, including ENPrompet and ARPrompet.
    /// Renaming a property leaves the stored XML unchanged, but changing a string would not.
    /// </summary>
    public class Question : XmlElement {
        public string Concept
	    {
            get {return GetAttribute("Concept");}
            set {SetAttribute("Concept", value);}
	    }
        public string Prop
	    {
            get {return GetAttribute("Prop");}
            set {SetAttribute("Prop", value);}
	    }
        public string Type
	    {
            get {return GetAttribute("Type");}
            set {SetAttribute("Type", value);}
	    }

        public string ENPrompet
	    {
            get {return GetAttribute("ENPrompet");}
            set {SetAttribute("ENPrompet", value);}
	    }

        public string ARPrompet
	    {
            get {return GetAttribute("ARPrompet");}
            set {SetAttribute("ARPrompet", value);}
	    }
        internal Question(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Questions : XmlElement {
        internal Questions(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class ValidValue : XmlElement {
        public string ENValue
	    {
            get {return GetAttribute("ENValue");}
            set {SetAttribute("ENValue", value);}
	    }

        public string ARValue
	    {
            get {return GetAttribute("ARValue");}
            set {SetAttribute("ARValue", value);}
	    }
        internal ValidValue(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class ValidValues : XmlElement {
        internal ValidValues(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Group : XmlElement {
        public string GsEnName
	    {
            get {return GetAttribute("GsEnName");}
            set {SetAttribute("GsEnName", value);}
	    }

        public string GsArName
	    {
            get {return GetAttribute("GsArName");}
            set {SetAttribute("GsArName", value);}
        }

        internal Group(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }

    public class Observations : XmlElement {
        internal Observations(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
    }
}
