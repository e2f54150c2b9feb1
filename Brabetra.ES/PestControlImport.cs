/*
 * Imports pest-control and variety data from XML exports into target XML documents and saves the
 * result. ImportFromXml prepares a target holding an Egypt Country element and passes it to the
 * three-document TransformToTargetFormat, which rebuilds one Disorder element per source record
 * with its control measures. ImportMaterialsDetialFromXml passes an existing target to
 * AddDisordeInfoFormat, which adds variety-to-disorder reactions under matching Variety elements.
 * Failures are reported by returning false or 0 with the exception text stored in ErroMsg, and the
 * target file is saved only after the transform step returns 1.
 */
using System;
using System.Web;
using System.Xml;
using System.Collections;
using Brabetra.ES.PestIdentifcationCom;
using System.IO;

namespace Brabetra.ES {
    public class PestControlImport {
        /// <summary>
        /// Holds the full text of the last caught exception. Only the constructor resets it, so it
        /// can still hold an earlier error after a later call succeeds.
        /// </summary>
        private string ErroMsg;
        public PestControlImport() {
            ErroMsg = "";
        }

        /// <summary>
        /// Returns true only when the source loads, the transform returns 1 and the target is
        /// saved. Otherwise it returns false, and the target file on disk is left as it was.
        /// </summary>
        public bool ImportFromXml(string sourceXmlPath, string targetXmlPath, string adminXmlPath) {

            XmlDataDocument sourceXmlDoc = new XmlDataDocument();
            XmlDataDocument targetXmlDoc = new XmlDataDocument();
            XmlDataDocument adminXmlDoc = new XmlDataDocument();
            XmlDataDocument disorderXmlDoc = new XmlDataDocument();
            try {
                sourceXmlDoc.Load(sourceXmlPath);
                // An existing target is kept only if it parses and contains a Country named Egypt
                // somewhere. Otherwise it is replaced by an empty Root/Country skeleton, and the
                // save below overwrites the old file with that skeleton plus the imported
                // disorders.
                if (File.Exists(targetXmlPath)) {
                    try {
                        targetXmlDoc.Load(targetXmlPath);
                        XmlNodeList nl = targetXmlDoc.DocumentElement.SelectNodes("//Country[@Name='Egypt']");
                        if (nl.Count <= 0) {
                            targetXmlDoc = new XmlDataDocument();
                            targetXmlDoc.LoadXml("<Root><Country Name='Egypt'></Country></Root>");
                        }
                    }
                    catch (Exception e) {
                        // A target file that cannot be parsed is not reported as an error; the
                        // import continues with a fresh skeleton.
                        targetXmlDoc = new XmlDataDocument();
                        targetXmlDoc.LoadXml("<Root><Country Name='Egypt'></Country></Root>");
                    }
                }
                else {
                    targetXmlDoc.LoadXml("<Root><Country Name='Egypt'></Country></Root>");
                }
                adminXmlDoc.LoadXml("<Root><Modules><Module Name = 'Varietal Selection'/></Modules></Root>");
                // The in-memory target may already be partly changed when the transform fails, but
                // it is written only on success.
                if (TransformToTargetFormat(sourceXmlDoc, targetXmlDoc, adminXmlDoc) == 1) {
                    targetXmlDoc.Save(targetXmlPath);
                }
                else
                    return false;
            }
            catch (Exception e) {
                ErroMsg = e.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// The target must already exist and parse here, or Load throws and the method returns
        /// false with ErroMsg set. The source is a dataset export of reaction rows, which
        /// AddDisordeInfoFormat merges into the target.
        /// </summary>
        public bool ImportMaterialsDetialFromXml(string sourceXmlPath, string targetXmlPath, string adminXmlPath) {

            XmlDataDocument sourceXmlDoc = new XmlDataDocument();
            XmlDataDocument targetXmlDoc = new XmlDataDocument();
            try {
                sourceXmlDoc.Load(sourceXmlPath);
                targetXmlDoc.Load(targetXmlPath);
                if (AddDisordeInfoFormat(targetXmlDoc, sourceXmlDoc) == 1) {
                    targetXmlDoc.Save(targetXmlPath);
                }
                else
                    return false;
            }
            catch (Exception e) {
                ErroMsg = e.ToString();
                return false;
            }
           
            return true;
        }


        /// <summary>
        /// Expects the source Root's children to be disorder records, each with a Disorder
        /// attribute and child entries whose cpt, prop and val attributes describe one control
        /// measure. It returns 1 after all records are processed and 0 on the first exception.
        /// Records handled before a failure stay in the target document.
        /// </summary>
        private int TransformToTargetFormat(XmlDataDocument sourceXmlDoc, XmlDataDocument targetXmlDoc, XmlDataDocument AdminXmlDoc) {
            XmlNode Root;
            XmlElement Disorder;
            try {
                Root = sourceXmlDoc.SelectSingleNode("Root");

                ArrayList vatAlternativeList = new ArrayList();
                ArrayList alItemCounter = new ArrayList();
               
                // The cast requires every child of Root to be an element, and Root must exist.
                // Otherwise the cast or the null access throws, and the whole transform returns 0.
                foreach(XmlElement sourceNode in Root.ChildNodes){
                    
                    //Create or return an existing target XmlNode
                    Disorder = (XmlElement)targetXmlDoc.DocumentElement.SelectSingleNode("Country[@Name='Egypt']/Disorder[@Name="+XPathUtil.XPathLiteral(sourceNode.Attributes["Disorder"].Value)+"]");
                    // RemoveAll drops both the attributes and the children, so Name and Class are
                    // set again. Re-importing a disorder therefore replaces its control entries
                    // rather than adding to them. If two source records share a Disorder name,
                    // only the second one's entries remain.
                    if(Disorder!=null) {
                        Disorder.RemoveAll();
                        Disorder.SetAttribute("Name", sourceNode.Attributes["Disorder"].Value);
                        Disorder.SetAttribute("Class", "General");
                    }
                    else {
                        Disorder = targetXmlDoc.CreateElement("Disorder");
                        Disorder.SetAttribute("Name", sourceNode.Attributes["Disorder"].Value);
                        Disorder.SetAttribute("Class", "General");
                        // The Egypt Country must be a direct child of the document element; the
                        // skeleton built by ImportFromXml meets this.
                        targetXmlDoc.DocumentElement.SelectSingleNode("Country[@Name='Egypt']").AppendChild(Disorder);
                    }
                    
                    // Each entry needs a cpt attribute or the lookup throws. Entries with any
                    // other cpt than the three kinds below are skipped. The three matched kinds
                    // also need prop and val.
                    if(sourceNode.ChildNodes.Count>0) {
                        for(int i=0; i<sourceNode.ChildNodes.Count;i++){
                            try {
                                if(sourceNode.ChildNodes[i].Attributes["cpt"].Value=="Biological Control") {
                                    // All agents of one disorder share a single
                                    // Biological_control_agents container, created on the first
                                    // such entry. prop becomes the agent's Category and val its
                                    // Name.
                                    XmlElement Biological_control_agents = (XmlElement)Disorder.SelectSingleNode("Biological_control_agents");
                                    if(Biological_control_agents!=null){
                                        XmlElement Agent = targetXmlDoc.CreateElement("Agent");
                                        Agent.SetAttribute("Category", sourceNode.ChildNodes[i].Attributes["prop"].Value);
                                        Agent.SetAttribute("Name", sourceNode.ChildNodes[i].Attributes["val"].Value);
                                        Biological_control_agents.AppendChild(Agent);
                                    }
                                    else {
                                        Biological_control_agents = targetXmlDoc.CreateElement("Biological_control_agents");
                                        XmlElement Agent = targetXmlDoc.CreateElement("Agent");
                                        Agent.SetAttribute("Category", sourceNode.ChildNodes[i].Attributes["prop"].Value);
                                        Agent.SetAttribute("Name", sourceNode.ChildNodes[i].Attributes["val"].Value);
                                        Biological_control_agents.AppendChild(Agent);
                                        Disorder.AppendChild(Biological_control_agents);
                                    }
                                }
                                else if(sourceNode.ChildNodes[i].Attributes["cpt"].Value=="Cultural Control") {
                                    // Cultural entries become Operation elements with the fixed
                                    // category Post-Cultivation. prop is the operation name and
                                    // val is stored on a child Method element, all under one
                                    // Cultural_practices container per disorder.
                                    XmlElement Cultural_practices = (XmlElement)Disorder.SelectSingleNode("Cultural_practices");
                                    if(Cultural_practices!=null){
                                        XmlElement Operation = targetXmlDoc.CreateElement("Operation");
                                        Operation.SetAttribute("Name", sourceNode.ChildNodes[i].Attributes["prop"].Value);
                                        Operation.SetAttribute("Category", "Post-Cultivation");
                                        XmlElement Method = targetXmlDoc.CreateElement("Method");
                                        Method.SetAttribute("Value", sourceNode.ChildNodes[i].Attributes["val"].Value);
                                        Operation.AppendChild(Method);
                                        Cultural_practices.AppendChild(Operation);
                                    }
                                    else {
                                        Cultural_practices = targetXmlDoc.CreateElement("Cultural_practices");
                                        XmlElement Operation = targetXmlDoc.CreateElement("Operation");
                                        Operation.SetAttribute("Name", sourceNode.ChildNodes[i].Attributes["prop"].Value);
                                        Operation.SetAttribute("Category", "Post-Cultivation");
                                        XmlElement Method = targetXmlDoc.CreateElement("Method");
                                        Method.SetAttribute("Value", sourceNode.ChildNodes[i].Attributes["val"].Value);
                                        Operation.AppendChild(Method);
                                        Cultural_practices.AppendChild(Operation);
                                        Disorder.AppendChild(Cultural_practices);
                                    }
                                    
                                }
                                else if(sourceNode.ChildNodes[i].Attributes["cpt"].Value=="Chemical Control") {
                                    // After the first chemical entry, every later pesticide for
                                    // the disorder is appended to the first Operation under
                                    // Operations. val becomes the Name, prop the Category, and the
                                    // other fields are written as empty attributes.
                                    XmlElement Operations = (XmlElement)Disorder.SelectSingleNode("Operations/Operation");
                                    if(Operations!=null){
                                        XmlElement Pesticide = targetXmlDoc.CreateElement("Pesticide");
                                        Pesticide.SetAttribute("Name", sourceNode.ChildNodes[i].Attributes["val"].Value);
                                        Pesticide.SetAttribute("Category", sourceNode.ChildNodes[i].Attributes["prop"].Value);
                                        Pesticide.SetAttribute("Concentration", "");
                                        Pesticide.SetAttribute("Method", "");
                                        Pesticide.SetAttribute("Type", "");
                                        Pesticide.SetAttribute("PHI", "");
                                        Pesticide.SetAttribute("Precautions", "");
                                        Pesticide.SetAttribute("No.App", "");
                                        Pesticide.SetAttribute("Remark", "");
                                        Operations.AppendChild(Pesticide);
                                    }
                                    else {
                                        Operations = targetXmlDoc.CreateElement("Operations");
                                        Operations.SetAttribute("insectNum", "0");
                                        XmlElement Operation = targetXmlDoc.CreateElement("Operation");
                                        // Operations was created just above with no children, so
                                        // noOfOps is always 1 and the title is always Operation 1.
                                        int noOfOps = 1+Operations.ChildNodes.Count;
                                        string Title = "Operation " + noOfOps.ToString();
                                        Operation.SetAttribute("Title", Title);
                                        XmlElement Pesticide = targetXmlDoc.CreateElement("Pesticide");
                                        Pesticide.SetAttribute("Name", sourceNode.ChildNodes[i].Attributes["val"].Value);
                                        Pesticide.SetAttribute("Category", sourceNode.ChildNodes[i].Attributes["prop"].Value);
                                        Pesticide.SetAttribute("Concentration", "");
                                        Pesticide.SetAttribute("Method", "");
                                        Pesticide.SetAttribute("Type", "");
                                        Pesticide.SetAttribute("PHI", "");
                                        Pesticide.SetAttribute("Precautions", "");
                                        Pesticide.SetAttribute("No.App", "");
                                        Pesticide.SetAttribute("Remark", "");
                                        Operation.AppendChild(Pesticide);
                                        Operations.AppendChild(Operation);
                                        Disorder.AppendChild(Operations);
                                    }
                                    
                                }
                            } catch(Exception er) {
                                // One bad entry ends the whole transform rather than being
                                // skipped, so the caller does not save.
                                ErroMsg = er.ToString();
                                return 0;
                            }
                        }
                    }
                }//end foreach Srcs
            }
            catch (Exception e) {
                ErroMsg = e.ToString();
                return 0;
            }
            return 1;
        }
    
    
       
        /// <summary>
        /// For each reaction row, finds the first Variety anywhere in the target whose Name equals
        /// the row's Variety text. It makes sure that variety has a Resistant-To Attribute child,
        /// then adds one Disorder per distinct Name and Res-Degree pair taken from all rows for
        /// that variety. Rows naming a variety absent from the target are ignored. It returns 1 on
        /// success, or 0 with ErroMsg set.
        /// </summary>
        private int AddDisordeInfoFormat(XmlDataDocument targetXmlDoc, XmlDataDocument DisXmlDoc) {

            try {
                // _x0020_ is the XML name encoding of a space. The parent of each selected Variety
                // field is the row, which holds the sibling Disorder, Reaction and optional
                // Category fields.
                XmlNodeList nlRtd = DisXmlDoc.DocumentElement.SelectNodes("//NewDataSet/QVariety_x0020_Reaction_x0020_to_x0020_Disorders/Variety");
                ArrayList leafList = new ArrayList();
                ArrayList alItemCounter = new ArrayList();
                String value;
                bool ok;
                XmlNode vatNode, resNode;
                XmlElement disXmlElement;
                String category;
                
                foreach (XmlElement vatRtdNode in nlRtd) {
                    value = vatRtdNode.InnerText;
                    ok = false;
                    vatNode = targetXmlDoc.DocumentElement.SelectSingleNode("//Variety[@Name="+XPathUtil.XPathLiteral(value)+"]");
                    if (vatNode != null) {
                        resNode = vatNode.SelectSingleNode("Attribute[@Name='Resistant-To']");
                        if(resNode!=null) ok = true;
                        // The inner loop collects every row for this variety at once. When the
                        // outer loop reaches another row of the same variety, the check below
                        // finds everything already present. With three rows for one variety, the
                        // first pass adds three disorders and the next two passes add none.
                        foreach(XmlElement vatDisRtdNode in nlRtd) {
                            if(vatDisRtdNode.InnerText == value) {
                                if(!ok){
                                    resNode = targetXmlDoc.CreateElement("Attribute");
                                    resNode.Attributes.Append(targetXmlDoc.CreateAttribute("Name"));
                                    resNode.Attributes["Name"].Value = "Resistant-To";
                                    vatNode.AppendChild(resNode);
                                    ok = true;
                                }
                                // A disorder is skipped when one with the same Name and Res-Degree
                                // already exists, so repeated imports add nothing new. The same
                                // disorder with a different degree is added separately. A row
                                // missing Disorder or Reaction throws, giving 0.
                                if(resNode.SelectNodes("Disorder[@Name="+XPathUtil.XPathLiteral(vatDisRtdNode.ParentNode["Disorder"].InnerText) +" and @Res-Degree="+ XPathUtil.XPathLiteral(vatDisRtdNode.ParentNode["Reaction"].InnerText) +"]").Count==0) {
                                    disXmlElement = targetXmlDoc.CreateElement("Disorder");
                                    category = "";
                                    // Without a Category field in the row, the attribute is still
                                    // written, with an empty value.
                                    if(vatDisRtdNode.ParentNode["Category"] != null) category = vatDisRtdNode.ParentNode["Category"].InnerText;
                                    disXmlElement.SetAttribute("Category", category);
                                    disXmlElement.SetAttribute("Name", vatDisRtdNode.ParentNode["Disorder"].InnerText);
                                    disXmlElement.SetAttribute("Res-Degree", vatDisRtdNode.ParentNode["Reaction"].InnerText);
                                    resNode.AppendChild(disXmlElement);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e) {
                ErroMsg = e.ToString();
                return 0;
            }
            return 1;
        }
        
        /// <summary>
        /// Converts flat dataset rows into Country and Variety elements, with one Attribute child
        /// per non-empty field, and adds the variety's disorder reactions from DisXmlDoc. It counts
        /// how often each field is filled and writes one Item per field into the admin module,
        /// marking the three most-filled fields as searchable. It returns 1 on success, or 0 with
        /// ErroMsg set.
        /// </summary>
        private int TransformToTargetFormat(XmlDataDocument sourceXmlDoc, XmlDataDocument targetXmlDoc, XmlDataDocument AdminXmlDoc, XmlDataDocument DisXmlDoc) {

            XmlNode Country, VarietyNode;
            XmlElement Attribute, disXmlElement;
            try {
                XmlNodeList nl = sourceXmlDoc.DocumentElement.SelectNodes("//NewDataSet/*");
                XmlNodeList nlRtd = DisXmlDoc.DocumentElement.SelectNodes("//NewDataSet/QVariety_x0020_Reaction_x0020_to_x0020_Disorders/Variety");
                ArrayList leafList = new ArrayList();
                ArrayList alItemCounter = new ArrayList();
                String value;
                foreach (XmlElement disRecordNode in nl) {
                    if (disRecordNode.ChildNodes.Count > 0) {
                        // skip the Name and CountryName fields
                        string[] record = new string[disRecordNode.ChildNodes.Count - 2];
                        // Two slots are reserved for Name and CountryName, so a row with exactly
                        // one child gives a negative array size and throws.
                        string[] fName = new string[disRecordNode.ChildNodes.Count - 2];
                        string variety = disRecordNode["Name"].InnerText;
                        string country = disRecordNode["CountryName"].InnerText;
                        
                        // Values are read by position from index 2 while variety and country are
                        // read by name. The two name fields must therefore be the first two
                        // children, or another field is dropped.
                        for (int j = 2; j < disRecordNode.ChildNodes.Count; j++) {
                            if (disRecordNode.ChildNodes[j].InnerText != null) {
                                value = disRecordNode.ChildNodes[j].Name;
                                // Field names get their spaces back, so Plant_x0020_Height becomes
                                // Plant Height; a field called Type is stored as Row Type.
                                fName[j - 2] = value.Replace("_x0020_", " ");
                                if (fName[j - 2] == "Type") fName[j - 2] = "Row Type";
                                record[j - 2] = disRecordNode.ChildNodes[j].InnerText;
                            }
                        }

                        // New Country elements are appended directly under the document element,
                        // so these lookups find them again only when that element is named
                        // Countries.
                        Country = targetXmlDoc.DocumentElement.SelectSingleNode("//Countries/Country[@Name=" + XPathUtil.XPathLiteral(country) + "]");
                        if (Country == null) {
                            Country = targetXmlDoc.CreateElement("Country");
                            Country.Attributes.Append(targetXmlDoc.CreateAttribute("Name"));
                            Country.Attributes["Name"].Value = country;
                            Country = targetXmlDoc.DocumentElement.AppendChild(Country);
                        }
                        VarietyNode = targetXmlDoc.DocumentElement.SelectSingleNode("//Countries/Country[@Name=" + XPathUtil.XPathLiteral(country) + "]/Variety[@Name=" + XPathUtil.XPathLiteral(variety) + "]");
                        if (VarietyNode == null) {
                            VarietyNode = targetXmlDoc.CreateElement("Variety");
                            VarietyNode.Attributes.Append(targetXmlDoc.CreateAttribute("Name"));
                            VarietyNode.Attributes["Name"].Value = variety;
                            Country.AppendChild(VarietyNode);
                        }
                        for (int j = 0; j < fName.Length; j++) {
                            if (record[j] != "" && record[j] != null) {
                                Attribute = targetXmlDoc.CreateElement("Attribute");
                                Attribute.SetAttribute("Name", fName[j]);
                                Attribute.SetAttribute("Value", record[j]);
                                // leafList and alItemCounter are parallel lists. Each counter is
                                // the number of rows where that field was non-empty, so a field
                                // filled in 10 of 12 rows ends at 10.
                                if (leafList.IndexOf(fName[j]) != -1) {
                                    alItemCounter[leafList.IndexOf(fName[j])] = Convert.ToInt32(alItemCounter[leafList.IndexOf(fName[j])]) + 1;
                                }
                                else {
                                    leafList.Add(fName[j]);
                                    alItemCounter.Add(1);
                                }
                                VarietyNode.AppendChild(Attribute);
                            }
                        }
                        // Resistant-To is created only when the variety lacks one and some
                        // reaction row names it. Each matching row then adds a Disorder with Name
                        // and Res-Degree and no Category.
                        bool ok = false;
                        XmlNode resNode = VarietyNode.SelectSingleNode("Attribute[@Name='Resistant-To']");
                        if(resNode!=null) ok = true;
                        foreach(XmlElement vatRtdNode in nlRtd) {
                            if(vatRtdNode.InnerText == variety) {
                                if(!ok){
                                    resNode = targetXmlDoc.CreateElement("Attribute");
                                    resNode.Attributes.Append(targetXmlDoc.CreateAttribute("Name"));
                                    resNode.Attributes["Name"].Value = "Resistant-To";
                                    VarietyNode.AppendChild(resNode);
                                    ok = true;
                                }
                                disXmlElement = targetXmlDoc.CreateElement("Disorder");
                                disXmlElement.SetAttribute("Name", vatRtdNode.ParentNode["Disorder"].InnerText);
                                disXmlElement.SetAttribute("Res-Degree", vatRtdNode.ParentNode["Reaction"].InnerText);
                                resNode.AppendChild(disXmlElement);
                            }
                        }
                    }
                }
                // With counts Colour 10, Height 7, Yield 7 and Row Type 2, the first three fields
                // get Search Yes and Row Type gets No.
                ArrayList maxIndexes = this.MaxIndex(alItemCounter, 3);
                // The admin document must contain this module element, as the skeleton in
                // ImportFromXml does. Otherwise AppendChild on null throws once any field has been
                // counted.
                XmlNode Modules = AdminXmlDoc.SelectSingleNode("//Root/Modules/Module[@Name='Varietal Selection']");
                for (int j = 0; j < leafList.Count; j++) {
                    XmlNode item = AdminXmlDoc.CreateElement("Item");
                    item.Attributes.Append(AdminXmlDoc.CreateAttribute("Name"));
                    item.Attributes.Append(AdminXmlDoc.CreateAttribute("Display"));
                    item.Attributes.Append(AdminXmlDoc.CreateAttribute("Search"));
                    item.Attributes["Name"].Value = leafList[j].ToString();
                    item.Attributes["Display"].Value = "Yes";
                    if (maxIndexes.IndexOf(j) == -1) item.Attributes["Search"].Value = "No";
                    else item.Attributes["Search"].Value = "Yes";
                    Modules.AppendChild(item);
                }
            }
            catch (Exception e) {
                ErroMsg = e.ToString();
                return 0;
            }
            return 1;
        }
        /// <summary>
        /// Each of the n passes picks the index of the largest positive value not yet chosen,
        /// keeping the first index on ties because the comparison is strict. For [2, 5, 5, 1] and n
        /// of 3, it returns [1, 2, 0]. A pass that finds no candidate repeats the previous index,
        /// so an empty list yields n copies of -1.
        /// </summary>
        private ArrayList MaxIndex(ArrayList al, int n) {
            int max = 0;
            int index = -1;
            ArrayList return_al = new ArrayList();
            for (int j = 0; j < n; j++) {
                for (int i = 0; i < al.Count; i++) {
                    if (max < Convert.ToInt32(al[i])) {
                        if (return_al.IndexOf(i) == -1) {
                            max = Convert.ToInt32(al[i]);
                            index = i;
                        }
                    }
                }
                return_al.Add(index);
                max = 0;
            }
            return return_al;
        }
    }//end of ES
}
