/*
 * Wraps an XML document holding a "Varietal Selection" module of Item elements, each with
 * attributes and optional Dependancy/DependOn children, and exposes it as DataTables for editing.
 * Because the class is itself the XmlDocument and overrides CreateElement, elements named Item,
 * Dependancy and DependOn are built as VarietyFormItem, Dependancy and ItemDependency whether they
 * are loaded or created later. That is what lets the query methods cast the nodes they select to
 * those types. Reads go through XPath queries, mostly anchored on the Module whose Name is
 * "Varietal Selection", with names quoted by XPathLiteral. Edits change the in-memory tree; of
 * these methods only UpdateItem writes back to the file given to the constructor, and the table
 * and update methods report failures through errMsg instead of throwing.
 */
using System;
using System.Xml;
using System.Data;


namespace Brabetra.ES.VareitalSelection
{
    public class VarietyForm : XmlDocument
    {
        /// <summary>
        /// Always refers to this same instance, so methods use vs and this interchangeably for the
        /// document.
        /// </summary>
        protected XmlDocument vs;
        /// <summary>
        /// Path passed to the file constructor and reused by UpdateItem when saving; the
        /// parameterless constructor leaves it null.
        /// </summary>
        protected string vsFile;

        /// <summary>
        /// Document element captured after loading from a file; the parameterless constructor does
        /// not set it, and no method of this class reads it.
        /// </summary>
        protected XmlNode root;


        /// <summary>
        /// Display flags filled by loadVarieties, one fixed slot per item name in the range 0 to
        /// 23; slots whose item is absent stay false.
        /// </summary>
        public bool[] varExprt;
        /// <summary>
        /// Search flags filled by loadVarieties with the same slot layout as varExprt.
        /// </summary>
        public bool[] varUsr;
        /// <summary>
        /// Last error text from loadVarietiesTable or UpdateItem; it is not cleared on success, so
        /// read it only after a failure result.
        /// </summary>
        public string errMsg;

        public VarietyForm(string FileName)
        {
            vs = this;
            vsFile = FileName;


            try
            {
                // Load builds every element through the CreateElement override below, so Item
                // nodes in the file become VarietyFormItem instances; a missing or malformed file
                // ends the constructor with an exception.
                Load(FileName);

            }
            catch (Exception) { throw; }
            root = vs.DocumentElement;
        }

        public VarietyForm()
        {
            vs = this;
            // Starts with just the module element that the item methods look up, so
            // AddVarietyFormItem works on a fresh instance; no file path is set.
            LoadXml("<Root><Modules><Module Name=\"Varietal Selection\"/></Modules></Root>");
        }

        public override XmlElement CreateElement(String prefix, String lname, String nsuri)
        {
            // The XmlDocument loader and ImportNode create elements through this method, so
            // matching on the local name here gives loaded and imported nodes their specialised
            // types; any other name becomes a plain XmlElement.
            if (lname == "Item") return new VarietyFormItem(prefix, lname, nsuri, this);
            else if (lname == "Dependancy") return new Dependancy(prefix, lname, nsuri, this);
            else if (lname == "DependOn") return new ItemDependency(prefix, lname, nsuri, this);
            else return base.CreateElement(prefix, lname, nsuri);
        }

        /// <summary>
        /// Quotes a string as an XPath literal so names containing quotes can be embedded in the
        /// queries below. A value without apostrophes is wrapped in single quotes; one with
        /// apostrophes but no double quotes is wrapped in double quotes. One with both is split at
        /// each apostrophe into concat(), e.g. a'b"c becomes concat('a',"'",'b"c'). Null is treated
        /// as the empty string.
        /// </summary>
        private static string XPathLiteral(string value)
        {
            if (value == null) value = "";
            if (!value.Contains("'")) return "'" + value + "'";
            if (!value.Contains("\"")) return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        public VarietyFormItem AddVarietyFormItem(String Item_Name)
        {
            // Reuses an existing item of the same name so names stay unique under the module; an
            // existing node is returned unchanged.
            VarietyFormItem ItemObject = GetVarietyFormItem(Item_Name);
            if (ItemObject == null)
            {
                ItemObject = (VarietyFormItem)CreateElement("", "Item", "");

                ItemObject.ItemName = Item_Name;

                // Requires the module element to exist, otherwise SelectSingleNode returns null
                // and this throws; AppendChild returns the added node, which the cast hands back
                // to the caller.
                return (VarietyFormItem)DocumentElement.SelectSingleNode("//Module[@Name = 'Varietal Selection']").AppendChild(ItemObject);
            }
            else return ItemObject;
        }

        public DataTable loadVarietiesTable()
        {
            DataTable varietyDt = new DataTable();
            try
            {
                // Column order matters: saveVarietiesTable reads positions 0, 1 and 2 back as
                // Name, Display and Search, so Expert carries the Display attribute and User
                // carries the Search attribute.
                varietyDt.Columns.Add("Attribute Name");
                varietyDt.Columns.Add("Expert");
                varietyDt.Columns.Add("User");
                varietyDt.Columns.Add("DataType");
                varietyDt.Columns.Add("Source");
                varietyDt.Columns.Add("CptName");
                varietyDt.Columns.Add("PropName");
                varietyDt.Columns.Add("LegalValues");
                varietyDt.Columns.Add("Required");

                // Takes every child element of the module, not only Item elements; GetAttribute
                // yields an empty string for any attribute a child lacks, so each row gets all
                // nine cells.
                XmlNodeList varietieslist = vs.DocumentElement.SelectNodes("//Root/Modules/Module[@Name='Varietal Selection']/*");
                for (int j = 0; j < varietieslist.Count; j++)
                {
                    DataRow varietyRow = varietyDt.NewRow();
                    varietyRow[0] = ((XmlElement)varietieslist[j]).GetAttribute("Name").ToString();
                    varietyRow[1] = ((XmlElement)varietieslist[j]).GetAttribute("Display").ToString();
                    varietyRow[2] = ((XmlElement)varietieslist[j]).GetAttribute("Search").ToString();
                    varietyRow[3] = ((XmlElement)varietieslist[j]).GetAttribute("DataType").ToString();
                    varietyRow[4] = ((XmlElement)varietieslist[j]).GetAttribute("Source").ToString();
                    varietyRow[5] = ((XmlElement)varietieslist[j]).GetAttribute("CptName").ToString();
                    varietyRow[6] = ((XmlElement)varietieslist[j]).GetAttribute("PropName").ToString();
                    varietyRow[7] = ((XmlElement)varietieslist[j]).GetAttribute("LegalValues").ToString();
                    varietyRow[8] = ((XmlElement)varietieslist[j]).GetAttribute("Required").ToString();
                    varietyDt.Rows.Add(varietyRow);
                }
            }
            catch(Exception ex)
            {
                // A failure leaves the table with whatever columns and rows were added so far and
                // records the message instead of throwing.
                errMsg = ex.ToString();
            }
            return varietyDt;
        }

        public XmlNodeList GetItemNode(string itemName)
        {
            // Matches Item elements at any depth, not only under the Varietal Selection module, so
            // more than one node can come back.
            return DocumentElement.SelectNodes("//Item[@Name=" + XPathLiteral(itemName) + "]");
        }

        public DataTable GetItemData(String Item_Name)
        {
            DataTable ItemsDt = new DataTable("ItemData");
            ItemsDt.Columns.Add("DataType");
            ItemsDt.Columns.Add("CptName");
            ItemsDt.Columns.Add("PropName");
            ItemsDt.Columns.Add("Search");
            ItemsDt.Columns.Add("Required");
            ItemsDt.Columns.Add("Display");
            ItemsDt.Columns.Add("Source");

            // Produces one row per node from GetItemNode; each cast relies on the node having been
            // created as a VarietyFormItem by this document.
            XmlNodeList items = GetItemNode(Item_Name);

            for (int i = 0; i < items.Count; i++)
            {
                DataRow ItemsDr = ItemsDt.NewRow();

                ItemsDr[0] = ((VarietyFormItem)items[i]).ItemDataType;
                ItemsDr[1] = ((VarietyFormItem)items[i]).ItemCptName;
                ItemsDr[2] = ((VarietyFormItem)items[i]).ItemPropName;
                ItemsDr[3] = ((VarietyFormItem)items[i]).ItemSearch;
                ItemsDr[4] = ((VarietyFormItem)items[i]).ItemRequired ;
                ItemsDr[5] = ((VarietyFormItem)items[i]).ItemDisplay;
                ItemsDr[6] = ((VarietyFormItem)items[i]).ItemSource;


                ItemsDt.Rows.Add(ItemsDr);
            }

            return ItemsDt;

        }

        public void DelVarietyFormItem(String Item_Name)
        {
            XmlElement ItemObject;

            // Only the first matching item under the module is removed; a name that matches
            // nothing leaves the document unchanged.
            ItemObject = (VarietyFormItem)SelectSingleNode("//Module[@Name='Varietal Selection']/Item[@Name=" + XPathLiteral(Item_Name) + "]");

            if (ItemObject != null)
            {
                SelectSingleNode("//Module[@Name='Varietal Selection']").RemoveChild(ItemObject);
            }
        }

        public VarietyFormItem GetVarietyFormItem(String Item_Name)
        {
            // Returns null when no Item under the module has this name; casting a null result is
            // allowed.
            return (VarietyFormItem)SelectSingleNode("//Module[@Name='Varietal Selection']/Item[@Name=" + XPathLiteral(Item_Name) + "]");
        }

        public DataTable GetVarietyFormItems(string srchstr)
        {
            DataTable itemsDt = new DataTable("FormItems");
            itemsDt.Columns.Add("ItemName");
            XmlNodeList items;
            // srchstr is inserted as an XPath predicate exactly as written, e.g. @Search='Yes'
            // gives Item[@Search='Yes']; an empty or blank string selects all items.
            if (srchstr.Trim() == "")
            {
                items = SelectNodes("//Module[@Name='Varietal Selection']/Item");
            }
            else
            {
                items = SelectNodes("//Module[@Name='Varietal Selection']/Item[" + srchstr + "]");
            }
            for (int i = 0; i < items.Count; i++)
            {
                DataRow itemsDr = itemsDt.NewRow();

                itemsDr[0] = ((VarietyFormItem)items[i]).ItemName;

                itemsDt.Rows.Add(itemsDr);
            }
            return (itemsDt);

        }
        /// <summary>
        /// Builds columns from the attribute names of the first matched item, in that item's order.
        /// Later items fill those columns by name, so their extra attributes are dropped and
        /// missing ones become empty strings. Returns null when nothing matches, whereas
        /// GetVarietyFormItems returns an empty table in that case.
        /// </summary>
        public DataTable GetVarietyFormItemsAttributes(string srchstr)
        {
            DataTable itemsDt = new DataTable("FormItems");
            XmlNodeList items;
            if (srchstr.Trim() == "")
            {
                items = SelectNodes("//Module[@Name='Varietal Selection']/Item");
            }
            else
            {
                items = SelectNodes("//Module[@Name='Varietal Selection']/Item[" + srchstr + "]");
            }

            if (items.Count > 0)
            {
                for (int i = 0; i < items[0].Attributes.Count; i++)
                    itemsDt.Columns.Add(items[0].Attributes[i].Name);
                for (int i = 0; i < items.Count; i++)
                {
                    DataRow itemDr = itemsDt.NewRow();
                    for (int j = 0; j < items[0].Attributes.Count; j++)
                    {
                        itemDr[j] = ((XmlElement)items[i]).GetAttribute(items[0].Attributes[j].Name);
                    }
                    itemsDt.Rows.Add(itemDr);
                }
            }

            else return null ;
            return (itemsDt);

        }

        /// <summary>
        /// values must hold nine strings in this order: name, data type, source, concept name,
        /// property name, legal values, Required, Display, Search. A shorter array throws inside
        /// the try, which sets errMsg and returns false.
        /// </summary>
        public bool UpdateItem(string[] values)
        {
            try
            {
                XmlNode varietyItems = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name = \"Varietal Selection\"]");

                // The item is found by values[0], so this method cannot rename an item; setting
                // Name again below writes the same value.
                XmlElement item = (XmlElement)varietyItems.SelectSingleNode("Item[@Name=" + XPathLiteral(values[0]) + "]");


                if (item != null)
                {
                    item.SetAttribute("Name", values[0]);
                    item.SetAttribute("DataType", values[1]);
                    // For the Text data type the source-related attributes are left as they were.
                    // Otherwise any source other than Ontology is stored as Fixed with values[5]
                    // as its legal values, and Ontology stores the concept and property names
                    // instead. Attributes belonging to the other source are not removed.
                    if (values[1] != "Text")
                    {
                        if (values[2] != "Ontology")
                        {
                            item.SetAttribute("Source", "Fixed");
                            item.SetAttribute("LegalValues", values[5]);
                        }
                        else
                        {
                            item.SetAttribute("Source", "Ontology");
                            item.SetAttribute("CptName", values[3]);
                            item.SetAttribute("PropName", values[4]);
                        }
                    }
                    // Only the exact string True maps to Yes; true, 1 or an empty string all map
                    // to No.
                    if (values[6] == "True")
                        item.SetAttribute("Required", "Yes");
                    else
                        item.SetAttribute("Required", "No");
                    if (values[7] == "True")
                        item.SetAttribute("Display", "Yes");
                    else
                        item.SetAttribute("Display", "No");
                    if (values[8] == "True")
                        item.SetAttribute("Search", "Yes");
                    else
                        item.SetAttribute("Search", "No");

                    // The item is already a child of the module, so AppendChild moves it to the
                    // end of the module's children.
                    varietyItems.AppendChild(item);

                    // Writes the whole document to the constructor's file path; a save failure is
                    // caught below and reported as false.
                    vs.Save(vsFile);
                }
                else
                {
                    errMsg= "There is Not Item With the Name(" + values[0] + ").";
                    return false;
                }


            }
            catch (Exception ex)
            {
                errMsg = ex.ToString();
                return false;
            }
            return true;

        }

        /// <summary>
        /// Fills varExprt and varUsr from the Display and Search attributes of a fixed list of item
        /// names, each mapped to its own array slot. The arrays are recreated on every call, so
        /// slots for absent items are false. An item that exists but lacks a Display or Search
        /// attribute makes the indexer return null, and the Value access then throws.
        /// </summary>
        public void loadVarieties()
        {
            varExprt = new bool[24];
            varUsr = new bool[24];

            XmlNode node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Row Type\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[0] = true;
                else
                    varExprt[0] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[0] = true;
                else
                    varUsr[0] = false;
            }

            // Slots are not assigned in query order: this name fills slot 9 and the next one slot
            // 10, while slots 1 through 8 follow below.
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Variety Yeild\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[9] = true;
                else
                    varExprt[9] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[9] = true;
                else
                    varUsr[9] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Growth Duration\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[10] = true;
                else
                    varExprt[10] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[10] = true;
                else
                    varUsr[10] = false;
            }



            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Growth Habit\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[1] = true;
                else
                    varExprt[1] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[1] = true;
                else
                    varUsr[1] = false;
            }

            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Length\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[2] = true;
                else
                    varExprt[2] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[2] = true;
                else
                    varUsr[2] = false;
            }

            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Size\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[3] = true;
                else
                    varExprt[3] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[3] = true;
                else
                    varUsr[3] = false;
            }

            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Odour\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[4] = true;
                else
                    varExprt[4] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[4] = true;
                else
                    varUsr[4] = false;
            }

            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Color\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[5] = true;
                else
                    varExprt[5] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[5] = true;
                else
                    varUsr[5] = false;
            }

            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Soil Type\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[6] = true;
                else
                    varExprt[6] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[6] = true;
                else
                    varUsr[6] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Water Source\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[7] = true;
                else
                    varExprt[7] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[7] = true;
                else
                    varUsr[7] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Agricultural Rotation\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[8] = true;
                else
                    varExprt[8] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[8] = true;
                else
                    varUsr[8] = false;
            }
            // From here the queries quote item names with apostrophes instead of double quotes;
            // both forms select the same nodes.
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Crop Species']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[11] = true;
                else
                    varExprt[11] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[11] = true;
                else
                    varUsr[11] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Phenology']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[12] = true;
                else
                    varExprt[12] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[12] = true;
                else
                    varUsr[12] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Plant Height']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[13] = true;
                else
                    varExprt[13] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[13] = true;
                else
                    varUsr[13] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name=\"Row Type\"]");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[14] = true;
                else
                    varExprt[14] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[14] = true;
                else
                    varUsr[14] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Spike Type']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[15] = true;
                else
                    varExprt[15] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[15] = true;
                else
                    varUsr[15] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Uses']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[16] = true;
                else
                    varExprt[16] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[16] = true;
                else
                    varUsr[16] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Cropping Conditions']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[17] = true;
                else
                    varExprt[17] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[17] = true;
                else
                    varUsr[17] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Time of ear emergence']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[18] = true;
                else
                    varExprt[18] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[18] = true;
                else
                    varUsr[18] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Shape of ear']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[19] = true;
                else
                    varExprt[19] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[19] = true;
                else
                    varUsr[19] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Density of ear']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[20] = true;
                else
                    varExprt[20] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[20] = true;
                else
                    varUsr[20] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Color of ear']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[21] = true;
                else
                    varExprt[21] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[21] = true;
                else
                    varUsr[21] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Grain Color']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[22] = true;
                else
                    varExprt[22] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[22] = true;
                else
                    varUsr[22] = false;
            }
            node = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name=\"Varietal Selection\"]/Item[@Name='Region Type']");
            if (node != null)
            {
                if (node.Attributes["Display"].Value == "Yes")
                    varExprt[23] = true;
                else
                    varExprt[23] = false;
                if (node.Attributes["Search"].Value == "Yes")
                    varUsr[23] = true;
                else
                    varUsr[23] = false;
            }
        }

        /// <summary>
        /// Rebuilds the module's children from the table in row order, keeping for each row the
        /// attributes and child nodes its named item had before. A row whose name matches nothing
        /// gets a new Item with only Name, Display and Search. Items named in no row are dropped,
        /// and a name repeated across rows produces repeated items. The result stays in memory,
        /// since this method does not save.
        /// </summary>
        public void saveVarietiesTable(DataTable varietyDt)
        {
            XmlNode varietyItems, varietyItemsBackUp;
            XmlDataDocument xmldoc = new XmlDataDocument();

            // Snapshot of the document taken before clearing, so each row can still find its
            // previous attributes and Dependancy children.
            xmldoc.LoadXml(vs.InnerXml);
            varietyItemsBackUp = xmldoc.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name = 'Varietal Selection']");
            varietyItems = vs.DocumentElement.SelectSingleNode("//Root/Modules/Module[@Name = 'Varietal Selection']");

            // Removes from the last index down so the indices of the remaining children do not
            // shift during removal.
            for (int i = varietyItems.ChildNodes.Count - 1; i >= 0; i--)
            {
                varietyItems.RemoveChild(varietyItems.ChildNodes[i]);
            }
            for (int i = 0; i < varietyDt.Rows.Count; i++)
            {
                XmlElement item;
                // Created through vs so the CreateElement override returns a VarietyFormItem.
                item = vs.CreateElement("", "Item", "");
                string colValue = varietyDt.Rows[i][0].ToString();//the Attribute Name
                XmlElement itemBackUp = (XmlElement)varietyItemsBackUp.SelectSingleNode("Item[@Name=" + XPathLiteral(colValue) + "]");
                if (itemBackUp != null)
                {
                    for (int j = 0; j < itemBackUp.Attributes.Count; j++)
                    {
                        item.SetAttribute(itemBackUp.Attributes[j].Name, itemBackUp.Attributes[j].Value);

                    }
                    // Child nodes belong to the snapshot document and must be imported into vs
                    // before they can be appended here.
                    foreach (XmlNode child in itemBackUp.ChildNodes)
                        item.AppendChild(vs.ImportNode(child, true));
                }
                // Name, Display and Search are set after the copy so the table values override
                // what the snapshot held.
                item.SetAttribute("Name", colValue);
                colValue = varietyDt.Rows[i][1].ToString();
                item.SetAttribute("Display", colValue);
                colValue = varietyDt.Rows[i][2].ToString();
                item.SetAttribute("Search", colValue);

                varietyItems.AppendChild(item);

            }
        }

        public VarietyFormItem SelectItem(String Item_Name)
        {
            VarietyFormItem ItemObject;

            // Matches an Item anywhere in the document and returns the first one in document
            // order, or null.
            ItemObject = (VarietyFormItem)DocumentElement.SelectSingleNode("//Item[@Name=" + XPathLiteral(Item_Name) + "]");

            if (ItemObject != null) return ItemObject;
            else return null;
        }

        public void AddDependencyNode(VarietyFormItem VarietyItemObject)
        {
            // Each call appends another Dependancy element; SelectDependancyNode later returns
            // only the first one.
            Dependancy DependencyObject = new Dependancy("", "Dependancy", "", VarietyItemObject.OwnerDocument);

            VarietyItemObject.AppendChild(DependencyObject);

        }

        public XmlNodeList GetDependencyNodeList(String ItemName)
        {
            // Lists DependOn nodes under Dependancy for every Item with this name, anywhere in the
            // document.
            return DocumentElement.SelectNodes("//Item[@Name=" + XPathLiteral(ItemName) + "]/Dependancy/DependOn");
        }
        public XmlNodeList GetDependencycncptList(String ItemName, String ConceptName)
        {
            return DocumentElement.SelectNodes("//Item[@Name=" + XPathLiteral(ItemName) + "]/Dependancy/DependOn[@CptName=" + XPathLiteral(ConceptName) + "]");
        }
        public Dependancy SelectDependancyNode(VarietyFormItem VarietyItemObject)
        {
            Dependancy DependencyObject;

            // Looks only at direct Dependancy children of the given item and returns null when it
            // has none.
            DependencyObject = (Dependancy)VarietyItemObject.SelectSingleNode("Dependancy");

            if (DependencyObject != null) return DependencyObject;
            else return null;
        }

        public DataTable GetDependencyAtt(String ItemName)
        {
            // Unlike GetDependencyAll, this keeps repeated concept and property pairs and ignores
            // whether the item is searchable.
            DataTable ItemsDt = new DataTable("ItemsDependancy");
            ItemsDt.Columns.Add("CptName");
            ItemsDt.Columns.Add("PropName");
            ItemsDt.Columns.Add("PropType");
            ItemsDt.Columns.Add("Prompt");
            ItemsDt.Columns.Add("PromptA");
            XmlNodeList items = GetDependencyNodeList(ItemName);
            for (int i = 0; i < items.Count; i++)
            {
                DataRow ItemsDr = ItemsDt.NewRow();

                ItemsDr[0] = ((ItemDependency)items[i]).CptName;
                ItemsDr[1] = ((ItemDependency)items[i]).PropName;
                ItemsDr[2] = ((ItemDependency)items[i]).PropType;
                ItemsDr[3] = ((ItemDependency)items[i]).Prompt;
                ItemsDr[4] = ((ItemDependency)items[i]).PromptA;

                ItemsDt.Rows.Add(ItemsDr);
            }
            return ItemsDt;

        }

        public DataTable GetcnceptDependency(String ItemName)
        {
            DataColumn[] PKey = new DataColumn[1];
            DataTable ItemsDt = new DataTable("ItemsDependancy");
            ItemsDt.Columns.Add("CptName");
            PKey[0] = ItemsDt.Columns[0];
            ItemsDt.PrimaryKey = PKey;



            XmlNodeList items = GetDependencyNodeList(ItemName);
            for (int i = 0; i < items.Count; i++)
            {
                DataRow ItemsDr = ItemsDt.NewRow();
                // CptName is the primary key, so adding a repeated concept name throws a
                // constraint exception, which the empty catch swallows. The table ends up with
                // distinct names in first-seen order, e.g. DependOn concepts A, B, A give rows A
                // and B.
                try
                {
                    ItemsDr[0] = ((ItemDependency)items[i]).CptName;
                    ItemsDt.Rows.Add(ItemsDr);
                }
                catch (Exception)
                {

                }
            }


            return ItemsDt;
        }

        public DataTable GetpropertyDependency(string itemName, string CnceptName)
        {
            DataTable ItemsDt = new DataTable("IPropertyDependancy");

            ItemsDt.Columns.Add("PropName");
            // Lists the property names of the named item's dependencies on one concept; repeats
            // are kept.
            XmlNodeList items = GetDependencycncptList(itemName, CnceptName);
            for (int i = 0; i < items.Count; i++)
            {
                DataRow ItemsDr = ItemsDt.NewRow();

                ItemsDr[0] = ((ItemDependency)items[i]).PropName;


                ItemsDt.Rows.Add(ItemsDr);
            }
            return ItemsDt;
        }



        public void AddItemDependency(Dependancy depens, string Cpt_Name, string Prop_Name, string Prop_Type, string D_Prompt, string D_PromptA)
        {
            // Builds the DependOn in the Dependancy's own document and appends it; nothing checks
            // for an existing entry with the same concept and property.
            ItemDependency ItemDependency = new ItemDependency("", "DependOn", "", depens.OwnerDocument);

            ItemDependency.CptName = Cpt_Name;
            ItemDependency.PropName = Prop_Name;
            ItemDependency.PropType = Prop_Type;
            ItemDependency.Prompt = D_Prompt;
            ItemDependency.PromptA = D_PromptA;

            depens.AppendChild(ItemDependency);
        }

        public void DeleteItemDependency(Dependancy depens, string CptName, string PropName)
        {
            ItemDependency ItemDependency;

            // Both predicates must match; only the first such DependOn is removed, and a miss does
            // nothing.
            ItemDependency = (ItemDependency)depens.SelectSingleNode("DependOn[@CptName=" + XPathLiteral(CptName) + "][@PropName=" + XPathLiteral(PropName) + "]");

            if (ItemDependency != null)
            {
                depens.RemoveChild(ItemDependency);
            }
        }

        public XmlNodeList GetDependencyNodeListAll()
        {
            // Returns only DependOn nodes of items whose Search attribute is exactly Yes and whose
            // parent is a Module element.
            return DocumentElement.SelectNodes("//Module/Item[@Search=\"Yes\"]/Dependancy/DependOn");
        }

        public XmlNodeList GetItemsInference()
        {
            return DocumentElement.SelectNodes("//Item[@Search=\"Yes\"]");
        }

        public DataTable GetItemsInferenceData()
        {
            DataTable ItemsDt = new DataTable("Items");
            ItemsDt.Columns.Add("Name");
            ItemsDt.Columns.Add("DataType");
            ItemsDt.Columns.Add("CptName");
            ItemsDt.Columns.Add("PropName");
            ItemsDt.Columns.Add("Search");

            XmlNodeList items = GetItemsInference();

            for (int i = 0; i < items.Count; i++)
            {
                // Keeps only searchable items without any DependOn; an item with an empty
                // Dependancy element still counts as having none.
                if (items[i].SelectSingleNode("Dependancy/DependOn") == null)
                {
                    DataRow ItemsDr = ItemsDt.NewRow();

                    ItemsDr[0] = ((VarietyFormItem)items[i]).ItemName;
                    ItemsDr[1] = ((VarietyFormItem)items[i]).ItemDataType;
                    ItemsDr[2] = ((VarietyFormItem)items[i]).ItemCptName;
                    ItemsDr[3] = ((VarietyFormItem)items[i]).ItemPropName;
                    ItemsDr[4] = ((VarietyFormItem)items[i]).ItemSearch;


                    ItemsDt.Rows.Add(ItemsDr);
                }
            }

            return ItemsDt;

        }

        public DataTable GetDependencyAll()
        {
            // The composite key on CptName and PropName lets Find below detect a pair already
            // added.
            DataColumn[] PKey = new DataColumn[2];
            DataTable ItemsDt = new DataTable("ItemsDependancy");
            ItemsDt.Columns.Add("CptName");
            ItemsDt.Columns.Add("PropName");
            PKey[0] = ItemsDt.Columns[0];
            PKey[1] = ItemsDt.Columns[1];

            ItemsDt.PrimaryKey = PKey;

            ItemsDt.Columns.Add("PropType");
            ItemsDt.Columns.Add("Prompt");
            ItemsDt.Columns.Add("PromptA");

            XmlNodeList items = GetDependencyNodeListAll();

            for (int i = 0; i < items.Count; i++)
            {
                DataRow ItemsDr = ItemsDt.NewRow();

                ItemsDr[0] = ((ItemDependency)items[i]).CptName;
                ItemsDr[1] = ((ItemDependency)items[i]).PropName;
                ItemsDr[2] = ((ItemDependency)items[i]).PropType;
                ItemsDr[3] = ((ItemDependency)items[i]).Prompt;
                ItemsDr[4] = ((ItemDependency)items[i]).PromptA;


                // The first DependOn of each pair wins, so a later one with the same pair but a
                // different prompt or type is skipped.
                if (ItemsDt.Rows.Find(new object[] { ItemsDr[0], ItemsDr[1] }) == null)
                    ItemsDt.Rows.Add(ItemsDr);
            }

            return ItemsDt;
        }


    }
}
