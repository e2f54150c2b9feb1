namespace Brabetra.ES.RoutineDesign
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Xml;
	using AESGTExplainer;

	/// <summary>
	/// This class is the reasoner of the routine design (RD) problem solver.
	/// </summary>
	public class RDReasoner
	{
		/// <summary>
		/// Most queries use paths relative to its DocumentElement, so a VarList or PS must be a
		/// direct child of the root to be found.
		/// </summary>
		public XmlDocument XMLRoutineDesinDoc;
		/// <summary>
		/// Result of GetReqAtt; each call reloads it as an empty Root, so a document returned
		/// earlier is the same object and is emptied by the next call.
		/// </summary>
		public XmlDocument XMLReqAttDoc = new XmlDocument();
		/// <summary>
		/// Not created here: it must be assigned before RunSinglePs, GetResult, the
		/// explaining-memory accessors or any equation evaluation, all of which dereference it, and
		/// its WMDocObj supplies the working-memory slots.
		/// </summary>
		public RoutineDesign RoutineDesignObj;
		/// <summary>
		/// Holds only the latest debug line wrapped in Line tags, because AddDebugLine assigns
		/// rather than appends.
		/// </summary>
		private string DebugStr;
		/// <summary>
		/// Working-memory document used by StepHandler when a step names a parent object; objects
		/// and slots created there live in ws.doc, not in XMLRoutineDesinDoc.
		/// </summary>
		public Brabetra.ES.WorkingMemory.WorkingWithSlot ws = new Brabetra.ES.WorkingMemory.WorkingWithSlot();
		public ExplainingMemory ExplainingMemoryObject;
		/// <summary>
		/// Initialised true and never changed in this class, so every debug call runs, including
		/// the string building it needs.
		/// </summary>
		private bool DebugMode = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="RDReasoner"/> class.
		/// </summary>
		public RDReasoner()
		{
			// Both documents start empty; DocumentElement stays null until content is loaded, so
			// queries on XMLRoutineDesinDoc before OpenRDDoc fail.
			XMLRoutineDesinDoc = new XmlDocument();
			XMLReqAttDoc = new XmlDocument();
		}

		/// <summary>
		/// Adds the debug line.
		/// </summary>
		/// <param name="Line">The line.</param>
		public void AddDebugLine(string Line)
		{
			// Assigns instead of appending, so DebugStr keeps only this line.
			DebugStr = "<Line>" + Line + "</Line>";
		}

		/// <summary>
		/// Rest all attribute.
		/// </summary>
		public void RestAllAttribute()
		{
			// Clears every VarList variable: sets its HasNoInput attribute by name and empties its
			// first Value child. The other methods read this flag by position (Attributes[3]), so
			// the two agree only if HasNoInput is the fourth attribute of each variable element.
			// After the reset, GetValue returns an empty string for every variable.
			XmlNodeList VarList = XMLRoutineDesinDoc.DocumentElement.SelectNodes("VarList/attribute");

			for (int i = 0; i < VarList.Count; i++)
			{
				XmlElement Var = (XmlElement)VarList[i];
				Var.SetAttribute("HasNoInput", "true");
				// Each variable element needs a Value descendant; otherwise the empty list yields
				// null and the assignment throws.
				Var.GetElementsByTagName("Value")[0].InnerText = "";
			}
		}

		/// <summary>
		/// Gets the req att.
		/// </summary>
		/// <param name="PS">The PS.</param>
		/// <returns>An XML document.</returns>
		public XmlDocument GetReqAtt(string PS)
		{
			// Starts from an empty Root so the list reflects only this PS; the recursive helpers
			// append Att elements under it.
			XMLReqAttDoc.LoadXml("<Root/>");

			// Searches the whole document, so a PS element at any depth matches here.
			XmlNodeList SpecialNodes = this.XMLRoutineDesinDoc.SelectNodes("//PS[@Name='" + PS + "']");

			if (DebugMode)
			{
				this.AddDebugLine(SpecialNodes.Count.ToString());
			}

			if (SpecialNodes.Count > 0)
			{
				// Uses only the first matching PS and takes its first child's first attribute as
				// the name of the Special to start from. The path is relative to DocumentElement,
				// so the walk finds the PS only when it is a direct child of the root. For PS Loan
				// whose first child is Special Main, the path is
				// PS[@Name='Loan']/Special[@Name='Main'].
				this.GetReqAttFromSpec("PS[@Name='" + PS + "']/Special[@Name='" + SpecialNodes[0].ChildNodes[0].Attributes[0].Value + "']");
			}

			return this.XMLReqAttDoc;
		}

		/// <summary>
		/// Gets the req att from spec.
		/// </summary>
		/// <param name="Spec_Handler">The spec handler.</param>
		public void GetReqAttFromSpec(string Spec_Handler)
		{
			// Collects required inputs for one Special and everything below it. For each plan it
			// first records input variables tested by the plan's sponsor columns. It then descends
			// into the plan's Task and Special children in document order; nested Specials recurse
			// with the path extended, so recursion depth follows the nesting in the document.
			XmlNodeList PlanList = XMLRoutineDesinDoc.DocumentElement.SelectNodes(Spec_Handler + "/PlanList/Plan");

			if (PlanList.Count > 0)
			{
				for (int k = 0; k < PlanList.Count; k++)
				{
					XmlNodeList ChidNodes = PlanList[k].ChildNodes;
					XmlNodeList SponsorColumnList = PlanList[k].SelectNodes("Sponsor/Rows/Row/Columns/Column");

					for (int clst = 0; clst < SponsorColumnList.Count; clst++)
					{
						// Sponsor columns are read by position: 0 concept, 1 property, 3 the value
						// the column compares against, which becomes a candidate Val.
						if (this.IsInputAttribute(SponsorColumnList[clst].Attributes[0].Value, SponsorColumnList[clst].Attributes[1].Value))
						{
							this.AddReqAttNode(SponsorColumnList[clst].Attributes[0].Value, SponsorColumnList[clst].Attributes[1].Value, SponsorColumnList[clst].Attributes[3].Value);
						}
					}

					if (ChidNodes.Count > 0)
					{
						for (int j = 0; j < ChidNodes.Count; j++)
						{
							// Children other than Task and Special, such as the Sponsor element,
							// are skipped. Both branches rebuild the path from the plan's and the
							// child's first attribute.
							if (ChidNodes[j].Name == "Task")
							{
								this.GetReqAttFromTask(Spec_Handler + "/PlanList/Plan[@Name='" + PlanList[k].Attributes[0].Value + "']/Task[@Name='" + ChidNodes[j].Attributes[0].Value + "']");
							}
							else if (ChidNodes[j].Name == "Special")
							{
								this.GetReqAttFromSpec(Spec_Handler + "/PlanList/Plan[@Name='" + PlanList[k].Attributes[0].Value + "']/Special[@Name='" + ChidNodes[j].Attributes[0].Value + "']");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the req att from task.
		/// </summary>
		/// <param name="Task_Handler">The task handler.</param>
		public void GetReqAttFromTask(string Task_Handler)
		{
			// Each step is reached again by its name, so when two steps share a name the built
			// path matches both and each is scanned once per duplicate.
			XmlNodeList StepList = XMLRoutineDesinDoc.DocumentElement.SelectNodes(Task_Handler + "/StepList/Step");

			if (StepList.Count > 0)
			{
				for (int i = 0; i < StepList.Count; i++)
				{
					string StepName = StepList[i].Attributes[0].Value;
					bool result = GetReqAttFromStep(Task_Handler + "/StepList/Step[@Name='" + StepName + "']");
				}
			}
		}

		/// <summary>
		/// Adds the req att node.
		/// </summary>
		/// <param name="CptStr">The CPT STR.</param>
		/// <param name="PropStr">The prop STR.</param>
		public void AddReqAttNode(string CptStr, string PropStr)
		{
			// Records a required variable without candidate values. It is added only if no Att for
			// the same concept and property exists yet and the variable has no input; an unknown
			// variable counts as having input and is never added.
			XmlElement Root = XMLReqAttDoc.DocumentElement;
			XmlNodeList AttList = Root.SelectNodes("Att[@Concept='" + CptStr + "' and @Property='" + PropStr + "']");
			XmlElement AttrNode;

			if (AttList.Count == 0 && this.HasNoInputAttribute(CptStr, PropStr))
			{
				AttrNode = XMLReqAttDoc.CreateElement("Att");
				AttrNode.SetAttribute("Concept", CptStr);
				AttrNode.SetAttribute("Property", PropStr);

				XMLReqAttDoc.DocumentElement.AppendChild(AttrNode);
			}
		}

		/// <summary>
		/// Adds the req att node.
		/// </summary>
		/// <param name="CptStr">The CPT STR.</param>
		/// <param name="PropStr">The prop STR.</param>
		/// <param name="ValueStr">The value STR.</param>
		public void AddReqAttNode(string CptStr, string PropStr, string ValueStr)
		{
			// Records a required variable with a candidate value, and adds nothing once the
			// variable has input. Otherwise the Att is created on first sight, and later calls
			// append only values not already present: calls with Red, Blue, Red for one concept
			// and property leave one Att holding Val Red and Val Blue. An Att created by the
			// two-argument overload also gets Val children here.
			XmlElement Root = XMLReqAttDoc.DocumentElement;
			XmlNodeList AttList = Root.SelectNodes("Att[@Concept='" + CptStr + "' and @Property='" + PropStr + "']");
			XmlElement AttPtr;
			XmlElement newAttPtr;

			if (this.HasNoInputAttribute(CptStr, PropStr))
			{
				if (AttList.Count == 0)
				{
					newAttPtr = XMLReqAttDoc.CreateElement("Att");
					newAttPtr.SetAttribute("Concept", CptStr);
					newAttPtr.SetAttribute("Property", PropStr);
					XmlElement ValPtr = XMLReqAttDoc.CreateElement("Val");
					ValPtr.SetAttribute("Value", ValueStr);
					newAttPtr.AppendChild(ValPtr);
					XMLReqAttDoc.DocumentElement.AppendChild(newAttPtr);
				}
				else
				{
					AttPtr = (XmlElement)AttList[0];
					XmlElement AttValue = (XmlElement)AttPtr.SelectSingleNode("Val[@Value='" + ValueStr + "']");
					if (AttValue == null)
					{
						AttValue = XMLReqAttDoc.CreateElement("Val");
						AttValue.SetAttribute("Value", ValueStr);
						AttPtr.AppendChild(AttValue);
					}
				}
			}
		}

		/// <summary>
		/// Determines whether the specified CPT STR is attribute.
		/// </summary>
		/// <param name="CptStr">The CPT STR.</param>
		/// <param name="PropStr">The prop STR.</param>
		/// <returns>
		/// 	<c>true</c> if the specified CPT STR is attribute; otherwise, <c>false</c>.
		/// </returns>
		public bool IsAttribute(string CptStr, string PropStr)
		{
			// True when VarList holds at least one variable with this concept and property; the
			// extra spaces inside the XPath predicate have no effect.
			XmlElement Root = XMLRoutineDesinDoc.DocumentElement;
			XmlNodeList AttrList = Root.SelectNodes("VarList/attribute[@Concept='" + CptStr + "'  and @Property ='"
				+ PropStr + "']");

			if (AttrList.Count > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines whether the specified CPT STR is input attribute.
		/// </summary>
		/// <param name="CptStr">The CPT STR.</param>
		/// <param name="PropStr">The prop STR.</param>
		/// <returns>
		/// 	<c>true</c> if the specified CPT STR is input attribute; otherwise, <c>false</c>.
		/// </returns>
		public bool IsInputAttribute(string CptStr, string PropStr)
		{
			XmlElement Root = XMLRoutineDesinDoc.DocumentElement;
			XmlNodeList AttrList = Root.SelectNodes("VarList/attribute[@Concept='" + CptStr + "'  and @Property ='" + PropStr + "']");

			// Only the first matching variable is checked, and its fifth attribute (index 4) must
			// be exactly the string true; any other text, or no matching variable, gives false.
			if (AttrList.Count > 0)
				if (AttrList[0].Attributes[4].Value == "true")
					return true;

			return false;
		}

		/// <summary>
		/// Sets the has no input attribute.
		/// </summary>
		/// <param name="CptStr">The CPT STR.</param>
		/// <param name="PropStr">The prop STR.</param>
		/// <param name="ValStr">The val STR.</param>
		public void SetHasNoInputAttribute(string CptStr, string PropStr, string ValStr)
		{
			XmlElement Root = XMLRoutineDesinDoc.DocumentElement;
			XmlNodeList AttrList = Root.SelectNodes("VarList/attribute[@Concept='" + CptStr + "'  and @Property ='" + PropStr + "']");

			// Writes the position-3 flag of the first matching variable: the string true stores
			// true, anything else stores false. Unknown variables are ignored.
			if (AttrList.Count > 0)
				if (ValStr == "true")
					AttrList[0].Attributes[3].Value = "true";
				else
					AttrList[0].Attributes[3].Value = "false";
		}

		/// <summary>
		/// Determines whether the specified CPT STR has no input attribute.
		/// </summary>
		/// <param name="CptStr">The CPT STR.</param>
		/// <param name="PropStr">The prop STR.</param>
		/// <returns>
		/// 	<c>true</c> if the specified CPT STR has no input attribute; otherwise, <c>false</c>.
		/// </returns>
		public bool HasNoInputAttribute(string CptStr, string PropStr)
		{
			XmlElement Root = XMLRoutineDesinDoc.DocumentElement;
			XmlNodeList AttrList = Root.SelectNodes("VarList/attribute[@Concept='" + CptStr + "'  and @Property ='" + PropStr + "']");

			// Reads the same position-3 flag; a missing variable yields false, so callers treat
			// unknown variables as already having input.
			if (AttrList.Count > 0)
				if (AttrList[0].Attributes[3].Value == "true")
					return true;

			return false;
		}

		/// <summary>
		/// Gets the type of the attribute class.
		/// </summary>
		/// <param name="CptStr">The CPT STR.</param>
		/// <param name="PropStr">The prop STR.</param>
		/// <returns>A string.</returns>
		public string GetAttributeClassType(string CptStr, string PropStr)
		{
			XmlElement Root = XMLRoutineDesinDoc.DocumentElement;
			XmlNodeList AttrList = Root.SelectNodes("VarList/attribute[@Concept='" + CptStr + "'  and @Property ='" + PropStr + "']");
			// The class type is the third attribute (index 2) of the first match, and callers
			// compare it with RDNumericalVar; an empty string means no such variable.
			if (AttrList.Count > 0)
				return AttrList[0].Attributes[2].Value;
			else
				return "";
		}

		/// <summary>
		/// Gets the req att from step.
		/// </summary>
		/// <param name="StepName_Handler">The step name handler.</param>
		/// <returns></returns>
		public bool GetReqAttFromStep(string StepName_Handler)
		{
			// Collects required inputs from one step's decision table. GetElementsByTagName
			// searches all descendants, so Rows, Row and Column elements are found at any depth
			// below the step. Every column is scanned with no early exit, so every input variable
			// in the table is recorded. The method always returns true.
			XmlNodeList StepNodeList = this.XMLRoutineDesinDoc.DocumentElement.SelectNodes(StepName_Handler);

			if (StepNodeList.Count > 0)
			{
				for (int j = 0; j < StepNodeList.Count; j++)
				{
					XmlNodeList RowsNodeList = ((XmlElement)StepNodeList[j]).GetElementsByTagName("Rows");

					if (RowsNodeList.Count > 0)
					{
						for (int i = 0; i < RowsNodeList.Count; i++)
						{
							XmlNodeList RowNodeList = ((XmlElement)RowsNodeList[i]).GetElementsByTagName("Row");

							if (RowNodeList.Count > 0)
							{
								for (int apl = 0; apl < RowNodeList.Count; apl++)
								{
									bool result = true;
									bool rowResult = true;
									XmlNodeList ColumnList = ((XmlElement)RowNodeList[apl]).GetElementsByTagName("Column");

									for (int clst = 0; clst < ColumnList.Count; clst++)
									{
										// A column counts as satisfied when its variable has no
										// value yet or its test passes, so only variables that
										// already hold conflicting values exclude a row. This
										// calls the XmlNode overload of EvaluateColumn, reached
										// only for variables that have input, thanks to the
										// short-circuit.
										result = this.HasNoInputAttribute(ColumnList[clst].Attributes[0].Value, ColumnList[clst].Attributes[1].Value) || this.EvaluateColumn(ColumnList[clst], StepNodeList[j].Attributes[1].Value, StepNodeList[j]);

										if (this.IsInputAttribute(ColumnList[clst].Attributes[0].Value, ColumnList[clst].Attributes[1].Value))
										{
											this.AddReqAttNode(ColumnList[clst].Attributes[0].Value, ColumnList[clst].Attributes[1].Value, ColumnList[clst].Attributes[3].Value);
										}

										if (!result && this.HasNoInputAttribute(ColumnList[clst].Attributes[0].Value, ColumnList[clst].Attributes[1].Value))
										{
											result = true;
										}

										// rowResult is the AND of all column results. For example,
										// a row testing Age > 5 and Color = Red, with Age 7 and
										// Color unset, is still satisfied.
										rowResult = rowResult && result;
									}

									if (rowResult)
									{
										// For a satisfied row of a step whose target (step
										// attributes 1 and 2 as concept and property) is
										// numerical, the row's first attribute is taken as the
										// result expression. Every concept-less input variable
										// whose property name occurs in it as a substring is then
										// added without values. With expression Base Rate * and an
										// input variable Rate, Rate is recorded; a property named
										// R would match too.
										if (this.GetAttributeClassType(StepNodeList[j].Attributes[1].Value, StepNodeList[j].Attributes[2].Value) == "RDNumericalVar")
										{
											string eq = RowNodeList[apl].Attributes[0].Value;

											XmlNodeList AttList = this.XMLRoutineDesinDoc.SelectNodes("//VarList/attribute");
											for (int atl = 0; atl < AttList.Count; atl++)
											{
												string tmpCptStr = ((XmlElement)AttList[atl]).GetAttribute("Concept");
												string tmpPropStr = ((XmlElement)AttList[atl]).GetAttribute("Property");

												if (tmpCptStr == "")
												{
													if (eq.IndexOf(tmpPropStr) != -1 && this.IsInputAttribute(tmpCptStr, tmpPropStr))
													{
														this.AddReqAttNode(tmpCptStr, tmpPropStr);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Evaluates the column.
		/// </summary>
		/// <param name="columnPtr">The column PTR.</param>
		/// <param name="pStep_AttributeName">Name of the P step_ attribute.</param>
		/// <param name="StepPtr">The step PTR.</param>
		/// <returns></returns>
		public bool EvaluateColumn(XmlNode columnPtr, string pStep_AttributeName, XmlNode StepPtr)
		{
			// Tests one column against the current variable value. The operator is attribute 2,
			// trimmed. ? passes without reading the value, = and ~= compare strings exactly, and
			// >, <, >= and <= parse both sides with Int32.Parse. Any other operator passes. A
			// column Car, Age, >, 5 passes when Age holds 7 and throws FormatException when Age is
			// unset, because GetValue then returns an empty string.
			bool result = false;

			if (this.DebugMode)
			{
				this.AddDebugLine("Evaluate Column: " + ((XmlElement)columnPtr).Attributes[0].Value + ":" + ((XmlElement)columnPtr).Attributes[1].Value
					+ ":" + ((XmlElement)columnPtr).Attributes[3].Value + "<br>");
			}

			if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == "?")
			{
				return result = true;
			}
			else
			{
				string tmpStr = this.GetValue(((XmlElement)columnPtr).Attributes[0].Value, ((XmlElement)columnPtr).Attributes[1].Value, "");

				if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == "=")
				{
					if (tmpStr == ((XmlElement)columnPtr).Attributes[3].Value)
					{
						return result = true;
					}
				}
				else if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == "~=")
				{
					if (tmpStr != ((XmlElement)columnPtr).Attributes[3].Value)
					{
						return result = true;
					}
				}
				else if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == ">")
				{
					if (Int32.Parse(tmpStr) > Int32.Parse(((XmlElement)columnPtr).Attributes[3].Value))
					{
						return result = true;
					}
				}
				else if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == "<")
				{
					if (Int32.Parse(tmpStr) < Int32.Parse(((XmlElement)columnPtr).Attributes[3].Value))
					{
						return result = true;
					}
				}
				else if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == ">=")
				{
					if (Int32.Parse(tmpStr) >= Int32.Parse(((XmlElement)columnPtr).Attributes[3].Value))
					{
						return result = true;
					}
				}
				else if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == "<=")
				{
					if (Int32.Parse(tmpStr) <= Int32.Parse(((XmlElement)columnPtr).Attributes[3].Value))
					{
						return result = true;
					}
				}
				else
				{
					return result = true;
				}

				return result;
			}
		}

		/// <summary>
		/// Sets the value to attribute.
		/// </summary>
		/// <param name="CptStr">The CPT STR.</param>
		/// <param name="PropStr">The prop STR.</param>
		/// <param name="strVal">The STR val.</param>
		/// <param name="PathStr">The path STR.</param>
		public void SetValToAttribute(string CptStr, string PropStr, string strVal, string PathStr)
		{
			// PathStr is inserted between VarList/ and attribute, so a non-empty one must end with
			// a slash: Group/ gives VarList/Group/attribute[...]. Only the first match is updated;
			// its position-3 flag becomes false, marking it as having input, and its first Value
			// child receives the text. No match means no change.
			if (this.DebugMode)
			{
				this.AddDebugLine("SetValue:" + CptStr + "." + PropStr + ":" + strVal + "<br>");
			}

			XmlElement Root = XMLRoutineDesinDoc.DocumentElement;
			XmlNodeList AttrList = Root.SelectNodes("VarList/" + PathStr + "attribute[@Concept='" + CptStr + "' and @Property='" + PropStr + "']");

			if (AttrList.Count > 0)
			{
				AttrList[0].Attributes[3].Value = "false";
				((XmlElement)AttrList[0]).GetElementsByTagName("Value")[0].InnerText = strVal;
			}
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <param name="CptStr">The CPT STR.</param>
		/// <param name="PropStr">The prop STR.</param>
		/// <param name="PathStr">The path STR.</param>
		/// <returns></returns>
		public string GetValue(string CptStr, string PropStr, string PathStr)
		{
			// Returns the first match's first Value text only when its position-3 flag is false. A
			// missing variable and a variable without input both give an empty string, which
			// callers cannot tell apart.
			XmlNodeList AttrList;
			string result;

			if (PathStr != "")
			{
				XmlElement Root = this.XMLRoutineDesinDoc.DocumentElement;
				AttrList = Root.SelectNodes("VarList/" + PathStr + "attribute[@Concept='" + CptStr + "' and @Property='" + PropStr + "']");
			}
			else
			{
				XmlElement Root = this.XMLRoutineDesinDoc.DocumentElement;
				AttrList = Root.SelectNodes("VarList/attribute[@Concept='" + CptStr + "' and @Property='" + PropStr + "']");
			}

			result = "";

			if (AttrList.Count > 0)
			{
				if (AttrList[0].Attributes[3].Value == "false")
				{
					result = ((XmlElement)AttrList[0]).GetElementsByTagName("Value")[0].InnerText;
				}
			}

			return result;
		}

		/// <summary>
		/// Opens the RD doc.
		/// </summary>
		/// <param name="xmlFilePath">The XML file path.</param>
		public void OpenRDDoc(string xmlFilePath)
		{
			// Replaces the whole design document; it must run before any query, and values set
			// earlier are lost.
			this.XMLRoutineDesinDoc.Load(xmlFilePath);
		}

		/// <summary>
		/// Gets the explaining memory.
		/// </summary>
		/// <returns></returns>
		public ExplainingMemory GetExplainingMemory()
		{
			// Both explaining-memory accessors work on RoutineDesignObj.ExplainingMemoryObject,
			// not on the field of the same name in this class.
			return this.RoutineDesignObj.ExplainingMemoryObject;
		}

		/// <summary>
		/// Sets the explaining memory.
		/// </summary>
		/// <param name="ExplainingMemoryObj">The explaining memory obj.</param>
		public void SetExplainingMemory(ExplainingMemory ExplainingMemoryObj)
		{
			this.RoutineDesignObj.ExplainingMemoryObject = ExplainingMemoryObj;
		}

		/// <summary>
		/// Runs the single ps.
		/// </summary>
		/// <param name="PS">The PS.</param>
		public void RunSinglePs(string PS)
		{
			// Executes one problem solver's plans through the object model. Only plans ranked
			// Perfect run, in the order the ranking list gives, and when the Special's execution
			// type is Single Plan the first executed plan ends the loop. An unknown PS or a null
			// plan list does nothing.
			ProblemSolver PSObj = this.RoutineDesignObj.SelectProblemSolver(PS);

			if (PSObj != null)
			{
				string PlanRanking = "Perfect";
				Special SpecialObj = PSObj.GetSpecialList();
				Plan[] WorkingPlansList = SpecialObj.GetRankingPlanList();

				if (WorkingPlansList != null)
				{
					for (int j = 0; j < WorkingPlansList.Length; j++)
					{
						if (WorkingPlansList[j].Plan_Rank == PlanRanking)
						{
							WorkingPlansList[j].Excecute();

							if (SpecialObj.Plan_Excution_Type == "Single Plan")
							{
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Plans the handler.
		/// </summary>
		/// <param name="Plan_Handler">The plan handler.</param>
		/// <returns></returns>
		public bool PlanHandler(string Plan_Handler)
		{
			// Runs one plan's children in document order and stops at the first failure. The plan
			// is the first node matching the path; an unmatched path leaves Item(0) null and the
			// ChildNodes access throws. StepHandler always returns true, and so does TaskHandler,
			// so only a Special for which no plan is ranked stops the plan early.
			if (this.DebugMode)
			{
				this.AddDebugLine("PlanHandler" + Plan_Handler + "<br>");
			}

			XmlNodeList PlanList = XMLRoutineDesinDoc.DocumentElement.SelectNodes(Plan_Handler);
			XmlNodeList PlanChilds = PlanList.Item(0).ChildNodes;

			for (int j = 0; j < PlanChilds.Count; j++)
			{
				if (PlanChilds.Item(j).Name == "Task")
				{
					bool boolTaskResult = this.TaskHandler(Plan_Handler + "/Task[@Name='" + PlanChilds.Item(j).Attributes.Item(0).Value + "']");

					if (!boolTaskResult)
					{
						return false;
					}
				}
				else if (PlanChilds.Item(j).Name == "Special")
				{
					bool boolSpecialResult = this.SpecialistHandler(Plan_Handler + "/Special[@Name='" + PlanChilds.Item(j).Attributes.Item(0).Value + "']");

					if (!boolSpecialResult)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Tasks the handler.
		/// </summary>
		/// <param name="Task_Handler">The task handler.</param>
		/// <returns></returns>
		public bool TaskHandler(string Task_Handler)
		{
			// Runs the task's steps in document order; each is selected again by its first
			// attribute, so steps sharing a name are handled once per duplicate.
			if (this.DebugMode)
			{
				this.AddDebugLine("TaskHandler" + Task_Handler + "<br>");
			}

			XmlNodeList StepList = XMLRoutineDesinDoc.DocumentElement.SelectNodes(Task_Handler + "/StepList/Step");

			for (int i = 0; i < StepList.Count; i++)
			{
				bool boolStepResult = this.StepHandler(Task_Handler + "/StepList/Step[@Name='" + StepList.Item(i).Attributes.Item(0).Value + "']");

				if (!boolStepResult)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Solves the exp.
		/// </summary>
		/// <param name="RowPtr">The row PTR.</param>
		/// <param name="StepPtr">The step PTR.</param>
		/// <returns></returns>
		public string SolveExp(XmlElement RowPtr, XmlElement StepPtr)
		{
			// Computes a numerical step's value from the row's Result attribute, written in
			// postfix form. Each AttList operand that is numerical, has no concept and has a value
			// replaces every occurrence of its property name, by plain substring replacement in
			// AttList order, and getResultFrmPnf then evaluates the text. With Result Base Rate *,
			// Base 100 and Rate 2, the text becomes 100 2 * and the result 200. An empty Result is
			// returned unchanged.
			string exp = RowPtr.GetAttribute("Result");
			string result = exp;

			if (exp != "")
			{
				XmlNodeList attList = StepPtr.SelectNodes("AttList/Att");
				for (int i = 0; i < attList.Count; i++)
				{
					string oprandCptStr = ((XmlElement)attList[i]).GetAttribute("Cpt");
					string oprandPropStr = ((XmlElement)attList[i]).GetAttribute("Prop");
					string oprandClassType = this.GetAttributeClassType(oprandCptStr, oprandPropStr);
					if (oprandClassType != "RDNumericalVar")
					{
						continue;
					}

					string value = this.GetValue(oprandCptStr, oprandPropStr, "");

					if (value != "")
					{
						if (oprandCptStr == "")
						{
							exp = exp.Replace(oprandPropStr, value);
						}
					}
				}

				exp = this.getResultFrmPnf(exp);
			}

			return exp;
		}

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <param name="PS">The PS.</param>
		/// <param name="WorkingPlans">The working plans.</param>
		/// <returns></returns>
		public XmlDocument GetResult(string PS, ArrayList WorkingPlans)
		{
			// Builds a PSResult document from the given plans: one Plan per plan, one Task per
			// Perfect-ranked task under it, and one Step per step whose working-memory slot
			// exists, was filled by Reasoning and whose Visiable attribute is not false. Tasks and
			// plans left without children are removed, so only plans with at least one reported
			// step remain. If the PS is unknown, the returned document has no root element.
			ProblemSolver PSObj = this.RoutineDesignObj.SelectProblemSolver(PS);
			XmlDocument resultDoc = new XmlDocument();

			if (PSObj != null)
			{
				resultDoc.LoadXml("<PSResult/>");
				for (int i = 0; i < WorkingPlans.Count; i++)
				{
					XmlElement planEle = resultDoc.CreateElement("", "Plan", "");
					planEle.SetAttribute("Name", ((Plan)WorkingPlans[i]).Plan_Name);
					planEle.SetAttribute("ArabicName", ((Plan)WorkingPlans[i]).Arabic_Name);
					planEle = (XmlElement)resultDoc.DocumentElement.AppendChild(planEle);

					Task[] RankingTaskList = ((Plan)WorkingPlans[i]).GetRankingTaskList();
					for (int j = 0; RankingTaskList != null && j < RankingTaskList.Length; j++)
					{
						if (RankingTaskList[j].Task_Rank == "Perfect")
						{
							XmlElement taskEle = resultDoc.CreateElement("", "Task", "");
							taskEle.SetAttribute("Name", RankingTaskList[j].Task_Name);
							taskEle.SetAttribute("ArabicName", RankingTaskList[j].Arabic_Name);
							taskEle.SetAttribute("Visiable", RankingTaskList[j].GetAttribute("Visiable"));
							taskEle = (XmlElement)planEle.AppendChild(taskEle);
							XmlNodeList StepNodes = RankingTaskList[j].SelectNodes("StepList/Step");
							for (int k = 0; k < StepNodes.Count; k++)
							{
								Step step = (Step)StepNodes[k];
								Brabetra.ES.WorkingMemory.WMSlot slot = this.RoutineDesignObj.WMDocObj.FindSlot(step.StepConcept, step.StepProperty);
								string StepValue = "";
								string StepArabValue = "";

								if (slot != null)
								{
									if (slot.GetValueSource() == "Reasoning")
									{
										StepArabValue = slot.GetArabicValue();

										StepValue = slot.GetValue();

										StepArabValue = slot.GetArabicValue();

										if (step.GetAttribute("Visiable") != "false")
										{
											XmlElement stepEle = resultDoc.CreateElement("", "Step", "");
											stepEle.SetAttribute("Name", step.StepName);
											stepEle.SetAttribute("ArabicName", step.Arabic_Name);
											stepEle.SetAttribute("Value", StepValue);
											stepEle.SetAttribute("ArabicValue", StepArabValue);
											stepEle.SetAttribute("Visiable", step.GetAttribute("Visiable"));
											// The step is attached by looking the task up by name
											// within this plan. With two Perfect tasks of the same
											// name, the steps land under the first, and the later,
											// empty task element is removed.
											planEle.SelectSingleNode("Task[@Name=\"" + RankingTaskList[j].Task_Name + "\"]").AppendChild(stepEle);
										}
									}
								}
							}

							if (taskEle.ChildNodes.Count < 1)
							{
								planEle.RemoveChild(taskEle);
							}
						}
					}

					if (planEle.ChildNodes.Count < 1)
					{
						planEle.ParentNode.RemoveChild(planEle);
					}
				}
			}

			return resultDoc;
		}

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <param name="PS">The PS.</param>
		/// <param name="WorkingPlans">The working plans.</param>
		/// <param name="OnEd">The on ed.</param>
		/// <returns></returns>
		public XmlDocument GetResult(string PS, ArrayList WorkingPlans, OntologyEd OnEd)
		{
			// Same output as the overload without OnEd, with one addition. A reasoned value that
			// looks like an equation, on a slot whose property type is integer or date, is
			// evaluated first, and the result is written back into the slot as both value and
			// Arabic value. Later reads of that slot therefore see the computed result instead of
			// the equation.
			ProblemSolver PSObj = this.RoutineDesignObj.SelectProblemSolver(PS);
			XmlDocument resultDoc = new XmlDocument();

			if (PSObj != null)
			{
				resultDoc.LoadXml("<PSResult/>");
				for (int i = 0; i < WorkingPlans.Count; i++)
				{
					XmlElement planEle = resultDoc.CreateElement("", "Plan", "");
					planEle.SetAttribute("Name", ((Plan)WorkingPlans[i]).Plan_Name);
					planEle.SetAttribute("ArabicName", ((Plan)WorkingPlans[i]).Arabic_Name);
					planEle = (XmlElement)resultDoc.DocumentElement.AppendChild(planEle);

					Task[] RankingTaskList = ((Plan)WorkingPlans[i]).GetRankingTaskList();
					for (int j = 0; RankingTaskList != null && j < RankingTaskList.Length; j++)
					{
						if (RankingTaskList[j].Task_Rank == "Perfect")
						{
							XmlElement taskEle = resultDoc.CreateElement("", "Task", "");
							taskEle.SetAttribute("Name", RankingTaskList[j].Task_Name);
							taskEle.SetAttribute("ArabicName", RankingTaskList[j].Arabic_Name);
							taskEle.SetAttribute("Visiable", RankingTaskList[j].GetAttribute("Visiable"));
							taskEle = (XmlElement)planEle.AppendChild(taskEle);
							XmlNodeList StepNodes = RankingTaskList[j].SelectNodes("StepList/Step");
							for (int k = 0; k < StepNodes.Count; k++)
							{
								Step step = (Step)StepNodes[k];
								Brabetra.ES.WorkingMemory.WMSlot slot = this.RoutineDesignObj.WMDocObj.FindSlot(step.StepConcept, step.StepProperty);
								string StepValue = "";
								string StepArabValue = "";

								if (slot != null)
								{
									if (slot.GetValueSource() == "Reasoning")
									{
										StepArabValue = slot.GetArabicValue();

										StepValue = slot.GetValue();

										StepArabValue = slot.GetArabicValue();
										string PropType = slot.PropertyType;

										// IFResultEquation runs first and throws on an empty
										// value, so an empty reasoned value stops the build.
										// Because && binds tighter than ||, the test reads: an
										// equation with integer type, or an equation with date
										// type.
										if (this.IFResultEquation(StepValue) && PropType == PropertyType.IntegerValue || this.IFResultEquation(StepValue) && PropType == PropertyType.DateValue)
										{
											double res = 0;
											string ResultStr = this.EvalEquation(StepValue, ref OnEd);

											try
											{
												// A numeric result is rounded to two decimals, so
												// 2.666… becomes 2.67. A date result fails
												// double.Parse, and the catch stores it unchanged.
												double ResultNum = double.Parse(ResultStr);
												res = System.Math.Round(ResultNum, 2);
												StepValue = StepArabValue = res.ToString();
												slot.SetValue(StepValue, StepValue);
											}
											catch (Exception)
											{
												StepValue = StepArabValue = ResultStr;
												slot.SetValue(StepValue, StepValue);
											}
										}

										if (step.GetAttribute("Visiable") != "false")
										{
											XmlElement stepEle = resultDoc.CreateElement("", "Step", "");
											stepEle.SetAttribute("Name", step.StepName);
											stepEle.SetAttribute("ArabicName", step.Arabic_Name);
											stepEle.SetAttribute("Value", StepValue);
											stepEle.SetAttribute("ArabicValue", StepArabValue);
											stepEle.SetAttribute("Visiable", step.GetAttribute("Visiable"));
											planEle.SelectSingleNode("Task[@Name=\"" + RankingTaskList[j].Task_Name + "\"]").AppendChild(stepEle);
										}
									}
								}
							}

							if (taskEle.ChildNodes.Count < 1)
							{
								planEle.RemoveChild(taskEle);
							}
						}
					}

					if (planEle.ChildNodes.Count < 1)
					{
						planEle.ParentNode.RemoveChild(planEle);
					}
				}
			}

			return resultDoc;
		}

		/// <summary>
		/// Evals the equation.
		/// </summary>
		/// <param name="Equation">The equation.</param>
		/// <param name="OnEd">The on ed.</param>
		/// <returns></returns>
		private string EvalEquation(string Equation, ref OntologyEd OnEd)
		{
			// Reduces parentheses from the inside out. It takes the last ( and the first ) after
			// it, which always enclose text with no parentheses inside, evaluates that content
			// recursively and splices the result back as a braced operand. (({Car$Age}+{1})*{2})
			// becomes ({r}*{2}), then {s}, whose one-row table returns s. With no parentheses
			// left, the text is wrapped in one pair and evaluated as a flat table.
			int BaraketIndex = Equation.LastIndexOf("(");
			int CloseBaraketIndex;

			if (BaraketIndex > -1)
			{
				CloseBaraketIndex = Equation.IndexOf(")", BaraketIndex);
			}
			else
			{
				CloseBaraketIndex = -1;
			}

			if (BaraketIndex == -1 || CloseBaraketIndex == -1)
			{
				DataTable EquationParts = this.GetEquationTable("(" + Equation + ")", ref OnEd);

				if (EquationParts.Rows.Count == 1)
				{
					return EquationParts.Rows[0]["Operand"].ToString();
				}
				else
				{
					return this.EvaluateEquation(EquationParts);
				}
			}
			else
			{
				string FirstPartOfTheEquation = Equation.Substring(BaraketIndex + 1, CloseBaraketIndex - (BaraketIndex + 1));
				string ResultOfTheFirstPart = this.EvalEquation(FirstPartOfTheEquation, ref OnEd);

				return this.EvalEquation(Equation.Substring(0, BaraketIndex) + "{" + ResultOfTheFirstPart + "}" + Equation.Substring(CloseBaraketIndex + 1), ref OnEd);
			}
		}

		/// <summary>
		/// Gets the equation table.
		/// </summary>
		/// <param name="StepValue">The step value.</param>
		/// <param name="OnEd">The on ed.</param>
		/// <returns></returns>
		private DataTable GetEquationTable(string StepValue, ref OntologyEd OnEd)
		{
			// Turns a parenthesised flat equation into a table of operand and operator rows.
			// Operands containing a dollar sign are concept$property references resolved from
			// working memory and typed with the slot's PropertyType. Other operands become Integer
			// when Double.Parse accepts them, decimals included, and Date when an en-GB date parse
			// does. An operand that fails both, or any other exception, adds an empty row with
			// null Operand and Type, which EvaluateEquation skips.
			DataTable EquationOperands = new DataTable();
			EquationOperands.Columns.Add("Operand");
			EquationOperands.Columns.Add("Type");

			ArrayList EquationParts = this.SpliteEquation(StepValue);

			for (int i = 0; i < EquationParts.Count; i += 2)
			{
				try
				{
					DataRow EquationOperandRow = EquationOperands.NewRow();
					string[] ConceptPropertyStr = this.GetOperandConceptProperty(EquationParts[i].ToString());

					if (ConceptPropertyStr.Length > 1)
					{
						string OperandValue = this.GetOperandValue(ConceptPropertyStr[0], ConceptPropertyStr[1]);
						string OperandTypeStr = this.GetOperandType(ConceptPropertyStr[0], ConceptPropertyStr[1], OnEd);

						EquationOperandRow["Operand"] = OperandValue;
						EquationOperandRow["Type"] = OperandTypeStr;
					}
					else
					{
						try
						{
							double OperandtDouble = Double.Parse(ConceptPropertyStr[0].ToString());
							EquationOperandRow["Operand"] = ConceptPropertyStr[0].ToString();
							EquationOperandRow["Type"] = "Integer";
						}
						catch (Exception)
						{
							string dt = ConceptPropertyStr[0].ToString();

							System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-GB");
							string ss = DateTime.Parse(dt, ci.DateTimeFormat).ToString("dd/MM/yyyy");

							DateTime OperandtDatetime = DateTime.Parse(ss, ci.DateTimeFormat);

							EquationOperandRow["Operand"] = ConceptPropertyStr[0].ToString();
							EquationOperandRow["Type"] = "Date";
						}
					}
					EquationOperands.Rows.Add(EquationOperandRow);
				}
				catch (Exception)
				{
					EquationOperands.Rows.Add(EquationOperands.NewRow());
				}

				// Operators sit at odd indices, so {2}+{3} yields rows 2 (Integer), + (Operator),
				// 3 (Integer).
				if (i + 1 < EquationParts.Count)
				{
					DataRow OperatorRow = EquationOperands.NewRow();
					OperatorRow["Operand"] = EquationParts[i + 1].ToString();
					OperatorRow["Type"] = "Operator";

					EquationOperands.Rows.Add(OperatorRow);
				}
			}

			return EquationOperands;
		}

		/// <summary>
		/// Evaluates the equation two operands.
		/// </summary>
		/// <param name="EquationParts">The equation parts.</param>
		/// <returns></returns>
		private string EvaluateEquationTwoOperands(DataTable EquationParts)
		{
			long result = 0;
			string resDateStr = "";
			long leftOperand = 0;
			long rightOperand = 0;
			string oprator = "";

			if (EquationParts.Rows[0]["Type"].ToString() != "Date" && EquationParts.Rows[2]["Type"].ToString() != "Date")
			{
				if (EquationParts.Rows[0]["Type"].ToString() != "Operator" && EquationParts.Rows[0]["Type"].ToString() != "Date")
				{
					leftOperand = Int32.Parse(EquationParts.Rows[0]["Operand"].ToString());
				}

				if (1 < EquationParts.Rows.Count)
				{
					if (EquationParts.Rows[1]["Type"].ToString() == "Operator")
					{
						oprator = EquationParts.Rows[1]["Operand"].ToString();
					}
				}

				if (EquationParts.Rows[2]["Type"].ToString() != "Operator" && EquationParts.Rows[2]["Type"].ToString() != "Date")
				{
					rightOperand = Int32.Parse(EquationParts.Rows[2]["Operand"].ToString());
				}

				if (oprator == "+")
				{
					result += leftOperand + rightOperand;
				}
				else if (oprator == "-")
				{
					result += leftOperand - rightOperand;
				}
				else if (oprator == "*")
				{
					result += leftOperand * rightOperand;
				}
				else if (oprator == "/")
				{
					result += leftOperand / rightOperand;
				}
				else if (oprator == "%")
				{
					result += leftOperand % rightOperand;
				}
			}

			if (EquationParts.Rows[0]["Type"].ToString() == "Date" && EquationParts.Rows[2]["Type"].ToString() != "Date")
			{
				DateTime leftDate = new DateTime();
				if (EquationParts.Rows[0]["Type"].ToString() != "Operator")
				{
					leftDate = DateTime.Parse(EquationParts.Rows[0]["Operand"].ToString());
				}

				if (1 < EquationParts.Rows.Count)
				{
					if (EquationParts.Rows[1]["Type"].ToString() == "Operator")
					{
						oprator = EquationParts.Rows[1]["Operand"].ToString();
					}
				}

				if (EquationParts.Rows[2]["Type"].ToString() != "Operator")
				{
					rightOperand = Int32.Parse(EquationParts.Rows[2]["Operand"].ToString());
				}

				if (oprator == "+")
				{
					resDateStr += leftDate.AddDays(rightOperand).ToShortDateString();
				}
				else if (oprator == "-")
				{
					resDateStr += leftDate.AddDays(rightOperand * -1).ToShortDateString();
				}

				return resDateStr;
			}
			else if (EquationParts.Rows[0]["Type"].ToString() != "Date" && EquationParts.Rows[2]["Type"].ToString() == "Date")
			{
				DateTime dateOperand = new DateTime();
				if (EquationParts.Rows[0]["Type"].ToString() != "Operator")
				{
					rightOperand = Int32.Parse(EquationParts.Rows[0]["Operand"].ToString());
				}

				if (1 < EquationParts.Rows.Count)
				{
					if (EquationParts.Rows[1]["Type"].ToString() == "Operator")
					{
						oprator = EquationParts.Rows[1]["Operand"].ToString();
					}
				}

				if (EquationParts.Rows[2]["Type"].ToString() != "Operator")
				{
					dateOperand = DateTime.Parse(EquationParts.Rows[2]["Operand"].ToString());
				}

				if (oprator == "+")
				{
					resDateStr += dateOperand.AddDays(rightOperand).ToShortDateString();
				}
				else if (oprator == "-")
				{
					resDateStr += dateOperand.AddDays(rightOperand * -1).ToShortDateString();
				}

				return resDateStr;
			}

			return result.ToString();
		}

		/// <summary>
		/// Evaluates the equation.
		/// </summary>
		/// <param name="EquationParts">The equation parts.</param>
		/// <returns></returns>
		private string EvaluateEquation(DataTable EquationParts)
		{
			// Folds the table strictly left to right with no operator precedence, so {2}+{3}*{4}
			// gives (2+3)*4 = 20. Only rows typed exactly Integer or Date take part, and rows of
			// any other type, including null rows, are skipped. Each operand's operator is read
			// from the row just before it, and the date accumulator starts at year 1 until a Date
			// row sets it.
			DateTime leftDateOperand = new DateTime(1, 1, 1);
			DateTime rightDateOperand = new DateTime(1, 1, 1);
			bool hasDate = false;

			double leftOperand = 0;
			for (int i = 0; i < EquationParts.Rows.Count; i += 2)
			{
				if (i == 0 && EquationParts.Rows[i]["Type"].ToString() == "Integer")
				{
					leftOperand = Double.Parse(EquationParts.Rows[i]["Operand"].ToString());
				}
				else if (i != 0 && EquationParts.Rows[i]["Type"].ToString() == "Integer")
				{
					string sig = EquationParts.Rows[i - 1]["Operand"].ToString();
					if (sig == "+")
					{
						leftOperand += Double.Parse(EquationParts.Rows[i]["Operand"].ToString());
						// While a date is in play, each + or - moves the date by the running
						// number of days and resets that number, so {date}+{3}-{1} ends two days
						// after the start date.
						if (hasDate)
						{
							leftDateOperand = leftDateOperand.AddDays(leftOperand);
							leftOperand = 0;
						}
					}
					else if (sig == "-")
					{
						leftOperand -= Double.Parse(EquationParts.Rows[i]["Operand"].ToString());
						if (hasDate)
						{
							leftDateOperand = leftDateOperand.AddDays(leftOperand);
							leftOperand = 0;
						}
					}
					else if (sig == "*")
					{
						leftOperand *= Double.Parse(EquationParts.Rows[i]["Operand"].ToString());
					}
					else if (sig == "/")
					{
						leftOperand /= Double.Parse(EquationParts.Rows[i]["Operand"].ToString());
					}
				}
				else if (i == 0 && EquationParts.Rows[i]["Type"].ToString() == "Date")
				{
					hasDate = true;
					string dts = EquationParts.Rows[i]["Operand"].ToString();
					System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-GB");
					string ss = DateTime.Parse(dts, ci.DateTimeFormat).ToString("dd/MM/yyyy");

					leftDateOperand = Convert.ToDateTime(ss, ci.DateTimeFormat);
				}
				else if (i != 0 && EquationParts.Rows[i]["Type"].ToString() == "Date")
				{
					hasDate = true;
					string sig = EquationParts.Rows[i - 1]["Operand"].ToString();

					if (sig == "+")
					{
						string dts = EquationParts.Rows[i]["Operand"].ToString();
						System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-GB");
						string ss = DateTime.Parse(dts, ci.DateTimeFormat).ToString("dd/MM/yyyy");

						rightDateOperand = Convert.ToDateTime(ss, ci.DateTimeFormat);
						TimeSpan ts = new TimeSpan(rightDateOperand.AddDays((int)leftOperand).Ticks);
						leftDateOperand = leftDateOperand.Add(ts);
						leftOperand = 0;
					}
					else if (sig == "-")
					{
						string dts = EquationParts.Rows[i]["Operand"].ToString();
						System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-GB");
						string ss = DateTime.Parse(dts, ci.DateTimeFormat).ToString("dd/MM/yyyy");

						rightDateOperand = Convert.ToDateTime(ss, ci.DateTimeFormat);
						// Subtracting a date turns the result back into a number: the day count
						// between the left date and the right date shifted by any pending days.
						// Two dates nine days apart give 9, and hasDate is cleared.
						leftOperand = leftDateOperand.Subtract(rightDateOperand.AddDays((int)leftOperand)).TotalDays;
						hasDate = false;
					}
				}
			}

			if (!hasDate)
			{
				return leftOperand.ToString();
			}

			// A date result is round-tripped through ToShortDateString and Convert.ToDateTime in
			// the current culture, then formatted dd/MM/yyyy.
			DateTime returnDate = System.Convert.ToDateTime(leftDateOperand.ToShortDateString());
			return returnDate.ToString("dd/MM/yyyy");
		}

		/// <summary>
		/// Gets the operand value.
		/// </summary>
		/// <param name="ConceptStr">The concept STR.</param>
		/// <param name="PropertyStr">The property STR.</param>
		/// <returns></returns>
		private string GetOperandValue(string ConceptStr, string PropertyStr)
		{
			// Returns the slot's value, or 0 when working memory has no slot for the concept and
			// property.
			Brabetra.ES.WorkingMemory.WMSlot Slot = this.RoutineDesignObj.WMDocObj.FindSlot(ConceptStr, PropertyStr);

			string result = "";
			string value = "";

			if (Slot != null)
			{
				value = Slot.GetArabicValue();
				result = Slot.GetValue();
			}
			else
			{
				result = "0";
			}

			return result;
		}

		/// <summary>
		/// Gets the type of the operand.
		/// </summary>
		/// <param name="ConceptStr">The concept STR.</param>
		/// <param name="PropertyStr">The property STR.</param>
		/// <param name="OnEd">The on ed.</param>
		/// <returns></returns>
		private string GetOperandType(string ConceptStr, string PropertyStr, OntologyEd OnEd)
		{
			// Returns an empty type when no slot exists, so a missing reference becomes an untyped
			// row that EvaluateEquation skips.
			Brabetra.ES.WorkingMemory.WMSlot Slot = this.RoutineDesignObj.WMDocObj.FindSlot(ConceptStr, PropertyStr);

			if (Slot != null)
				return Slot.PropertyType;
			else
				return "";
		}

		/// <summary>
		/// Gets the operand concept property.
		/// </summary>
		/// <param name="Operand">The operand.</param>
		/// <returns></returns>
		private string[] GetOperandConceptProperty(string Operand)
		{
			try
			{
				// Car$Price splits into Car and Price; an operand without a dollar sign stays a
				// single element, which GetEquationTable treats as a literal. Pieces after a
				// second dollar sign are not used by the caller.
				string[] ArrayOperandValue = Operand.Split("$".ToCharArray());

				return ArrayOperandValue;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Determines whether [is result equation] [the specified result].
		/// </summary>
		/// <param name="Result">The result.</param>
		/// <returns>
		/// 	<c>true</c> if [is result equation] [the specified result]; otherwise, <c>false</c>.
		/// </returns>
		private bool IFResultEquation(string Result)
		{
			// Returns false only when the text neither starts with ( nor ends with ), so a value
			// with either bracket counts as an equation; an empty string throws
			// IndexOutOfRangeException at the first character check.
			if (Result[0] != '(' && Result[Result.Length - 1] != ')')
				return false;
			else
				return true;
		}

		/// <summary>
		/// Spliteses the equation.
		/// </summary>
		/// <param name="Equation">The equation.</param>
		/// <returns></returns>
		private ArrayList SpliteEquation(string Equation)
		{
			// Expects the text wrapped in one outer pair of parentheses, which are stripped, then
			// braced operands separated by single-character operators, so ({Car$Price}+{2}) gives
			// Car$Price, +, 2. Each operand must start right after the previous operator. The
			// Substring length is the closing-brace index plus one, which equals the token length
			// only when the token begins at position 0.
			ArrayList EquationParts = new ArrayList();

			Equation = Equation.Remove(0, 1);
			Equation = Equation.Remove(Equation.Length - 1, 1);
			while (Equation != "")
			{
				string TempEquation = Equation.Substring(Equation.IndexOf("{"), Equation.IndexOf("}") + 1);
				Equation = Equation.Remove(Equation.IndexOf("{"), Equation.IndexOf("}") + 1);
				string temp = "";
				if (Equation != "")
				{
					// The character right after a closing brace is taken as the operator and
					// removed before the next token is read.
					temp = Equation[0].ToString();
					Equation = Equation.Remove(0, 1);
					TempEquation = TempEquation.Remove(0, 1);
					TempEquation = TempEquation.Remove(TempEquation.Length - 1, 1);
					EquationParts.Add(TempEquation);
					EquationParts.Add(temp);
				}
				else
				{
					TempEquation = TempEquation.Remove(0, 1);
					TempEquation = TempEquation.Remove(TempEquation.Length - 1, 1);

					EquationParts.Add(TempEquation);
				}
			}

			return EquationParts;
		}

		/// <summary>
		/// Gets the result frm PNF.
		/// </summary>
		/// <param name="pnf">The PNF.</param>
		/// <returns></returns>
		public string getResultFrmPnf(string pnf)
		{
			// Evaluates a space-separated postfix expression with a stack. Only * is padded with
			// spaces, so +, - and / must already be separated, and a token like -5 stays an
			// operand. Other tokens are pushed as strings and converted when an operator pops
			// them, so a leftover name throws FormatException there. 10 4 - gives 6 and 8 2 /
			// gives 4. The top of the stack is returned; an empty expression makes Pop throw
			// InvalidOperationException.
			pnf = pnf.Replace("*", " * ");
			string[] s;
			s = pnf.Split(" ".ToCharArray());
			Stack operandStack = new Stack(20);

			for (int i = 0; i < s.Length; i++)
			{

				double rightOperand = 0.0d;
				double leftOperand = 0.0d;
				if (s[i].Trim().Equals(""))
				{
					continue;
				}
				switch (s[i])
				{

					case "+":
						rightOperand = System.Convert.ToDouble(operandStack.Pop());
						leftOperand = System.Convert.ToDouble(operandStack.Pop());
						operandStack.Push(rightOperand + leftOperand);
						break;
					case "-":
						rightOperand = System.Convert.ToDouble(operandStack.Pop());
						leftOperand = System.Convert.ToDouble(operandStack.Pop());
						operandStack.Push(leftOperand - rightOperand);
						break;
					case "/":
						rightOperand = System.Convert.ToDouble(operandStack.Pop());
						leftOperand = System.Convert.ToDouble(operandStack.Pop());
						operandStack.Push(leftOperand / rightOperand);
						break;
					case "*":
						rightOperand = System.Convert.ToDouble(operandStack.Pop());
						leftOperand = System.Convert.ToDouble(operandStack.Pop());
						operandStack.Push(rightOperand * leftOperand);
						break;
					default:
						operandStack.Push(s[i]);
						break;
				}
			}

			return operandStack.Pop().ToString();
		}

		/// <summary>
		/// Steps the handler.
		/// </summary>
		/// <param name="Step_Handler">The step handler.</param>
		/// <returns></returns>
		public bool StepHandler(string Step_Handler)
		{
			// Executes one step's decision table. The step's attributes are read by position: 0
			// name, 1 target concept, 2 target property, 3 parent object. The rows of each
			// EvalAgent/Rows are tried in order, and the first whose columns all pass assigns its
			// first attribute as the step's value, so row order sets priority. Always returns
			// true.
			if (this.DebugMode)
			{
				this.AddDebugLine("Step_Handler" + Step_Handler + "<br>");
			}
			XmlNodeList StepNodeList = XMLRoutineDesinDoc.DocumentElement.SelectNodes(Step_Handler);

			if (StepNodeList.Count > 0)
			{
				for (int k = 0; k < StepNodeList.Count; k++)
				{
					string ParentStr = StepNodeList.Item(k).Attributes.Item(3).Value;

					XmlNodeList EvalAgentList;
					EvalAgentList = StepNodeList.Item(k).SelectNodes("EvalAgent");

					for (int j = 0; j < EvalAgentList.Count; j++)
					{
						XmlNodeList RowList;
						RowList = EvalAgentList[j].SelectNodes("Rows");

						if (RowList.Count > 0)
						{
							for (int i = 0; i < RowList.Count; i++)
							{
								XmlNodeList tRowList = RowList.Item(i).SelectNodes("Row");
								if (tRowList.Count > 0)
								{
									bool ColumnResult = false;
									for (int p = 0; p < tRowList.Count; p++)
									{
										if (this.DebugMode)
										{
											this.AddDebugLine("Step Row(" + p + ")<br>");
										}

										XmlNodeList ColumnList = tRowList.Item(p).ChildNodes;

										// Columns are grandchildren of the row, under a grouping
										// child, and are tested with the string overload of
										// EvaluateColumn; the first failing column stops the
										// group.
										for (int j2 = 0; j2 < ColumnList.Count; j2++)
										{
											XmlNodeList ColumnArray = ColumnList.Item(j2).ChildNodes;
											for (int l = 0; l < ColumnArray.Count; l++)
											{
												ColumnResult = this.EvaluateColumn(ColumnArray.Item(l), StepNodeList.Item(k).Attributes.Item(0).Value, StepNodeList.Item(k).Attributes.Item(1).Value);

												if (this.DebugMode)
												{
													this.AddDebugLine("Result=" + ColumnResult + "<br>");
												}

												if (!ColumnResult)
												{
													break;
												}
											}

											if (ColumnResult)
											{
												string StepConcept = StepNodeList.Item(k).Attributes.Item(1).Value;

												if (this.DebugMode)
												{
													this.AddDebugLine("Step Name=" + StepConcept + "Parent=" + ParentStr + "<br>");
												}

												// The row's first attribute supplies the value, also
												// wrapped in a one-element array for createSlot.
												string value = tRowList.Item(p).Attributes.Item(0).Value;
												string[] valueList = new string[] { value };

												// With no parent, the value goes into VarList. For a
												// numerical target it is recomputed by SolveExp from
												// the row's Result attribute, and SetValToAttribute
												// then stores it and marks the variable as having
												// input.
												if (ParentStr == "")
												{
													string StepClassType = this.GetAttributeClassType(StepConcept, StepNodeList.Item(k).Attributes.Item(2).Value);

													if (StepClassType == "RDNumericalVar")
														value = this.SolveExp((XmlElement)tRowList.Item(p), (XmlElement)StepNodeList[k]);

													this.SetValToAttribute(StepConcept, StepNodeList.Item(k).Attributes.Item(2).Value, value, "");
													this.SetHasNoInputAttribute(StepConcept, StepNodeList.Item(k).Attributes.Item(2).Value, "false");
												}
												else
												{
													// The parent has the form name::type. Splitting on
													// the colon characters yields name, an empty string
													// and type, so exactly three parts are required and
													// any other shape is ignored. Car1::Car gives object
													// Car1 of type Car.
													string[] ObjectNameType = ParentStr.Split("::".ToCharArray());
													if (ObjectNameType.GetUpperBound(0) == 2)
													{
														// A new object receives the slot with the raw row
														// value, not a SolveExp result. For an existing
														// object, the working-memory document is first saved
														// to Result.xml in the current directory. An
														// existing slot is left unchanged, and only a
														// missing one is created.
														if (!ws.checkIfOjectExists(this.ws.doc, ObjectNameType[2], ObjectNameType[0]))
														{
															XmlNode Object = ws.createObject(ws.doc, ObjectNameType[2], ObjectNameType[0]);
															ws.createSlot(Object, StepConcept, StepNodeList.Item(k).Attributes.Item(2).Value, valueList);

														}
														else
														{
															ws.doc.Save("Result.xml");

															XmlNode Object = ws.findSlot(ws.doc, ObjectNameType[2],
																		 "[@Name='" + ObjectNameType[0] + "']/" , "Slot[@Cpt='" + StepConcept + "' and @Prop='" + StepNodeList.Item(k).Attributes.Item(2).Value + "']", "");

															if (Object == null)
															{
																Object = ws.findSlot(ws.doc, ObjectNameType[2],
																"[@Name='" + ObjectNameType[0] + "']", "", "");

																ws.createSlot(Object, StepConcept, StepNodeList.Item(k).Attributes.Item(2).Value, valueList);
															}
														}
													}
												}
											}
										}

										if (ColumnResult)
										{
											break;
										}
									}
								}
							}
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Specialists the handler.
		/// </summary>
		/// <param name="Spec_Handler">The spec handler.</param>
		/// <returns></returns>
		public bool SpecialistHandler(string Spec_Handler)
		{
			// Ranks the Special's plans and runs every plan returned, ignoring each plan's own
			// result. It returns false only when no plan is ranked, which is the case that makes
			// PlanHandler stop.
			bool result = false;

			if (this.DebugMode)
			{
				this.AddDebugLine("SpecialistHandler" + Spec_Handler );
			}

			XmlNodeList RankingPlanList = this.GetRankingPlanList(Spec_Handler);

			if (this.DebugMode)
			{
				this.AddDebugLine("RankingPlanList.length" + RankingPlanList.Count);
			}

			if (RankingPlanList.Count > 0)
			{
				for (int j = 0; j < RankingPlanList.Count; j++)
				{
					this.PlanHandler(Spec_Handler + "/PlanList/Plan[@Name='" + RankingPlanList.Item(j).Attributes.Item(0).Value + "']");
				}

				result = true;
			}

			return result;
		}

		/// <summary>
		/// Gets the ranking plan list.
		/// </summary>
		/// <param name="Spec_Handler">The spec handler.</param>
		/// <returns></returns>
		public XmlNodeList GetRankingPlanList(string Spec_Handler)
		{
			// Ranks a Special's plans by their sponsor rows. A row passes when every column under
			// its first child passes (a row with no columns passes), and its first attribute names
			// the rank bucket: Perfect, a single space, Roleout or Suitable. A plan without
			// sponsor rows counts as Perfect, and a plan with several passing rows is listed once
			// per row.
			XmlNodeList PlanNodes;

			string PlanResultStr1 = "";
			string PlanResultStr2 = "";
			string PlanResultStr3 = "";
			string PlanResultStr4 = "";

			PlanNodes = this.XMLRoutineDesinDoc.DocumentElement.SelectNodes(Spec_Handler + "/PlanList/Plan");

			for (int i = 0; i < PlanNodes.Count; i++)
			{
				XmlNodeList PlanSponsorRows = XMLRoutineDesinDoc.DocumentElement.SelectNodes(Spec_Handler + "/PlanList/Plan[@Name='" + PlanNodes.Item(i).Attributes.Item(0).Value + "']/Sponsor/Rows/Row");
				if (this.DebugMode)
				{
					this.AddDebugLine(PlanNodes.Item(i).Attributes.Item(0).Value + "<br>");
					this.AddDebugLine("PlanSponsorRows.length:" + PlanSponsorRows.Count + "<br>");
				}

				if (PlanSponsorRows.Count > 0)
				{
					for (int j = 0; j < PlanSponsorRows.Count; j++)
					{
						bool result = true;

						if (this.DebugMode)
						{
							this.AddDebugLine("Row(" + j + "):" + PlanSponsorRows.Item(j).Attributes.Item(0).Value + "<br>");
						}
						XmlNodeList ColumnList = PlanSponsorRows.Item(j).ChildNodes.Item(0).ChildNodes;

						for (int k = 0; k < ColumnList.Count; k++)
						{
							result = this.EvaluateColumn(ColumnList.Item(k), "", "");

							if (this.DebugMode)
							{
								this.AddDebugLine("Result Row(" + k + ")=" + result + "<br>");
							}

							if (!result)
							{
								break;
							}
						}

						if (result)
						{
							if (PlanSponsorRows.Item(j).Attributes.Item(0).Value == "Perfect")
								PlanResultStr1 = PlanResultStr1 + "<Plan Name='" + PlanNodes.Item(i).Attributes.Item(0).Value + "' Type='Prefect'/>";
							else if (PlanSponsorRows.Item(j).Attributes.Item(0).Value == " ")
								PlanResultStr2 = PlanResultStr2 + "<Plan Name='" + PlanNodes.Item(i).Attributes.Item(0).Value + "' Type='Empty'/>";
							else if (PlanSponsorRows.Item(j).Attributes.Item(0).Value == "Roleout")
								PlanResultStr3 = PlanResultStr3 + "<Plan Name='" + PlanNodes.Item(i).Attributes.Item(0).Value + "' Type='Roleout'/>";
							else if (PlanSponsorRows.Item(j).Attributes.Item(0).Value == "Suitable")
								PlanResultStr4 = PlanResultStr4 + "<Plan Name='" + PlanNodes.Item(i).Attributes.Item(0).Value + "' Type='Suitable'/>";
						}
					}
				}
				else
				{
					PlanResultStr1 = PlanResultStr1 + "<Plan Name='" + PlanNodes.Item(i).Attributes.Item(0).Value + "' Type='Prefect'/>";
				}
			}

			string prossResult = "";

			// Only one bucket is returned, chosen in the order Perfect, single space, Suitable;
			// Roleout plans are collected but not returned. If plan A passes only a Suitable row
			// and plan B has no sponsor rows, only B is returned; if nothing qualifies, the list
			// is empty.
			if (PlanResultStr1 != "")
			{
				prossResult = PlanResultStr1;
			}
			else if (PlanResultStr2 != "")
			{
				prossResult = PlanResultStr2;
			}

			else if (PlanResultStr4 != "")
			{
				prossResult = PlanResultStr4;
			}

			prossResult = "<Root>" + prossResult + "</Root>";

			// The result nodes belong to a new document parsed from the concatenated text; callers
			// read only their first attribute, the plan name.
			XmlDocument planResultDoc = new XmlDocument();
			if (this.DebugMode)
			{
				this.AddDebugLine(prossResult);
			}
			planResultDoc.LoadXml(prossResult);
			XmlNodeList PlanResult = planResultDoc.DocumentElement.SelectNodes("Plan");

			return PlanResult;
		}

		/// <summary>
		/// Evaluates the column.
		/// </summary>
		/// <param name="columnPtr">The column PTR.</param>
		/// <param name="pStep_AttributeName">Name of the P step_ attribute.</param>
		/// <param name="StepPtr">The step PTR.</param>
		/// <returns></returns>
		public bool EvaluateColumn(XmlNode columnPtr, string pStep_AttributeName, string StepPtr)
		{
			// Variant used by StepHandler and plan ranking. Unlike the XmlNode overload, ? is
			// matched without trimming, = trims the current value before comparing, numeric
			// operators fail instead of throwing on an empty value, and an unknown operator fails
			// instead of passing. A non-empty, non-integer value still makes Int32.Parse throw.
			bool result = false;

			if (this.DebugMode)
			{
				this.AddDebugLine("Evaluate Column: " + columnPtr.Attributes.Item(0).Value + ":" + columnPtr.Attributes.Item(1).Value
					+ ":" + columnPtr.Attributes.Item(3).Value + "<br>");
			}

			if (columnPtr.Attributes.Item(2).Value == "?")
				return result = true;
			else
			{
				string tmpStr = this.GetValue(((XmlElement)columnPtr).Attributes[0].Value, ((XmlElement)columnPtr).Attributes[1].Value, "");

				if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == "=")
				{
					if (tmpStr.Trim() == ((XmlElement)columnPtr).Attributes[3].Value) return result = true;
				}
				if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == "~=")
				{
					if (tmpStr != ((XmlElement)columnPtr).Attributes[3].Value) return result = true;
				}
				if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == ">")
				{
					if (tmpStr != "" && Int32.Parse(tmpStr) > Int32.Parse(((XmlElement)columnPtr).Attributes[3].Value)) return result = true;
				}
				if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == "<")
				{
					if (tmpStr != "" && Int32.Parse(tmpStr) < Int32.Parse(((XmlElement)columnPtr).Attributes[3].Value)) return result = true;
				}
				if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == ">=")
				{
					if (tmpStr != "" && Int32.Parse(tmpStr) >= Int32.Parse(((XmlElement)columnPtr).Attributes[3].Value)) return result = true;
				}
				if (((XmlElement)columnPtr).Attributes[2].Value.Trim() == "<=")
				{
					if (tmpStr != "" && Int32.Parse(tmpStr) <= Int32.Parse(((XmlElement)columnPtr).Attributes[3].Value)) return result = true;
				}
				return result;
			}
		}

		/// <summary>
		/// Gets the out put values.
		/// </summary>
		/// <returns></returns>
		public DataTable GetOuputValues()
		{
			// Lists output variables (attribute output='true') that have input according to the
			// position-3 flag, as rows of Concept::Property and the first Value text; variables
			// without input are left out.
			DataTable outputDataTable = new DataTable();

			outputDataTable.Columns.Add("Variable");
			outputDataTable.Columns.Add("Value");

			XmlNodeList OutVarList = XMLRoutineDesinDoc.DocumentElement.SelectNodes("VarList/attribute[@output='true']");
			string valueStr = "";

			if (OutVarList.Count > 0)
			{
				for (int i = 0; i < OutVarList.Count; i++)
				{
					if (OutVarList[i].Attributes[3].Value == "false")
					{
						DataRow row = outputDataTable.NewRow();

						row[0] = OutVarList[i].Attributes[0].Value + "::" + OutVarList[i].Attributes[1].Value;

						valueStr = ((XmlElement)OutVarList[i]).GetElementsByTagName("Value")[0].InnerText;
						row[1] = valueStr;

						outputDataTable.Rows.Add(row);
					}
				}
			}

			return outputDataTable;
		}

		/// <summary>
		/// Gets the out put att.
		/// </summary>
		/// <returns></returns>
		public XmlDataDocument GetOuputAtt()
		{
			string valueStr = "";

			// Same selection as GetOuputValues, but each Att is named by property alone, so two
			// outputs with the same property under different concepts give two Att elements with
			// the same Name.
			XmlDataDocument outputAttDoc = new XmlDataDocument();
			outputAttDoc.LoadXml("<Root/>");

			XmlNodeList OutVarList = XMLRoutineDesinDoc.DocumentElement.SelectNodes("VarList/attribute[@output='true']");

			if (OutVarList.Count > 0)
			{
				for (int i = 0; i < OutVarList.Count; i++)
				{
					if (OutVarList[i].Attributes[3].Value == "false")
					{
						XmlElement newPtr = outputAttDoc.CreateElement("Att");
						newPtr.SetAttribute("Name", OutVarList[i].Attributes[1].Value);

						valueStr = ((XmlElement)OutVarList[i]).GetElementsByTagName("Value")[0].InnerText;
						newPtr.SetAttribute("Val", valueStr);

						outputAttDoc.DocumentElement.AppendChild(newPtr);
					}
				}
			}

			return outputAttDoc;
		}
	}
}
