/*
 * Builds XML explanations of a rule-based consultation. Each explaining method reads a request
 * document and queries the PestIdentifcation rule base by XPath for Disorder, Rule and
 * Observations/Tuple nodes. It writes what it finds into a fresh <Result/> document as groups of
 * Item elements. Request Items become DataTables through XMLHelper.xml2Table, and DiagInference
 * filtering and abduction results are added the same way through AddDataTableToXmlDocument. Every
 * value spliced into an XPath query passes through XPathLiteral. The consultation phase chooses
 * the branch in WhyAsking, WhyNotDisorder and WhatIf, and their Confirmation branches replace the
 * stored rule base with the abduced one, so later calls on the same instance see the reduced
 * object.
 */
using Brabetra.ES;
using Brabetra.ES.PestIdentifcationCom;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;

namespace AESGTExplainer
{
    /// <summary>
    /// Holds one consultation's context and answers explanation requests; each explaining method
    /// builds and returns a new document and only reads _OperationData.
    /// </summary>
    public class RuleExplainer
    {
        /// <summary>
        /// Rule base searched for Disorder, Rule and Tuple nodes; the Confirmation branches of
        /// WhyAsking and WhatIf overwrite this field with the result of DiagInference.AbductAll and
        /// RemoveNodes.
        /// </summary>
        PestIdentifcation PestIdentifcationObject;
        string _QuestionType;
        /// <summary>
        /// Compared by exact, case-sensitive equality with the phase names in WhyAsking,
        /// WhyNotDisorder and WhatIf; an unmatched phase gives an empty Result from WhyAsking and
        /// WhatIf and null from WhyNotDisorder.
        /// </summary>
        string _ConsultationPhase;
        string _Language;
        /// <summary>
        /// Request document; methods read child elements of its root such as GrowthStage,
        /// DisorderName or QuestionConcept through SelectSingleNode(...).InnerText, which throws
        /// NullReferenceException when the element is absent.
        /// </summary>
        XmlDocument _OperationData;
        /// <summary>
        /// Leaves the context empty; any method that reads the operation data or the rule base
        /// throws on such an instance, so explanations need the other constructor.
        /// </summary>
        public RuleExplainer()
        {
            PestIdentifcationObject = null;
            _QuestionType = null;
            _ConsultationPhase = null;
            _OperationData = null;
        }
        /// <summary>
        /// Stores references, not copies: later changes to the passed XmlDocument are seen here,
        /// and abduction in the Confirmation branches replaces only this instance's field, not the
        /// caller's variable.
        /// </summary>
        public RuleExplainer(PestIdentifcation PestIdentifcationObj, string QuestionType, string ConsultationPhase, XmlDocument OperationData, string Language)
        {
            PestIdentifcationObject = PestIdentifcationObj;
            _QuestionType = QuestionType;
            _ConsultationPhase = ConsultationPhase;
            _OperationData = OperationData;
            _Language = Language;
        }

        /// <summary>
        /// Explains the confirmed diagnosis: for each confirmed disorder found in the rule base,
        /// and each of its rules valid at the growth stage, it lists every answered observation
        /// that equals one of the rule's tuples, together with the rule's certainty recomputed from
        /// how many tuples were matched.
        /// </summary>
        public XmlDocument WhySolution()
        {
            // The growth stage text is echoed into the Result and also filters the rules of each
            // disorder below.
            string GrowthStage = _OperationData.DocumentElement.SelectSingleNode("GrowthStage").InnerText;
            XmlDocument XmlDocumentObject = new XmlDocument();
            XmlDocumentObject.LoadXml("<Result/>");
            XmlElement XmlGrowthStage = XmlDocumentObject.CreateElement("GrowthStage");
            XmlGrowthStage.InnerText = GrowthStage;
            XmlDocumentObject.DocumentElement.AppendChild(XmlGrowthStage);

            // Primary and confirmation answers are tried together against every rule; Merge
            // appends the confirmation rows to the primary ones.
            DataTable Observations = GetPrimaryAnsweredQuestion(_OperationData, "Primary");
            Observations.Merge(GetPrimaryAnsweredQuestion(_OperationData, "Confirmed"));

            // Disorder list as recorded by the consultation; its Items are copied into the Result
            // and also drive the loop below.
            DataTable ConfermedDisorders = GetSusbectedDisorders(_OperationData, "Confirmed");
            XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, ConfermedDisorders, "ConfermedDisorders");

            DataTable MatchedRules = new DataTable();
            MatchedRules.Columns.Add("DisorderName");
            MatchedRules.Columns.Add("ObservationConcept");
            MatchedRules.Columns.Add("ObservationProperty");
            MatchedRules.Columns.Add("ObservationValue");
            MatchedRules.Columns.Add("RuleID");
            MatchedRules.Columns.Add("RuleName");
            MatchedRules.Columns.Add("Certainty");

            for (int d = 0; d < ConfermedDisorders.Rows.Count; d++)
            {
                // The // axis searches the whole rule base, so the first Disorder with that Name
                // anywhere is used; a name absent from the rule base is skipped without any
                // output.
                XmlNode DisorderNode = PestIdentifcationObject.DocumentElement.SelectSingleNode("//Disorder[@Name=" + XPathLiteral(ConfermedDisorders.Rows[d]["DisorderName"].ToString()) + "]");
                if (DisorderNode == null)
                    continue;
                // contains() is a substring test on GrowsStage, so a rule is kept whenever the
                // stage text appears anywhere inside that attribute.
                foreach (XmlNode RuleNode in DisorderNode.SelectNodes("Rule[contains(@GrowsStage," + XPathLiteral(GrowthStage) + ")]"))
                {
                    // Marks where this rule's rows begin, so Rows.Count - FirstRow is the number
                    // of answers this rule matched and only those rows receive its certainty.
                    int FirstRow = MatchedRules.Rows.Count;
                    for (int i = 0; i < Observations.Rows.Count; i++)
                    {
                        // Equality on all three attributes; the tuple's Operator attribute is not
                        // consulted, so an answer matches only when its value equals Val
                        // literally.
                        string Query = "Observations/Tuple[@Cpt=" + XPathLiteral(Observations.Rows[i]["Concept"].ToString()) + " and @Prop=" + XPathLiteral(Observations.Rows[i]["Prop"].ToString()) + " and @Val=" + XPathLiteral(Observations.Rows[i]["Value"].ToString()) + "]";
                        if (RuleNode.SelectSingleNode(Query) != null)
                        {
                            DataRow DataRow = MatchedRules.NewRow();
                            DataRow["DisorderName"] = DisorderNode.Attributes["Name"].Value;
                            DataRow["RuleID"] = RuleNode.Attributes["ID"].Value;
                            DataRow["RuleName"] = RuleNode.Attributes["Name"].Value;
                            DataRow["ObservationConcept"] = Observations.Rows[i]["Concept"];
                            DataRow["ObservationProperty"] = Observations.Rows[i]["Prop"];
                            DataRow["ObservationValue"] = Observations.Rows[i]["Value"];
                            MatchedRules.Rows.Add(DataRow);
                        }
                    }
                    // as the consultation rates a rule: 1 - its weight for each tuple no answer matched
                    double Certainty = 1 - Convert.ToDouble(RuleNode.Attributes["Certainty"].Value) * (RuleNode.SelectNodes("Observations/Tuple").Count - (MatchedRules.Rows.Count - FirstRow));
                    // Worked example of the certainty formula: weight 0.2 on a rule with 5 tuples,
                    // 3 of them matched, gives 1 - 0.2 * (5 - 3) = 0.6, stored as "0.6" in each of
                    // this rule's rows. A rule with no match adds no rows, so its certainty is
                    // never written. The weight is parsed and the rounded value formatted with the
                    // current culture.
                    for (int i = FirstRow; i < MatchedRules.Rows.Count; i++)
                        MatchedRules.Rows[i]["Certainty"] = Math.Round(Certainty, 2).ToString();
                }
            }
            // The group element is written even when no confirmed disorder or no rule matched, and
            // is then empty.
            XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, MatchedRules, "ObservationsMatchedRules");

            return XmlDocumentObject;
        }
        /// <summary>
        /// Explains why a question is asked. In During it shows which disorders the first and
        /// second candidate values of the first primary question would point to. In Confirmation it
        /// replays abduction over the primary answers and then each confirmed value, and reports
        /// the disorders left with certainty.
        /// </summary>
        public XmlDocument WhyAsking()
        {

            string GrowthStage = _OperationData.DocumentElement.SelectSingleNode("GrowthStage").InnerText;

            DataTable Observations = GetPrimaryAnsweredQuestion(_OperationData, "Primary");

            XmlDocument XmlDocumentObject = new XmlDocument();
            XmlDocumentObject.LoadXml("<Result/>");

            // Any phase other than During and Confirmation returns the bare <Result/> root.
            if (_ConsultationPhase == "During")
            {
                // Expects at least one primary answer and one primary observation value, since
                // their row 0 is read without a count check.
                DataTable ObservationValues = GetObservationValues(_OperationData, "Primary");

                DataTable QueryTable = new DataTable();
                QueryTable.Columns.Add("Concept");
                QueryTable.Columns.Add("Prop");
                QueryTable.Columns.Add("ArabicProp");
                QueryTable.Columns.Add("Type");
                QueryTable.Columns.Add("Value");
                QueryTable.Columns.Add("ArabicValue");
                QueryTable.Columns.Add("ValueStage");

                DataRow DataRow = QueryTable.NewRow();
                // Concept, property and stage come from the first primary answer while the value
                // comes from the candidate value list, so the query asks what that question would
                // yield for the listed value.
                DataRow["Concept"] = Observations.Rows[0]["Concept"];
                DataRow["Prop"] = Observations.Rows[0]["Prop"];
                DataRow["ArabicProp"] = Observations.Rows[0]["ArabicProp"];
                // Every query row built in this class uses "=" as its Type.
                DataRow["Type"] = "=";
                DataRow["Value"] = ObservationValues.Rows[0]["Value"];
                DataRow["ArabicValue"] = ObservationValues.Rows[0]["ArabicValue"];
                DataRow["ValueStage"] = Observations.Rows[0]["ValueStage"];
                QueryTable.Rows.Add(DataRow);
                string FillterString = DiagInference.GetFillterString(GrowthStage, QueryTable);
                // Every DiagInference call in this class passes the fixed text "AR" as its last
                // argument.
                DataTable Result = DiagInference.GetSuscpectedDisorders(PestIdentifcationObject, FillterString, "AR");
                XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, QueryTable, "FirstValueObservation");
                XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, Result, "FirstValueDisorders");

                // Only the first two candidate values are explained; a third or later row of
                // ObservationValues is not used.
                if (ObservationValues.Rows.Count > 1)
                {
                    // Reusing the table after clearing its rows keeps the columns, so the second
                    // query has the same shape as the first.
                    QueryTable.Rows.Clear();
                    DataRow = QueryTable.NewRow();
                    DataRow["Concept"] = Observations.Rows[0]["Concept"];
                    DataRow["Prop"] = Observations.Rows[0]["Prop"];
                    DataRow["ArabicProp"] = Observations.Rows[0]["ArabicProp"];
                    DataRow["Type"] = "=";
                    DataRow["Value"] = ObservationValues.Rows[1]["Value"];
                    DataRow["ArabicValue"] = ObservationValues.Rows[1]["ArabicValue"];
                    DataRow["ValueStage"] = Observations.Rows[0]["ValueStage"];
                    QueryTable.Rows.Add(DataRow);
                    FillterString = DiagInference.GetFillterString(GrowthStage, QueryTable);
                    DataTable SecondResult = DiagInference.GetSuscpectedDisorders(PestIdentifcationObject, FillterString, "AR");

                    XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, QueryTable, "SecondValueObservation");
                    XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, SecondResult, "SecondValueDisorders");
                }

            }
            else if (_ConsultationPhase == "Confirmation")
            {
                // Expects at least one confirmation answer and one confirmed observation value,
                // since the first and last rows of these tables are read without a count check.
                DataTable PrimaryDisorders = GetSusbectedDisorders(_OperationData, "Primary");
                XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, PrimaryDisorders, "PrimaryDisorders");
                DataTable PrimaryQuestion = GetPrimaryAnsweredQuestion(_OperationData, "Confirmed");
                DataTable Observation = GetObservationValues(_OperationData, "Confirmed");
                DataTable ObservationDT = new DataTable();

                ObservationDT = new DataTable();
                ObservationDT.Columns.Add("Concept");
                ObservationDT.Columns.Add("Prop");
                ObservationDT.Columns.Add("ArabicProp");
                ObservationDT.Columns.Add("Type");
                ObservationDT.Columns.Add("Value");
                ObservationDT.Columns.Add("ValueStage");

                // Builds one query row per confirmed value, all sharing the concept, property and
                // stage of the first confirmation answer; ArabicProp is left unset and reaches no
                // output.
                for (int i = 0; i < Observation.Rows.Count; i++)
                {
                    DataRow DataRow = ObservationDT.NewRow();
                    DataRow["Concept"] = PrimaryQuestion.Rows[0]["Concept"];
                    DataRow["Prop"] = PrimaryQuestion.Rows[0]["Prop"];
                    DataRow["Type"] = "=";
                    DataRow["Value"] = Observation.Rows[i]["Value"];
                    DataRow["ValueStage"] = PrimaryQuestion.Rows[0]["ValueStage"];
                    ObservationDT.Rows.Add(DataRow);
                }
                DataTable ObservationValuesDT = new DataTable();
                ObservationValuesDT.Columns.Add("Concept");
                ObservationValuesDT.Columns.Add("Prop");
                ObservationValuesDT.Columns.Add("ArabicProp");
                ObservationValuesDT.Columns.Add("Value");
                ObservationValuesDT.Columns.Add("ArabicValue");
                ObservationValuesDT.Columns.Add("ValueStage");

                DataRow dataRow1 = ObservationValuesDT.NewRow();
                // Takes the concept and property of the last confirmation answer with the first
                // confirmed value; with a single confirmation answer, the first and last rows are
                // the same.
                dataRow1["Concept"] = PrimaryQuestion.Rows[PrimaryQuestion.Rows.Count - 1]["Concept"];
                dataRow1["Prop"] = PrimaryQuestion.Rows[PrimaryQuestion.Rows.Count - 1]["Prop"];
                dataRow1["ArabicProp"] = PrimaryQuestion.Rows[PrimaryQuestion.Rows.Count - 1]["ArabicProp"];
                dataRow1["Value"] = Observation.Rows[0]["Value"];
                dataRow1["ArabicValue"] = Observation.Rows[0]["ArabicValue"];
                dataRow1["ValueStage"] = PrimaryQuestion.Rows[PrimaryQuestion.Rows.Count - 1]["ValueStage"];
                ObservationValuesDT.Rows.Add(dataRow1);

                XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, ObservationValuesDT, "FirstConfirmedObservation");

                // Abduction first runs over the primary answers: disorders suspected at this stage
                // are abduced with those answers, then nodes for those answers are removed. The
                // reduced object replaces the field, which also affects any later call on this
                // instance.
                PestIdentifcationObject = (PestIdentifcation)DiagInference.AbductAll(PestIdentifcationObject, DiagInference.GetSuscpectedDisorders(PestIdentifcationObject, DiagInference.GetFillterString(GrowthStage, Observations), "AR"), Observations);
                PestIdentifcationObject = (PestIdentifcation)DiagInference.RemoveNodes(PestIdentifcationObject, Observations);
                // Starts as a column-less table, so if no row below passes the stage test,
                // FirstConfirmedDisorders is written with no Items.
                DataTable AbductResult = new DataTable();
                for (int i = 0; i < ObservationDT.Rows.Count; i++)
                {


                    // Each row copied the first confirmation answer's ValueStage, so this test
                    // passes for every row or for none.
                    if (ObservationDT.Rows[i]["ValueStage"].ToString() == "Confirmation")
                    {
                        // A one-row table per confirmed value, so each value narrows the rule base
                        // in turn, starting from the object left by the previous pass.
                        DataTable ObservationDT2 = new DataTable();

                        ObservationDT2.Columns.Add("Concept");
                        ObservationDT2.Columns.Add("Prop");
                        ObservationDT2.Columns.Add("Value");
                        ObservationDT2.Columns.Add("ValueStage");

                        DataRow DataRow = ObservationDT2.NewRow();
                        DataRow["Concept"] = ObservationDT.Rows[i]["Concept"];
                        DataRow["Prop"] = ObservationDT.Rows[i]["Prop"];
                        DataRow["Value"] = ObservationDT.Rows[i]["Value"];
                        DataRow["ValueStage"] = ObservationDT.Rows[i]["ValueStage"];
                        ObservationDT2.Rows.Add(DataRow);

                        string FillterString = DiagInference.GetFillterString(GrowthStage, ObservationDT2);
                        AbductResult = DiagInference.GetSuscpectedDisorders(PestIdentifcationObject, FillterString, "AR");
                        // AbductAll receives the primary answer table as evidence, while
                        // RemoveNodes receives only the current confirmed value.
                        PestIdentifcationObject = (PestIdentifcation)DiagInference.AbductAll(PestIdentifcationObject, AbductResult, Observations);
                        PestIdentifcationObject = (PestIdentifcation)DiagInference.RemoveNodes(PestIdentifcationObject, ObservationDT2);

                        // Overwritten on each pass, so only the certainty table after the last
                        // confirmed value is reported.
                        AbductResult = DiagInference.GetDisordersWCertianty(PestIdentifcationObject, "AR");
                    }

                }

                XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, AbductResult, "FirstConfirmedDisorders");

            }

            return XmlDocumentObject;
        }
        /// <summary>
        /// Echoes the recorded consultation trail without querying the rule base: the growth stage,
        /// then the primary answers and disorders, then the confirmation answers and disorders,
        /// each in its own group in that order.
        /// </summary>
        public XmlDocument How()
        {
            string GrowthStage = _OperationData.DocumentElement.SelectSingleNode("GrowthStage").InnerText;
            XmlDocument XmlDocumentObject = new XmlDocument();
            XmlDocumentObject.LoadXml("<Result/>");
            XmlElement XmlGrowthStage = XmlDocumentObject.CreateElement("GrowthStage");
            XmlGrowthStage.InnerText = GrowthStage;
            XmlDocumentObject.DocumentElement.AppendChild(XmlGrowthStage);


            DataTable Observations = GetPrimaryAnsweredQuestion(_OperationData, "Primary");
            XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, Observations, "PrimaryQuestionAnswer");

            DataTable PrimaryDisorders = GetSusbectedDisorders(_OperationData, "Primary");
            XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, PrimaryDisorders, "PrimaryDisorders");


            DataTable ConfirmedAnswered = GetPrimaryAnsweredQuestion(_OperationData, "Confirmed");
            XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, ConfirmedAnswered, "ConfirmationQuestionAnswer");

            DataTable ConfermedDisorders = GetSusbectedDisorders(_OperationData, "Confirmed");
            XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, ConfermedDisorders, "ConfermedDisorders");

            return XmlDocumentObject;
        }
        /// <summary>
        /// Maps a stage word to an XPath over the request: "Primary" selects Items whose ValueStage
        /// is "PrimaryObservation", and "Confirmed" selects those whose ValueStage is
        /// "Confirmation". Any other word returns an empty table with no columns.
        /// </summary>
        private DataTable GetPrimaryAnsweredQuestion(XmlDocument DataDocument, string Stage)
        {
            DataTable PrimaryQuestion = new DataTable();
            if (Stage == "Primary")
            {
                PrimaryQuestion = Brabetra.ES.XMLHelper.xml2Table(DataDocument, "//PrimaryObservation/Item[@ValueStage=\"PrimaryObservation\"]", "Concept,Prop,ArabicProp,Value,ValueStage", "Concept,Prop,ArabicProp,Value,ValueStage", null);

            }
            else if (Stage == "Confirmed")
            {
                PrimaryQuestion = Brabetra.ES.XMLHelper.xml2Table(DataDocument, "//ConfirmedObservation/Item[@ValueStage=\"Confirmation\"]", "Concept,Prop,ArabicProp,Value,ValueStage", "Concept,Prop,ArabicProp,Value,ValueStage", null);

            }

            return PrimaryQuestion;
        }
        /// <summary>
        /// Unlike the answer and disorder lookups, "Confirmed" here selects Items whose ValueStage
        /// is literally "Confirmed", not "Confirmation".
        /// </summary>
        private DataTable GetObservationValues(XmlDocument DataDocument, string Stage)
        {
            DataTable PrimaryQuestionValues = new DataTable();
            if (Stage == "Primary")
            {
                PrimaryQuestionValues = Brabetra.ES.XMLHelper.xml2Table(DataDocument, "//ObservationValues/Item[@ValueStage=\"PrimaryObservation\"]", "Value,ArabicValue,ValueStage", "Value,ArabicValue,ValueStage", null);
            }
            else if (Stage == "Confirmed")
            {
                PrimaryQuestionValues = Brabetra.ES.XMLHelper.xml2Table(DataDocument, "//ObservationValues/Item[@ValueStage=\"Confirmed\"]", "Value,ArabicValue,ValueStage", "Value,ArabicValue,ValueStage", null);
            }

            return PrimaryQuestionValues;
        }
        /// <summary>
        /// Primary and confirmed disorder Items carry different attributes, CertiantyValue and
        /// MatchedRules for primary and Certainty for confirmed, so the two tables have different
        /// columns.
        /// </summary>
        private DataTable GetSusbectedDisorders(XmlDocument DataDocument, string DisorderType)
        {
            DataTable PrimaryDisorders = new DataTable();
            if (DisorderType == "Primary")
            {
                PrimaryDisorders = Brabetra.ES.XMLHelper.xml2Table(DataDocument, "//PrimaryObservationDisorder/Item[@ValueStage=\"PrimaryObservation\"]", "DisorderName,CertiantyValue,MatchedRules,DisorderArabicName", "DisorderName,CertiantyValue,MatchedRules,DisorderArabicName", null);
            }
            else if (DisorderType == "Confirmed")
            {
                PrimaryDisorders = Brabetra.ES.XMLHelper.xml2Table(DataDocument, "//ConfirmedObservationDisorder/Item[@ValueStage=\"Confirmation\"]", "DisorderName,Certainty,DisorderArabicName", "DisorderName,Certainty,DisorderArabicName", null);
            }

            return PrimaryDisorders;
        }
        /// <summary>
        /// Appends a group element named NodeGroupName to the root and one Item per row, with one
        /// attribute per column named after that column; DBNull cells become empty attributes.
        /// Column names must be valid XML names or CreateAttribute throws. Returns the same
        /// document it was given, so callers' reassignments change nothing.
        /// </summary>
        private XmlDocument AddDataTableToXmlDocument(XmlDocument XmlDocumentObject, DataTable InformationDT, string NodeGroupName)
        {
            XmlElement XmlGroupNode = XmlDocumentObject.CreateElement(NodeGroupName);
            XmlDocumentObject.DocumentElement.AppendChild(XmlGroupNode);

            for (int i = 0; i < InformationDT.Rows.Count; i++)
            {
                XmlElement XmlItemNode = XmlDocumentObject.CreateElement("Item");
                for (int j = 0; j < InformationDT.Columns.Count; j++)
                {
                    XmlAttribute XmlItemAttribute = XmlDocumentObject.CreateAttribute(InformationDT.Columns[j].ColumnName);

                    XmlItemAttribute.Value = InformationDT.Rows[i][j].ToString();
                    XmlItemNode.Attributes.Append(XmlItemAttribute);

                }
                XmlGroupNode.AppendChild(XmlItemNode);
            }

            // The group is already the root's last child, so appending it again leaves it where it
            // is, after the groups added earlier.
            XmlDocumentObject.DocumentElement.AppendChild(XmlGroupNode);
            return XmlDocumentObject;
        }

        /// <summary>
        /// Turns a non-null string into an XPath 1.0 string expression. It uses double quotes when
        /// the string has none, and single quotes when it has double but no single quotes.
        /// Otherwise it builds a concat() that splits at each double quote. A null Value throws at
        /// Contains; every caller passes ToString() or InnerText.
        /// </summary>
        private static string XPathLiteral(string Value)
        {
            if (!Value.Contains("\""))
                return "\"" + Value + "\"";
            if (!Value.Contains("'"))
                return "'" + Value + "'";
            // Example: the text a"b'c contains both quote kinds and becomes concat("a", '"',
            // "b'c"), which XPath evaluates back to the original text.
            return "concat(\"" + Value.Replace("\"", "\", '\"', \"") + "\")";
        }

        /// <summary>
        /// Explains how one named disorder was reached: for each primary answer it lists the
        /// disorder's rules, valid at the growth stage, that contain a tuple equal to that answer.
        /// </summary>
        internal XmlDocument HowDisorder()
        {

            string GrowthStage = _OperationData.DocumentElement.SelectSingleNode("GrowthStage").InnerText;
            // The request must hold a DisorderName element as well as GrowthStage.
            string Disorder = _OperationData.DocumentElement.SelectSingleNode("DisorderName").InnerText;
            XmlDocument XmlDocumentObject = new XmlDocument();
            XmlDocumentObject.LoadXml("<Result/>");
            XmlElement GrowthStageXmlNode = XmlDocumentObject.CreateElement("GrowthStage");
            GrowthStageXmlNode.InnerText = GrowthStage;
            XmlDocumentObject.DocumentElement.AppendChild(GrowthStageXmlNode);

            XmlElement DisorderXmlNode = XmlDocumentObject.CreateElement("DisorderName");
            DisorderXmlNode.InnerText = Disorder;
            XmlDocumentObject.DocumentElement.AppendChild(DisorderXmlNode);



            // Selects the same Items as GetPrimaryAnsweredQuestion("Primary") but without
            // ArabicProp, so each Item in PrimaryQuestionAnswer here has four attributes.
            DataTable Observations = Brabetra.ES.XMLHelper.xml2Table(_OperationData, "//PrimaryObservation/Item[@ValueStage=\"PrimaryObservation\"]", "Concept,Prop,Value,ValueStage", "Concept,Prop,Value,ValueStage", null);
            XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, Observations, "PrimaryQuestionAnswer");

            XmlNode DisorderNode = PestIdentifcationObject.DocumentElement.SelectSingleNode("//Disorder[@Name=" + XPathLiteral(Disorder) + "]");
            // A disorder absent from the rule base yields only GrowthStage, DisorderName and
            // PrimaryQuestionAnswer, with no ObservationsMatchedRules group.
            if (DisorderNode != null)
            {
                DataTable MatchedRules = new DataTable();
                MatchedRules.Columns.Add("ObservationConcept");
                MatchedRules.Columns.Add("ObservationProperty");
                MatchedRules.Columns.Add("ObservationValue");
                MatchedRules.Columns.Add("RuleID");
                MatchedRules.Columns.Add("RuleName");

                for (int i = 0; i < Observations.Rows.Count; i++)
                {
                    // One query per answer selects rules whose GrowsStage contains the stage text
                    // and that hold a tuple equal to the answer; a rule matching three answers
                    // therefore appears in three rows, one per answer.
                    string Query = "Rule[(contains(@GrowsStage," + XPathLiteral(GrowthStage) + ")) and (Observations/Tuple[@Cpt=" + XPathLiteral(Observations.Rows[i]["Concept"].ToString()) + " and @Prop=" + XPathLiteral(Observations.Rows[i]["Prop"].ToString()) + " and @Val=" + XPathLiteral(Observations.Rows[i]["Value"].ToString()) + "])]";
                    XmlNodeList XmlNodeList = DisorderNode.SelectNodes(Query);
                    foreach (XmlNode XmlNode in XmlNodeList)
                    {
                        DataRow DataRow = MatchedRules.NewRow();
                        DataRow["RuleID"] = XmlNode.Attributes["ID"].Value;
                        DataRow["RuleName"] = XmlNode.Attributes["Name"].Value;
                        DataRow["ObservationConcept"] = Observations.Rows[i]["Concept"];
                        DataRow["ObservationProperty"] = Observations.Rows[i]["Prop"];
                        DataRow["ObservationValue"] = Observations.Rows[i]["Value"];
                        MatchedRules.Rows.Add(DataRow);
                    }
                }
                XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, MatchedRules, "ObservationsMatchedRules");
            }
            return XmlDocumentObject;
        }

        /// <summary>
        /// Explains why a named disorder was not concluded, with one branch for each of four phase
        /// names; Prediction-With and Confirmation-With list the tuples of the disorder's selected
        /// rules, and the two WithOut phases list its rule stages.
        /// </summary>
        internal XmlDocument WhyNotDisorder()
        {
            if (_ConsultationPhase == "Prediction-With")
            {
                string CurrentGrowthStage = _OperationData.DocumentElement.SelectSingleNode("CurrentGrowthStage").InnerText;

                string Disorder = _OperationData.DocumentElement.SelectSingleNode("DisorderName").InnerText;
                string ArabicDisorder = _OperationData.DocumentElement.SelectSingleNode("DisorderArabicName").InnerText;
                // Comma-separated list of rule IDs; only the disorder's rules named in this list
                // contribute tuples.
                string GrowthStageRules = _OperationData.DocumentElement.SelectSingleNode("GrowthStageRules").InnerText;
                XmlDocument XmlDocumentObject = new XmlDocument();
                XmlDocumentObject.LoadXml("<Result/>");
                XmlElement GrowthStageXmlNode = XmlDocumentObject.CreateElement("GrowthStage");
                GrowthStageXmlNode.InnerText = CurrentGrowthStage;
                XmlDocumentObject.DocumentElement.AppendChild(GrowthStageXmlNode);

                XmlElement DisorderXmlNode = XmlDocumentObject.CreateElement("DisorderName");
                DisorderXmlNode.InnerText = Disorder;
                XmlDocumentObject.DocumentElement.AppendChild(DisorderXmlNode);

                XmlElement ArabicDisorderXmlNode = XmlDocumentObject.CreateElement("DisorderArabicName");
                ArabicDisorderXmlNode.InnerText = ArabicDisorder;
                XmlDocumentObject.DocumentElement.AppendChild(ArabicDisorderXmlNode);



                XmlNode DisorderNode = PestIdentifcationObject.DocumentElement.SelectSingleNode("//Disorder[@Name=" + XPathLiteral(Disorder) + "]");

                DataTable Observations = new DataTable();
                Observations.Columns.Add("Concept");
                Observations.Columns.Add("Property");
                Observations.Columns.Add("Operator");
                Observations.Columns.Add("Value");

                if (DisorderNode != null)
                {
                    foreach (XmlNode RuleNode in DisorderNode.SelectNodes("Rule"))
                    {
                        // Wrapping both sides in commas turns Contains into a whole-item match:
                        // with the list "3,12" the text is ",3,12,", so ID 12 matches but ID 2
                        // (",2,") does not.
                        if (("," + GrowthStageRules + ",").Contains("," + RuleNode.Attributes["ID"].Value + ","))
                        {
                            XmlNodeList XmlNodeList = RuleNode.SelectNodes("Observations/Tuple");
                            foreach (XmlNode XmlNode in XmlNodeList)
                            {
                                // TubleExist compares concept, property and value only, so a tuple
                                // shared by several listed rules appears once, with the Operator
                                // of the first rule that had it.
                                if (!(TubleExist(Observations, XmlNode)))
                                {
                                    DataRow DataRow = Observations.NewRow();
                                    DataRow["Concept"] = XmlNode.Attributes["Cpt"].Value;
                                    DataRow["Property"] = XmlNode.Attributes["Prop"].Value;
                                    DataRow["Operator"] = XmlNode.Attributes["Operator"].Value;
                                    DataRow["Value"] = XmlNode.Attributes["Val"].Value;
                                    Observations.Rows.Add(DataRow);
                                }
                            }
                        }
                    }
                    // Written only when the disorder exists; otherwise the Result holds just the
                    // three header elements.
                    XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, Observations, "DisorderObservations");
                }



                return XmlDocumentObject;
            }
            else if (_ConsultationPhase == "Prediction-WithOut")
            {
                // Needs the same request elements as Prediction-With except GrowthStageRules,
                // since every rule of the disorder is used.
                string CurrentGrowthStage = _OperationData.DocumentElement.SelectSingleNode("CurrentGrowthStage").InnerText;

                string Disorder = _OperationData.DocumentElement.SelectSingleNode("DisorderName").InnerText;
                string ArabicDisorder = _OperationData.DocumentElement.SelectSingleNode("DisorderArabicName").InnerText;
                XmlDocument XmlDocumentObject = new XmlDocument();
                XmlDocumentObject.LoadXml("<Result/>");
                XmlElement GrowthStageXmlNode = XmlDocumentObject.CreateElement("GrowthStage");
                GrowthStageXmlNode.InnerText = CurrentGrowthStage;
                XmlDocumentObject.DocumentElement.AppendChild(GrowthStageXmlNode);

                XmlElement DisorderXmlNode = XmlDocumentObject.CreateElement("DisorderName");
                DisorderXmlNode.InnerText = Disorder;
                XmlDocumentObject.DocumentElement.AppendChild(DisorderXmlNode);

                XmlElement ArabicDisorderXmlNode = XmlDocumentObject.CreateElement("DisorderArabicName");
                ArabicDisorderXmlNode.InnerText = ArabicDisorder;
                XmlDocumentObject.DocumentElement.AppendChild(ArabicDisorderXmlNode);



                XmlNode DisorderNode = PestIdentifcationObject.DocumentElement.SelectSingleNode("//Disorder[@Name=" + XPathLiteral(Disorder) + "]");

                DataTable GrowthStages = new DataTable();
                GrowthStages.Columns.Add("GrowthStageName");
                GrowthStages.Columns.Add("GrowthStageArabicName");

                if (DisorderNode != null)
                {
                    // Every rule adds its own row, so rules with the same GrowsStage text produce
                    // repeated rows.
                    foreach (XmlNode RuleNode in DisorderNode.SelectNodes("Rule"))
                    {
                        DataRow DataRow = GrowthStages.NewRow();
                        string GrowthStageName = RuleNode.Attributes["GrowsStage"].Value;
                        // Drops the first character and then the last two; for an attribute
                        // "xABCyz" the name becomes "ABC". An attribute shorter than three
                        // characters makes Remove throw ArgumentOutOfRangeException.
                        GrowthStageName = GrowthStageName.Remove(0, 1);
                        GrowthStageName = GrowthStageName.Remove(GrowthStageName.Length - 2, 2);
                        DataRow["GrowthStageName"] = GrowthStageName;
                        // The Arabic stage name is left empty for every row.
                        DataRow["GrowthStageArabicName"] = "";
                        GrowthStages.Rows.Add(DataRow);
                    }
                    XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, GrowthStages, "DisorderGrowthStages");
                }



                return XmlDocumentObject;
            }
            else if (_ConsultationPhase == "Confirmation-With")
            {
                string CurrentGrowthStage = _OperationData.DocumentElement.SelectSingleNode("CurrentGrowthStage").InnerText;

                string Disorder = _OperationData.DocumentElement.SelectSingleNode("DisorderName").InnerText;
                string ArabicDisorder = _OperationData.DocumentElement.SelectSingleNode("DisorderArabicName").InnerText;
                string GrowthStageRules = _OperationData.DocumentElement.SelectSingleNode("GrowthStageRules").InnerText;
                XmlDocument XmlDocumentObject = new XmlDocument();
                XmlDocumentObject.LoadXml("<Result/>");
                XmlElement GrowthStageXmlNode = XmlDocumentObject.CreateElement("GrowthStage");
                GrowthStageXmlNode.InnerText = CurrentGrowthStage;
                XmlDocumentObject.DocumentElement.AppendChild(GrowthStageXmlNode);

                XmlElement DisorderXmlNode = XmlDocumentObject.CreateElement("DisorderName");
                DisorderXmlNode.InnerText = Disorder;
                XmlDocumentObject.DocumentElement.AppendChild(DisorderXmlNode);

                XmlElement ArabicDisorderXmlNode = XmlDocumentObject.CreateElement("DisorderArabicName");
                ArabicDisorderXmlNode.InnerText = ArabicDisorder;
                XmlDocumentObject.DocumentElement.AppendChild(ArabicDisorderXmlNode);

                // Confirmation-stage selected observations; filtered below down to those that none
                // of the disorder's listed rules contain.
                DataTable SelectedObservations = Brabetra.ES.XMLHelper.xml2Table(_OperationData, "//SelectedObservations/Item[@ValueStage=\"Confirmation\"]", "Concept,Prop,Value,ValueStage", "Concept,Prop,Value,ValueStage", null);

                XmlNode DisorderNode = PestIdentifcationObject.DocumentElement.SelectSingleNode("//Disorder[@Name=" + XPathLiteral(Disorder) + "]");

                DataTable Observations = new DataTable();
                Observations.Columns.Add("Concept");
                Observations.Columns.Add("Property");
                Observations.Columns.Add("Operator");
                Observations.Columns.Add("Value");

                if (DisorderNode != null)
                {
                    foreach (XmlNode RuleNode in DisorderNode.SelectNodes("Rule"))
                    {
                        if (("," + GrowthStageRules + ",").Contains("," + RuleNode.Attributes["ID"].Value + ","))
                        {
                            XmlNodeList XmlNodeList = RuleNode.SelectNodes("Observations/Tuple");
                            foreach (XmlNode XmlNode in XmlNodeList)
                            {
                                if (!(TubleExist(Observations, XmlNode)))
                                {
                                    DataRow DataRow = Observations.NewRow();
                                    DataRow["Concept"] = XmlNode.Attributes["Cpt"].Value;
                                    DataRow["Property"] = XmlNode.Attributes["Prop"].Value;
                                    DataRow["Operator"] = XmlNode.Attributes["Operator"].Value;
                                    DataRow["Value"] = XmlNode.Attributes["Val"].Value;
                                    Observations.Rows.Add(DataRow);
                                }
                            }
                        }
                    }
                    XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, Observations, "DisorderObservations");


                    // Primary-stage selected observations, kept below only when equal in concept,
                    // property and value to one of the disorder's collected tuples.
                    DataTable NewObservations = Brabetra.ES.XMLHelper.xml2Table(_OperationData, "//SelectedObservations/Item[@ValueStage=\"PrimaryObservation\"]", "Concept,Prop,Value,ValueStage", "Concept,Prop,Value,ValueStage", null);
                    // Walking backwards lets RemoveAt drop the current row without shifting rows
                    // still to be visited.
                    for (int i = NewObservations.Rows.Count - 1; i >= 0; i--)
                    {

                        // Exist here means not found: it stays true until an equal tuple is met,
                        // and rows left true are removed. With no collected tuples, every row is
                        // removed.
                        bool Exist = true;
                        for (int j = Observations.Rows.Count - 1; j >= 0; j--)
                        {
                            if (NewObservations.Rows[i]["Concept"].ToString() != Observations.Rows[j]["Concept"].ToString() || NewObservations.Rows[i]["Prop"].ToString() != Observations.Rows[j]["Property"].ToString() || NewObservations.Rows[i]["Value"].ToString() != Observations.Rows[j]["Value"].ToString())
                            {
                                Exist = true;
                            }
                            else
                            {
                                Exist = false;
                                break;
                            }
                        }
                        if (Exist)
                        {
                            NewObservations.Rows.RemoveAt(i);
                        }
                    }
                    // ObservationExist therefore lists the primary selections that the disorder's
                    // listed rules also contain.
                    XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, NewObservations, "ObservationExist");

                    // The opposite filter: rows equal to a collected tuple are removed, leaving
                    // ObservationNotExist with the confirmation selections that no listed rule
                    // contains. With no collected tuples, every row stays.
                    for (int i = SelectedObservations.Rows.Count - 1; i >= 0; i--)
                    {

                        bool Exist = false;
                        for (int j = 0; j < Observations.Rows.Count; j++)
                        {
                            if (SelectedObservations.Rows[i]["Concept"].ToString() == Observations.Rows[j]["Concept"].ToString() && SelectedObservations.Rows[i]["Prop"].ToString() == Observations.Rows[j]["Property"].ToString() && SelectedObservations.Rows[i]["Value"].ToString() == Observations.Rows[j]["Value"].ToString())
                            {
                                Exist = true;
                                break;
                            }

                        }
                        if (Exist)
                        {
                            SelectedObservations.Rows.RemoveAt(i);
                        }
                    }
                    XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, SelectedObservations, "ObservationNotExist");

                }

                return XmlDocumentObject;
            }

            else if (_ConsultationPhase == "Confirmation-WithOut")
            {
                // Builds the same header and stage list as Prediction-WithOut, trimming each
                // rule's GrowsStage in the same way.
                string CurrentGrowthStage = _OperationData.DocumentElement.SelectSingleNode("CurrentGrowthStage").InnerText;

                string Disorder = _OperationData.DocumentElement.SelectSingleNode("DisorderName").InnerText;
                string ArabicDisorder = _OperationData.DocumentElement.SelectSingleNode("DisorderArabicName").InnerText;
                XmlDocument XmlDocumentObject = new XmlDocument();
                XmlDocumentObject.LoadXml("<Result/>");
                XmlElement GrowthStageXmlNode = XmlDocumentObject.CreateElement("GrowthStage");
                GrowthStageXmlNode.InnerText = CurrentGrowthStage;
                XmlDocumentObject.DocumentElement.AppendChild(GrowthStageXmlNode);

                XmlElement DisorderXmlNode = XmlDocumentObject.CreateElement("DisorderName");
                DisorderXmlNode.InnerText = Disorder;
                XmlDocumentObject.DocumentElement.AppendChild(DisorderXmlNode);

                XmlElement ArabicDisorderXmlNode = XmlDocumentObject.CreateElement("DisorderArabicName");
                ArabicDisorderXmlNode.InnerText = ArabicDisorder;
                XmlDocumentObject.DocumentElement.AppendChild(ArabicDisorderXmlNode);



                XmlNode DisorderNode = PestIdentifcationObject.DocumentElement.SelectSingleNode("//Disorder[@Name=" + XPathLiteral(Disorder) + "]");

                DataTable GrowthStages = new DataTable();
                GrowthStages.Columns.Add("GrowthStageName");
                GrowthStages.Columns.Add("GrowthStageArabicName");

                if (DisorderNode != null)
                {
                    foreach (XmlNode RuleNode in DisorderNode.SelectNodes("Rule"))
                    {
                        DataRow DataRow = GrowthStages.NewRow();
                        string Growths = RuleNode.Attributes["GrowsStage"].Value;
                        // Same trimming as in Prediction-WithOut: one leading and two trailing
                        // characters are removed, so GrowsStage needs at least three characters.
                        Growths = Growths.Remove(0, 1);
                        Growths = Growths.Remove(Growths.Length - 2, 2);
                        DataRow["GrowthStageName"] = Growths;
                        DataRow["GrowthStageArabicName"] = "";
                        GrowthStages.Rows.Add(DataRow);
                    }
                    XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, GrowthStages, "DisorderGrowthStages");
                }


                return XmlDocumentObject;
            }

            // Reached for any phase text other than the four above, so callers receive null
            // instead of a document.
            return null;
        }

        /// <summary>
        /// Linear scan for a row whose Concept, Property and Value equal the tuple's Cpt, Prop and
        /// Val attributes; Operator is not compared. The table must use the column name Property,
        /// not Prop, and a node lacking any of the three attributes throws NullReferenceException.
        /// </summary>
        public bool TubleExist(DataTable TuplesTable, XmlNode TupleNode)
        {
            for (int i = 0; i < TuplesTable.Rows.Count; i++)
            {
                if (TuplesTable.Rows[i]["Concept"].ToString() == TupleNode.Attributes["Cpt"].Value && TuplesTable.Rows[i]["Property"].ToString() == TupleNode.Attributes["Prop"].Value && TuplesTable.Rows[i]["Value"].ToString() == TupleNode.Attributes["Val"].Value)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Answers a hypothetical. In During it reports which disorders one question value, read
        /// from QuestionConcept, QuestionProperty and QuestionValue, would suggest at the growth
        /// stage. In Confirmation it replays abduction over the recorded primary and then
        /// confirmation answers and reports the disorders left with certainty. Other phases give an
        /// empty Result.
        /// </summary>
        internal XmlDocument WhatIf()
        {
            XmlDocument XmlDocumentObject = new XmlDocument();
            XmlDocumentObject.LoadXml("<Result/>");

            if (_ConsultationPhase == "During")
            {
                string GrowthStage = _OperationData.DocumentElement.SelectSingleNode("GrowthStage").InnerText;
                string Concept = _OperationData.DocumentElement.SelectSingleNode("QuestionConcept").InnerText;
                string Prop = _OperationData.DocumentElement.SelectSingleNode("QuestionProperty").InnerText;
                string Value = _OperationData.DocumentElement.SelectSingleNode("QuestionValue").InnerText;

                DataTable QueryTable = new DataTable();
                QueryTable.Columns.Add("Concept");
                QueryTable.Columns.Add("Prop");
                QueryTable.Columns.Add("Type");
                QueryTable.Columns.Add("Value");
                QueryTable.Columns.Add("ValueStage");

                DataRow DataRow = QueryTable.NewRow();
                DataRow["Concept"] = Concept;
                DataRow["Prop"] = Prop;
                DataRow["Type"] = "=";
                DataRow["Value"] = Value;
                // Empty ValueStage, since the hypothetical answer belongs to no recorded stage.
                DataRow["ValueStage"] = "";
                QueryTable.Rows.Add(DataRow);

                string FillterString = DiagInference.GetFillterString(GrowthStage, QueryTable);
                DataTable Result = DiagInference.GetSuscpectedDisorders(PestIdentifcationObject, FillterString, "AR");
                XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, QueryTable, "FirstValueObservation");
                XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, Result, "FirstValueDisorders");

            }
            else if (_ConsultationPhase == "Confirmation")
            {
                string GrowthStage = _OperationData.DocumentElement.SelectSingleNode("GrowthStage").InnerText;
                DataTable PrimaryAnswered = GetPrimaryAnsweredQuestion(_OperationData, "Primary");
                DataTable PrimaryDisorders = GetSusbectedDisorders(_OperationData, "Primary");
                XmlDocumentObject =  AddDataTableToXmlDocument(XmlDocumentObject, PrimaryDisorders, "PrimaryDisorders");
                DataTable ConfirmedAnswered = GetPrimaryAnsweredQuestion(_OperationData, "Confirmed");

                // The first pass narrows by the primary answers and the second by the confirmation
                // answers; each pass replaces the stored rule base, so the second starts from the
                // first's result and the instance keeps the reduced object afterwards.
                string FillterString = DiagInference.GetFillterString(GrowthStage, PrimaryAnswered);
                DataTable AbductResult = DiagInference.GetSuscpectedDisorders(PestIdentifcationObject, FillterString, "AR");
                PestIdentifcationObject = (PestIdentifcation)DiagInference.AbductAll(PestIdentifcationObject, AbductResult, PrimaryAnswered);
                PestIdentifcationObject = (PestIdentifcation)DiagInference.RemoveNodes(PestIdentifcationObject, PrimaryAnswered);

                FillterString = DiagInference.GetFillterString(GrowthStage, ConfirmedAnswered);
                AbductResult = DiagInference.GetSuscpectedDisorders(PestIdentifcationObject, FillterString, "AR");
                // Both AbductAll calls receive PrimaryAnswered as evidence; only RemoveNodes
                // switches to the confirmation answers.
                PestIdentifcationObject = (PestIdentifcation)DiagInference.AbductAll(PestIdentifcationObject, AbductResult, PrimaryAnswered);
                PestIdentifcationObject = (PestIdentifcation)DiagInference.RemoveNodes(PestIdentifcationObject, ConfirmedAnswered);

                // Certainty table read from the rule base left after both passes, written as
                // FirstConfirmedDisorders.
                AbductResult = DiagInference.GetDisordersWCertianty(PestIdentifcationObject, "AR");

                XmlDocumentObject = AddDataTableToXmlDocument(XmlDocumentObject, AbductResult, "FirstConfirmedDisorders");


            }
            return XmlDocumentObject;
        }
    }
}
