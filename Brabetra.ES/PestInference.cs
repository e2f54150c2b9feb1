/*
 * Filters a pest-control knowledge base down to the treatments that fit given PHI and insect-count
 * limits, then hands the result to callers as tables and string arrays, some with <br> markup for
 * display. The knowledge base is loaded once into pestDoc. Treat passes each reported disorder
 * through GetMatchedOp, which prunes pesticides against the limits, and copies what survives into
 * the WM working document. Later calls narrow WM further: the user picks one pesticide per
 * multi-choice operation (GetNumberOfChioces, GetChoice, SetChoice), or pesticides whose
 * application count is used up are dropped. The remaining getters only read WM, so they report
 * nothing until Treat has run.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.XPath;


namespace Brabetra.ES
{
    public class PestInference
    {
        /// <summary>
        /// The knowledge base read from the constructor's file; GetMatchedOp removes nodes only
        /// from a deep clone of it.
        /// </summary>
        XmlDocument pestDoc;
        /// <summary>
        /// Working memory. It starts as an empty root element, receives imported Disorder elements
        /// from Treat, and is pruned by SetChoice, FilterMaterials and SetMaterialsAppNum. Every
        /// later getter reads from it.
        /// </summary>
        XmlDocument WM;
        public PestInference(string fileName)
        {
            pestDoc = new XmlDocument();
            // Load throws if the file is missing or is not well-formed XML, so construction fails
            // instead of leaving an empty knowledge base.
            pestDoc.Load(fileName);
            WM = new XmlDocument();
            WM.LoadXml("<root/>");
        }


        #region Model building 
        /// <summary>
        /// Returns the Disorder element that matches both name and class, with its Operations
        /// pruned. A pesticide is removed when its PHI exceeds phi or when the Operations element's
        /// insectNum exceeds ni, and an operation left with no child nodes is removed too. Example:
        /// with phi 7, a pesticide with PHI 14 is dropped and one with PHI 3 is kept.
        /// </summary>
        public XmlNode GetMatchedOp(string disClass, string disName, int phi,int ni)
        {
            // Works on a deep clone so the removals below never reach pestDoc; the returned node
            // belongs to this clone.
            XmlElement root = ((XmlDocument)pestDoc.CloneNode(true)).DocumentElement;
            // XPathLiteral quotes the names for the query; only the first Disorder matching both
            // attributes is used.
            var disorderOperations = root.SelectSingleNode("//Disorder[@Name=" + XPathUtil.XPathLiteral(disName) + " and @Class=" + XPathUtil.XPathLiteral(disClass) + "]/Operations");
            Int16 insectNum, PHI;
            if (disorderOperations != null)
            {
                if (disorderOperations.HasChildNodes)
                {
                    // Children are copied into lists first so that RemoveChild inside the loops
                    // does not disturb enumeration of the live node lists.
                    List<XmlNode> operationNodes = new List<XmlNode>();
                    foreach (XmlNode operationNode in disorderOperations.ChildNodes)
                        operationNodes.Add(operationNode);
                    foreach (XmlNode operationNode in operationNodes)
                    {
                        // loop through pesticides in disorder/operations/operation node
                        List<XmlNode> materials = new List<XmlNode>();
                        foreach (XmlNode pesticideNode in operationNode.SelectNodes("Pesticide"))
                            materials.Add(pesticideNode);
                        foreach (XmlNode material in materials)
                        {
                            try
                            {
                                // insectNum is read from the Operations element, not from the
                                // pesticide, so every pesticide of the disorder is tested against
                                // the same value. A missing attribute (NullReferenceException) or
                                // an unparsable or out-of-range value falls back to 0, which never
                                // exceeds a non-negative ni.
                                insectNum = Convert.ToInt16(disorderOperations.Attributes["insectNum"].Value);                                
                            }
                            catch (NullReferenceException e)
                            {
                                insectNum = 0;
                            }
                            catch (Exception e)
                            {
                                insectNum = 0;
                            }

                            try
                            {
                                // A missing or unparsable PHI becomes 0, so such a pesticide
                                // passes any non-negative phi limit.
                                PHI = Convert.ToInt16(material.Attributes["PHI"].Value);
                            }
                            catch (NullReferenceException e)
                            {
                                PHI = 0;
                            }
                            catch (Exception e)
                            {
                                PHI = 0;
                            }
                            // The test is strictly greater, so a pesticide whose PHI equals phi
                            // stays. Because insectNum is shared, insectNum > ni removes every
                            // pesticide of this disorder.
                            if ((PHI > phi) || insectNum > ni)
                                operationNode.RemoveChild(material);
                        }
                        // HasChildNodes counts any child node, so an operation keeps its place if
                        // anything besides the removed pesticides remains.
                        if(operationNode.HasChildNodes == false)
                            disorderOperations.RemoveChild(operationNode);
                    }
                }
                // Returns the Disorder element (the parent of Operations) from the pruned clone.
                return disorderOperations.ParentNode;
            }
            else
            {
                // Without an Operations element nothing is filtered. The Disorder from pestDoc
                // itself is returned, or null when no disorder matches.
                XmlElement rootNode = pestDoc.DocumentElement;
                return rootNode.SelectSingleNode("//Disorder[@Name=" + XPathUtil.XPathLiteral(disName) + " and @Class="+XPathUtil.XPathLiteral(disClass)+"]");
            }
        }
        
        public XmlNode GetChemicals(string disClass, string disName, int phi,int ni)
        {
            XmlNode disorderNode = GetMatchedOp(disClass, disName, phi,ni);
            foreach (XmlNode operationc in disorderNode.ChildNodes)
            {
                if (operationc.ChildNodes.Count > 1)
                {
                }
            }
            return null;
        }
        /// <summary>
        /// How many operation have more than one choice
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfChioces()
        {
            // Counts Operation elements in WM that still have more than one child node, that is,
            // operations where a pesticide is still to be chosen; each effective SetChoice lowers
            // this by one.
            int i=0;
            foreach (XmlNode operationNode in WM.DocumentElement.SelectNodes("Disorder/Operations/Operation"))
            {
                if (operationNode.ChildNodes.Count > 1)
                    i++;
            }
            return i;
        }
        /// <summary>
        /// return the array of choices for a given question
        /// </summary>
        /// <returns></returns>
        public string[] GetChoice()
        {
            // Only the first multi-choice operation is returned. Index 0 holds its Title and the
            // following entries its pesticide names, so an operation with 3 pesticides gives an
            // array of 4. The result is null when no operation has more than one child.
            string[] choiceMaterial = null;
            int i = 0;
            foreach (XmlNode operationNode in WM.DocumentElement.SelectNodes("Disorder/Operations/Operation"))
            {
                if (operationNode.ChildNodes.Count > 1)
                {
                    choiceMaterial = new string[operationNode.ChildNodes.Count+1];
                    choiceMaterial[i++] = operationNode.Attributes["Title"].Value;
                    // Iterates every child node of the operation, each read as a Pesticide with a
                    // Name attribute.
                    foreach (XmlNode pest in operationNode)
                        choiceMaterial[i++] = pest.Attributes["Name"].Value;
                    break;
                }
            }
            return choiceMaterial;
        }
        /// <summary>
        /// remove all choices except the selected material
        /// </summary>
        /// <param name="operationName"></param>
        /// <param name="choiceMaterial"></param>
        public void SetChoice(string operationName,string choiceMaterial)
        {
            // Only the first Operation with this Title that still has more than one Pesticide is
            // narrowed. Once it holds a single pesticide it no longer matches, so repeating the
            // call changes nothing.
            XmlNode unselectedChoicesNode = WM.DocumentElement.SelectSingleNode("Disorder/Operations/Operation[@Title=" + XPathUtil.XPathLiteral(operationName) + "][count(Pesticide)>1]");
            if (unselectedChoicesNode != null)
            {
                List<XmlNode> pesticideNodes = new List<XmlNode>();
                foreach (XmlNode node in unselectedChoicesNode.SelectNodes("Pesticide"))
                    pesticideNodes.Add(node);
                foreach (XmlNode pesticideNode in pesticideNodes)
                {
                    // Every pesticide whose Name differs is removed; if choiceMaterial matches
                    // none of them, the operation is left with no pesticides.
                    if (pesticideNode.Attributes["Name"].Value != choiceMaterial)
                        unselectedChoicesNode.RemoveChild(pesticideNode);                
                }
            }
        }
        #endregion //Model building
        #region Recommendation


        /// <summary>
        /// Fills WM from a list of reported disorders. Each child of disList supplies the Class and
        /// Name attributes, and its first child supplies the PHI and insectNum limits passed to
        /// GetMatchedOp.
        /// </summary>
        public void Treat(XmlNode disList)
        {
            string disClass;
            string disName;
            int phi, insectNum;
            XmlNode disorderNode;
            foreach (XmlNode diseaseNode in disList.ChildNodes)
            {
                disClass = diseaseNode.Attributes["Class"].Value;
                disName = diseaseNode.Attributes["Name"].Value;
                // A missing or non-numeric PHI or insectNum throws here and nothing catches it, so
                // the loop stops with the earlier disorders already in WM.
                phi = Convert.ToInt16(diseaseNode.ChildNodes[0].Attributes["PHI"].Value);
                insectNum = Convert.ToInt16(diseaseNode.ChildNodes[0].Attributes["insectNum"].Value);
                disorderNode = GetMatchedOp(disClass, disName, phi, insectNum);                                
                // ImportNode with deep true copies the disorder into WM's own document, which
                // AppendChild requires. Each call appends, so treating the same disorder twice
                // leaves two Disorder elements in WM.
                if (disorderNode != null)
                    WM.DocumentElement.AppendChild(WM.ImportNode(disorderNode,true));
            }
        }
        public XmlNode GetTreatment()
        {
            // Returns WM's root element itself, so changes a caller makes to it alter working
            // memory.
            return WM.DocumentElement;
        }

        /// <summary>
        /// remove materials whose number of applications has already been reached
        /// </summary>
        /// <param name="GivenMateialInfo"></param>
        public void FilterMaterials(System.Data.DataTable GivenMateialInfo)
        {
            // Each row is read as column 0 = pesticide name and column 1 = a count that is
            // compared with the pesticide's No.App attribute.
            for (int i = 0; i < GivenMateialInfo.Rows.Count; i++)
            {
                List<XmlNode> materialNodes = new List<XmlNode>();
                // Collects every Pesticide with that name across all disorders and operations in
                // WM, copied to a list so it can be removed during iteration.
                foreach (XmlNode node in WM.DocumentElement.SelectNodes("Disorder/Operations/Operation/Pesticide[@Name=" + XPathUtil.XPathLiteral(GivenMateialInfo.Rows[i][0].ToString()) + "]"))
                    materialNodes.Add(node);
                Int32 applicationNum;
                Int32 insectNum;
                foreach (XmlNode pesticidNode in materialNodes)
                {
                    try
                    {
                        applicationNum = Convert.ToInt32(pesticidNode.Attributes["No.App"].Value);
                    }
                    catch (Exception e)
                    {
                        // A missing or unparsable No.App becomes 1000, which keeps the pesticide
                        // unless the count reaches 1000.
                        applicationNum = 1000;
                    }
                    try
                    {
                        insectNum = Convert.ToInt32(GivenMateialInfo.Rows[i][1]);
                    }
                    catch (Exception e)
                    {
                        // An unreadable count becomes 0, which removes only pesticides whose
                        // No.App is 0 or less.
                        insectNum = 0;
                    }
                    XmlNode parentNode = pesticidNode.ParentNode;
                     // Removed once the count has reached No.App: with No.App 3, a count of 3
                     // removes it and a count of 2 keeps it.
                     if (applicationNum <=insectNum)
                        parentNode.RemoveChild(pesticidNode);
                }
            }
        }
        public string[] GetMaterials()
        {
            int counter=0;
            // @No.App!='' is false when the attribute is absent, so only pesticides with a
            // non-empty No.App are listed. Names come in document order and repeat if a pesticide
            // appears in several operations.
            XmlNodeList pesticideNodes = WM.DocumentElement.SelectNodes("Disorder/Operations/Operation/Pesticide[@No.App!='']");
            string[] materials = new string[pesticideNodes.Count];
            foreach (XmlNode pesticideNode in pesticideNodes)
            {
                materials[counter++] = pesticideNode.Attributes["Name"].Value;
            }
            return materials;
        }
        /// <summary>
        /// Builds one row per Operation in WM that still offers more than one child. The row holds
        /// the disorder's first attribute and the first attribute of each child joined by commas,
        /// for example A,B,C for three pesticides. A disorder with several such operations gets
        /// several rows.
        /// </summary>
        public System.Data.DataTable GetDisordersWithOpMaterial()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("DisorderName");
            dt.Columns.Add("Materials");
            XmlNodeList disordersWithApps = WM.DocumentElement.SelectNodes("Disorder/Operations/Operation");
            for(int i=0;i<disordersWithApps.Count;i++)
            {
                if (disordersWithApps[i].ChildNodes.Count > 1)
                {
                    string materialConcatinatedNames = "";
                    for (int j = 0; j < disordersWithApps[i].ChildNodes.Count; j++)
                    {
                        if (j == 0)
                            materialConcatinatedNames = disordersWithApps[i].ChildNodes[j].Attributes[0].Value;
                        else
                            materialConcatinatedNames += "," + disordersWithApps[i].ChildNodes[j].Attributes[0].Value;

                    }
                    System.Data.DataRow dr = dt.NewRow();
                    // Attributes[0] relies on attribute order in the XML; the Operation's
                    // grandparent is the Disorder element.
                    dr[0] = disordersWithApps[i].ParentNode.ParentNode.Attributes[0].Value;
                    dr[1] = materialConcatinatedNames;
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        /// <summary>
        /// Same layout as GetDisordersWithOpMaterial, but for operations with exactly one child, so
        /// the Materials column holds a single name.
        /// </summary>
        public System.Data.DataTable GetDisordersWithSingleOpMaterial()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("DisorderName");
            dt.Columns.Add("Materials");
            XmlNodeList disordersWithApps = WM.DocumentElement.SelectNodes("Disorder/Operations/Operation");
            for (int i = 0; i < disordersWithApps.Count; i++)
            {
                if (disordersWithApps[i].ChildNodes.Count ==1 )
                {
                    string materialConcatinatedNames = "";
                    for (int j = 0; j < disordersWithApps[i].ChildNodes.Count; j++)
                    {
                        if (j == 0)
                            materialConcatinatedNames = disordersWithApps[i].ChildNodes[j].Attributes[0].Value;
                        else
                            materialConcatinatedNames += "," + disordersWithApps[i].ChildNodes[j].Attributes[0].Value;
                    }
                    System.Data.DataRow dr = dt.NewRow();
                    dr[0] = disordersWithApps[i].ParentNode.ParentNode.Attributes[0].Value;
                    dr[1] = materialConcatinatedNames;
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        /// <summary>
        /// Removes pesticides whose used application count in dt (column 0 name, column 1 count)
        /// has reached their No.App, using the same test as FilterMaterials. It considers only
        /// pesticides with a non-empty No.App and applies no defaults.
        /// </summary>
        public void SetMaterialsAppNum(System.Data.DataTable dt)
        {
            List<XmlNode> pesticideNodes = new List<XmlNode>();
            foreach (XmlNode node in WM.DocumentElement.SelectNodes("Disorder/Operations/Operation/Pesticide[@No.App!='']"))
                pesticideNodes.Add(node);
            int i;
            foreach (XmlNode pesticideNode in pesticideNodes)
            {
                for (i = 0; i < dt.Rows.Count; i++)
                {
                    // Convert.ToInt16 throws on a non-numeric count or No.App, or on a value
                    // outside the Int16 range; nothing here catches it.
                    if ((dt.Rows[i][0].ToString() == pesticideNode.Attributes["Name"].Value) && (Convert.ToInt16(dt.Rows[i][1]) >= Convert.ToInt16(pesticideNode.Attributes["No.App"].Value)))
                    { 
                        pesticideNode.ParentNode.RemoveChild(pesticideNode);
                        // Stops at the first row that removes the node, since the node is already
                        // detached from WM.
                        break;
                    }
                }
            }
        }

        #endregion //Recommendation

        #region Treatment
        /// <summary>
        /// Groups a disorder's biological control agents by Category, one row per category. Value
        /// is a numbered list joined with &lt;br&gt; and Count is the number of agents. Example:
        /// agents A and B in category X give Value "(1)- A&lt;br&gt;(2)- B" and Count 2.
        /// </summary>
        public System.Data.DataTable GetBiologicalControl(string DisorderName)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("Attribute");
            dt.Columns.Add("Value");
            dt.Columns.Add("Count");
            System.Data.DataColumn[] key = new System.Data.DataColumn[1];
            key[0] = dt.Columns["Attribute"];
            // Category is the primary key so that Rows.Find can locate the row of a category
            // already seen.
            dt.PrimaryKey = key;
            try
            {
                XmlNodeList bioNodes = WM.DocumentElement.SelectNodes("Disorder[@Name=" + XPathUtil.XPathLiteral(DisorderName) + "]/Biological_control_agents/Agent");
                for (int i = 0; i < bioNodes.Count; i++)
                {
                    // Agents with an empty Name are skipped and not counted.
                    if (bioNodes[i].Attributes["Name"].Value != "")
                    {
                        System.Data.DataRow dr = dt.Rows.Find(bioNodes[i].Attributes["Category"].Value);
                        if (dr != null)
                        {
                            int count = Convert.ToInt32(dr[2].ToString()) + 1;
                            dr[0] = bioNodes[i].Attributes["Category"].Value;
                            dr[1] = dr[1] + "<br>(" + count.ToString() + ")- " + bioNodes[i].Attributes["Name"].Value;
                            dr[2] = count;
                        }
                        else
                        {
                            dr = dt.NewRow();
                            dr[0] = bioNodes[i].Attributes["Category"].Value;
                            dr[1] = "(1)- " + bioNodes[i].Attributes["Name"].Value;
                            // Columns added without a type hold strings, so Count is stored as
                            // text and parsed back on the next agent of the same category.
                            dr[2] = "1";
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as an agent missing its Name or Category attribute, adds an
                // Exception row with the error text after the rows already built.
                System.Data.DataRow dr = dt.NewRow();
                dr[0] = "Exception";
                dr[1] = e.ToString();
                dr[2] = " ";
                dt.Rows.Add(dr);
                return dt;
            }
            return dt;
        }
        /// <summary>
        /// Builds one row per cultural-practice Operation of the disorder. With exactly one child,
        /// the row takes that child's Value attribute unchanged; otherwise each child with a
        /// non-empty Value contributes "&lt;br&gt;ChildName:&lt;br&gt;Value".
        /// </summary>
        public System.Data.DataTable GetCulturalControl(string DisorderName)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("Attribute");
            dt.Columns.Add("Value");
            try
            {
                XmlNodeList ccNodes = WM.DocumentElement.SelectNodes("Disorder[@Name=" + XPathUtil.XPathLiteral(DisorderName) + "]/Cultural_practices/Operation");
                for (int i = 0; i < ccNodes.Count; i++)
                {

                    if (ccNodes[i].ChildNodes.Count == 1)
                    {
                        string name = ccNodes[i].Attributes["Name"].Value;
                        string val = ccNodes[i].ChildNodes[0].Attributes["Value"].Value;
                        System.Data.DataRow dr = dt.NewRow();
                        dr[0] = name;
                        dr[1] = val;
                        dt.Rows.Add(dr);
                    }
                    else
                    {
                        // Operations with no children also land here and get an empty Value.
                        string name = ccNodes[i].Attributes["Name"].Value;
                        string val = "";
                        

                        for (Int32 j = 0; j < ccNodes[i].ChildNodes.Count; j++)
                        {
                              if (ccNodes[i].ChildNodes[j].Attributes["Value"].Value != "")
                              {
                                val += "<br>" + ccNodes[i].ChildNodes[j].Name + ":<br>" + ccNodes[i].ChildNodes[j].Attributes["Value"].Value;
                                // Double CRLF is replaced before single CRLF so a blank line
                                // becomes one <br> rather than two; the whole accumulated string
                                // is rewritten on each child.
                                val = val.Replace("\r\n\r\n", "<br>");
                                val = val.Replace("\r\n", "<br>");
                              }
                        }

                        System.Data.DataRow dr = dt.NewRow();
                        dr[0] = name;
                        dr[1] = val;
                        dt.Rows.Add(dr);
                    }
                }
            }
            catch (Exception e)
            {
                // On error the Exception row follows any rows already added.
                System.Data.DataRow dr = dt.NewRow();
                dr[0] = "Exception";
                dr[1] = e.ToString();
                dt.Rows.Add(dr);
                return dt;
            }
            return dt;
        }
        /// <summary>
        /// Flattens every pesticide of the disorder into Attribute/Value rows, one per non-empty
        /// attribute, so consecutive pesticides follow each other without a separator. On an
        /// exception the rows collected so far are returned.
        /// </summary>
        public System.Data.DataTable GetChemicalControl(string DisorderName)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("Attribute");
            dt.Columns.Add("Value");
            try
            {
                XmlNodeList chemicalControlNodes = WM.DocumentElement.SelectNodes("Disorder[@Name=" + XPathUtil.XPathLiteral(DisorderName) + "]/Operations/Operation/Pesticide");
                for (int i = 0; i < chemicalControlNodes.Count; i++)
                {
                    for (int j = 0; j < chemicalControlNodes[i].Attributes.Count; j++)
                    {
                        if (chemicalControlNodes[i].Attributes[j].Value != "")
                        {
                            System.Data.DataRow dr = dt.NewRow();
                            dr[0] = chemicalControlNodes[i].Attributes[j].Name;
                            dr[1] = chemicalControlNodes[i].Attributes[j].Value;
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return dt;
            }
            return dt;
        }

        /// <summary>
        /// Same as GetChemicalControl, but only for pesticides with the given Name.
        /// </summary>
        public System.Data.DataTable GetSpecificChemicalControl(string DisorderName, string ChemicalControlName)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("Attribute");
            dt.Columns.Add("Value");
            try
            {
                XmlNodeList chemicalControlNodes = WM.DocumentElement.SelectNodes("Disorder[@Name=" + XPathUtil.XPathLiteral(DisorderName) + "]/Operations/Operation/Pesticide[@Name=" + XPathUtil.XPathLiteral(ChemicalControlName) + "]");
                for (int i = 0; i < chemicalControlNodes.Count; i++)
                {
                    for (int j = 0; j < chemicalControlNodes[i].Attributes.Count; j++)
                    {
                        if (chemicalControlNodes[i].Attributes[j].Value != "")
                        {
                            System.Data.DataRow dr = dt.NewRow();
                            dr[0] = chemicalControlNodes[i].Attributes[j].Name;
                            dr[1] = chemicalControlNodes[i].Attributes[j].Value;
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return dt;
            }
            return dt;
        }

        /// <summary>
        /// True when WM holds at least one Agent for a Disorder of this name; false otherwise,
        /// including on any exception.
        /// </summary>
        public bool HasBiologicalControl(string DisorderName)
        {
            try
            {
                XmlNodeList bioNodes = WM.DocumentElement.SelectNodes("Disorder[@Name=" + XPathUtil.XPathLiteral(DisorderName) + "]/Biological_control_agents/Agent");
                if (bioNodes.Count > 0)
                    return true;
            }
            catch (Exception e)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// True when WM holds at least one cultural-practice Operation for a Disorder of this name.
        /// </summary>
        public bool HasCulturalControl(string DisorderName)
        {
            try
            {
                XmlNodeList ccpNodes = WM.DocumentElement.SelectNodes("Disorder[@Name=" + XPathUtil.XPathLiteral(DisorderName) + "]/Cultural_practices/Operation");
                if (ccpNodes.Count > 0)
                    return true;
            }
            catch (Exception e)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Counts Operation elements, so an operation already emptied of pesticides still makes
        /// this true.
        /// </summary>
        public bool HasChemicalControl(string DisorderName)
        {
            try
            {
                XmlNodeList ccNodes = WM.DocumentElement.SelectNodes("Disorder[@Name=" + XPathUtil.XPathLiteral(DisorderName) + "]/Operations/Operation");
                if (ccNodes.Count > 0)
                    return true;
            }
            catch (Exception e)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// One row per Disorder in WM, with duplicates included when Treat imported the same
        /// disorder more than once.
        /// </summary>
        public System.Data.DataTable GetDisorderNames()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("DisorderName");
            XmlNodeList disNodes = WM.DocumentElement.SelectNodes("Disorder");
            for (int i = 0; i < disNodes.Count; i++)
            {
                System.Data.DataRow dr = dt.NewRow();
                dr[0] = disNodes[i].Attributes["Name"].Value;
                dt.Rows.Add(dr);
            }
            return dt;
        }


        #endregion //Treatment

    }
}
