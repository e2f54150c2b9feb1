/*
 * Keeps an XML tree of disorders, each holding tuples, each holding causes, and edits it through
 * typed wrapper elements. The document subclass overrides element creation so that Disorder, Tuple
 * and Cause nodes come back as the matching typed classes, whether built by the add methods or
 * parsed from a file. Those classes read and write attributes through their properties. Add,
 * delete, change and select methods find nodes with XPath queries built from escaped literals, and
 * two methods flatten disorders or causes into DataTables. Most methods catch exceptions and
 * report failure as false or null, so callers must check those results.
 */
using System;
using System.Data;
using System.Xml;
namespace Brabetra.ES.ObservationCause
{
    #region Master Class
    /// <summary>
    /// The document itself; disorders are appended beneath its root element, which is Root for a
    /// new instance or whatever root the loaded file has.
    /// </summary>
    public class ObservationsCauses : XmlDocument
    {


        #region Constructors
        public ObservationsCauses()
        {
            // Starts with a single Root element so DocumentElement is not null for the add and
            // select methods that query from it.
            this.LoadXml("<Root/>");
        }
        public ObservationsCauses(string XmlFilePath)
        {
            try//to load existing file
            {
                // With no resolver, loading does not fetch external resources such as a referenced
                // DTD or external entities.
                this.XmlResolver = null;
                this.Load(XmlFilePath);

            }
            catch (Exception ex)
            {
                // The exception is rethrown unchanged, so a missing or malformed file fails the
                // constructor instead of leaving an empty document.
                throw;
            }
        }

        #endregion

        #region Overwriting CreateElement
        public override XmlElement CreateElement(string prefix, string lname, string nsuri)
        {

            // Load and LoadXml build elements through this virtual method, so every element named
            // Disorder, Tuple or Cause in parsed input becomes the typed subclass; this is what
            // lets the casts in the select and delete methods succeed. Only the local name is
            // checked, so prefix and namespace do not matter.
            switch (lname)
            {

                case "Disorder":
                    return new Disorder(prefix, lname, nsuri, this);
                case "Tuple":
                    return new Tuple(prefix, lname, nsuri, this);
                case "Cause":
                    return new Cause(prefix, lname, nsuri, this);
                default:
                    return base.CreateElement(prefix, lname, nsuri);

            }
        }

        #endregion

        #region XPath Helper
        private static string XPathLiteral(string Value)
        {
            // Turns any string into an XPath 1.0 string expression; XPath has no escape character,
            // so the quote style is chosen from the content. A null becomes the empty literal.
            if (Value == null)
                return "\"\"";
            if (!Value.Contains("\""))
                return "\"" + Value + "\"";
            if (!Value.Contains("'"))
                return "'" + Value + "'";
            // Both quote kinds are present, so the value is split at each double quote and
            // rejoined with concat. For a"b'c the Replace gives a", '"', "b'c and the result is
            // concat("a", '"', "b'c"), which evaluates back to the original text.
            return "concat(\"" + Value.Replace("\"", "\", '\"', \"") + "\")";
        }
        #endregion

        #region Adding Functions


        public Disorder AddDisorder(string DisorderName, string DisorderArabicName, string ClassName, string ClassArabicName)
        {
            // The // search covers the whole document, and an entry counts as existing only when
            // both Name and Class match, so the same name under two classes gives two disorders.
            Disorder FindEx = (Disorder)DocumentElement.SelectSingleNode("//Disorder[@Name=" + XPathLiteral(DisorderName) + " and @Class=" + XPathLiteral(ClassName) + "]");
            if (FindEx != null)// disorder is already existing
            {
                // The existing node is returned as is; the Arabic names passed in are not written
                // to it.
                return FindEx;
            }


            Disorder NewDisorder = new Disorder(string.Empty, "Disorder", string.Empty, this);
            NewDisorder.Disorder_Name = DisorderName;
            NewDisorder.Arabic_Name = DisorderArabicName;
            NewDisorder.Class_Name = ClassName;
            NewDisorder.Arabic_ClassName = ClassArabicName;
            this.DocumentElement.AppendChild(NewDisorder);
            return NewDisorder;
        }

        public Tuple AddTuple(Disorder DisorderObject, string Tuple_Concept, string Tuple_Proprty, string Tuple_Operator, string Tuple_Value, string Tuple_Indicator, string Tuple_Prompt, string Tuple_ArabicPrompt)
        {
            try
            {
                // Created under the disorder's own owner document so the append below is allowed.
                // No duplicate check is made, so identical tuples can pile up.
                Tuple NewTuple = new Tuple(string.Empty, "Tuple", string.Empty, DisorderObject.OwnerDocument);
                NewTuple.Tuple_Cpt = Tuple_Concept;
                NewTuple.Tuple_Prop = Tuple_Proprty;
                NewTuple.Tuple_Val = Tuple_Value;
                NewTuple.Tuple_Operator = Tuple_Operator;
                NewTuple.Tuple_Indicator = Tuple_Indicator;
                NewTuple.Tuple_Prompt = Tuple_Prompt;
                NewTuple.Arabic_Prompt = Tuple_ArabicPrompt;
                DisorderObject.AppendChild(NewTuple);
                return NewTuple;
            }
            catch (Exception ex)
            {
                // Any failure, including a null DisorderObject, is reported as a null return
                // instead of an exception.
                return null;
            }
        }


        public Cause AddCause(Tuple TupleObject, string Reason, string ArabicReason)
        {
            try
            {
                // The new cause takes the tuple's owner document and is appended after existing
                // causes, which fixes its position for the index-based methods.
                Cause NewCause = new Cause(string.Empty, "Cause", string.Empty, TupleObject.OwnerDocument);
                NewCause.Reason = Reason;
                NewCause.Arabic_Reason = ArabicReason;
                TupleObject.AppendChild(NewCause);
                return NewCause;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region Deleting Functions

        public bool DeleteDisorder(string DisorderName)
        {
            try
            {
                // Matches on Name alone anywhere in the tree, so when two classes share a name
                // only the first disorder in document order is removed.
                Disorder DisorderNode = (Disorder)DocumentElement.SelectSingleNode("//Disorder[@Name=" + XPathLiteral(DisorderName) + "]");
                if (DisorderNode != null)
                {
                    // RemoveAll clears the node's attributes and its tuples and causes before the
                    // node is detached from its parent.
                    DisorderNode.RemoveAll();
                    DisorderNode.ParentNode.RemoveChild(DisorderNode);
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool DeleteTuple(Disorder DisorderObject, string Tuple_Concept, string Tuple_Proprty, string Tuple_Operator, string Tuple_Value)
        {
            try
            {
                // All four attributes must match exactly; Indicator and the prompts are ignored,
                // and only direct Tuple children of this disorder are searched. The first match in
                // document order is removed.
                Tuple Tup = (Tuple)DisorderObject.SelectSingleNode("Tuple[@Cpt=" + XPathLiteral(Tuple_Concept) + "][@Prop=" + XPathLiteral(Tuple_Proprty) + "][@Operator=" + XPathLiteral(Tuple_Operator) + "][@Val=" + XPathLiteral(Tuple_Value) + "]");
                if (Tup != null)
                {
                    Tup.RemoveAll();
                    Tup.ParentNode.RemoveChild(Tup);
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool DeleteCause(Tuple TupleObject, int Index)
        {
            try
            {
                // Index is zero-based over this tuple's Cause children in document order; removing
                // one shifts every later cause down by one.
                XmlNodeList Causes = TupleObject.SelectNodes("Cause");
                TupleObject.RemoveChild(Causes[Index]);
                return true;
            }
            catch (Exception ex)
            {
                // A lookup or removal that throws, for example with a null tuple, ends here as
                // false.
                return false;
            }
        }

        public bool DeleteCause(Cause CauseObject)
        {
            try
            {
                // A cause with no parent, never appended or already removed, makes this throw and
                // returns false.
                CauseObject.ParentNode.RemoveChild(CauseObject);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region Changing Functions

        public bool ChangeDisorderName(string DisorderOldName, string DisorderNewName)
        {
            try
            {
                // This relative path looks only at direct children of the root, and the first
                // disorder with the old name is renamed whatever its class. The new name is
                // written even if another disorder already carries it.
                Disorder DisorderNode = (Disorder)DocumentElement.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderOldName) + "]");
                if (DisorderNode != null)
                {
                    DisorderNode.Disorder_Name = DisorderNewName;
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool ChangeDisorderArabicName(string DisorderName, string DisorderNewArabicName)
        {
            try
            {
                // Same direct-child, name-only lookup as ChangeDisorderName; returns false when no
                // disorder has that name.
                Disorder DisorderNode = (Disorder)DocumentElement.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderName) + "]");
                if (DisorderNode != null)
                {
                    DisorderNode.Arabic_Name = DisorderNewArabicName;
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool ChangeDisorderClassName(string DisorderName, string DisorderNewClassName)
        {
            try
            {
                // Changing the class can make this disorder match another on the Name and Class
                // pair that AddDisorder uses to detect existing entries.
                Disorder DisorderNode = (Disorder)DocumentElement.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderName) + "]");
                if (DisorderNode != null)
                {
                    DisorderNode.Class_Name = DisorderNewClassName;
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool ChangeDisorderClassArabicName(string DisorderName, string DisorderNewClassArabicName)
        {
            try
            {
                Disorder DisorderNode = (Disorder)DocumentElement.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderName) + "]");
                if (DisorderNode != null)
                {
                    DisorderNode.Arabic_ClassName = DisorderNewClassArabicName;
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public Tuple ChangeTupleFileds(Tuple TupleObject, string NewTuple_Concept, string NewTuple_Proprty, string NewTuple_Operator, string NewTuple_Value)
        {
            try
            {
                // Only these four attributes are rewritten; Indicator and both prompts keep their
                // values. The same object is returned, or null if a setter throws, as with a null
                // TupleObject.
                TupleObject.Tuple_Cpt = NewTuple_Concept;
                TupleObject.Tuple_Prop = NewTuple_Proprty;
                TupleObject.Tuple_Operator = NewTuple_Operator;
                TupleObject.Tuple_Val = NewTuple_Value;
                return TupleObject;//changed successfully
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public Cause ChangeCauseReason(Cause CauseObject, string NewReason)
        {
            try
            {
                // Returns the same cause so calls can be chained; a null CauseObject gives null.
                CauseObject.Reason = NewReason;
                return CauseObject;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public Cause ChangeCauseArabicReason(Cause CauseObject, string ArabicNewReason)
        {
            try
            {
                CauseObject.Arabic_Reason = ArabicNewReason;
                return CauseObject;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public Cause ChangeCauseReason(Tuple TupleObject, int Index, string NewReason)
        {
            try
            {
                // For an index past the end the node list yields null, the cast passes and the
                // property set throws; that and any other failure return null.
                XmlNodeList AllCauses = TupleObject.SelectNodes("Cause");
                ((Cause)AllCauses[Index]).Reason = NewReason;
                return (Cause)AllCauses[Index];
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public Cause ChangeCauseArabicReason(Tuple TupleObject, int Index, string ArabicNewReason)
        {
            try
            {
                // Index rules match the other overload: zero-based over direct Cause children,
                // null on any failure.
                XmlNodeList AllCauses = TupleObject.SelectNodes("Cause");
                ((Cause)AllCauses[Index]).Arabic_Reason = ArabicNewReason;
                return (Cause)AllCauses[Index];
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region Selecting Functions
        public Disorder SelectDisorder(string DisorderName)
        {
            // Searches direct children of the root only, with no exception handling; null when
            // nothing matches. With duplicate names across classes the first in document order
            // wins.
            Disorder FindEx = (Disorder)DocumentElement.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderName) + "]");
            if (FindEx != null)
                return FindEx;
            else return null;


        }
        public Tuple SelectTuple(Disorder DisorderObject, string OldCpt, string OldProp, string OldValue)
        {
            // Operator is not part of this match, so two tuples differing only in operator resolve
            // to the first one.
            Tuple Tup = (Tuple)DisorderObject.SelectSingleNode("Tuple[@Cpt=" + XPathLiteral(OldCpt) + "][@Prop=" + XPathLiteral(OldProp) + "][@Val=" + XPathLiteral(OldValue) + "]");
            if (Tup != null)
                return Tup;
            else return null;
        }
        public Cause SelectCause(Tuple TupleObject, int Index)
        {
            try
            {
                // Uses the same zero-based numbering as DeleteCause and the index-based change
                // methods; a missing cause gives null.
                XmlNodeList AllCauses = TupleObject.SelectNodes("Cause");
                return (Cause)AllCauses[Index];
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region Returning DataTable
        public DataTable ReturnDisorders()
        {

            // Columns added by name default to string, so every value is stored as text.
            DataTable Tab = new DataTable();
            Tab.Columns.Add("Name");
            Tab.Columns.Add("ArabicName");
            Tab.Columns.Add("Class");
            Tab.Columns.Add("ClassArabicName");
            DataRow row;
            XmlNodeList Disorders = DocumentElement.SelectNodes("Disorder");
            foreach (XmlNode disord in Disorders)
            {
                row = Tab.NewRow();

                // Every Disorder must carry all four attributes; a missing one makes the indexer
                // return null and the NullReferenceException propagates, since this method has no
                // catch.
                row[0] = disord.Attributes["Name"].Value;
                row[1] = disord.Attributes["ArabicName"].Value;
                row[2] = disord.Attributes["Class"].Value;
                row[3] = disord.Attributes["ClassArabicName"].Value;
                Tab.Rows.Add(row);
            }
            return Tab;
        }
        /// <summary>
        /// Returns one row per Cause child of the given tuple, in document order.
        /// </summary>
        public DataTable ReturnDisorders(Tuple TupleObject)
        {

            DataTable Tab = new DataTable();
            Tab.Columns.Add("Reason");
            Tab.Columns.Add("ArabicReason");

            DataRow row;
            XmlNodeList Causes = TupleObject.SelectNodes("Cause");
            foreach (XmlNode cause in Causes)
            {
                row = Tab.NewRow();

                row[0] = cause.Attributes["Reason"].Value;
                // The column is named ArabicReason but the source attribute is Arabic_Reason, the
                // name the Cause class writes; both attributes must exist or the lookup throws.
                row[1] = cause.Attributes["Arabic_Reason"].Value;
                Tab.Rows.Add(row);
            }
            return Tab;
        }
        #endregion

    }

    #endregion
}

namespace Brabetra.ES.ObservationCause
{
    #region Disorder Class
    /// <summary>
    /// Typed view of a Disorder element; each property maps to one attribute, and GetAttribute
    /// gives an empty string for a missing attribute rather than null. The internal constructor
    /// limits creation to this assembly, where ObservationsCauses builds these in CreateElement and
    /// AddDisorder.
    /// </summary>
    public class Disorder : XmlElement
    {
        /// <summary>
        /// Together with Class this forms the key AddDisorder uses to find an existing entry.
        /// </summary>
        public string Disorder_Name
        {
            get { return this.GetAttribute("Name"); }
            set { this.SetAttribute("Name", value); }
        }
        public string Arabic_Name
        {
            get { return this.GetAttribute("ArabicName"); }
            set { this.SetAttribute("ArabicName", value); }
        }
        public string Class_Name
        {
            get { return this.GetAttribute("Class"); }
            set { this.SetAttribute("Class", value); }
        }
        public string Arabic_ClassName
        {
            get { return this.GetAttribute("ClassArabicName"); }
            set { this.SetAttribute("ClassArabicName", value); }
        }


        internal Disorder(string prefix, string lname, string nsuri, XmlDocument doc) : base(prefix, lname, nsuri, doc) { }
    }
    #endregion

    #region Tuple Class
    /// <summary>
    /// Inside this namespace the name Tuple resolves to this class rather than System.Tuple, so
    /// code here gets the XML element. Each property maps one-to-one to an attribute.
    /// </summary>
    public class Tuple : XmlElement
    {
        /// <summary>
        /// Cpt, Prop, Operator and Val identify a tuple in DeleteTuple; SelectTuple uses all of
        /// them but Operator.
        /// </summary>
        public string Tuple_Cpt
        {
            get { return this.GetAttribute("Cpt"); }
            set { this.SetAttribute("Cpt", value); }
        }
        public string Tuple_Prop
        {
            get { return this.GetAttribute("Prop"); }
            set { this.SetAttribute("Prop", value); }
        }
        public string Tuple_Operator
        {
            get { return this.GetAttribute("Operator"); }
            set { this.SetAttribute("Operator", value); }
        }
        public string Tuple_Val
        {
            get { return this.GetAttribute("Val"); }
            set { this.SetAttribute("Val", value); }
        }
        /// <summary>
        /// No lookup uses this attribute; it is set when the tuple is created.
        /// </summary>
        public string Tuple_Indicator
        {
            get { return this.GetAttribute("Indicator"); }
            set { this.SetAttribute("Indicator", value); }
        }
        public string Tuple_Prompt
        {
            get { return this.GetAttribute("Prompt"); }
            set { this.SetAttribute("Prompt", value); }
        }
        public string Arabic_Prompt
        {
            get { return this.GetAttribute("ArabicPrompt"); }
            set { this.SetAttribute("ArabicPrompt", value); }
        }

        internal Tuple(string prefix, string lname, string nsuri, XmlDocument doc) : base(prefix, lname, nsuri, doc) { }
    }
    #endregion

    #region Cause Class
    /// <summary>
    /// Typed Cause element with two attributes; causes have no key and are addressed by their
    /// position under the tuple.
    /// </summary>
    public class Cause : XmlElement
    {
        public string Reason
        {
            get { return this.GetAttribute("Reason"); }
            set { this.SetAttribute("Reason", value); }
        }
        /// <summary>
        /// The attribute is spelled Arabic_Reason, and the second ReturnDisorders overload reads
        /// that exact name.
        /// </summary>
        public string Arabic_Reason
        {
            get { return this.GetAttribute("Arabic_Reason"); }
            set { this.SetAttribute("Arabic_Reason", value); }
        }

        internal Cause(string prefix, string lname, string nsuri, XmlDocument doc) : base(prefix, lname, nsuri, doc) { }
    }
    #endregion

}
