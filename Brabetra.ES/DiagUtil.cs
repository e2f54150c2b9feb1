/*
 * Turns a source XML file of cases into diagnostic rules added to a target rule file, then marks
 * which condition tuples serve as indicators. ImportFromXml loads both files and falls back to an
 * empty Root/Country/Cluster skeleton when the target is missing, unreadable or has no Cluster. It
 * then calls TransformToTargetFormate to add one Rule per usable case, EstimateIndicator to flag
 * tuples across all rules, and saves over the target path. Errors are caught, their text is kept
 * in ErroMsg, and failure is reported by returning false. XPathLiteral quotes every attribute
 * value placed into the XPath queries.
 */
using System;
using System.Xml;
using System.IO;
using System.Data;

namespace Brabetra.ES
{
    public class DiagUtil
    {
        /// <summary>
        /// Holds the full text of the last exception caught by ImportFromXml or
        /// TransformToTargetFormate; empty until one occurs.
        /// </summary>
        string ErroMsg;
        public DiagUtil()
        {
            ErroMsg = "";      
        }

        /// <summary>
        /// Returns true only when the source loads, the transform reports success and the target is
        /// saved. The target is rewritten in place, so rules already in a valid target are kept and
        /// the new ones are added beside them.
        /// </summary>
        public bool ImportFromXml(string sourceXmlPath, string targetXmlPath)
        {
            XmlDataDocument sourceXmlDoc = new XmlDataDocument();
            XmlDataDocument targetXmlDoc = new XmlDataDocument();
            // Null resolvers stop either document from fetching external DTDs or entities
            // referenced by the files.
            sourceXmlDoc.XmlResolver = null;
            targetXmlDoc.XmlResolver = null;

            try
            {
                sourceXmlDoc.Load(sourceXmlPath);
                //if the target xml file not exist or it is empty create new one
                if (File.Exists(targetXmlPath))
                {
                    try
                    {
                        targetXmlDoc.Load(targetXmlPath);
                        // A target that loads but has no Country/Cluster element is replaced by
                        // the skeleton, so the later //Cluster lookups always find an element.
                        XmlNodeList xmlTargetNodes = targetXmlDoc.DocumentElement.SelectNodes("//Country/Cluster");
                        if (xmlTargetNodes.Count <= 0)
                            targetXmlDoc.LoadXml("<Root><Country><Cluster/></Country></Root>");
                    }
                    catch(Exception ex)
                    {
                        // A target that fails to parse is replaced rather than failing the import,
                        // so its old contents are lost once the skeleton is saved over it.
                        targetXmlDoc.LoadXml("<Root><Country><Cluster/></Country></Root>");
                    }
                }
                else
                {
                    targetXmlDoc.LoadXml("<Root><Country><Cluster/></Country></Root>");
                }
                // A return of 0 means an error was caught during the transform; nothing is saved
                // and the target file on disk stays as it was.
                if (TransformToTargetFormate(sourceXmlDoc, targetXmlDoc) != 1)
                    return false;

                // Indicator flags are recomputed over every rule in the target, old and new,
                // before saving. The returned table is not needed here.
                EstimateIndicator(targetXmlDoc);
                targetXmlDoc.Save(targetXmlPath);

            }
            catch (Exception ex)
            {
                ErroMsg = ex.ToString();               
                return false;
            }
            return true;
        }

        // Builds an XPath string literal that is safe for any quote characters in the value.
        private static string XPathLiteral(string value)
        {
            // Values are wrapped in whichever quote they lack, so O'Brien becomes "O'Brien". When
            // a value holds both kinds, each single quote is split out through concat: a'b"c
            // becomes concat('a',"'",'b"c').
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Returns one more than the highest number found in the Name attributes of the matched
        /// rules, after stripping "Rule" or "rule". For example, Rule1 and Rule3 give 4, and no
        /// matches give 1. A Name that is not that prefix followed by digits makes int.Parse throw
        /// into the caller's catch.
        /// </summary>
        private int getNewRuleId(XmlDataDocument xmlCases, string path)
        {
            int newRuleId = 0;

            XmlNodeList ruleList = xmlCases.DocumentElement.SelectNodes(path);
            int currentRuleId;
            foreach (XmlNode ruleNd in ruleList)
            {
                currentRuleId = int.Parse(ruleNd.Attributes["Name"].Value.Replace("Rule", "").Replace("rule", ""));
                if (currentRuleId > newRuleId)
                    newRuleId = currentRuleId;
            }

            newRuleId++;
            return newRuleId;
        }
        private int TransformToTargetFormate(XmlDataDocument sourceXmlDoc, XmlDataDocument targetXmlDoc)
        {
            try
            {
                // Every element child of any Root element is a candidate case. Cases with no child
                // nodes, or whose Disorder attribute is two characters or shorter, produce no
                // rule.
                XmlNodeList sourceXmlCaseElNodes = sourceXmlDoc.DocumentElement.SelectNodes("//Root/*");
                string diseaseName, Phase;
                XmlElement ruleEl;
                string conCpt, conProp, conVal;
                XmlElement tupleEl;
                double certianty;
                string certiantyStr;
                foreach (XmlElement caseEl in sourceXmlCaseElNodes)
                {
                    if (caseEl.ChildNodes.Count > 0)
                    {
                        diseaseName = caseEl.GetAttribute("Disorder");
                        Phase = caseEl.GetAttribute("Phase");
                        if (diseaseName.Length > 2)
                        {
                            ruleEl = targetXmlDoc.CreateElement("Rule");
                            // Numbering is per disorder and also counts rules added earlier in
                            // this same loop. Two new Flu cases in an empty target therefore
                            // become Rule1 and Rule2.
                            ruleEl.SetAttribute("Name", "Rule" + getNewRuleId(targetXmlDoc, "//Cluster/Rule[@Disorder=" + XPathLiteral(diseaseName) + "]").ToString());
                            ruleEl.SetAttribute("Disorder", diseaseName);
                            ruleEl.SetAttribute("Certianty", "0");
                            ruleEl.SetAttribute("Phase", Phase);
                            foreach (XmlElement rlElement in caseEl.ChildNodes)
                            {

                                conCpt = rlElement.GetAttribute("cpt");//root disease ocurr in pre and post conditions for subdiseases
                                conProp = rlElement.GetAttribute("prop");

                                conVal = rlElement.GetAttribute("val");
                                // A child missing any of cpt, prop or val is skipped. A kept tuple
                                // starts with an empty Indicator, which EstimateIndicator fills in
                                // later.
                                if (conCpt != "" && conProp != "" && conVal != "")
                                {
                                    tupleEl = targetXmlDoc.CreateElement("Tuple");
                                    tupleEl.SetAttribute("Cpt", conCpt);
                                    tupleEl.SetAttribute("Prop", conProp);
                                    tupleEl.SetAttribute("Val", conVal);
                                    tupleEl.SetAttribute("Indicator", "");
                                    ruleEl.AppendChild(tupleEl);
                                }
                            }
                            if (ruleEl.ChildNodes.Count > 0)
                            {
                                // Certainty is shared evenly among the rule's tuples and cut to at
                                // most five characters. Three tuples give 0.333333… and then
                                // "0.333"; one tuple gives "1".
                                certianty = 1.000000 / ruleEl.ChildNodes.Count;
                                certiantyStr = certianty.ToString();
                                if (certiantyStr.Length > 5)
                                    certiantyStr = certianty.ToString().Substring(0, 5);
                                ruleEl.SetAttribute("Certianty", certiantyStr);

                                // Only rules with at least one tuple are kept. Each goes before
                                // the first child of the first Cluster, so newer rules come first;
                                // in an empty Cluster, InsertBefore with a null reference appends
                                // instead.
                                targetXmlDoc.DocumentElement.SelectSingleNode("//Cluster").InsertBefore(ruleEl, targetXmlDoc.DocumentElement.SelectSingleNode("//Cluster").FirstChild);
                            }

                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                ErroMsg = ex.ToString();
                return 0;
            }
                     return 1;
        }
        /// <summary>
        /// Picks indicator tuples greedily. Each distinct (Cpt, Prop) pair is ranked by how many
        /// rules contain it, then chosen in that order only if it still covers a rule no earlier
        /// choice covered. Every Tuple carrying a chosen pair gets Indicator = True in the given
        /// document.
        /// </summary>
        public DataTable EstimateIndicator(XmlDataDocument DiagRulesDoc)
        {
            #region Create data table of all tuples which occur in the set of rules, initiate CountCoverdDiseases and IndicatorStatus
            //Create structure of data table
            DataTable tbAllTuples = new DataTable();
            tbAllTuples.Columns.Add("Cpt");
            tbAllTuples.Columns.Add("Prop");
            tbAllTuples.Columns.Add("CountCoverdDiseases");
            tbAllTuples.Columns.Add("Indicator");
            
            // The type is set before any row exists so the column sorts numerically; as text, "9"
            // would sort above "10".
            tbAllTuples.Columns[2].DataType = Type.GetType("System.Int32");

            //set primary key for the data table
            DataColumn[] PkArr = new DataColumn[2];
            PkArr[0] = tbAllTuples.Columns[0];
            PkArr[1] = tbAllTuples.Columns[1];
            tbAllTuples.PrimaryKey = PkArr;

            //populate the data table with all potential tuple for the indicator
            XmlNodeList tpList = DiagRulesDoc.SelectNodes("//Tuple");
            string conCpt, conProp;
            DataRow TpRow;

            foreach (XmlElement tpEl in tpList)
            {
                conCpt = tpEl.GetAttribute("Cpt");
                conProp = tpEl.GetAttribute("Prop");

                TpRow = tbAllTuples.NewRow();
                TpRow[0] = conCpt;//Cpt
                TpRow[1] = conProp;//Prop
                TpRow[2] = 0;
                TpRow[3] = "";//Indicator
                try
                {
                    // The (Cpt, Prop) primary key rejects a pair already present, so each pair
                    // appears once whatever its Val. The constraint exception is swallowed on
                    // purpose.
                    tbAllTuples.Rows.Add(TpRow);
                }
                catch (Exception ex)
                {
                }
            }
            #endregion Create data table of all tuples which occur in the set of rules, initiate CountCoverdDiseases and IndicatorStatus

            #region assign to each tuple the count of diseases which it can predict, 
            #region count for each tuple the number of diseases which covers       
            for (int j = 0; j < tbAllTuples.Rows.Count; j++)//
            {
                tpList = DiagRulesDoc.SelectNodes("//Rule[Tuple[@Cpt=" + XPathLiteral(tbAllTuples.Rows[j][0].ToString()) + " and @Prop=" + XPathLiteral(tbAllTuples.Rows[j][1].ToString()) + "]]");
                // Counts rules, not tuples: a rule holding the pair twice with different Val
                // values counts once.
                tbAllTuples.Rows[j][2] = tpList.Count;
            }
            #endregion count for each tuple the number of diseases which covers
            #region sort the data table descending by number of diseases covered by the tuple
            DataView dv = new DataView(tbAllTuples);
            dv.Sort = "CountCoverdDiseases DESC";
            // ToTable produces a new table in sorted order, which the remaining loops walk from
            // the most covering pair to the least.
            tbAllTuples = dv.ToTable();
            #endregion
            #endregion

            XmlDataDocument DiagRulesDocCopy = new XmlDataDocument();
            // Rules are removed from a copy, so the caller's document keeps all of them for the
            // final marking pass.
            DiagRulesDocCopy.LoadXml(DiagRulesDoc.InnerXml);
            #region remove the tuples from the rule set in the order of covered numbers, and remove rules included in removed tuple
            int i, k;
            // Example: pair A covers rules 1 and 2, B covers rule 2, and C covers rule 3. A
            // removes rules 1 and 2, B then finds nothing and stays unchosen, and C removes rule
            // 3.
            for (i = 0; i < tbAllTuples.Rows.Count; i++)
            {
                //Remove tuple from the set of rules

                //Remove rules included in removed tuple
                XmlNodeList rulesContainCurrentTupple = DiagRulesDocCopy.SelectNodes("//Rule[Tuple[@Cpt=" + XPathLiteral(tbAllTuples.Rows[i][0].ToString()) + " and @Prop=" + XPathLiteral(tbAllTuples.Rows[i][1].ToString()) + "]]");
                k = rulesContainCurrentTupple.Count;
                if (k > 0)
                {
                    // A pair is chosen only when it still matches at least one rule left in the
                    // copy.
                    tbAllTuples.Rows[i][3] = "True";
                    for (int j = 0; j < rulesContainCurrentTupple.Count; j++)
                    {
                        XmlNode rlNode = rulesContainCurrentTupple[j].ParentNode;
                        //delete rule 
                        rlNode.RemoveChild(rulesContainCurrentTupple[j]);
                    }
                }
            }
            #endregion remove the tuples from the rule set in the order of covered numbers, and remove rules included in removed tuple

            #region gives indicator status to the selected tuple        
            // Every Tuple in the original document with a chosen pair is flagged, across all rules
            // and Val values. Tuples of other pairs keep their existing Indicator.
            for (i = 0; i < tbAllTuples.Rows.Count; i++)
            {
                if (tbAllTuples.Rows[i][3].ToString() == "True")
                {
                    XmlNodeList tplList = DiagRulesDoc.SelectNodes("//Tuple[@Cpt=" + XPathLiteral(tbAllTuples.Rows[i][0].ToString()) + " and @Prop=" + XPathLiteral(tbAllTuples.Rows[i][1].ToString()) + "]");
                    for (int j = 0; j < tplList.Count; j++)
                    {
                        ((XmlElement)tplList[j]).SetAttribute("Indicator", "True");
                    }
                }
            }
            #endregion gives indicator status to the selected tuple
            // The returned table lists each pair with its rule count and its Indicator, which is
            // "True" for chosen pairs and empty otherwise.
            return tbAllTuples;
        }
    }
}
