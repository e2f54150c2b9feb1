/*
 * Keeps an XML file of cultural operations in memory. The file is loaded once in the constructor
 * and written back to the same path after every add, update or delete that succeeds. Data is
 * nested as Country[@Name] / Disorder[@Name,@Category] / Operation[@Name,@Category]. Each
 * operation has child elements whose Value attribute holds one detail, such as Time. The write
 * methods take a coData array laid out as country, disorder name, disorder category, operation
 * name and operation category, followed by values that line up with attrName. The read methods
 * turn the same nodes into DataTables for display.
 */
using System;
using System.Linq;
using System.Data;
using System.Xml;

namespace Brabetra.ES
{
    public class CulturalOper
    {
        private XmlDocument culOperDoc;
        private XmlNode root;
        private string culOperFile;
        public CulturalOper(string culOperXmlFile)
        {
            culOperFile = culOperXmlFile;
            culOperDoc = new XmlDocument();
            culOperDoc.Load(culOperFile);
            root = culOperDoc.DocumentElement;
        }
        /// <summary>
        /// Builds an XPath string literal so any name can be placed in a query. Text without a
        /// single quote is wrapped in single quotes, and text with one but no double quote is
        /// wrapped in double quotes. When both occur, the text is joined with concat, so O'Ne"il
        /// becomes concat('O',"'",'Ne"il').
        /// </summary>
        private static string XPathLiteral(string value)
        {
            if (value == null)
                value = "";
            if (value.IndexOf('\'') < 0)
                return "'" + value + "'";
            if (value.IndexOf('"') < 0)
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }
        /// <summary>
        /// Adds an operation, creating its Country and Disorder parents when they are missing. It
        /// returns false without saving if an operation with the same name and category already
        /// exists under that disorder. Example: attrName {"Time", null, "Tool"} with coData of
        /// length 8 writes Time from coData[5] and Tool from coData[7]. The null entry is skipped
        /// but still uses up coData[6].
        /// </summary>
        public bool addCOper(string[] coData, string[] attrName)
        {
            // add operation
            XmlNode countryNode = root.SelectSingleNode("//Country[@Name = " + XPathLiteral(coData[0]) + "]");
            if (countryNode == null)    // create country node
            {
                countryNode = culOperDoc.CreateElement("Country");
                countryNode.Attributes.Append(culOperDoc.CreateAttribute("Name"));
                countryNode.Attributes["Name"].Value = coData[0];
                // A new country goes directly under the root. The lookups use //, so they also
                // find countries nested deeper.
                countryNode = root.AppendChild(countryNode);                
            }
            // A disorder is identified by both Name and Category, so the same name under two
            // categories gives two separate nodes.
            XmlNode disNode = root.SelectSingleNode("//Country[@Name = " + XPathLiteral(coData[0]) + "]/Disorder[@Name=" + XPathLiteral(coData[1]) + " and @Category=" + XPathLiteral(coData[2]) + "]"); 
            if (disNode == null)    // create Disorder node
            {
                disNode = culOperDoc.CreateElement("Disorder");
                disNode.Attributes.Append(culOperDoc.CreateAttribute("Name"));
                disNode.Attributes.Append(culOperDoc.CreateAttribute("Category"));
                disNode.Attributes["Name"].Value = coData[1];
                disNode.Attributes["Category"].Value = coData[2];
                disNode = countryNode.AppendChild(disNode);
            } 
            // An operation is also matched on both Name and Category.
            XmlNode OperNode = root.SelectSingleNode("//Country[@Name = " + XPathLiteral(coData[0]) + "]/Disorder[@Name=" + XPathLiteral(coData[1]) + " and @Category=" + XPathLiteral(coData[2]) + "]/Operation[@Name=" + XPathLiteral(coData[3]) + " and @Category=" + XPathLiteral(coData[4]) + "]");
            if (OperNode == null)
            {
                OperNode = culOperDoc.CreateElement("Operation");
                OperNode.Attributes.Append(culOperDoc.CreateAttribute("Name"));
                OperNode.Attributes.Append(culOperDoc.CreateAttribute("Category"));
                OperNode.Attributes["Name"].Value = coData[3];
                OperNode.Attributes["Category"].Value = coData[4];
                OperNode = disNode.AppendChild(OperNode);
                for (int i = 0; i < attrName.Length; i++) // add child elements
                {
                    if (attrName[i] != null)
                    {
                        XmlNode tNode = culOperDoc.CreateElement(attrName[i]);
                        tNode.Attributes.Append(culOperDoc.CreateAttribute("Value"));
                        // Value index i + 5 keeps detail values aligned with attrName after the
                        // five key fields.
                        tNode.Attributes["Value"].Value = coData[i + 5];
                        tNode = OperNode.AppendChild(tNode);
                    }
                }
            }
            else
                return false;
            culOperDoc.Save(culOperFile);
            return true;
        }
        /// <summary>
        /// Uses the same coData and attrName layout as addCOper. It replaces every detail child of
        /// the matching operation and leaves its Name and Category attributes unchanged. It returns
        /// false, without saving, when no operation matches.
        /// </summary>
        public bool updateCOper(string[] coData, string[] attrName)
        {
            // update operation
            XmlNode OperNode = root.SelectSingleNode("//Country[@Name = " + XPathLiteral(coData[0]) +
                "]/Disorder[@Name=" + XPathLiteral(coData[1]) + " and @Category=" + XPathLiteral(coData[2]) +
                "]/Operation[@Name=" + XPathLiteral(coData[3]) + " and @Category=" + XPathLiteral(coData[4]) + "]");
            if (OperNode != null)
            {
                // The count is read once because ChildNodes is live. Removing from the end each
                // time empties the node without skipping entries.
                int c = OperNode.ChildNodes.Count;
                for (int i = 0; i < c; i++)  // remove child elements
                {
                    OperNode.RemoveChild(OperNode.ChildNodes[OperNode.ChildNodes.Count-1]);
                }
                for (int i = 0; i < attrName.Length; i++)   // append child elements                
                {
                    if (attrName[i] != null)
                    {
                        XmlNode tNode = culOperDoc.CreateElement(attrName[i]);
                        tNode.Attributes.Append(culOperDoc.CreateAttribute("Value"));
                        tNode.Attributes["Value"].Value = coData[i + 5];
                        tNode = OperNode.AppendChild(tNode);
                    }
                }
                culOperDoc.Save(culOperFile);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Matches the operation by name only, ignoring its category, and removes the first match
        /// in document order. The parent Disorder node is kept even when it becomes empty.
        /// </summary>
        public bool delCOper(string[] coData)
        {
            // delete Operation
            XmlNode OperNode = root.SelectSingleNode("//Country[@Name = " + XPathLiteral(coData[0]) +
                "]/Disorder[@Name=" + XPathLiteral(coData[1]) + " and @Category=" + XPathLiteral(coData[2]) +
                "]/Operation[@Name=" + XPathLiteral(coData[3]) + "]");
            if (OperNode != null)
            {
                XmlNode disNode = OperNode.ParentNode;
                disNode.RemoveChild(OperNode);
                culOperDoc.Save(culOperFile);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Returns one row per child of the disorder, using the six fixed columns. If the disorder
        /// is missing, the table has its columns but no rows.
        /// </summary>
        public DataTable getCOpers(string cntry, string disName, string disCat)
        {
            DataTable culOperTbl = new DataTable();
            XmlNode disNode = root.SelectSingleNode("//Country[@Name = " + XPathLiteral(cntry) +
                "]/Disorder[@Name=" + XPathLiteral(disName) + " and @Category=" + XPathLiteral(disCat) + "]");
            XmlNodeList culOperNodeList = disNode?.ChildNodes;
            culOperTbl.Columns.Add("Name");
            culOperTbl.Columns.Add("Category");
            culOperTbl.Columns.Add("Time");
            culOperTbl.Columns.Add("Method");
            culOperTbl.Columns.Add("Tool");
            culOperTbl.Columns.Add("Material");
            if (disNode == null)    // no operations yet
                return culOperTbl;
            for (int i = 0; i < culOperNodeList.Count; i++)
            {
                DataRow culOperRow = culOperTbl.NewRow();
                culOperRow["Name"] = culOperNodeList[i].Attributes["Name"].Value;
                culOperRow["Category"] = culOperNodeList[i].Attributes["Category"].Value;
                for (int j = 0; j < culOperNodeList[i].ChildNodes.Count; j++)
                {
                    if(culOperNodeList[i].ChildNodes[j] != null)
                    culOperRow[culOperNodeList[i].ChildNodes[j].Name] = culOperNodeList[i].ChildNodes[j].Attributes["Value"].Value;
                }
                culOperTbl.Rows.Add(culOperRow);
            }            
            return culOperTbl;
        }
        /// <summary>
        /// Returns a one-row table for the first operation with the given name under the disorder.
        /// Category is not part of the match.
        /// </summary>
        public DataTable getOneCOper(string cntry, string disName, string disCat, string oprName)
        {
            DataTable culOpTbl = new DataTable();
            XmlNode culOpNode = root.SelectSingleNode("//Country[@Name = " + XPathLiteral(cntry) +
                "]/Disorder[@Name=" + XPathLiteral(disName) + " and @Category=" + XPathLiteral(disCat) +
                "]/Operation[@Name=" + XPathLiteral(oprName) + "]");
            culOpTbl.Columns.Add("Name");
            culOpTbl.Columns.Add("Category");
            culOpTbl.Columns.Add("Time");
            culOpTbl.Columns.Add("Method");
            culOpTbl.Columns.Add("Tool");
            culOpTbl.Columns.Add("Material");
            DataRow culOpRow = culOpTbl.NewRow();
            culOpRow["Name"] = culOpNode.Attributes["Name"].Value;
            culOpRow["Category"] = culOpNode.Attributes["Category"].Value;
            for (int j = 0; j < culOpNode.ChildNodes.Count; j++)
            {
                if (culOpNode.ChildNodes[j] != null)
                    culOpRow[culOpNode.ChildNodes[j].Name] = culOpNode.ChildNodes[j].Attributes["Value"].Value;
            }
            culOpTbl.Rows.Add(culOpRow);
            return culOpTbl;
        }
        /// <summary>
        /// Turns the nodes at path into rows. Columns come from the comma-separated names, and
        /// values come from attr by position. The entry "node_value" takes the node's inner text
        /// instead of an attribute. A non-null def such as "0,None" is added first as a row filling
        /// only the first two columns.
        /// </summary>
        private DataTable xml2Table(XmlDocument doc, string path, string names, string attr, string def)       
        {
            System.Data.DataTable table = new System.Data.DataTable();
            string[] nameArr = names.Split(','), attrArr;
            foreach (string name in nameArr)
            {
                table.Columns.Add(name);
            }

            if (def != null)
            {
                DataRow defRow = table.NewRow();
                defRow[0] = def.Split(',')[0];
                defRow[1] = def.Split(',')[1];
                table.Rows.Add(defRow);
            }
            foreach (XmlNode node in doc.DocumentElement.SelectNodes(path))
            {
                attrArr = attr.Split(',');
                DataRow row = table.NewRow();
                for (int i = 0; i < attrArr.Length; i++)
                {
                    if (attrArr[i] != "node_value")
                        row[i] = node.Attributes[attrArr[i]].Value;
                    else
                        row[i] = node.InnerText.ToString();
                }
                table.Rows.Add(row);
            }
            return table;
        }
        /// <summary>
        /// The parameter order here is category before name, which differs from
        /// GetOneCultOperations.
        /// </summary>
        public DataTable GetCultOperations(string CountryName, string DisCategory, string DisName)
        {
            DataTable m_CultOperationsTable = new DataTable();
            m_CultOperationsTable.Columns.Add("OperationCat");
            m_CultOperationsTable.Columns.Add("Operation Name");
            m_CultOperationsTable.Columns.Add("Time");
            // Time is typed Int32 so that sorting compares numbers: as strings, "10" would sort
            // before "9".
            m_CultOperationsTable.Columns[2].DataType = Type.GetType("System.Int32");
            XmlElement m_XmlElmnt_MyRoot = culOperDoc.DocumentElement;
            XmlNodeList m_XmlNodeLst_Operations = m_XmlElmnt_MyRoot.SelectNodes("//Country[@Name=" 
                + XPathLiteral(CountryName) + "]/Disorder[@Name=" 
                + XPathLiteral(DisName) + " and @Category="
                + XPathLiteral(DisCategory) + "]/Operation");
            foreach (XmlNode m_NodeOperation in m_XmlNodeLst_Operations)
            {
                DataRow m_Datarw = m_CultOperationsTable.NewRow();
                // Attributes are read by position: index 1 is Category and index 0 is Name, the
                // order in which addCOper creates them.
                m_Datarw[0] = m_NodeOperation.Attributes[1].Value;
                m_Datarw[1] = m_NodeOperation.Attributes[0].Value;
                for (int j = 0; j < m_NodeOperation.ChildNodes.Count; j++)
                {
                    if (m_NodeOperation.ChildNodes[j].Name == "Time")
                        m_Datarw[2] = Convert.ToInt32(m_NodeOperation.ChildNodes[j].Attributes["Value"].Value);
                }
                m_CultOperationsTable.Rows.Add(m_Datarw);
            }

            //Now Sorting the Rows According to Operation Categories
            //Pre-Cultivation
            string m_StrngRwFlt= "OperationCat = 'Pre-Cultivation'";
            // Builds the result category by category: Pre-Cultivation first with Time descending,
            // then Cultivation and Post-Cultivation with Time ascending. Example: pre-cultivation
            // times 30 and 10 come out as 30, 10. Operations in any other category are left out,
            // and the Time column is not carried into the returned table.
            string m_StrngSrtExpn = "Time DESC";
            DataRow[] m_Dataarr_Rows = m_CultOperationsTable.Select(m_StrngRwFlt, m_StrngSrtExpn);
            DataTable m_Tbl_New = new DataTable();
            m_Tbl_New.Columns.Add("Operation Category");
            m_Tbl_New.Columns.Add("Operation Name");
            for (int j = 0; j < m_Dataarr_Rows.Length; j++)
            {
                DataRow m_Datarow = m_Tbl_New.NewRow();
                m_Datarow["Operation Category"] = m_Dataarr_Rows[j]["OperationCat"];
                m_Datarow["Operation Name"] = m_Dataarr_Rows[j]["Operation Name"];
                m_Tbl_New.Rows.Add(m_Datarow);
            }

            //Second Cultivation
            m_StrngRwFlt = "OperationCat = 'Cultivation'";
            m_StrngSrtExpn = "Time ASC";
            DataRow[] m_Dataarr_cult_Rows = m_CultOperationsTable.Select(m_StrngRwFlt, m_StrngSrtExpn);
            for (int j = 0; j < m_Dataarr_cult_Rows.Length; j++)
            {
                DataRow m_Datarow = m_Tbl_New.NewRow();
                m_Datarow["Operation Category"] = m_Dataarr_cult_Rows[j]["OperationCat"];
                m_Datarow["Operation Name"] = m_Dataarr_cult_Rows[j]["Operation Name"];
                m_Tbl_New.Rows.Add(m_Datarow);
            }
            //Third Post Cultivation
            m_StrngRwFlt = "OperationCat = 'Post-Cultivation'";
            m_StrngSrtExpn = "Time ASC";
            DataRow[] m_Dataarr_post_prc_Rows = m_CultOperationsTable.Select(m_StrngRwFlt, m_StrngSrtExpn);
            for (int j = 0; j < m_Dataarr_post_prc_Rows.Length; j++)
            {
                DataRow m_Datarow = m_Tbl_New.NewRow();
                m_Datarow["Operation Category"] = m_Dataarr_post_prc_Rows[j]["OperationCat"];
                m_Datarow["Operation Name"] = m_Dataarr_post_prc_Rows[j]["Operation Name"];
                m_Tbl_New.Rows.Add(m_Datarow);
            }

            return m_Tbl_New;
        }
        /// <summary>
        /// Returns at most one row holding the category and name of the first matching operation.
        /// If nothing matches, the table has no rows.
        /// </summary>
        public DataTable GetOneCultOperations(string CountryName, string DisName, string DisCategory, string oprName)
        {
            DataTable m_CultOperationsTable = new DataTable();
            m_CultOperationsTable.Columns.Add("Operation Category");
            m_CultOperationsTable.Columns.Add("Operation Name");
            XmlElement m_XmlElmnt_MyRoot = culOperDoc.DocumentElement;
            XmlNode m_NodeOperation = m_XmlElmnt_MyRoot.SelectSingleNode("//Country[@Name="
                + XPathLiteral(CountryName) + "]/Disorder[@Name="
                + XPathLiteral(DisName) + " and @Category="
                + XPathLiteral(DisCategory) + "]/Operation[@Name=" + XPathLiteral(oprName) + "]");
            if (m_NodeOperation != null)
            {
                DataRow m_Datarw = m_CultOperationsTable.NewRow();
                m_Datarw[0] = m_NodeOperation.Attributes[1].Value;
                m_Datarw[1] = m_NodeOperation.Attributes[0].Value;
                m_CultOperationsTable.Rows.Add(m_Datarw);
            }            
            return m_CultOperationsTable;
        }

        /// <summary>
        /// Turns one operation into Name/Value pairs. The first row is its Category, followed by
        /// one row per detail child holding the element's tag and its Value attribute. Example: an
        /// operation with a Time child whose Value is 14 gives the rows (Category, its category)
        /// and (Time, 14).
        /// </summary>
        public DataTable getCOperAttr(string cntry, string disName, string disCat, string oprName)
        {
            DataTable culOpTbl = new DataTable();
            XmlNode culOpNode = root.SelectSingleNode("//Country[@Name = " + XPathLiteral(cntry) +
                "]/Disorder[@Name=" + XPathLiteral(disName) + " and @Category=" + XPathLiteral(disCat) +
                "]/Operation[@Name=" + XPathLiteral(oprName) + "]");
            culOpTbl.Columns.Add("Name");
            culOpTbl.Columns.Add("Value");
            DataRow culOpRow = culOpTbl.NewRow();
            culOpRow["Name"] = "Category";
            culOpRow["Value"] = culOpNode.Attributes["Category"].Value;
            culOpTbl.Rows.Add(culOpRow);

            for (int j = 0; j < culOpNode.ChildNodes.Count; j++)
            {
                if (culOpNode.ChildNodes[j] != null)
                {
                    culOpRow = culOpTbl.NewRow();
                    culOpRow["Name"] = culOpNode.ChildNodes[j].Name;
                    culOpRow["Value"] = culOpNode.ChildNodes[j].Attributes["Value"].Value;
                    culOpTbl.Rows.Add(culOpRow);

                }
            }
            return culOpTbl;
        }

    }
}
