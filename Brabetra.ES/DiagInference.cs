/*
 * Narrows an XML rule base of disorders toward a diagnosis and ranks suspected disorders by
 * certainty. Rules sit under Disorder nodes and hold Observations/Tuple entries with Cpt, Prop and
 * Val attributes, some also with an Operator. Observations arrive as DataTables with Concept, Prop
 * and Value columns. The methods build XPath strings from those rows and select matching rules,
 * then either remove nodes from the document in place or gather the hits into DataTables keyed by
 * disorder name, keeping each disorder's highest certainty and a comma list of matched rules. A
 * rule's certainty is 1 minus its Certainty attribute times its count of observation children, so
 * Certainty 0.1 with three tuples gives 0.7.
 */
using System.Xml;
using System.Xml.Xsl;
using System;
using System.Data;
using System.Collections;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using Brabetra.ES.PestIdentifcationCom;
using Rule = Brabetra.ES.PestIdentifcationCom.Rule;
using Group = Brabetra.ES.PestIdentifcationCom.Group;

namespace Brabetra.ES
{
    /// <summary>
    /// Holds only static members, so callers use it without an instance and it keeps no state
    /// between calls.
    /// </summary>
    public class DiagInference
    {
        public DiagInference() { }


        /// <summary>
        /// Deletes from the document every Tuple directly under any Rule whose Cpt, Prop and Val
        /// equal columns 0, 1 and 2 of the row, in that order. The same document object is changed
        /// and returned.
        /// </summary>
        public static XmlDocument RemoveNodes(XmlDocument XmlRules, DataRow dr)
        {
            // Values are placed inside single-quoted XPath literals, so the row's first three
            // columns must be in Cpt, Prop, Val order to match.
            string XmlPathToPreSymptomMeasins = "//Rule/Tuple[@Cpt='" + dr[0].ToString() + "' and @Prop='" + dr[1].ToString() + "' and @Val='" +
               dr[2].ToString() + "']";
            XmlNodeList preSymListMeasNodes = XmlRules.SelectNodes(XmlPathToPreSymptomMeasins);
            // SelectNodes returns a snapshot list, so each node can be detached from its parent
            // while the loop walks the list.
            foreach (XmlNode dellNode in preSymListMeasNodes)
            {
                XmlNode delParentNode = dellNode.ParentNode;
                delParentNode.RemoveChild(dellNode);
            }
            return XmlRules;
        }


        /// <summary>
        /// Turns a rule filter into its negation and deletes every rule it then selects, leaving
        /// only rules that satisfied the original predicate. Index 16 is the position just after
        /// "//Disorder/Rule[", which is 16 characters long, so the filter must start with that
        /// prefix and end with "]", as GetFillterString's output does.
        /// </summary>
        public static XmlDocument AbductAll(XmlDocument XmlRules, string FilterStr)
        {
            // For example "//Disorder/Rule[X]" becomes "//Disorder/Rule[not(X]", and the next step
            // closes it as "//Disorder/Rule[not(X)]".
            FilterStr = FilterStr.Insert(16, "not(");
            FilterStr = FilterStr.Insert(FilterStr.Length - 1, ")");
            XmlNodeList foundNode = XmlRules.SelectNodes(FilterStr);
            for (int i = 0; i < foundNode.Count; i++)
            {
                XmlNode delParentNode = foundNode[i].ParentNode;
                delParentNode.RemoveChild(foundNode[i]);
            }
            return XmlRules;
        }


        /// <summary>
        /// Removes observation tuples under //Disorder/Rule/Observations that match any row of the
        /// table, so already-answered observations drop out of the rules. An empty table returns
        /// the document untouched; without that check, trimming three characters would cut the
        /// "Tuple[" prefix and yield a malformed path.
        /// </summary>
        public static XmlDocument RemoveNodes(XmlDocument XmlRules, DataTable ObservationsDataTable)
        {
            if (ObservationsDataTable.Rows.Count == 0)
                return XmlRules;
            string XmlPathToPreObservations = "Tuple[";
            // Each row adds "(@Cpt="c" and @Prop="p" and @Val="v") or ", joining all rows as
            // alternatives inside one predicate.
            for (int i = 0; i < ObservationsDataTable.Rows.Count; i++)
            {
                XmlPathToPreObservations += "(@Cpt=\"" + ObservationsDataTable.Rows[i]["Concept"].ToString() +
                    "\" and @Prop=\"" + ObservationsDataTable.Rows[i]["Prop"] + "\"and @Val=\"" + ObservationsDataTable.Rows[i]["Value"] + "\") or ";
            }
            // Strips the trailing "or " left by the last row, so two rows give Tuple[(...) or
            // (...) ].
            XmlPathToPreObservations = XmlPathToPreObservations.Remove(XmlPathToPreObservations.Length - 3, 3);
            XmlPathToPreObservations += "]";
            XmlNodeList JustObservationNodes = XmlRules.SelectNodes("//Disorder/Rule/Observations/" + XmlPathToPreObservations);
            foreach (XmlNode dellJustObservNode in JustObservationNodes)
            {
                XmlNode delParentNode = dellJustObservNode.ParentNode;
                delParentNode.RemoveChild(dellJustObservNode);
            }
            return XmlRules;
        }
        public static string GetFillterString(string GrowthStage, DataTable PrimaryObservation)
        {
            string FilterString = "//Disorder/Rule[(contains(@GrowsStage,\"" + GrowthStage + "\")) and (";
            for (int i = 0; i < PrimaryObservation.Rows.Count; i++)
            {
                FilterString += "(Observations/Tuple[@Cpt=\"" + PrimaryObservation.Rows[i]["Concept"].ToString() +
                    "\" and @Prop=\"" + PrimaryObservation.Rows[i]["Prop"] + "\" and @Val=\"" + PrimaryObservation.Rows[i]["Value"] + "\"]) or ";
            }
            // Removes the trailing "or " after the last alternative before the grouping is closed
            // with ")]".
            FilterString = FilterString.Remove(FilterString.Length - 3, 3);
            FilterString += ")]";
            return FilterString;
        }

        /// <summary>
        /// Finds disorders suggested by the primary observations in two passes. It first gathers
        /// rules for the growth stage that mention any observed concept and property regardless of
        /// value. It then keeps a rule when at least one of its tuples is satisfied by the observed
        /// value under the tuple's Operator. The result has one row per disorder with the best
        /// certainty, a comma list of matched rule IDs, the ArabicName of the parent and the stage
        /// tag "PrimaryObservation".
        /// </summary>
        public static DataTable GetPrimaryObservationDisorder(PestIdentifcation PIDisorderRules, string GrowthStage, DataTable PrimaryObsevation)
        {
            DataTable DisorderDT = new DataTable();
            ArrayList NodesArray = new ArrayList();
            for (int i = 0; i < PrimaryObsevation.Rows.Count; i++)
            {
                XmlNodeList subNodeList = PIDisorderRules.SelectNodes("//Disorder/Rule[(contains(@GrowsStage,\"" + GrowthStage + "\")) and (" +
                    "Observations/Tuple[@Cpt=\"" + PrimaryObsevation.Rows[i]["Concept"].ToString() +
                    "\" and @Prop=\"" + PrimaryObsevation.Rows[i]["Prop"] + "\"]) ]");
                // A rule can be reached through several observations, so it is added only once,
                // identified by its ID together with its parent disorder's Name.
                foreach (Object node in subNodeList)
                {
                    XmlNode TempNode = (XmlNode)node;

                    if (!IfNodeExist(TempNode, NodesArray))
                        NodesArray.Add(TempNode);
                }

            }
            //EXcluding rules
            ArrayList ValidRules = new ArrayList();
            for (int i = 0; i < NodesArray.Count; i++)
            {
                XmlNode TempSubNode = (XmlNode)NodesArray[i];
                // Every tuple of a candidate rule is read here, including those about concepts
                // that were not observed; those get an empty value and are skipped below.
                XmlNodeList nodeList = TempSubNode.SelectNodes("Observations/Tuple");
                foreach (XmlNode subNode in nodeList)
                {
                    string Cpt, Prop, Val, Operator, PrimaryVal;
                    Cpt = subNode.Attributes["Cpt"].Value;
                    Prop = subNode.Attributes["Prop"].Value;
                    Val = subNode.Attributes["Val"].Value;
                    // Every tuple reached here must carry Cpt, Prop, Val and Operator attributes;
                    // a missing one makes the indexer return null and the Value read throws.
                    Operator = subNode.Attributes["Operator"].Value;
                    PrimaryVal = GetConceptPropertyValue(Cpt, Prop, PrimaryObsevation);
                    // No observation exists for this concept and property, so this tuple can
                    // neither accept nor reject the rule.
                    if (PrimaryVal == "") continue;
                    // The first satisfied tuple accepts the rule and the break stops checking its
                    // other tuples, so each rule is added to ValidRules at most once. Operators
                    // outside the listed set never accept a rule.
                    if (Operator == "=")
                    {
                        if (Val == PrimaryVal) { ValidRules.Add(NodesArray[i]); break; }
                    }
                    else if (Operator == "==")
                    {
                        if (Val == PrimaryVal) { ValidRules.Add(NodesArray[i]); break; }
                    }
                    else if (Operator == "!=")
                    {
                        if (Val != PrimaryVal) { ValidRules.Add(NodesArray[i]); break; }
                    }
                    else if (Operator == "~=")
                    {
                        if (Val != PrimaryVal) { ValidRules.Add(NodesArray[i]); break; }
                    }
                    else if (Operator == "<")
                    {
                        // Non-integer values make int.Parse throw; the empty catch then treats
                        // this tuple as not satisfied and moves on to the rule's next tuple.
                        try
                        {

                            if (int.Parse(Val) > int.Parse(PrimaryVal)) { ValidRules.Add(NodesArray[i]); break; }
                        }
                        catch (Exception ex) { }
                    }
                    else if (Operator == ">")
                    {
                        try
                        {

                            if (int.Parse(Val) < int.Parse(PrimaryVal)) { ValidRules.Add(NodesArray[i]); break; }
                        }
                        catch (Exception ex) { }
                    }
                    else if (Operator == ">=")
                    {
                        try
                        {

                            if (!(int.Parse(Val) > int.Parse(PrimaryVal))) { ValidRules.Add(NodesArray[i]); break; }
                        }
                        catch (Exception ex) { }
                    }
                    else if (Operator == "<=")
                    {
                        try
                        {

                            if (!(int.Parse(Val) < int.Parse(PrimaryVal))) { ValidRules.Add(NodesArray[i]); break; }
                        }
                        catch (Exception ex) { }
                    }
                }
            }
            // All five columns are untyped strings, so certainty is stored as text and AddRuleName
            // converts it back to double to compare.
            DisorderDT.Columns.Add("DisorderName");
            DisorderDT.Columns.Add("CertiantyValue");
            DisorderDT.Columns.Add("MatchedRules");
            DisorderDT.Columns.Add("DisorderArabicName");
            DisorderDT.Columns.Add("ValueStage");
            for (int i = 0; i < ValidRules.Count; i++)
            {
                string ParentName = ((XmlNode)ValidRules[i]).ParentNode.Attributes["Name"].Value;
                DataRow dr = DisorderDT.NewRow();
                double sCertianty = 0;
                // A rule with no Observations child keeps certainty 0; otherwise three tuples with
                // Certainty 0.2 give 1 - 0.6 = 0.4.
                XmlNode certObsNode = ((XmlNode)ValidRules[i]).SelectSingleNode("Observations");
                if (certObsNode != null)
                {
                    sCertianty = 1 - Convert.ToDouble(((XmlNode)ValidRules[i]).Attributes["Certainty"].Value) * certObsNode.ChildNodes.Count;
                }
                // The first accepted rule of a disorder creates its row; later rules of the same
                // disorder only raise its certainty and extend its rule list.
                if (!IfDisorderExist(ParentName, DisorderDT))
                {
                    dr["DisorderName"] = ParentName;
                    dr["CertiantyValue"] = sCertianty;
                    dr["MatchedRules"] = ((XmlNode)ValidRules[i]).Attributes["ID"].Value;
                    dr["DisorderArabicName"] = ((XmlNode)ValidRules[i]).ParentNode.Attributes["ArabicName"].Value;
                    dr["ValueStage"] = "PrimaryObservation";
                    DisorderDT.Rows.Add(dr);
                }
                else
                {
                    DisorderDT = AddRuleName(ParentName, ((XmlNode)ValidRules[i]).Attributes["ID"].Value, DisorderDT, sCertianty);
                }
            }
            return DisorderDT;
        }

        /// <summary>
        /// Updates the row whose DisorderName matches: raises CertiantyValue when the new certainty
        /// is higher and appends the rule ID unless it is already listed. When no row matches, the
        /// table comes back unchanged.
        /// </summary>
        private static DataTable AddRuleName(string Disordername, string RuleName, DataTable DisorderDT, double Certianty)
        {
            for (int i = 0; i < DisorderDT.Rows.Count; i++)
            {
                if (DisorderDT.Rows[i]["DisorderName"].ToString() == Disordername)
                {
                    if (Convert.ToDouble(DisorderDT.Rows[i]["CertiantyValue"].ToString()) < Certianty)
                        DisorderDT.Rows[i]["CertiantyValue"] = Certianty;
                    // Both sides are wrapped in commas so that "R1" is not seen as present inside
                    // "R12,R3".
                    if (!("," + DisorderDT.Rows[i]["MatchedRules"].ToString() + ",").Contains("," + RuleName + ","))
                        DisorderDT.Rows[i]["MatchedRules"] = DisorderDT.Rows[i]["MatchedRules"].ToString() + "," + RuleName;
                    return DisorderDT;
                }

            }
            return DisorderDT;
        }
        /// <summary>
        /// Linear scan by DisorderName, because this table has no primary key to search on.
        /// </summary>
        private static Boolean IfDisorderExist(string DisorderName, DataTable DisorderDT)
        {
            for (int i = 0; i < DisorderDT.Rows.Count; i++)
            {
                if (DisorderDT.Rows[i]["DisorderName"].ToString() == DisorderName)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the Value of the first row whose Concept and Prop equal the given pair, or an
        /// empty string when none does; the caller treats the empty result as "not observed".
        /// </summary>
        private static string GetConceptPropertyValue(string ConceptStr, string PropertyStr, DataTable PrimaryObservations)
        {
            for (int i = 0; i < PrimaryObservations.Rows.Count; i++)
            {
                if (PrimaryObservations.Rows[i]["Concept"].ToString() == ConceptStr && PrimaryObservations.Rows[i]["Prop"].ToString() == PropertyStr)
                    return PrimaryObservations.Rows[i]["Value"].ToString();
            }
            return "";
        }
        /// <summary>
        /// Two rule nodes count as the same when both their ID and their parent's Name agree, since
        /// rule IDs are only compared within a disorder.
        /// </summary>
        private static bool IfNodeExist(XmlNode RuleNode, ArrayList RulesArray)
        {
            for (int i = 0; i < RulesArray.Count; i++)
            {
                if (((XmlNode)RulesArray[i]).Attributes["ID"].Value == RuleNode.Attributes["ID"].Value &&
                    ((XmlNode)RulesArray[i]).ParentNode.Attributes["Name"].Value == RuleNode.ParentNode.Attributes["Name"].Value)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Builds a table of every rule with columns DisorderName, ID and Certainty filled by
        /// XMLHelper.xml2Table, then replaces each Certainty with 1 minus that value times the
        /// rule's observation count.
        /// </summary>
        public static DataTable GetDisordersWCertianty(PestIdentifcation PIDisorderRules)
        {
            DataTable dt0 = XMLHelper.xml2Table(PIDisorderRules, "//Disorder/Rule", "DisorderName,ID,Certainty", "Name,ID,Certainty");
            for (int i = 0; i < dt0.Rows.Count; i++)
            {
                // Relocates the rule node by its ID and Name attributes; a row whose lookup finds
                // nothing is left as read.
                XmlNode foundDisorderNode = PIDisorderRules.SelectSingleNode("//Disorder/Rule[@ID=\"" + dt0.Rows[i]["ID"].ToString() + "\"][@Name=\"" + dt0.Rows[i]["DisorderName"].ToString() + "\"]");
                if (foundDisorderNode != null)
                {
                    Rule rule = PIDisorderRules.SelectRule(PIDisorderRules.SelectDisorder(foundDisorderNode.ParentNode.Attributes["Name"].Value), foundDisorderNode.Attributes["ID"].Value);
                    Observations Observations = PIDisorderRules.SelectObservations(rule);
                    if (rule != null)
                    {
                        // For example Certainty 0.15 with four observations rescales to 1 - 0.6 =
                        // 0.4, stored back as a string.
                        double rascale = (1 - ((double.Parse(dt0.Rows[i]["Certainty"].ToString()) * Observations.ChildNodes.Count)));
                        dt0.Rows[i]["Certainty"] = rascale.ToString();
                    }

                    dt0.Rows[i]["DisorderName"] = rule.ParentNode.Attributes["Name"].Value;
                }
            }

            return dt0;
        }

        /// <summary>
        /// Produces one row per disorder scored by its best rule. Each child rule's rescaled
        /// certainty is compared with the best so far, starting at double.MinValue. When a rule is
        /// better, its ID becomes the row's ID. The stored value is clamped at 0 and rounded to two
        /// places, and ValueStage becomes "Confirmation".
        /// </summary>
        public static DataTable GetDisordersWCertianty(PestIdentifcation PIDisorderRules, string Language)
        {
            DataTable dt0 = XMLHelper.xml2Table(PIDisorderRules, "//Disorder", "DisorderName,ID,Certainty,DisorderArabicName,ValueStage", "Name,Name,Name,ArabicName");
            for (int i = 0; i < dt0.Rows.Count; i++)
            {
                XmlNode foundDisorderNode = PIDisorderRules.SelectSingleNode("//Disorder[@Name=\"" + dt0.Rows[i]["DisorderName"].ToString() + "\"]");
                double certainty = double.MinValue;
                foreach (XmlNode subDisorderNode in foundDisorderNode.ChildNodes)
                {
                    if (subDisorderNode != null)
                    {
                        // Any failure for one child, such as a missing attribute or an unparsable
                        // Certainty, is swallowed and that child is skipped.
                        try
                        {
                            Rule rule = PIDisorderRules.SelectRule(PIDisorderRules.SelectDisorder(foundDisorderNode.Attributes["Name"].Value), subDisorderNode.Attributes["ID"].Value);
                            Observations Observations = PIDisorderRules.SelectObservations(rule);
                            if (rule != null)
                            {

                                double rascale = (1 - ((double.Parse(subDisorderNode.Attributes["Certainty"].Value.ToString()) * Observations.ChildNodes.Count)));
                                if (rascale > certainty)
                                { certainty = rascale; dt0.Rows[i]["ID"] = subDisorderNode.Attributes["ID"].Value; }
                                // Only the stored text is clamped; the running maximum stays
                                // unclamped, so a -0.2 best is written as "0".
                                rascale = (Math.Round((Math.Max(certainty, 0)), 2));
                                dt0.Rows[i]["Certainty"] = rascale.ToString();
                                dt0.Rows[i]["ValueStage"] = "Confirmation";
                            }
                        }
                        catch (Exception ex) { }
                    }
                }
            }
            return dt0;
        }


        /// <summary>
        /// Groups the nodes selected by the search string by their Disorder attribute. Each
        /// disorder keeps its highest certainty, computed from the node's Certianty attribute and
        /// its child count, and a comma list of rule names. The rows come back sorted by certainty,
        /// highest first.
        /// </summary>
        public static DataTable GetDisordersWCertianty(XmlDocument XmlRules, string srchstr)
        {
            DataTable dt0 = new DataTable();
            dt0.Columns.Add("DisorderName");
            dt0.Columns.Add("Certianty");
            dt0.Columns.Add("MatchedRules");
            // The certainty column is typed double so that the later sort is numeric rather than
            // textual.
            dt0.Columns[1].DataType = System.Type.GetType("System.Double");
            // DisorderName is the primary key, which lets Rows.Find locate a disorder's existing
            // row.
            dt0.PrimaryKey = new DataColumn[] { dt0.Columns[0] };

            foreach (XmlNode foundNode in XmlRules.SelectNodes(srchstr))
            {
                string DisorderName = foundNode.Attributes["Disorder"].Value;
                string RuleName = foundNode.Attributes["Name"].Value;

                double DisorderCertianty = 1 - System.Convert.ToDouble(foundNode.Attributes["Certianty"].Value) * foundNode.ChildNodes.Count;
                DataRow dr0 = dt0.Rows.Find(DisorderName);
                if (dr0 != null)
                {
                    if (System.Convert.ToDouble(dr0[1].ToString()) < DisorderCertianty)
                        dr0[1] = DisorderCertianty;
                    // Rule names are appended without a duplicate check, so a node selected twice
                    // is listed twice.
                    dr0[2] = dr0[2].ToString() + "," + RuleName;
                }
                else
                {

                    dr0 = dt0.NewRow();
                    dr0[0] = DisorderName;
                    dr0[1] = DisorderCertianty;
                    dr0[2] = RuleName;
                    dt0.Rows.Add(dr0);
                }

            }


            // ToTable copies the rows in the view's sort order into a new table.
            DataView DGList = new DataView(dt0);
            DGList.Sort = "Certianty DESC";
            return DGList.ToTable();
        }

        /// <summary>
        /// Scores the rules selected by the search string per parent disorder, keeping the highest
        /// certainty and a comma list of rule IDs. The disorder's ArabicName and the tag
        /// "PrimaryObservation" are stored with the first rule seen. Rows are returned sorted by
        /// certainty, highest first.
        /// </summary>
        public static DataTable GetSuscpectedDisorders(XmlDocument XmlRules, string srchstr, string Language)
        {
            DataTable dt0 = new DataTable();
            dt0.Columns.Add("DisorderName");
            dt0.Columns.Add("CertiantyValue");
            dt0.Columns.Add("MatchedRules");
            dt0.Columns.Add("DisorderArabicName");
            dt0.Columns.Add("ValueStage");
            dt0.Columns[1].DataType = System.Type.GetType("System.Double");
            dt0.PrimaryKey = new DataColumn[] { dt0.Columns[0] };

            foreach (XmlNode foundNode in XmlRules.SelectNodes(srchstr))
            {
                string DisorderName = "";
                string DisorderArabicName = "";
                DisorderName = foundNode.ParentNode.Attributes["Name"].Value;
                DisorderArabicName = foundNode.ParentNode.Attributes["ArabicName"].Value;
                string RuleName = foundNode.Attributes["ID"].Value;
                // Certainty counts only the children of the rule's Observations node; a rule
                // without one scores 0.
                XmlNode PrimaryObsNode = foundNode.SelectSingleNode("Observations");
                double DisorderCertianty = 0;
                if (PrimaryObsNode != null)
                {
                    DisorderCertianty = 1 - System.Convert.ToDouble(foundNode.Attributes["Certainty"].Value) * PrimaryObsNode.ChildNodes.Count;
                }
                DataRow dr0 = dt0.Rows.Find(DisorderName);
                if (dr0 != null)
                {
                    if (System.Convert.ToDouble(dr0[1].ToString()) < DisorderCertianty)
                        dr0[1] = DisorderCertianty;
                    dr0[2] = dr0[2].ToString() + "," + RuleName;
                }
                else
                {

                    dr0 = dt0.NewRow();
                    dr0[0] = DisorderName;
                    dr0[1] = DisorderCertianty;
                    dr0[2] = RuleName;
                    dr0["DisorderArabicName"] = DisorderArabicName;
                    dr0["ValueStage"] = "PrimaryObservation";
                    dt0.Rows.Add(dr0);
                }

            }
            // Sorting the typed double column orders 0.7 above 0.45 numerically; the sorted copy
            // is returned.
            DataView DGList = new DataView(dt0);
            DGList.Sort = "CertiantyValue DESC";
            return DGList.ToTable();
        }

        /// <summary>
        /// Works like the overload taking a language, but lists rules by their Name attribute
        /// instead of ID and has no Arabic name or stage columns.
        /// </summary>
        public static DataTable GetSuscpectedDisorders(XmlDocument XmlRules, string srchstr)
        {
            DataTable dt0 = new DataTable();
            dt0.Columns.Add("DisorderName");
            dt0.Columns.Add("CertiantyValue");
            dt0.Columns.Add("MatchedRules");
            dt0.Columns[1].DataType = System.Type.GetType("System.Double");
            dt0.PrimaryKey = new DataColumn[] { dt0.Columns[0] };

            foreach (XmlNode foundNode in XmlRules.SelectNodes(srchstr))
            {
                string DisorderName = "";
                DisorderName = foundNode.ParentNode.Attributes["Name"].Value;
                string RuleName = foundNode.Attributes["Name"].Value;
                XmlNode PrimaryObsNode = foundNode.SelectSingleNode("Observations");
                double DisorderCertianty = 0;
                if (PrimaryObsNode != null)
                {
                    DisorderCertianty = 1 - System.Convert.ToDouble(foundNode.Attributes["Certainty"].Value) * PrimaryObsNode.ChildNodes.Count;
                }
                DataRow dr0 = dt0.Rows.Find(DisorderName);
                if (dr0 != null)
                {
                    if (System.Convert.ToDouble(dr0[1].ToString()) < DisorderCertianty)
                        dr0[1] = DisorderCertianty;
                    dr0[2] = dr0[2].ToString() + "," + RuleName;
                }
                else
                {

                    dr0 = dt0.NewRow();
                    dr0[0] = DisorderName;
                    dr0[1] = DisorderCertianty;
                    dr0[2] = RuleName;
                    dt0.Rows.Add(dr0);
                }

            }
            DataView DGList = new DataView(dt0);
            DGList.Sort = "CertiantyValue DESC";
            return DGList.ToTable();
        }


        /// <summary>
        /// Prunes the rule base down to the suspected disorders. It first removes every disorder
        /// not named in the table whose rules all have observation tuples. It then removes, under
        /// each named disorder, every rule whose ID is not in that row's comma-separated
        /// MatchedRules list. With no disorders the first step is skipped and the loop below does
        /// nothing, so the document is returned unchanged.
        /// </summary>
        public static XmlDocument AbductAll(XmlDocument XmlRules, DataTable Disorders, DataTable Observations)
        {
            string FilterStr = "//Disorder[not(";
            if (Disorders.Rows.Count == 0)
                FilterStr = "//Disorder";
            else
            {
                for (int i = 0; i < Disorders.Rows.Count; i++)
                {
                    if (i == 0)
                        FilterStr += "@Name=\"" + Disorders.Rows[i]["DisorderName"].ToString() + "\"";
                    else
                        FilterStr += "or @Name=\"" + Disorders.Rows[i]["DisorderName"].ToString() + "\"";
                }
                // The second test keeps any disorder that has a rule without an
                // Observations/Tuple, even when it is not named, for example
                // //Disorder[not(@Name="A"or @Name="B") and not(Rule[not(Observations/Tuple)])].
                FilterStr += ") and not(Rule[not(Observations/Tuple)])]";
                XmlNodeList foundNode = XmlRules.SelectNodes(FilterStr);
                if (foundNode != null)
                {
                    foreach (Object node in foundNode)
                    {
                        XmlNode TempNode = (XmlNode)node;
                        TempNode.ParentNode.RemoveChild(TempNode);
                    }
                }
            }
            for (int i = 0; i < Disorders.Rows.Count; i++)
            {
                // The ID list is turned into a negated predicate, so the selection is the rules to
                // discard rather than those to keep.
                FilterStr = "//Disorder[@Name=\"" + Disorders.Rows[i]["DisorderName"].ToString() + "\"]/Rule[not(";
                string MatchedRules = Disorders.Rows[i]["MatchedRules"].ToString();
                // Takes one ID at a time off the front of the comma list until it is empty;
                // "R1,R3" yields R1 and then R3.
                while (MatchedRules != "")
                {
                    string subString = "";
                    if (MatchedRules.IndexOf(",") >=0)
                    {
                        subString = MatchedRules.Substring(0, MatchedRules.IndexOf(","));
                        MatchedRules = MatchedRules.Remove(0, MatchedRules.IndexOf(",") + 1);
                    }
                    else
                    {
                        subString = MatchedRules;
                        MatchedRules = "";
                    }
                    FilterStr = FilterStr + "@ID=\"" + subString + "\" or";
                }
                // Removes the trailing "or" after the last ID, so "R1,R3" gives Rule[not(@ID="R1"
                // or@ID="R3" )].
                FilterStr = FilterStr.Remove(FilterStr.LastIndexOf("or"), 2);
                FilterStr += ")]";
                XmlNodeList foundNode = XmlRules.SelectNodes(FilterStr);
                foreach (Object node in foundNode)
                {
                    XmlNode TempNode = (XmlNode)node;
                    TempNode.ParentNode.RemoveChild(TempNode);
                }
            }
            return XmlRules;
        }


        /// <summary>
        /// Collects the legal values of each concept and property pair from the nodes the search
        /// string selects. Each node must carry Cpt, Prop and Val attributes. The key is
        /// "Cpt::Prop" and the values are joined by commas without repeats, so values Yellow, Brown
        /// and Yellow for Leaf and Color give one row "Leaf::Color" with "Yellow,Brown".
        /// </summary>
        public static DataTable GetConfirationObservation(XmlDocument XmlRules, string srchstr)
        {
            DataTable dt0 = new DataTable();
            dt0.Columns.Add("CptPropKey");
            dt0.Columns.Add("LegalValues");
            dt0.PrimaryKey = new DataColumn[] { dt0.Columns[0] };
            
            foreach (XmlNode foundNode in XmlRules.SelectNodes(srchstr))
            {
                string CptPropKey = foundNode.Attributes["Cpt"].Value + "::" + foundNode.Attributes["Prop"].Value;
                string LegalVal = foundNode.Attributes["Val"].Value;
                DataRow dr0 = dt0.Rows.Find(CptPropKey);
                if (dr0 != null)
                {
                    // Splitting the stored list and comparing whole entries avoids treating "Red"
                    // as present inside "DarkRed".
                    string[] CurrVals = dr0[1].ToString().Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                    bool exist=false;
                    for (int i = 0; i < CurrVals.Length; i++)
                        if (CurrVals[i].CompareTo(LegalVal) == 0)
                        {
                            exist = true;
                            break;
                        }
                    if (!exist)
                        dr0[1] = dr0[1] + "," + LegalVal;
                }
                else
                {

                    dr0 = dt0.NewRow();
                    dr0[0] = CptPropKey;
                    dr0[1] = LegalVal;
                    dt0.Rows.Add(dr0);
                }

            }


           
            return dt0;
        }


        /// <summary>
        /// Deletes every question group under the questionnaire that has no child nodes, using the
        /// GsEnName values listed by XMLHelper.xml2Table to find each group. The same object is
        /// changed and returned.
        /// </summary>
        public static PestIdentifcation RemoveEmptyNodes(PestIdentifcation FlyQuestions)
        {
            DataTable dt0 = XMLHelper.xml2Table(FlyQuestions, "//Questionnaire/Questions/Group", "GsEnName,GsArName", "GsEnName,GsArName");
            for (int i = 0; i < dt0.Rows.Count; i++)
            {
                Group group = FlyQuestions.SelectGroup(FlyQuestions.SelectQuestions(FlyQuestions.SelectQuestionnaire()), dt0.Rows[i]["GsEnName"].ToString());
                if (!group.HasChildNodes)
                {
                    FlyQuestions.DeleteGroup(FlyQuestions.SelectQuestions(FlyQuestions.SelectQuestionnaire()), dt0.Rows[i]["GsEnName"].ToString());
                }
            }
            return FlyQuestions;
        }
    }



    /// <summary>
    /// Contains only an empty constructor and has no other members.
    /// </summary>
    class CopyDirectory
    {
        public CopyDirectory()
        {

        }

    }

}
