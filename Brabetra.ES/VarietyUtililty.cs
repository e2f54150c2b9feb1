/*
 * Loads one XML file of varieties into an XmlDocument and edits it in memory. Varieties are found
 * by their Name attribute, optionally scoped by Country and Region, and are then deleted, listed,
 * replaced or created. Creation and replacement build Attribute child elements through
 * CreateVarAttributeNode, which takes '::'-joined attribute names and values. They also add one
 * Resistant-To Attribute holding a Disorder element per DataTable row. Only Save writes to disk,
 * so edits are lost unless Save is called afterwards, and GetDoc hands out the same live document
 * whose changes Save also writes.
 */
using System;
using System.Xml;
using System.Data;

public class VarietyUtililty
{
    //variety file obj
    private XmlDocument varietyFile;
    /// <summary>
    /// Used both to load and to write, so Save always overwrites the file this object was built
    /// from.
    /// </summary>
    private string filePath;

    //class public method
    public VarietyUtililty(string filePath)
    {
        this.filePath = filePath;
        varietyFile = new XmlDocument();
        // Load parses the whole file here, so a missing file or malformed XML makes the
        // constructor throw.
        varietyFile.Load(filePath);
    }
    public bool DeleteVariety(string contryName, string regionName, string varietyName)
    {
        //Create XPath dynamicly
        String xPath = "";
        // The scope is built from the outside in. A region is used only when a country is also
        // given, so an empty country searches every Variety in the document whatever the region.
        // With a country and a region the path is //Country/Region/Variety with a Name test on
        // each step, so the Variety must be a direct child of that Region, which must be a direct
        // child of that Country.
        if (contryName != "")
        {
            if (regionName != "")
                xPath = "Country[@Name=" + Brabetra.ES.XPathUtil.XPathLiteral(contryName) + "]/" + "Region[@Name=" + Brabetra.ES.XPathUtil.XPathLiteral(regionName) + "]/";
            else
                xPath = "Country[@Name=" + Brabetra.ES.XPathUtil.XPathLiteral(contryName) + "]/";
        }

        //SelectSingleNode via xPath and variety name
        XmlNode chilNode = varietyFile.SelectSingleNode("//" + xPath + "Variety[@Name="
            + Brabetra.ES.XPathUtil.XPathLiteral(varietyName) + "]");
        // SelectSingleNode returns only the first match in document order, so at most one Variety
        // is removed per call even when several share the name.
        if (chilNode == null)
            return false;
        else
        {
            // Removal goes through the parent node; the change stays in memory until Save is
            // called.
            XmlNode parentnode = chilNode.ParentNode;
            parentnode.RemoveChild(chilNode);
            return true;
        }
    }

    //Get All variety names
    public DataTable getVarities(String xPath)
    {
        //create the table
        DataTable varietytable = new DataTable();
        //get the nodelist
        XmlNodeList nodeList = varietyFile.DocumentElement.SelectNodes(xPath);

        // The xPath is evaluated relative to the root element, and each selected node's Name
        // attribute becomes the one cell of its row, so every selected node must carry Name; an
        // empty selection yields a table with the column and no rows.
        varietytable.Columns.Add("Name");
        foreach (XmlNode node in nodeList)
        {
            //set the row
            DataRow row = varietytable.NewRow();
            //set the cell value
            row["name"] = node.Attributes["Name"].Value;

            varietytable.Rows.Add(row);
        }

        return varietytable;
    }

    public void Save()
    {
        // Writes the current in-memory document over the file at filePath.
        varietyFile.Save(filePath);
    }

    //get XmlDocument
    public XmlDocument GetDoc()
    {
        // Returns the live document, not a copy, so edits made through it are written by Save.
        return varietyFile;
    }
    
    /// <summary>
    /// Rebuilds the children of currVar from the checked attributes. attrState holds 24 flags and
    /// attrValues 27 values: flags 0 to 8 use the value at the same index, flag 9 uses values 9 to
    /// 11, flag 10 uses 12 and 13, and each later flag k uses value k+3. New nodes are created by
    /// vsExpert, which must be the document that owns currVar, or AppendChild throws.
    /// </summary>
    public void updateVariety(XmlDocument vsExpert, XmlElement currVar, bool[] attrState, String[] attrValues, DataTable DisorderResist)
    {
        if (currVar != null)
        {
            // Children are removed from the last index down so a removal never shifts an index
            // still to be visited. Every earlier child goes, so only the checked attributes
            // remain, while the XML attributes on currVar itself, such as its Name, are kept.
            for (int i = currVar.ChildNodes.Count-1; i >=0 ; i--)
            {
                currVar.RemoveChild(currVar.ChildNodes[i]);
            }
            // Each set flag appends one Attribute element. A value containing '::' splits into
            // extra parts, the name and value counts then differ, and the element is appended with
            // no attributes.
            if (attrState[0])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Row Type::" + attrValues[0]));
            if (attrState[1])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Water Source::" + attrValues[1]));
            if (attrState[2])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Soil Type::" + attrValues[2]));
            if (attrState[3])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Growth Habit::" + attrValues[3]));
            if (attrState[4])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Agricultral Rotation::" + attrValues[4]));
            if (attrState[5])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Length::" + attrValues[5]));
            if (attrState[6])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Size::" + attrValues[6]));
            if (attrState[7])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Odour::" + attrValues[7]));
            if (attrState[8])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Color::" + attrValues[8]));
            // Four names meet four values here; for example, values t/ha, 2 and 5 give Name=Yeild,
            // Unit=t/ha, LowerLimit=2 and UpperLimit=5.
            if (attrState[9])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Unit::LowerLimit::UpperLimit", "Yeild::" + attrValues[9] + "::" + attrValues[10] + "::" + attrValues[11]));
            // Uses values 12 and 13 as lower and upper limit, for example Name=Growth Duration,
            // LowerLimit=90, UpperLimit=120.
            if (attrState[10])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::LowerLimit::UpperLimit", "Growth Duration::" + attrValues[12] + "::" + attrValues[13]));
            if (attrState[11])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Crop Species::" + attrValues[14]));
            if (attrState[12])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Phenology::" + attrValues[15]));
            if (attrState[13])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Plant Height::" + attrValues[16]));
            if (attrState[14])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Row Type::" + attrValues[17]));
            if (attrState[15])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Spike Type::" + attrValues[18]));
            if (attrState[16])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Uses::" + attrValues[19]));
            if (attrState[17])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Cropping Conditions::" + attrValues[20]));
            if (attrState[18])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Time of ear emergence::" + attrValues[21]));
            if (attrState[19])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Shape of ear::" + attrValues[22]));
            if (attrState[20])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Density of ear::" + attrValues[23]));
            if (attrState[21])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Color of ear::" + attrValues[24]));
            if (attrState[22])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Grain Color::" + attrValues[25]));
            if (attrState[23])
                currVar.AppendChild(CreateVarAttributeNode(vsExpert,
                    "Attribute", "", "Name::Value", "Region Type::" + attrValues[26]));

            DataTable dt = new DataTable();
            // DisorderResist must not be null. With no rows, no Resistant-To element is written at
            // all.
            if (DisorderResist.Rows.Count > 0)
            {
                XmlElement varAttribute = vsExpert.CreateElement("",
                "Attribute", "");

                XmlAttribute vsAttr;
                vsAttr = varAttribute.SetAttributeNode("Name", "");
                varAttribute.Attributes["Name"].Value = "Resistant-To";

                // Columns are read by position as Category, Name and Res-Degree. A row of Disease,
                // Rust and High becomes one Disorder element with those three attributes.
                for (int i = 0; i < DisorderResist.Rows.Count; i++)
                {
                    XmlElement varDisorder = vsExpert.CreateElement("",
                    "Disorder", "");

                    vsAttr = varDisorder.SetAttributeNode("Category", "");
                    vsAttr = varDisorder.SetAttributeNode("Name", "");
                    vsAttr = varDisorder.SetAttributeNode("Res-Degree", "");

                    varDisorder.Attributes["Category"].Value = DisorderResist.Rows[i][0].ToString();
                    varDisorder.Attributes["Name"].Value = DisorderResist.Rows[i][1].ToString();
                    varDisorder.Attributes["Res-Degree"].Value = DisorderResist.Rows[i][2].ToString();
                    varAttribute.AppendChild(varDisorder);
                }
                // The Resistant-To element is appended after all plain attributes, so it is always
                // the last child.
                currVar.AppendChild(varAttribute);
            }
        }
    }

    /// <summary>
    /// Replaces the children of an existing Variety in currRegion with those of currVar, matched by
    /// currVar's Name. It returns false and changes nothing when no such Variety is a direct child
    /// of currRegion.
    /// </summary>
    public bool UpdateVariety(XmlDocument vsExpert, XmlElement currRegion, XmlElement currVar)
    {
        XmlNode nNode = currRegion.SelectSingleNode("Variety[@Name=" + Brabetra.ES.XPathUtil.XPathLiteral(currVar.GetAttribute("Name")) + "]");
        if (nNode != null)
        {
            // Clears the old children from the end so indexes stay valid while removing.
            for (int i = nNode.ChildNodes.Count - 1; i >= 0; i--)
            {
                nNode.RemoveChild(nNode.ChildNodes[i]);
            }
            // AppendChild moves each node out of currVar, so index 0 is always the next one still
            // to move. The loop ends with currVar empty, and the stored Variety keeps its own
            // attributes unchanged.
            while (currVar.ChildNodes.Count > 0)
            {
                nNode.AppendChild(currVar.ChildNodes[0]);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool saveVariety(XmlDocument vsExpert, XmlElement currRegion, XmlElement currVar)
    {
        // Only direct Variety children of currRegion are checked for the same Name; a match leaves
        // the document untouched and returns false.
        if (currRegion.SelectSingleNode("Variety[@Name=" + Brabetra.ES.XPathUtil.XPathLiteral(currVar.GetAttribute("Name")) + "]") == null)
        {
            // currVar itself is attached, not copied, so it must belong to the document of
            // currRegion; if it already has a parent it is moved from there.
            currRegion.AppendChild(currVar);
            return true;
        }
        else
        {
            return false;
        }
    }
        //Save the variety attributes to xml file
    public bool saveVariety(XmlDocument vsExpert, XmlElement currRegion,
        bool[] attrState, String[] attrValues, DataTable DisorderResist, string varName)
    {
        //check if variety already exist
        for (int i = 0; i < currRegion.ChildNodes.Count; i++)
        {
            // Every child node of currRegion is compared, whatever its element name, so each must
            // have a Name attribute. The test is exact and case-sensitive.
            if (currRegion.ChildNodes[i].Attributes["Name"].Value == varName)
            {
                return false;
            }
        }
        // Builds a Variety with a single Name attribute and appends it before its children, so the
        // attributes below are added to the node already inside the region.
        XmlNode varNode = CreateVarAttributeNode
            (vsExpert, "Variety", "", "Name", varName);
        varNode = currRegion.AppendChild(varNode);

        //create object for new attribute
        XmlElement varAttribute = vsExpert.CreateElement("",
            "Attribute", "");

        //create attributes for new attribute
        XmlAttribute vsAttr;
        vsAttr = varAttribute.SetAttributeNode("Name", "");
        vsAttr = varAttribute.SetAttributeNode("Value", "");


        // Same flag-to-value mapping as updateVariety: flags 0 to 8 match their index, flag 9
        // takes three values, flag 10 takes two, and later flags are offset by 3.
        if (attrState[0])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Row Type::" + attrValues[0]));
        if (attrState[1])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Water Source::" + attrValues[1]));
        if (attrState[2])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Soil Type::" + attrValues[2]));
        if (attrState[3])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Growth Habit::" + attrValues[3]));
        if (attrState[4])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Agricultral Rotation::" + attrValues[4]));
        if (attrState[5])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Length::" + attrValues[5]));
        if (attrState[6])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Size::" + attrValues[6]));
        if (attrState[7])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Odour::" + attrValues[7]));
        if (attrState[8])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Color::" + attrValues[8]));
        if (attrState[9])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Unit::LowerLimit::UpperLimit", "Yeild::" + attrValues[9] + "::" + attrValues[10] + "::" + attrValues[11]));
        if (attrState[10])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::LowerLimit::UpperLimit", "Growth Duration::" + attrValues[12] + "::" + attrValues[13]));
        if (attrState[11])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Crop Species::" + attrValues[14]));
        if (attrState[12])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Phenology::" + attrValues[15]));
        if (attrState[13])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Plant Height::" + attrValues[16]));
        if (attrState[14])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Row Type::" + attrValues[17]));
        if (attrState[15])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Spike Type::" + attrValues[18]));
        if (attrState[16])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Uses::" + attrValues[19]));
        if (attrState[17])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Cropping Conditions::" + attrValues[20]));
        if (attrState[18])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Time of ear emergence::" + attrValues[21]));
        if (attrState[19])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Shape of ear::" + attrValues[22]));
        if (attrState[20])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Density of ear::" + attrValues[23]));
        if (attrState[21])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Color of ear::" + attrValues[24]));
        if (attrState[22])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Grain Color::" + attrValues[25]));
        if (attrState[23])
            varNode.AppendChild(CreateVarAttributeNode
                                (vsExpert, "Attribute", "", "Name::Value", "Region Type::" + attrValues[26]));

        DataTable dt = new DataTable();
        // DisorderResist must not be null. An empty table adds no Resistant-To element; otherwise
        // each row's first three columns become the Category, Name and Res-Degree of one Disorder.
        if (DisorderResist.Rows.Count > 0)
        {
            varAttribute = vsExpert.CreateElement("",
            "Attribute", "");

            vsAttr = varAttribute.SetAttributeNode("Name", "");
            varAttribute.Attributes["Name"].Value = "Resistant-To";

            for (int i = 0; i < DisorderResist.Rows.Count; i++)
            {
                XmlElement varDisorder = vsExpert.CreateElement("",
                "Disorder", "");

                vsAttr = varDisorder.SetAttributeNode("Category", "");
                vsAttr = varDisorder.SetAttributeNode("Name", "");
                vsAttr = varDisorder.SetAttributeNode("Res-Degree", "");

                varDisorder.Attributes["Category"].Value = DisorderResist.Rows[i][0].ToString();
                varDisorder.Attributes["Name"].Value = DisorderResist.Rows[i][1].ToString();
                varDisorder.Attributes["Res-Degree"].Value = DisorderResist.Rows[i][2].ToString();
                varAttribute.AppendChild(varDisorder);
            }
            varNode.AppendChild(varAttribute);
        }
        // Reaches here only after a new Variety was appended, so true always means the region grew
        // by one child.
        return true;
    }


    // create nodes
    //Creates a new node with nodename. NodeAttrs are attributes to create for this node and
    // NodeAttrsValues are their respective values
    public XmlElement CreateVarAttributeNode(XmlDocument xmlDoc, string nodename, string nodevalue, string NodeAttrs, string NodeAttrsValues)
    {
        // An empty nodename yields null instead of an element; each caller in this class passes a
        // non-empty name.
        if (nodename != "")
        {
            XmlElement childNode;// Define a new XML node 
            //The attributes to create for this node is stored in NodeAttrs.
            //It is composed of attribute names seperated by '::'
            //NodeAttrsValues stores the values for each attribute
            string[] NodeAttrsList = NodeAttrs.Split(new string[] { "::" }, StringSplitOptions.None); //Split attribute names
            // Names and values are split on the same separator and paired by position. For
            // example, Name::Value with Row Type::Early gives Name=Row Type and Value=Early.
            string[] NodeAttrsValueList = NodeAttrsValues.Split(new string[] { "::" }, StringSplitOptions.None);//Split attribute values
            // The element is created with no namespace, in xmlDoc, so the caller must append it to
            // a node of that same document.
            childNode = xmlDoc.CreateElement(nodename);// Create the new element.
            // Each call in this class passes an empty nodevalue, so they never take this branch.
            if (nodevalue != "")
                childNode.Value = nodevalue;
            // When the counts differ, no attribute is set and the bare element is still returned.
            if (NodeAttrsList.Length == NodeAttrsValueList.Length)//Make sure attrs are equal to attrs values
            {
                for (int i = 0; i < NodeAttrsList.Length; i = i + 1)//Loop through the attributes to create
                {
                    // SetAttributeNode returns an existing attribute of the same name, so a name
                    // repeated in NodeAttrs keeps only the later value.
                    childNode.SetAttributeNode(NodeAttrsList[i], "");//Create attribute
                    childNode.Attributes[NodeAttrsList[i]].Value = NodeAttrsValueList[i];
                }
            }

            return childNode;
        }
        return null;
    }
}
