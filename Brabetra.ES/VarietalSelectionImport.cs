/*
 * Converts a flat DataSet-style XML export of variety rows into a
 * Countries/Country/Variety/Attribute tree plus an admin module listing, and separately merges
 * variety disorder-reaction rows into a tree already saved on disk. ImportFromXml loads the
 * source, seeds empty target and admin documents, runs the three-argument transform and saves both
 * only when it returns 1. ImportVarityReactionFromXml reloads a saved target, adds
 * Resistant-To/Disorder entries and writes it back to the same path, so it needs a target file
 * produced earlier. Private helpers signal failure with 0 and store the exception text in ErroMsg,
 * which the public methods turn into false.
 */
using System;
using System.Collections;
using System.Xml;

namespace Brabetra.ES
{
	public class VarietalSelectionImport
	{
		/// <summary>
		/// Holds the full exception text from the latest failure in any step; only the constructor
		/// clears it, so the text is still there after a later successful call.
		/// </summary>
		private string ErroMsg;

		public VarietalSelectionImport()
		{
			ErroMsg = "";
		}

		/// <summary>
		/// Returns true only when the transform returns 1 and both saves succeed; if saving the
		/// admin file throws, the target file has already been written.
		/// </summary>
		public bool ImportFromXml(string sourceXmlPath, string targetXmlPath, string adminXmlPath)
		{
			XmlDataDocument sourceXmlDoc = new XmlDataDocument();
			XmlDataDocument targetXmlDoc = new XmlDataDocument();
			XmlDataDocument AdminXmlDoc = new XmlDataDocument();
			XmlDataDocument DisXmlDoc = new XmlDataDocument();

			try
			{
				sourceXmlDoc.Load(sourceXmlPath);
				// The target starts as a bare Countries root and the admin document as one
				// Varietal Selection module, so each run rebuilds both files from the source alone
				// instead of merging into earlier output.
				targetXmlDoc.LoadXml("<Countries/>"); 
			    AdminXmlDoc.LoadXml("<Root><Modules><Module Name = 'Varietal Selection'/></Modules></Root>");
	            
				if(this.TransformToTargetFormat(sourceXmlDoc, targetXmlDoc, AdminXmlDoc) != 1)
				{
					return false;
				}
				else
				{
					targetXmlDoc.Save(targetXmlPath);
					AdminXmlDoc.Save(adminXmlPath);
				}
			}
			catch(Exception ex)
			{
				ErroMsg = ex.ToString();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Expects targetXmlPath to hold a tree written by ImportFromXml; disorder rows from
		/// sourceXmlPath are merged into it and the file is overwritten in place.
		/// </summary>
		public bool ImportVarityReactionFromXml(string sourceXmlPath, string targetXmlPath, string adminXmlPath)
		{
			XmlDataDocument sourceXmlDoc = new XmlDataDocument();
			XmlDataDocument targetXmlDoc = new XmlDataDocument();

			try
			{
				sourceXmlDoc.Load(sourceXmlPath);
				targetXmlDoc.Load(targetXmlPath);
				// Argument order matters here: the loaded tree goes first and the disorder
				// document second.
				if(this.AddDisordeInfoFormat(targetXmlDoc, sourceXmlDoc) != 1)
				{
					return false;
				}
				else
				{
					targetXmlDoc.Save(targetXmlPath);
				}
			}
			catch(Exception ex)
			{
				ErroMsg = ex.ToString();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns 1 on success and 0 on any exception. Keeps three lists aligned by index: alName
		/// holds each distinct attribute name in first-seen order, alCount the number of rows with
		/// a non-empty value for it, and alValues those values joined with commas.
		/// </summary>
		private int TransformToTargetFormat(XmlDataDocument sourceXmlDoc, XmlDataDocument targetXmlDoc, XmlDataDocument AdminXmlDoc)
		{
			XmlNodeList nodes;
			System.Collections.ArrayList alName;
			System.Collections.ArrayList alCount;
			System.Collections.ArrayList alValues;

			 try
			{
				// Takes every element child of NewDataSet as one exported row, whatever its table
				// name.
				nodes = sourceXmlDoc.DocumentElement.SelectNodes("//NewDataSet/*");
				alName = new System.Collections.ArrayList();
				alCount = new System.Collections.ArrayList();
				alValues = new System.Collections.ArrayList();
				foreach (XmlElement node in nodes)
				{
					if(node.ChildNodes.Count > 0)
					{
						// The first two children of a row are taken to be Name and CountryName, so
						// only children from index 2 on become attributes; a row with exactly one
						// child gives a negative array size, which throws and fails the whole
						// import.
						string[] xmlValues = new String[(node.ChildNodes.Count - 2)];
						string[] xmlNames = new String[(node.ChildNodes.Count - 2)];

						string varietyName = node["Name"].InnerText;
						string countryName = node["CountryName"].InnerText;

						for(int j = 2; j<node.ChildNodes.Count; j++)
						{
							if(node.ChildNodes[j].InnerText != null)
							{
								// DataSet XML encodes spaces in column names as _x0020_, so a
								// child named Maturity_x0020_Group becomes the attribute name
								// Maturity Group.
								xmlNames[j-2] = node.ChildNodes[j].Name.Replace("_x0020_", " ");

								xmlValues[j-2] = node.ChildNodes[j].InnerText ;
							}
						}
						
						XmlNode countryNode = targetXmlDoc.DocumentElement.SelectSingleNode("//Countries/Country[@Name=" + XPathUtil.XPathLiteral(countryName) + "]");

						if(countryNode == null)
						{
							countryNode = targetXmlDoc.CreateElement("Country");
							countryNode.Attributes.Append(targetXmlDoc.CreateAttribute("Name"));
							countryNode.Attributes["Name"].Value = countryName;
							countryNode = targetXmlDoc.DocumentElement.AppendChild(countryNode);
						}
						
						// Varieties are looked up only inside their own country, so one variety
						// name under two countries yields two Variety elements; a new one is
						// attached to its country only after its attributes are added.
						XmlNode varietyNode = targetXmlDoc.DocumentElement.SelectSingleNode("//Countries/Country[@Name=" + XPathUtil.XPathLiteral(countryName) + "]/Variety[@Name=" + XPathUtil.XPathLiteral(varietyName) + "]");
						if(varietyNode == null)
						{
							varietyNode = targetXmlDoc.CreateElement("Variety");
							varietyNode.Attributes.Append(targetXmlDoc.CreateAttribute("Name"));
							varietyNode.Attributes["Name"].Value = varietyName;
						}

						for(int j = 0; j<xmlNames.Length; j++)
						{
							// Empty values are dropped, so they produce no Attribute element and
							// do not raise the attribute's count.
							if(xmlValues[j] != "" && xmlValues[j] != null)
							{
								XmlElement attribute = targetXmlDoc.CreateElement("Attribute");
								attribute.SetAttribute("Name", xmlNames[j]);
								attribute.SetAttribute("Value", xmlValues[j]);

								if(alName.IndexOf(xmlNames[j]) == -1)
								{
									alName.Add(xmlNames[j]);
									alCount.Add(1);
									alValues.Add(xmlValues[j]);
								}
								else
								{
									// For a name already seen, increment its count and append the
									// value at the same index in alValues.
									alCount[alName.IndexOf(xmlNames[j])] = Convert.ToInt32(alCount[alName.IndexOf(xmlNames[j])]) + 1;
									try
									{
										alValues[alName.IndexOf(xmlNames[j])] = alValues[alName.IndexOf(xmlNames[j])] + "," + xmlValues[j];
									}
									catch(Exception)
									{
										alValues.Add(xmlValues[j]);
									}
								}
 
								varietyNode.AppendChild(attribute);
							}
						}

						// For a variety that already existed, AppendChild moves it to the end of
						// the same Country rather than copying it, so two rows with the same
						// country and variety pile both rows' attributes onto one element.
						countryNode.AppendChild(varietyNode);
					}
				}

				// Indices of the three attribute names filled in most often; only these get
				// Search=Yes below.
				ArrayList indexList = this.MaxIndex(alCount, 3);
				// This node exists because ImportFromXml seeded the admin document with this exact
				// module.
				XmlNode moduleNode = AdminXmlDoc.SelectSingleNode("//Root/Modules/Module[@Name='Varietal Selection']");
				for(int i = 0; i<alName.Count; i++ )
				{
					XmlElement varietyAttr = AdminXmlDoc.CreateElement("Item");
					varietyAttr.SetAttribute("Name", alName[i].ToString());
					varietyAttr.SetAttribute("Display", "Yes");
					varietyAttr.SetAttribute("DataType", "List");
					varietyAttr.SetAttribute("Source", "Fixed");

					ArrayList distinctValues = new ArrayList();
					string legalValues = "";
					if(i < alValues.Count)
					{
						// Splitting on commas and keeping first occurrences turns an entry such as
						// "Red,White,Red" into LegalValues "Red,White"; a source value that itself
						// contains a comma ends up as several legal values.
						string[] values = alValues[i].ToString().Split(",".ToCharArray());
						for(int k = 0; k<values.Length; k++)
						{
							if(distinctValues.IndexOf(values[k]) < 0)
								distinctValues.Add(values[k]);
						}
						legalValues = distinctValues[0].ToString();
						for(int k = 1; k<distinctValues.Count; k++)
						{
							legalValues = legalValues + "," + distinctValues[k].ToString();
						}
					}

					varietyAttr.SetAttribute("LegalValues", legalValues);
					varietyAttr.SetAttribute("Required", "no");
					// A repeated index or -1 in indexList has no effect here, because i only runs
					// over real positions from 0 up.
					if(indexList.IndexOf(i) == -1)
					{
						varietyAttr.SetAttribute("Search", "No");
					}
					else
					{
						varietyAttr.SetAttribute("Search", "Yes");
					}
					moduleNode.AppendChild(varietyAttr);
				}
			}
			catch(Exception ex)
			{
				ErroMsg = ex.ToString();
				return 0;
			}
			 
			return 1;

		}

		/// <summary>
		/// Returns 1 on success and 0 on exception. Each disorder row's Variety text is matched
		/// against Variety Name attributes in every country. For each match all rows are scanned
		/// again, so a variety with k rows is handled k times; the existence check keeps one
		/// Disorder per Name and Res-Degree pair, counting pairs left by an earlier run.
		/// </summary>
		private int AddDisordeInfoFormat(XmlDataDocument targetXmlDoc, XmlDataDocument DisXmlDoc)
		{
			try
			{
				XmlNodeList disNodes;
				// Each selected Variety element sits in a disorder row whose sibling Disorder,
				// Reaction and optional Category elements are read through ParentNode.
				disNodes = DisXmlDoc.DocumentElement.SelectNodes("//NewDataSet/QVariety_x0020_Reaction_x0020_to_x0020_Disorders/Variety");
				ArrayList alDisVariety = new ArrayList();
				ArrayList alDisVarietyCount = new ArrayList();
				foreach (XmlElement node in disNodes)
				{
					string varietyName = node.InnerText;

					foreach(XmlNode varietyNode in targetXmlDoc.DocumentElement.SelectNodes("//Variety[@Name=" + XPathUtil.XPathLiteral(varietyName) + "]"))
					{
						bool resistantNodeExist = false;
						//check if resistant node exist
						XmlNode resistantNode = varietyNode.SelectSingleNode("Attribute[@Name='Resistant-To']");
						// Reusing an existing Resistant-To attribute keeps one container per
						// variety across rows and repeated imports.
						if(resistantNode != null)
							resistantNodeExist = true;

						foreach(XmlElement disNode in disNodes)
						{
							// The duplicate check compares only Name and Res-Degree, so a row that
							// differs only in Category is skipped.
							if(disNode.InnerText == varietyName)
							{
								if(!resistantNodeExist)
								{
									resistantNode = targetXmlDoc.CreateElement("Attribute");
									resistantNode.Attributes.Append(targetXmlDoc.CreateAttribute("Name"));
									resistantNode.Attributes["Name"].Value = "Resistant-To";
									varietyNode.AppendChild(resistantNode);
									resistantNodeExist = true;
								}

								//filter out the the disorder duplicate

								if(resistantNode.SelectNodes("Disorder[@Name=" + XPathUtil.XPathLiteral(disNode.ParentNode["Disorder"].InnerText) + " and @Res-Degree=" + XPathUtil.XPathLiteral(disNode.ParentNode["Reaction"].InnerText) + "]").Count == 0)
								{
									XmlElement disorderNode = targetXmlDoc.CreateElement("Disorder");
									string category = "";
									// A missing Category becomes an empty attribute, but a missing
									// Disorder or Reaction child throws, returns 0 and leaves the
									// target file unsaved.
									if(disNode.ParentNode["Category"] != null)
										category = disNode.ParentNode["Category"].InnerText;
									disorderNode.SetAttribute("Category", category);
									disorderNode.SetAttribute("Name", disNode.ParentNode["Disorder"].InnerText);
                                    disorderNode.SetAttribute("Res-Degree", disNode.ParentNode["Reaction"].InnerText);
                                    resistantNode.AppendChild(disorderNode);
								}
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				ErroMsg = ex.ToString();
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Single-pass variant that builds the tree and adds disorder rows together; it renames a
		/// Type column to Row Type, attaches new varieties at once, writes Disorder entries without
		/// Category or a duplicate check, and gives admin Items only Name, Display and Search.
		/// </summary>
		private int TransformToTargetFormat(XmlDataDocument sourceXmlDoc, XmlDataDocument targetXmlDoc, XmlDataDocument AdminXmlDoc, XmlDataDocument DisXmlDoc)
		{ 
			 try
			{
				XmlNodeList nodes;
				XmlNodeList disNodes;
				nodes = sourceXmlDoc.DocumentElement.SelectNodes("//NewDataSet/*");
				disNodes = DisXmlDoc.DocumentElement.SelectNodes("//NewDataSet/QVariety_x0020_Reaction_x0020_to_x0020_Disorders/Variety");

				System.Collections.ArrayList alName;
				System.Collections.ArrayList alCount;

				alName = new System.Collections.ArrayList();
				alCount = new System.Collections.ArrayList();

				foreach (XmlElement node in nodes)
				{
					if(node.ChildNodes.Count > 0)
					{
						string[] xmlValues = new String[(node.ChildNodes.Count - 2)];
						string[] xmlNames = new String[(node.ChildNodes.Count - 2)];

						string varietyName = node["Name"].InnerText;
						string countryName = node["CountryName"].InnerText;

						for(int j = 2; j<node.ChildNodes.Count; j++)
						{
							if(node.ChildNodes[j].InnerText != null)
							{
								xmlNames[j-2] = node.ChildNodes[j].Name.Replace("_x0020_", " ");
								if(xmlNames[j-2] == "Type")
									xmlNames[j-2] = "Row Type";
								xmlValues[j-2] = node.ChildNodes[j].InnerText ;
							}
						}
						
						XmlNode countryNode = targetXmlDoc.DocumentElement.SelectSingleNode("//Countries/Country[@Name=" + XPathUtil.XPathLiteral(countryName) + "]");

						if(countryNode == null)
						{
							countryNode = targetXmlDoc.CreateElement("Country");
							countryNode.Attributes.Append(targetXmlDoc.CreateAttribute("Name"));
							countryNode.Attributes["Name"].Value = countryName;
							countryNode = targetXmlDoc.DocumentElement.AppendChild(countryNode);
						}
						
						XmlNode varietyNode = targetXmlDoc.DocumentElement.SelectSingleNode("//Countries/Country[@Name=" + XPathUtil.XPathLiteral(countryName) + "]/Variety[@Name=" + XPathUtil.XPathLiteral(varietyName) + "]");
						if(varietyNode == null)
						{
							varietyNode = targetXmlDoc.CreateElement("Variety");
							varietyNode.Attributes.Append(targetXmlDoc.CreateAttribute("Name"));
							varietyNode.Attributes["Name"].Value = varietyName;
							countryNode.AppendChild(varietyNode);
						}

						for(int j = 0; j<xmlNames.Length; j++)
						{
							if(xmlValues[j] != "" && xmlValues[j] != null)
							{
								XmlElement attribute = targetXmlDoc.CreateElement("Attribute");
								attribute.SetAttribute("Name", xmlNames[j]);
								attribute.SetAttribute("Value", xmlValues[j]);
 								if(alName.IndexOf(xmlNames[j]) == -1)
								{
									alName.Add(xmlNames[j]);
									alCount.Add(1);
								}
								else
								{
									alCount[alName.IndexOf(xmlNames[j])] = Convert.ToInt32(alCount[alName.IndexOf(xmlNames[j])]) + 1;
								}
 
								varietyNode.AppendChild(attribute);
							}
						}

						//add resistance to disease information
						bool resistantNodeExist = false;
						XmlNode resistantNode = varietyNode.SelectSingleNode("Attribute[@Name='Resistant-To']");
						if(resistantNode != null)
							resistantNodeExist = true;

						// Every disorder row for this variety name is appended again each time a
						// source row for the variety is processed.
						foreach(XmlElement disNode in disNodes)
						{
							if(disNode.InnerText == varietyName)
							{
								if(!resistantNodeExist)
								{
									resistantNode = targetXmlDoc.CreateElement("Attribute");
									resistantNode.Attributes.Append(targetXmlDoc.CreateAttribute("Name"));
									resistantNode.Attributes["Name"].Value = "Resistant-To";
									varietyNode.AppendChild(resistantNode);
									resistantNodeExist = true;
								}
								XmlElement disorderNode = targetXmlDoc.CreateElement("Disorder");
								disorderNode.SetAttribute("Name", disNode.ParentNode["Disorder"].InnerText);
								disorderNode.SetAttribute("Res-Degree", disNode.ParentNode["Reaction"].InnerText);
								resistantNode.AppendChild(disorderNode);
							}
						}
					}
				}

				// Same top-three choice as in the other transform, used for the Search flag.
				ArrayList indexList = this.MaxIndex(alCount, 3);
				//update admin xml
				XmlNode moduleNode = AdminXmlDoc.SelectSingleNode("//Root/Modules/Module[@Name='Varietal Selection']");
				for(int i = 0; i<alName.Count; i++ )
				{
					XmlNode varietyAttr = AdminXmlDoc.CreateElement("Item");
					varietyAttr.Attributes.Append(AdminXmlDoc.CreateAttribute("Name"));
					varietyAttr.Attributes.Append(AdminXmlDoc.CreateAttribute("Display"));
					varietyAttr.Attributes.Append(AdminXmlDoc.CreateAttribute("Search"));
					varietyAttr.Attributes["Name"].Value = alName[i].ToString();
					varietyAttr.Attributes["Display"].Value = "Yes";
					if(indexList.IndexOf(i) == -1)
						varietyAttr.Attributes["Search"].Value = "No";
					else
						varietyAttr.Attributes["Search"].Value = "Yes";
					moduleNode.AppendChild(varietyAttr);
				}
			}
			catch(Exception ex)
			{
				ErroMsg = ex.ToString();
				return 0;
			}

			return 1;
		}

		/// <summary>
		/// Returns n indices into al in descending order of value. Each pass takes the largest
		/// value not yet picked, and the strict comparison keeps the earliest index on ties: counts
		/// [5,9,5] with n=3 give [1,0,2]. A pass that finds no unpicked value above 0 adds the
		/// previous pass's index again, or -1 when al is empty, so with fewer than n entries the
		/// list holds repeats.
		/// </summary>
		private ArrayList MaxIndex(ArrayList al, int n)
		{
			int count = 0;
			int index = -1;
			ArrayList listIndex = new ArrayList();
			for(int j = 0; j<n; j++)
			{
				for(int i = 0; i<al.Count; i++)
				{
					if(count < Convert.ToInt32(al[i]) && listIndex.IndexOf(i) == -1)
					{
						count = Convert.ToInt32(al[i]);
						index = i;			
					}
				}
				listIndex.Add(index);
				count = 0;
			}

			return listIndex;
	
		}
	}
}
