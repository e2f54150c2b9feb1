/*
 * Keeps a routine-design knowledge base as an XML tree and offers add, rename, delete, look-up and
 * list operations for each level of it. The CreateElement override turns each known element name
 * into its own node class, both while a file is loaded and when nodes are built, so the casts in
 * the select and delete methods get typed nodes back. The tree runs Root, PS, Special, PlanList,
 * Plan, then Task, StepList and Step, with Sponsor, Rows, Row, Columns and Column tables,
 * Questions with ValidValues, Variables, attribute lists and Cause nodes hanging from those
 * levels. Callers work top down: they select a parent with one method and pass that node to the
 * next. The list methods copy the children into DataTables, and the domain-analysis methods gather
 * whole levels of one problem solver through path queries.
 */
using System;
using System.Xml;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Brabetra.ES.WorkingMemory;

namespace Brabetra.ES.RoutineDesign
{
    /// <summary>
    /// An XmlDocument subclass, so the inherited loading, saving and XPath querying act on the
    /// whole design, and the design object is itself the document that owns every node it creates.
    /// </summary>
    public class RoutineDesign : XmlDocument
    {
        public WMDoc WMDocObj;
        public OntologyEd OnEd;
        /// <summary>
        /// Created with each design object and held for callers; no method in this class reads it.
        /// </summary>
        public AESGTExplainer.ExplainingMemory ExplainingMemoryObject = new AESGTExplainer.ExplainingMemory();

        #region -- Constructor --

        /// <summary>
        /// Builds a design from a file. The parser creates every element through the CreateElement
        /// override below, so nodes come back as their typed classes and the later casts work on
        /// them.
        /// </summary>
        public RoutineDesign(String FileName)
        {
            try
            {
                // A missing file or malformed XML throws here, and the bare rethrow below passes
                // that exception on with its stack trace kept.
                this.Load(FileName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Starts an empty design whose document element is Root. AddProblemSolver appends to
        /// DocumentElement, so a document element has to exist before it runs.
        /// </summary>
        public RoutineDesign()
        {
            this.LoadXml("<Root />");
        }

        #endregion

        #region -- nodes' Factory --

        /// <summary>
        /// Chooses the node class from the local name alone. Prefix and namespace URI are only
        /// passed through, so an element named Plan in any namespace still becomes a Plan. Each
        /// typed node is built against this document, which becomes its owner.
        /// </summary>
        public override XmlElement CreateElement(string prefix, string lname, string nsuri)
        {

            switch (lname)
            {
                case "PS":
                    return (new ProblemSolver(prefix, lname, nsuri, this));
                case "Special":
                    return (new Special(prefix, lname, nsuri, this));
                case "PlanList":
                    return (new PlanList(prefix, lname, nsuri, this));
                case "Plan":
                    return (new Plan(prefix, lname, nsuri, this));
                case "Sponsor":
                    return (new Sponsor(prefix, lname, nsuri, this));
                case "Task":
                    return (new Task(prefix, lname, nsuri, this));
                case "Rows":
                    return (new Rows(prefix, lname, nsuri, this));
                case "StepList":
                    return (new StepList(prefix, lname, nsuri, this));
                case "Step":
                    return (new Step(prefix, lname, nsuri, this));
                case "EvalAgent":
                    return (new EvalAgent(prefix, lname, nsuri, this));
                case "Row":
                    return (new Row(prefix, lname, nsuri, this));
                case "Columns":
                    return (new Columns(prefix, lname, nsuri, this));
                case "Column":
                    return (new Column(prefix, lname, nsuri, this));
                case "Question":
                    return (new Question(prefix, lname, nsuri, this));
                case "Questions":
                    return (new Questions(prefix, lname, nsuri, this));
                case "ValidValues":
                    return (new ValidValues(prefix, lname, nsuri, this));
                case "ValidValue":
                    return (new ValidValue(prefix, lname, nsuri, this));
                case "Variable":
                    return (new Variable(prefix, lname, nsuri, this));
                case "Cause":
                    return (new Cause(prefix, lname, nsuri, this));
                case "AttList":
                    // The element names AttList and Att map to AttributeList and AttributeNode, so
                    // XPath queries for these nodes have to use the short names, as
                    // SelectAttributeList and DeleteAttribute do.
                    return (new AttributeList(prefix, lname, nsuri, this));
                case "Att":
                    return (new AttributeNode(prefix, lname, nsuri, this));
            }

            // Names not listed, Root among them, fall through to a plain XmlElement. Casting such
            // a node to a typed class throws InvalidCastException, so a renamed element in a
            // loaded file breaks the select methods that expect that class.
            return base.CreateElement(prefix, lname, nsuri);
        }

        #endregion

        #region -->> Problem Solver Operation <<--
        /// <summary>
        /// Appends a new top-level PS under the document element. Names are not checked for
        /// repeats, so a second call with the same name leaves two PS nodes, and the name lookups
        /// then find the first one in document order.
        /// </summary>
        public void AddProblemSolver(String PS_Name)
        {
            // Going through CreateElement with the name PS returns a ProblemSolver, so this cast
            // holds.
            ProblemSolver PS = (ProblemSolver)this.CreateElement("", "PS", "");
            PS.PS_Name = PS_Name;
            this.DocumentElement.AppendChild(PS);
        }

        /// <summary>
        /// Same as the one-name overload, but also sets the Arabic name before the node is
        /// attached.
        /// </summary>
        public void AddProblemSolver(String PS_Name, String ArabicName)
        {
            ProblemSolver PS = (ProblemSolver)this.CreateElement("", "PS", "");
            PS.PS_Name = PS_Name;
            PS.Arabic_Name = ArabicName;
            this.DocumentElement.AppendChild(PS);
        }

        /// <summary>
        /// Finds the PS with this name anywhere in the document through the // step, clears its
        /// children and attributes with RemoveAll, and then detaches it. A caller still holding the
        /// node sees it emptied. The name has to match an existing PS for the removal to go
        /// through.
        /// </summary>
        public void DeleteProblemSolver(String PS_Name)
        {
            ProblemSolver PS = (ProblemSolver)DocumentElement.SelectSingleNode("//PS[@Name=\"" + PS_Name + "\"]");
            // RemoveAll runs first and does not touch the parent link, so ParentNode is still
            // valid for the removal on the next line.
            PS.RemoveAll();
            PS.ParentNode.RemoveChild(PS);
        }

        /// <summary>
        /// Renames only when no PS anywhere already uses the new name and one uses the old name;
        /// otherwise the call does nothing. Example: with solvers A and B, renaming A to B is
        /// ignored, while renaming A to C changes A.
        /// </summary>
        public void ChangeProplemSolverName(String Old_PS_Name, String New_PS_Name)
        {
            ProblemSolver PS_new = (ProblemSolver)DocumentElement.SelectSingleNode("//PS[@Name=\"" + New_PS_Name + "\"]");
            if (PS_new == null)
            {
                ProblemSolver PS_old = (ProblemSolver)DocumentElement.SelectSingleNode("//PS[@Name=\"" + Old_PS_Name + "\"]");
                if (PS_old != null)
                {
                    PS_old.PS_Name = New_PS_Name;
                }
            }
        }

        /// <summary>
        /// Compare-and-set: the Arabic name changes only when the solver exists and its current
        /// Arabic name equals the old value given. A mismatch leaves it as it is, and the caller
        /// gets no signal either way.
        /// </summary>
        public void ChangeProplemSolverArabicName(String PS_ENName, String Old_PS_ArabicName, String New_PS_ArabicName)
        {
            ProblemSolver ps = (ProblemSolver)DocumentElement.SelectSingleNode("//PS[@Name=\"" + PS_ENName + "\"]");
            if (ps != null)
            {
                if (ps.Arabic_Name == Old_PS_ArabicName)
                {
                    ps.Arabic_Name = New_PS_ArabicName;
                }
            }
        }

        /// <summary>
        /// Lists only PS elements that are direct children of the document element, unlike
        /// GetProplemSolverList, which uses //PS and so also reaches nested ones.
        /// </summary>
        public DataTable ReturnProblemSolvers()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("ArabicName");
            DataRow dr;
            XmlNodeList PS_Nodes = DocumentElement.SelectNodes("PS");

            foreach (XmlNode PS_Node in PS_Nodes)
            {
                dr = dt.NewRow();
                // The attribute indexer gives null when Name is absent, so reading Value then
                // throws; ArabicName on the next line goes through GetAttribute, which gives an
                // empty string instead.
                dr[0] = PS_Node.Attributes["Name"].Value;
                dr[1] = ((XmlElement)PS_Node).GetAttribute("ArabicName");
                dt.Rows.Add(dr);
            }
            return dt;
        }
        #endregion

        #region -->> Specialist Operation <<--

        /// <summary>
        /// Returns the first PS with this Name anywhere in the document, or null when none matches.
        /// </summary>
        public ProblemSolver SelectProblemSolver(String PS_Name)
        {
            ProblemSolver PS = (ProblemSolver)DocumentElement.SelectSingleNode("//PS[@Name=\"" + PS_Name + "\"]");
            if (PS != null)
                return PS;
            else
                return null;
        }

        /// <summary>
        /// New specialists get the plan execution type Single Plan; only the four-argument overload
        /// sets another value. The node is built against the PS's owner document so it can be
        /// appended to that PS.
        /// </summary>
        public void AddSpcialist(ProblemSolver PS, String SpcialistName)
        {
            Special Spcialist = new Special("", "Special", "", PS.OwnerDocument);
            Spcialist.Special_Name = SpcialistName;
            Spcialist.Plan_Excution_Type = "Single Plan";
            PS.AppendChild(Spcialist);
        }

        public void AddSpcialist(ProblemSolver PS, String SpcialistName, String SpecialistArabicName)
        {
            Special Spcialist = new Special("", "Special", "", PS.OwnerDocument);
            Spcialist.Special_Name = SpcialistName;
            Spcialist.Arabic_Name = SpecialistArabicName;
            Spcialist.Plan_Excution_Type = "Single Plan";
            PS.AppendChild(Spcialist);

        }

        public void AddSpcialist(ProblemSolver PS, String SpcialistName, String SpecialistArabicName, String PlanExcutionType)
        {
            Special Spcialist = new Special("", "Special", "", PS.OwnerDocument);
            Spcialist.Special_Name = SpcialistName;
            Spcialist.Arabic_Name = SpecialistArabicName;
            Spcialist.Plan_Excution_Type = PlanExcutionType;
            PS.AppendChild(Spcialist);
        }

        /// <summary>
        /// Looks only at Special nodes directly under the given PS, and a name that matches none is
        /// ignored. RemoveAll runs before detaching, so the removed node keeps no children or
        /// attributes.
        /// </summary>
        public void DeleteSpcialist(ProblemSolver PS, String SpcialName)
        {
            Special S = (Special)PS.SelectSingleNode("Special[@Name=\"" + SpcialName + "\"]");
            if (S != null)
            {
                S.RemoveAll();
                S.ParentNode.RemoveChild(S);
            }
        }

        /// <summary>
        /// No check is made for another specialist already holding the new name, so two specialists
        /// under one PS can end up sharing it, and later lookups then return the first of them.
        /// </summary>
        public void ChangeSpcialistName(ProblemSolver PS, String Old_Spcialist_Name, String New_Spcialist_Name)
        {
            Special spcialist = (Special)PS.SelectSingleNode("Special[@Name=\"" + Old_Spcialist_Name + "\"]");
            if (spcialist != null)
                spcialist.Special_Name = New_Spcialist_Name;

        }

        /// <summary>
        /// Compare-and-set on the Arabic name, matched by the English name: nothing changes unless
        /// the current Arabic name equals the old value given.
        /// </summary>
        public void ChangeSpcialistArabicName(ProblemSolver PS, String SpecialistName, String Old_Spcialist_ArabicName, String New_Spcialist_ArabicName)
        {
            Special spcialist = (Special)PS.SelectSingleNode("Special[@Name=\"" + SpecialistName + "\"]");
            if (spcialist != null)
            {
                if (spcialist.Arabic_Name == Old_Spcialist_ArabicName)
                    spcialist.Arabic_Name = New_Spcialist_ArabicName;
            }
        }

        /// <summary>
        /// Sets the execution type whenever the specialist exists; the value is stored as given,
        /// without being checked against a fixed list here.
        /// </summary>
        public void ChangeSpcialistPlanExcutionType(ProblemSolver PS, String SpecialistName, String New_PlanExcutionType)
        {
            Special spcialist = (Special)PS.SelectSingleNode("Special[@Name=\"" + SpecialistName + "\"]");
            if (spcialist != null)
            {
                spcialist.Plan_Excution_Type = New_PlanExcutionType;
            }
        }

        /// <summary>
        /// The named PS has to exist, since SelectProblemSolver returns null otherwise and
        /// SelectNodes is then called on that result. Missing attributes come back as empty strings
        /// through GetAttribute.
        /// </summary>
        public DataTable ReturnSpecialist(String PSName)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("ArabicName");
            dt.Columns.Add("PlanExcutionType");
            DataRow dr;

            XmlNodeList Spcialist_Nodes = SelectProblemSolver(PSName).SelectNodes("Special");
            for (int x = 0; x < Spcialist_Nodes.Count; x++)
            {
                XmlElement SpcialistElement = (XmlElement)Spcialist_Nodes[x];
                dr = dt.NewRow();
                dr[0] = SpcialistElement.GetAttribute("Name");
                dr[1] = SpcialistElement.GetAttribute("ArabicName");
                dr[2] = SpcialistElement.GetAttribute("PlanExcutionType");
                dt.Rows.Add(dr);
            }
            return dt;

        }

        /// <summary>
        /// Returns the first Special with this name directly under the given PS, or null.
        /// </summary>
        public Special SelectSpcialist(ProblemSolver PS, String SpcialistName)
        {
            Special S = (Special)PS.SelectSingleNode("Special[@Name=\"" + SpcialistName + "\"]");
            if (S != null)
                return S;
            else
                return null;
        }
        #endregion

        #region -->> PlanList Operation <<--

        /// <summary>
        /// Appends a PlanList on each call. A second call adds a second list, and SelectPlanList
        /// and DeletePlanList then act only on the first.
        /// </summary>
        public void AddPlanList(Special Spcialist)
        {
            PlanList PlanListObject = new PlanList("", "PlanList", "", Spcialist.OwnerDocument);
            Spcialist.AppendChild(PlanListObject);
        }

        /// <summary>
        /// Detaches the first PlanList without RemoveAll, so a caller still holding it keeps its
        /// plans intact.
        /// </summary>
        public void DeletePlanList(Special Spcialist)
        {
            PlanList PlanListObject = (PlanList)Spcialist.SelectSingleNode("PlanList");
            if (PlanListObject != null)
                Spcialist.RemoveChild(PlanListObject);
        }

        /// <summary>
        /// Returns the specialist's first PlanList, or null when it has none.
        /// </summary>
        public PlanList SelectPlanList(Special Specialist)
        {
            PlanList planList = (PlanList)Specialist.SelectSingleNode("PlanList");
            if (planList != null)
                return planList;
            else
                return null;
        }

        #endregion

        #region -->> Plan Operation <<--

        /// <summary>
        /// Plans sit under a PlanList, and the lookups below match a Plan by its Name attribute
        /// within that one list.
        /// </summary>
        public void AddPlan(PlanList PlanListObject, String PlanName)
        {
            Plan PlanObject = new Plan("", "Plan", "", PlanListObject.OwnerDocument);
            PlanObject.Plan_Name = PlanName;
            PlanListObject.AppendChild(PlanObject);
        }

        public void AddPlan(PlanList PlanListObject, String PlanName, String ArabicName)
        {
            Plan PlanObject = new Plan("", "Plan", "", PlanListObject.OwnerDocument);
            PlanObject.Plan_Name = PlanName;
            PlanObject.Arabic_Name = ArabicName;
            PlanListObject.AppendChild(PlanObject);
        }

        /// <summary>
        /// Removes only the first plan with this name in the list, emptying it with RemoveAll
        /// before detaching; an unknown name does nothing.
        /// </summary>
        public void DeletePlan(PlanList PlanListObject, String PlanName)
        {
            Plan P = (Plan)PlanListObject.SelectSingleNode("Plan[@Name=\"" + PlanName + "\"]");
            if (P != null)
            {
                P.RemoveAll();
                P.ParentNode.RemoveChild(P);
            }
        }

        /// <summary>
        /// Renames the first plan with the old name; there is no check that the new name is free.
        /// </summary>
        public void ChangePlanName(PlanList PlanListObject, String Old_Plan_Name, String New_Plan_Name)
        {
            Plan plan = (Plan)PlanListObject.SelectSingleNode("Plan[@Name=\"" + Old_Plan_Name + "\"]");
            if (plan != null)
                plan.Plan_Name = New_Plan_Name;
        }

        public void ChangePlanArabicName(PlanList PlanListObject, String PlanName, String Old_Plan_ArabicName, String New_Plan_ArabicName)
        {
            Plan plan = (Plan)PlanListObject.SelectSingleNode("Plan[@Name=\"" + PlanName + "\"]");
            if (plan != null)
            {
                if (plan.Arabic_Name == Old_Plan_ArabicName)
                    plan.Arabic_Name = New_Plan_ArabicName;
            }
        }
        /// <summary>
        /// Name goes through the attribute indexer, so a Plan without a Name attribute throws when
        /// Value is read, while a missing ArabicName becomes an empty string.
        /// </summary>
        public DataTable ReturnPlan(PlanList PlanListObject)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("ArabicName");
            DataRow dr;
            XmlNodeList Plan_Nodes = PlanListObject.SelectNodes("Plan");
            foreach (XmlNode Plan_Node in Plan_Nodes)
            {
                dr = dt.NewRow();
                dr[0] = Plan_Node.Attributes["Name"].Value;
                dr[1] = ((XmlElement)Plan_Node).GetAttribute("ArabicName");
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Returns the first plan with this name in the list, or null.
        /// </summary>
        public Plan SelectPlan(PlanList PlanListObject, String PlanName)
        {
            Plan P = (Plan)PlanListObject.SelectSingleNode("Plan[@Name=\"" + PlanName + "\"]");
            if (P != null)
                return P;
            else
                return null;
        }
        #endregion

        #region -->> Sponsor Operation <<--

        /// <summary>
        /// Sponsors can hang from a Plan or from a Task; each pair of overloads in this region does
        /// the same work on either parent. Sponsors are matched by their Result attribute, not by a
        /// name.
        /// </summary>
        public void AddSponsor(Plan PlanObject, String SponsorResult)
        {
            Sponsor SponsorObject = new Sponsor("", "Sponsor", "", PlanObject.OwnerDocument);
            SponsorObject.Result = SponsorResult;
            PlanObject.AppendChild(SponsorObject);
        }

        public void AddSponsor(Task TaskObject, String SponsorResult)
        {
            Sponsor SponsorObject = new Sponsor("", "Sponsor", "", TaskObject.OwnerDocument);
            SponsorObject.Result = SponsorResult;
            TaskObject.AppendChild(SponsorObject);
        }

        /// <summary>
        /// Removes the first Sponsor whose Result equals the given text, emptying it with RemoveAll
        /// before detaching; no match leaves the plan unchanged.
        /// </summary>
        public void DeleteSponsor(Plan PlanObject, String PlanResult)
        {
            Sponsor S = (Sponsor)PlanObject.SelectSingleNode("Sponsor[@Result=\"" + PlanResult + "\"]");
            if (S != null)
            {
                S.RemoveAll();
                S.ParentNode.RemoveChild(S);
            }
        }

        public void DeleteSponsor(Task TaskObject, String PlanResult)
        {
            Sponsor S = (Sponsor)TaskObject.SelectSingleNode("Sponsor[@Result=\"" + PlanResult + "\"]");
            if (S != null)
            {
                S.RemoveAll();
                S.ParentNode.RemoveChild(S);
            }
        }

        /// <summary>
        /// Finds the sponsor by its current result text and replaces that text; no check is made
        /// that the new result is unused.
        /// </summary>
        public void ChangeSponsorResult(Plan PlanObject, String Old_Sponsor_Result, String New_Sponsor_Result)
        {
            Sponsor SponsorObject = (Sponsor)PlanObject.SelectSingleNode("Sponsor[@Result=\"" + Old_Sponsor_Result + "\"]");
            if (SponsorObject != null)
                SponsorObject.Result = New_Sponsor_Result;
        }

        public void ChangeSponsorResult(Task TaskObject, String Old_Sponsor_Result, String New_Sponsor_Result)
        {
            Sponsor SponsorObject = (Sponsor)TaskObject.SelectSingleNode("Sponsor[@Result=\"" + Old_Sponsor_Result + "\"]");
            if (SponsorObject != null)
                SponsorObject.Result = New_Sponsor_Result;
        }

        /// <summary>
        /// Builds a one-column table of Result values in document order; a Sponsor with no Result
        /// gives an empty string.
        /// </summary>
        public DataTable ReturnSponsors(Plan PlanObject)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("Result");

            DataRow dr;

            XmlNodeList SponsorNodes = PlanObject.SelectNodes("Sponsor");

            for (int x = 0; x < SponsorNodes.Count; x++)
            {
                XmlElement SponsorElement = (XmlElement)SponsorNodes[x];
                dr = dt.NewRow();
                dr[0] = SponsorElement.GetAttribute("Result");
                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// Same table for a Task's sponsors.
        /// </summary>
        public DataTable ReturnSponsors(Task TaskObject)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("Result");

            DataRow dr;

            XmlNodeList SponsorNodes = TaskObject.SelectNodes("Sponsor");

            for (int x = 0; x < SponsorNodes.Count; x++)
            {
                XmlElement SponsorElement = (XmlElement)SponsorNodes[x];
                dr = dt.NewRow();
                dr[0] = SponsorElement.GetAttribute("Result");
                dt.Rows.Add(dr);
            }

            return dt;
        }
        public Sponsor SelectSponsor(Plan PlanObject, String SponsorResult)
        {
            Sponsor S = (Sponsor)PlanObject.SelectSingleNode("Sponsor[@Result=\"" + SponsorResult + "\"]");
            if (S != null)
                return S;
            else
                return null;
        }

        public Sponsor SelectSponsor(Task TaskObject, String SponsorResult)
        {
            Sponsor S = (Sponsor)TaskObject.SelectSingleNode("Sponsor[@Result=\"" + SponsorResult + "\"]");
            if (S != null)
                return S;
            else
                return null;
        }

        /// <summary>
        /// With no result to match, returns the first Sponsor child of the plan, or null when it
        /// has none.
        /// </summary>
        public Sponsor SelectSponsor(Plan PlanObject)
        {
            Sponsor S = (Sponsor)PlanObject.SelectSingleNode("Sponsor");
            if (S != null)
                return S;
            else
                return null;
        }

        /// <summary>
        /// Same first-sponsor lookup for a Task.
        /// </summary>
        public Sponsor SelectSponsor(Task TaskObject)
        {
            Sponsor S = (Sponsor)TaskObject.SelectSingleNode("Sponsor");
            if (S != null)
                return S;
            else
                return null;
        }
        #endregion

        #region -->> Rows Operation <<--
        /// <summary>
        /// A Rows table can belong to a Sponsor or to an EvalAgent; the Sponsor pair comes first
        /// and the EvalAgent pair follows.
        /// </summary>
        public void AddRows(Sponsor SponsorObject)
        {
            Rows RowsObject = new Rows("", "Rows", "", SponsorObject.OwnerDocument);
            SponsorObject.AppendChild(RowsObject);
        }

        /// <summary>
        /// Detaches only the first Rows child, without RemoveAll, so its Row children stay attached
        /// to it for any caller still holding it.
        /// </summary>
        public void DeleteRows(Sponsor SponsorObject)
        {
            Rows RowsObject = (Rows)SponsorObject.SelectSingleNode("Rows");
            if (RowsObject != null)
            {
                SponsorObject.RemoveChild(RowsObject);
            }
        }

        /// <summary>
        /// Returns the first EvalAgent child of the step, or null when the step has none.
        /// </summary>
        public EvalAgent SelectEvalAgent(Step StepObject)
        {
            EvalAgent E = (EvalAgent)StepObject.SelectSingleNode("EvalAgent");
            if (E != null)
                return E;
            else
                return null;
        }
        /// <summary>
        /// Appends a Rows table to an EvalAgent, the same way as for a Sponsor.
        /// </summary>
        public void AddRows(EvalAgent EvalAgentObject)
        {
            Rows RowsObject = new Rows("", "Rows", "", EvalAgentObject.OwnerDocument);
            EvalAgentObject.AppendChild(RowsObject);
        }

        public void DeleteRows(EvalAgent EvalAgentObject)
        {
            Rows RowsObject = (Rows)EvalAgentObject.SelectSingleNode("Rows");
            if (RowsObject != null)
            {
                EvalAgentObject.RemoveChild(RowsObject);
            }
        }
        #endregion

        #region -->> Task Operation <<--

        /// <summary>
        /// Tasks can sit under a Plan or under a Variable; the Plan and Variable overloads differ
        /// only in the parent they append to.
        /// </summary>
        public void AddTask(Plan PlanObject, String TaskName)
        {
            Task TaskObject = new Task("", "Task", "", PlanObject.OwnerDocument);
            TaskObject.Task_Name = TaskName;
            PlanObject.AppendChild(TaskObject);
        }

        public void AddTask(Variable VariableObject, String TaskName)
        {
            Task TaskObject = new Task("", "Task", "", VariableObject.OwnerDocument);
            TaskObject.Task_Name = TaskName;
            VariableObject.AppendChild(TaskObject);
        }

        public void AddTask(Plan PlanObject, String TaskName, String TaskArabicName)
        {
            Task TaskObject = new Task("", "Task", "", PlanObject.OwnerDocument);
            TaskObject.Task_Name = TaskName;
            TaskObject.Arabic_Name = TaskArabicName;
            PlanObject.AppendChild(TaskObject);
        }

        public void AddTask(Variable VariableObject, String TaskName, String TaskArabicName)
        {
            Task TaskObject = new Task("", "Task", "", VariableObject.OwnerDocument);
            TaskObject.Task_Name = TaskName;
            TaskObject.Arabic_Name = TaskArabicName;
            VariableObject.AppendChild(TaskObject);
        }

        /// <summary>
        /// Removes the first task with this name directly under the plan, emptying it first.
        /// </summary>
        public void DeleteTask(Plan PlanObject, String TaskName)
        {
            Task T = (Task)PlanObject.SelectSingleNode("Task[@Name=\"" + TaskName + "\"]");
            if (T != null)
            {
                T.RemoveAll();
                T.ParentNode.RemoveChild(T);
            }
        }

        public void DeleteTask(Variable VariableObject, String TaskName)
        {
            Task T = (Task)VariableObject.SelectSingleNode("Task[@Name=\"" + TaskName + "\"]");
            if (T != null)
            {
                T.RemoveAll();
                T.ParentNode.RemoveChild(T);
            }
        }

        /// <summary>
        /// Only tasks directly under the plan are searched, so tasks under a Variable can't be
        /// renamed through this method.
        /// </summary>
        public void ChangeTaskName(Plan PlanObject, String Old_Task_Name, String New_Task_Name)
        {
            Task task = (Task)PlanObject.SelectSingleNode("Task[@Name=\"" + Old_Task_Name + "\"]");
            if (task != null)
                task.Task_Name = New_Task_Name;
        }

        /// <summary>
        /// Compare-and-set on the task's Arabic name, matched by the English name.
        /// </summary>
        public void ChangeTaskArabicName(Plan PlanObject, String TaskName, String Old_Task_ArabicName, String New_Task_ArabicName)
        {
            Task task = (Task)PlanObject.SelectSingleNode("Task[@Name=\"" + TaskName + "\"]");
            if (task != null)
            {
                if (task.Arabic_Name == Old_Task_ArabicName)
                    task.Arabic_Name = New_Task_ArabicName;
            }
        }

        /// <summary>
        /// Lists only the plan's direct Task children, not those nested under its Variables, with
        /// empty strings for missing attributes.
        /// </summary>
        public DataTable ReturnTasks(Plan PlanObject)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("ArabicName");
            DataRow dr;
            XmlNodeList Task_Nodes = PlanObject.SelectNodes("Task");
            for (int x = 0; x < Task_Nodes.Count; x++)
            {
                XmlElement TaskElement = (XmlElement)Task_Nodes[x];
                dr = dt.NewRow();
                dr[0] = TaskElement.GetAttribute("Name");
                dr[1] = TaskElement.GetAttribute("ArabicName");

                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Returns the first task with this name under the plan, or null; the overload below
        /// searches a Variable instead.
        /// </summary>
        public Task SelectTask(Plan PlanObject, String TaskName)
        {
            Task T = (Task)PlanObject.SelectSingleNode("Task[@Name=\"" + TaskName + "\"]");
            if (T != null)
                return T;
            else
                return null;
        }

        public Task SelectTask(Variable VariableObject, String TaskName)
        {
            Task T = (Task)VariableObject.SelectSingleNode("Task[@Name=\"" + TaskName + "\"]");
            if (T != null)
                return T;
            else
                return null;
        }
        #endregion

        #region -->> StepList Operation <<--
        /// <summary>
        /// Appends a StepList to the task. SelectStepList and DeleteStepList only see the first one
        /// if more are added.
        /// </summary>
        public void AddStepList(Task TaskObject)
        {
            StepList StepListObject = new StepList("", "StepList", "", TaskObject.OwnerDocument);
            TaskObject.AppendChild(StepListObject);
        }

        /// <summary>
        /// Detaches the first StepList without emptying it.
        /// </summary>
        public void DeleteStepList(Task TaskObject)
        {
            StepList StepListObject = (StepList)TaskObject.SelectSingleNode("StepList");
            if (StepListObject != null)
                TaskObject.RemoveChild(StepListObject);
        }

        public StepList SelectStepList(Task TaskObject)
        {
            StepList stepList = (StepList)TaskObject.SelectSingleNode("StepList");
            if (stepList != null)
                return stepList;
            else
                return null;
        }
        #endregion

        #region -->> Step Operation <<--

        /// <summary>
        /// Builds a Step with its concept, property and parent values set before appending it to
        /// the list. The parent is stored as given, and no node with that name is looked up.
        /// </summary>
        public void AddStep(StepList StepListObject, String StepName, String Concept, String Property, String Parent)
        {
            Step StepObject = new Step("", "Step", "", StepListObject.OwnerDocument);
            StepObject.StepName = StepName;
            StepObject.StepConcept = Concept;
            StepObject.StepProperty = Property;
            StepObject.StepParent = Parent;
            StepListObject.AppendChild(StepObject);
        }

        public void AddStep(StepList StepListObject, String StepName, String StepArabicName, String Concept, String Property, String Parent)
        {
            Step StepObject = new Step("", "Step", "", StepListObject.OwnerDocument);
            StepObject.StepName = StepName;
            StepObject.Arabic_Name = StepArabicName;
            StepObject.StepConcept = Concept;
            StepObject.StepProperty = Property;
            StepObject.StepParent = Parent;
            StepListObject.AppendChild(StepObject);
        }

        /// <summary>
        /// Removes the first step with this name in the list, emptying it first.
        /// </summary>
        public void DeleteStep(StepList StepListObject, String StepName)
        {
            Step S = (Step)StepListObject.SelectSingleNode("Step[@Name=\"" + StepName + "\"]");
            if (S != null)
            {
                S.RemoveAll();
                S.ParentNode.RemoveChild(S);
            }
        }

        /// <summary>
        /// Renames the first step with the old name; an unknown name does nothing.
        /// </summary>
        public void ChangeStepName(StepList StepListObject, String Old_Step_Name, String New_Step_Name)
        {
            Step step = (Step)StepListObject.SelectSingleNode("Step[@Name=\"" + Old_Step_Name + "\"]");
            if (step != null)
                step.StepName = New_Step_Name;
        }

        public void ChangeStepArabicName(StepList StepListObject, String StepName, String Old_Step_ArabicName, String New_Step_ArabicName)
        {
            Step step = (Step)StepListObject.SelectSingleNode("Step[@Name=\"" + StepName + "\"]");
            if (step != null)
            {
                if (step.Arabic_Name == Old_Step_ArabicName)
                    step.Arabic_Name = New_Step_ArabicName;
            }
        }

        /// <summary>
        /// Each of these three setters finds the step by name in the given list and changes one
        /// value; an unknown name does nothing.
        /// </summary>
        public void ChangeStepConcept(StepList StepListObject, String StepName, String New_Step_Concept)
        {
            Step step = (Step)StepListObject.SelectSingleNode("Step[@Name=\"" + StepName + "\"]");
            if (step != null)
                step.StepConcept = New_Step_Concept;
        }

        public void ChangeStepProperty(StepList StepListObject, String StepName, String New_Step_Property)
        {
            Step step = (Step)StepListObject.SelectSingleNode("Step[@Name=\"" + StepName + "\"]");
            if (step != null)
                step.StepProperty = New_Step_Property;
        }

        public void ChangeStepParent(StepList StepListObject, String StepName, String New_Step_Parent)
        {
            Step step = (Step)StepListObject.SelectSingleNode("Step[@Name=\"" + StepName + "\"]");
            if (step != null)
                step.StepParent = New_Step_Parent;
        }

        /// <summary>
        /// Five columns in fixed order, Name, ArabicName, Concept, Property and Parent, read
        /// through GetAttribute so missing values become empty strings.
        /// </summary>
        public DataTable ReturnSteps(StepList StepListObject)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("ArabicName");
            dt.Columns.Add("Concept");
            dt.Columns.Add("Property");
            dt.Columns.Add("Parent");
            DataRow dr;
            XmlNodeList Step_Nodes = StepListObject.SelectNodes("Step");
            for (int x = 0; x < Step_Nodes.Count; x++)
            {
                XmlElement StepElement = (XmlElement)Step_Nodes[x];
                dr = dt.NewRow();
                dr[0] = StepElement.GetAttribute("Name");
                dr[1] = StepElement.GetAttribute("ArabicName");
                dr[2] = StepElement.GetAttribute("Concept");
                dr[3] = StepElement.GetAttribute("Property");
                dr[4] = StepElement.GetAttribute("Parent");
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Returns the first step with this name, or null.
        /// </summary>
        public Step SelectStep(StepList StepListObject, String StepName)
        {
            Step S = (Step)StepListObject.SelectSingleNode("Step[@Name=\"" + StepName + "\"]");
            if (S != null)
                return S;
            else
                return null;
        }

        #endregion

        #region -->> EvalAgent Operation <<--

        /// <summary>
        /// Appends an EvalAgent to the step; Rows are then added to it through AddRows(EvalAgent).
        /// </summary>
        public void AddEvalAgent(Step StepObject)
        {
            EvalAgent EvalAgentObject = new EvalAgent("", "EvalAgent", "", StepObject.OwnerDocument);
            StepObject.AppendChild(EvalAgentObject);
        }

        /// <summary>
        /// Detaches the first EvalAgent without emptying it.
        /// </summary>
        public void DeleteEvalAgent(Step StepObject)
        {
            EvalAgent EvalAgentObject = (EvalAgent)StepObject.SelectSingleNode("EvalAgent");
            if (EvalAgentObject != null)
                StepObject.RemoveChild(EvalAgentObject);
        }
        /// <summary>
        /// Returns the first Rows child of an EvalAgent, or null; the overload below does the same
        /// for a Sponsor.
        /// </summary>
        public Rows SelectRows(EvalAgent EvalAgentObject)
        {
            Rows R = (Rows)EvalAgentObject.SelectSingleNode("Rows");
            if (R != null)
                return R;
            else
                return null;
        }
        public Rows SelectRows(Sponsor SponsorObject)
        {
            Rows R = (Rows)SponsorObject.SelectSingleNode("Rows");
            if (R != null)
                return R;
            else
                return null;
        }
        #endregion

        #region -->> Row Operation <<--
        /// <summary>
        /// Appends a Row with English and Arabic results. Repeated results are allowed; the
        /// result-based methods below stop at the first match, while the index-based ones can reach
        /// any row.
        /// </summary>
        public void AddRow(Rows RowsObject, String RowResult,String ArabicResult )
        {
            Row RowObject = new Row("", "Row", "", RowsObject.OwnerDocument);
            RowObject.RowResult = RowResult;
            RowObject.ArabicRowResult = ArabicResult;
            RowsObject.AppendChild(RowObject);
        }

        /// <summary>
        /// Removes the first Row whose Result matches; when results repeat, later rows with the
        /// same text stay.
        /// </summary>
        public void DeleteRowOLd(Rows RowsObject, String RowResult)
        {
            Row R = (Row)RowsObject.SelectSingleNode("Row[@Result=\"" + RowResult + "\"]");
            if (R != null)
            {
                R.RemoveAll();
                R.ParentNode.RemoveChild(R);
            }
        }

        /// <summary>
        /// Removes the row at a zero-based position among the Row children. The count checks keep
        /// an index past the end from doing anything. Example: with three rows, index 1 removes the
        /// middle row, and the former third row then becomes index 1.
        /// </summary>
        public void DeleteRow(Rows RowsObject, int RowIndex)
        {
            XmlNodeList row = RowsObject.SelectNodes("Row");
            if (row.Count > 0)
                if (RowIndex < row.Count)
                {
                    if (row[RowIndex] != null)
                    {
                        // The row is emptied with RemoveAll before being detached from its parent
                        // on the next line.
                        row[RowIndex].RemoveAll();
                        row[RowIndex].ParentNode.RemoveChild(row[RowIndex]);
                    }
            }
        }

        /// <summary>
        /// Changes the given row directly; a null row is ignored.
        /// </summary>
        public void ChangeRowResult(Row RowObject, String New_Row_Result)
        {
            if (RowObject != null)
                RowObject.RowResult = New_Row_Result;
        }

        public void ChangeRowArabicResult(Row RowObject, String New_Row_ArabicResult)
        {
            if (RowObject != null)
                RowObject.ArabicRowResult = New_Row_ArabicResult;
        }

        /// <summary>
        /// Finds the first row by its current English result and replaces that result.
        /// </summary>
        public void ChangeRowResult(Rows RowsObject, String Old_Row_Result, String New_Row_Result)
        {
            Row row = (Row)RowsObject.SelectSingleNode("Row[@Result=\"" + Old_Row_Result + "\"]");
            if (row != null)
                row.RowResult = New_Row_Result;
        }

        /// <summary>
        /// Matches on the English Result and changes only the Arabic result.
        /// </summary>
        public void ChangeRowArabicResult(Rows RowsObject, String Old_Row_Result, String New_Row_ArabicResult)
        {
            Row row = (Row)RowsObject.SelectSingleNode("Row[@Result=\"" + Old_Row_Result + "\"]");
            if (row != null)
                row.ArabicRowResult = New_Row_ArabicResult;
        }


        /// <summary>
        /// Two columns, Result and ArabicResult, one row for each Row child in document order.
        /// </summary>
        public DataTable ReturnRows(Rows RowsObject)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("Result");
            dt.Columns.Add("ArabicResult");

            DataRow dr;

            XmlNodeList RowNodes = RowsObject.SelectNodes("Row");

            for (int x = 0; x < RowNodes.Count; x++)
            {
                XmlElement RowElement = (XmlElement)RowNodes[x];
                dr = dt.NewRow();
                dr[0] = RowElement.GetAttribute("Result");
                // A missing ArabicResult attribute gives an empty string through GetAttribute
                // rather than an exception; the try still means a failure in this cell leaves it
                // DBNull while the row is added.
                try
                {
                    dr[1] = RowElement.GetAttribute("ArabicResult");
                }
                catch (Exception)
                {
                }
                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// Returns the first row whose Result matches, or null.
        /// </summary>
        public Row SelectRow(Rows RowsObject, String RowResult)
        {
            Row R = (Row)RowsObject.SelectSingleNode("Row[@Result=\"" + RowResult + "\"]");
            if (R != null)
                return R;
            else
                return null;
        }

        /// <summary>
        /// Indexes the Row children from zero. The node-list indexer gives null for an index at or
        /// past the count, so such an index returns null.
        /// </summary>
        public Row SelectRow(Rows RowsObject, int RowIndex)
        {
            XmlNodeList row = RowsObject.SelectNodes("Row");
            Row R = (Row)row[RowIndex];
            if (R != null)
                return R;
            else
                return null;
        }

        #endregion

        #region -->> Columns Operation <<--
        /// <summary>
        /// Appends a Columns container to the row; the row's conditions go into it as Column nodes.
        /// </summary>
        public void AddColunms(Row RowObject)
        {
            Columns ColumnsObject = new Columns("", "Columns", "", RowObject.OwnerDocument);
            RowObject.AppendChild(ColumnsObject);
        }

        /// <summary>
        /// Detaches the first Columns container without emptying it.
        /// </summary>
        public void DeleteColumns(Row RowObject)
        {
            Columns ColumnsObject = (Columns)RowObject.SelectSingleNode("Columns");
            if (ColumnsObject != null)
                RowObject.RemoveChild(ColumnsObject);
        }

        public Columns SelectColumns(Row RowObject)
        {
            Columns C = (Columns)RowObject.SelectSingleNode("Columns");
            if (C != null)
                return C;
            else
                return null;

        }

        /// <summary>
        /// Zero-based position among the Column children; an index at or past the count gives null.
        /// </summary>
        public Column SelectColumn(Columns ColumnsObject, int ColumnIndex)
        {
            XmlNodeList col = ColumnsObject.SelectNodes("Column");
            Column C = (Column)col[ColumnIndex];
            if (C != null)
                return C;
            else
                return null;
        }

        /// <summary>
        /// All four attributes have to match exactly, each tested by its own predicate, for a
        /// column to be found; the first such column is returned.
        /// </summary>
        public Column SelectColumn(Columns ColumnsObject, String Concept, String Property, String Operator, String Value)
        {
            Column C = (Column)ColumnsObject.SelectSingleNode("Column[@Cpt=\"" + Concept + "\"][@Prop=\"" + Property + "\"][@Operator=\"" + Operator + "\"][@Value=\"" + Value + "\"]");
            if (C != null)
                return C;
            else
                return null;
        }

        /// <summary>
        /// Sets the four condition parts Cpt, Prop, Operator and Value and appends the column; an
        /// identical column can be added twice.
        /// </summary>
        public void AddColumn(Columns ColumnsObject, String Cpt, String Prop, String Operator, String Value)
        {
            Column ColumnObject = new Column("", "Column", "", ColumnsObject.OwnerDocument);
            ColumnObject.Cpt = Cpt;
            ColumnObject.Prop = Prop;
            ColumnObject.Operator = Operator;
            ColumnObject.Value = Value;
            ColumnsObject.AppendChild(ColumnObject);
        }

        /// <summary>
        /// Removes only the first column equal on all four parts, emptying it before detaching.
        /// </summary>
        public void DeleteColumn(Columns ColumnsObject, String Cpt, String Prop, String Operator, String Value)
        {
            Column C = (Column)ColumnsObject.SelectSingleNode("Column[@Cpt=\"" + Cpt + "\"][@Prop=\"" + Prop + "\"][@Operator=\"" + Operator + "\"][@Value=\"" + Value + "\"]");
            if (C != null)
            {
                C.RemoveAll();
                C.ParentNode.RemoveChild(C);
            }
        }

        /// <summary>
        /// These four setters each change one part of a column already in hand; a null column is
        /// ignored.
        /// </summary>
        public void ChangeColunmCpt(Column ColumnObject, String New_Cpt)
        {
            if (ColumnObject != null)
                ColumnObject.Cpt = New_Cpt;
        }

        public void ChangeColunmProp(Column ColumnObject, String New_Prop)
        {
            if (ColumnObject != null)
                ColumnObject.Prop = New_Prop;
        }

        public void ChangeColunmOperator(Column ColumnObject, String New_Operator)
        {
            if (ColumnObject != null)
                ColumnObject.Operator = New_Operator;
        }

        public void ChangeColunmValue(Column ColumnObject, String New_Value)
        {
            if (ColumnObject != null)
                ColumnObject.Value = New_Value;
        }

        /// <summary>
        /// Reads all four attributes with the indexer, so a Column missing any of them throws, and
        /// the catch then returns the table with the rows built so far. Example: with three columns
        /// where the second lacks Operator, the result holds only the first column's row.
        /// </summary>
        public DataTable ReturnColumns(Columns ColumnsObject)
        {
            DataTable dt = new DataTable();
            try
            {
                dt.Columns.Add("Cpt");
                dt.Columns.Add("Prop");
                dt.Columns.Add("Operator");
                dt.Columns.Add("Value");
                DataRow dr;
                XmlNodeList Column_Nodes = ColumnsObject.SelectNodes("Column");
                foreach (XmlNode Column_Node in Column_Nodes)
                {
                    dr = dt.NewRow();
                    dr[0] = Column_Node.Attributes["Cpt"].Value;
                    dr[1] = Column_Node.Attributes["Prop"].Value;
                    dr[2] = Column_Node.Attributes["Operator"].Value;
                    dr[3] = Column_Node.Attributes["Value"].Value;
                    dt.Rows.Add(dr);
                }

                return dt;
            }
            catch (Exception)
            {
                return dt;
            }
        }
        #endregion

        #region -->> Attribute List Operation <<--
        /// <summary>
        /// The list is stored under the element name AttList, which is the name the select and
        /// delete methods query.
        /// </summary>
        public void AddAttributeList(Step StepObject)
        {
            AttributeList AttributeListObject = new AttributeList("", "AttList", "", StepObject.OwnerDocument);
            StepObject.AppendChild(AttributeListObject);
        }

        public void DeleteAttributeList(Step StepObject)
        {
            AttributeList AttributeListObject = (AttributeList)StepObject.SelectSingleNode("AttList");
            if (AttributeListObject != null)
                StepObject.RemoveChild(AttributeListObject);
        }

        /// <summary>
        /// Returns the step's first AttList, or null.
        /// </summary>
        public AttributeList SelectAttributeList(Step StepObject)
        {
            AttributeList A = (AttributeList)StepObject.SelectSingleNode("AttList");
            if (A != null)
                return A;
            else
                return null;
        }

        #endregion

        #region -->> Attribute Operation <<--
        /// <summary>
        /// Adds an Att element holding a concept and property pair.
        /// </summary>
        public void AddAttribute(AttributeList AttributeListObject, String Cpt, String Prop)
        {
            AttributeNode AttributeObject = new AttributeNode("", "Att", "", AttributeListObject.OwnerDocument);
            AttributeObject.Cpt = Cpt;
            AttributeObject.Prop = Prop;
            AttributeListObject.AppendChild(AttributeObject);
        }

        /// <summary>
        /// Removes the first Att matching both concept and property, emptying it before detaching.
        /// </summary>
        public void DeleteAttribute(AttributeList AttributeListObject, String Cpt, String Prop)
        {
            AttributeNode Att = (AttributeNode)AttributeListObject.SelectSingleNode("Att[@Cpt=\"" + Cpt + "\"][@Prop=\"" + Prop + "\"]");
            if (Att != null)
            {
                Att.RemoveAll();
                Att.ParentNode.RemoveChild(Att);
            }
        }

        /// <summary>
        /// Changes the concept of an attribute already in hand; a null node is ignored, as in the
        /// property setter below.
        /// </summary>
        public void ChangeAttributeCpt(AttributeNode AttributeObject, String New_Cpt)
        {
            if (AttributeObject != null)
                AttributeObject.Cpt = New_Cpt;
        }

        public void ChangeAttributeProp(AttributeNode AttributeObject, String New_Prop)
        {
            if (AttributeObject != null)
                AttributeObject.Prop = New_Prop;
        }
        #endregion

        #region -->> Question Operation <<--

        /// <summary>
        /// Zero-based position among the Question children; an index at or past the count gives
        /// null.
        /// </summary>
        public Question SelectQuestion(Questions QuestionsObject, int QuestionIndex)
        {
            XmlNodeList q = QuestionsObject.SelectNodes("Question");
            Question q1 = (Question)q[QuestionIndex];
            if (q1 != null)
                return q1;
            else
                return null;
        }

        /// <summary>
        /// Questions containers can hang from a Plan, a Task or a Special; the
        /// GetProblemSolverQuestions overloads read them at each of these levels.
        /// </summary>
        public void AddQuestions(Plan PlanObject)
        {
            Questions QuestionsObject = new Questions("", "Questions", "", PlanObject.OwnerDocument);
            PlanObject.AppendChild(QuestionsObject);
        }

        public void AddQuestions(Task TaskObject)
        {
            Questions QuestionsObject = new Questions("", "Questions", "", TaskObject.OwnerDocument);
            TaskObject.AppendChild(QuestionsObject);
        }

        public void AddQuestions(Special SpecialObject)
        {
            Questions QuestionsObject = new Questions("", "Questions", "", SpecialObject.OwnerDocument);
            SpecialObject.AppendChild(QuestionsObject);
        }

        /// <summary>
        /// Detaches the plan's first Questions container without emptying it.
        /// </summary>
        public void DeleteQuestions(Plan PlanObject)
        {
            Questions QuestionsObject = (Questions)PlanObject.SelectSingleNode("Questions");
            if (QuestionsObject != null)
                PlanObject.RemoveChild(QuestionsObject);
        }

        public void DeleteQuestions(Special SpecialObject)
        {
            Questions QuestionsObject = (Questions)SpecialObject.SelectSingleNode("Questions");
            if (QuestionsObject != null)
                SpecialObject.RemoveChild(QuestionsObject);
        }

        /// <summary>
        /// Returns the specialist's first Questions container, or null.
        /// </summary>
        public Questions SelectQuestions(Special SpecialObject)
        {
            Questions Qs = (Questions)SpecialObject.SelectSingleNode("Questions");
            if (Qs != null)
                return Qs;
            else
                return null;
        }

        public Questions SelectQuestions(Plan PlanObject)
        {
            Questions Qs = (Questions)PlanObject.SelectSingleNode("Questions");
            if (Qs != null)
                return Qs;
            else
                return null;
        }

        public Questions SelectQuestions(Task TaskObject)
        {
            Questions Qs = (Questions)TaskObject.SelectSingleNode("Questions");
            if (Qs != null)
                return Qs;
            else
                return null;
        }

        /// <summary>
        /// Questions are keyed here by concept, property and type together. On Question the concept
        /// attribute is named Concept, while Column and Att use Cpt.
        /// </summary>
        public Question SelectQuestion(Questions QuestionsObject, String Concept, String Property, String Type)
        {
            Question Q = (Question)QuestionsObject.SelectSingleNode("Question[@Concept=\"" + Concept + "\"][@Prop=\"" + Property + "\"][@Type=\"" + Type + "\"]");
            if (Q != null)
                return Q;
            else
                return null;
        }

        /// <summary>
        /// Stores both prompts with the concept, property and type; the Arabic prompt is the first
        /// of the two prompt parameters.
        /// </summary>
        public void AddQuestion(Questions QuestionsObject, String Cpt, String Prop, String Type, String ArabicPrompet, String EnglishPrompet)
        {
            Question QuestionObject = new Question("", "Question", "", QuestionsObject.OwnerDocument);
            QuestionObject.Concept = Cpt;
            QuestionObject.Prop = Prop;
            QuestionObject.Type = Type;
            QuestionObject.ARPrompet = ArabicPrompet;
            QuestionObject.ENPrompet = EnglishPrompet;
            QuestionsObject.AppendChild(QuestionObject);
        }

        /// <summary>
        /// Removes the first question matching all three keys, emptying it before detaching.
        /// </summary>
        public void DeleteQuestion(Questions QuestionsObject, String Cpt, String Prop, String Type)
        {
            Question Q = (Question)QuestionsObject.SelectSingleNode("Question[@Concept=\"" + Cpt + "\"][@Prop=\"" + Prop + "\"][@Type=\"" + Type + "\"]");
            if (Q != null)
            {
                Q.RemoveAll();
                Q.ParentNode.RemoveChild(Q);
            }
        }

        /// <summary>
        /// Five columns in fixed order; missing attributes become empty strings, and any failure
        /// returns the rows built so far.
        /// </summary>
        public DataTable ReturnQuestions(Questions QuestionsObject)
        {
            DataTable dt = new DataTable();
            try
            {
                dt.Columns.Add("Concept");
                dt.Columns.Add("Prop");
                dt.Columns.Add("Type");
                dt.Columns.Add("ARPrompet");
                dt.Columns.Add("ENPrompet");
                DataRow dr;
                XmlNodeList Question_Nodes = QuestionsObject.SelectNodes("Question");

                for (int x = 0; x < Question_Nodes.Count; x++)
                {
                    XmlElement QuestionElement = (XmlElement)Question_Nodes[x];
                    dr = dt.NewRow();
                    dr[0] = QuestionElement.GetAttribute("Concept");
                    dr[1] = QuestionElement.GetAttribute("Prop");
                    dr[2] = QuestionElement.GetAttribute("Type");
                    dr[3] = QuestionElement.GetAttribute("ARPrompet");
                    dr[4] = QuestionElement.GetAttribute("ENPrompet");
                    dt.Rows.Add(dr);
                }
                return dt;
            }
            catch (Exception)
            {
                return dt;
            }
        }
        #endregion

        #region -->> ValidValues Operation <<--
        /// <summary>
        /// Appends the container that holds the allowed answers of one question.
        /// </summary>
        public void AddValidValues(Question QuestionObject)
        {
            ValidValues ValidValuesObject = new ValidValues("", "ValidValues", "", QuestionObject.OwnerDocument);
            QuestionObject.AppendChild(ValidValuesObject);
        }

        public void DeleteValidValues(Question QuestionObject)
        {
            ValidValues ValidValuesObject = (ValidValues)QuestionObject.SelectSingleNode("ValidValues");
            if (ValidValuesObject != null)
                QuestionObject.RemoveChild(ValidValuesObject);
        }

        public ValidValues SelectValidValues(Question QuestionObject)
        {
            ValidValues VV = (ValidValues)QuestionObject.SelectSingleNode("ValidValues");
            if (VV != null)
                return VV;
            else
                return null;
        }

        /// <summary>
        /// A valid value is found only when both the English and the Arabic text match;
        /// DeleteValidValue applies the same test written as two predicates.
        /// </summary>
        public ValidValue SelectValidValue(ValidValues ValidValuesObject, String EnglishValue, String ArabicValue)
        {
            ValidValue V = (ValidValue)ValidValuesObject.SelectSingleNode("ValidValue[(@ENValue=\"" + EnglishValue + "\") and (@ARValue=\"" + ArabicValue + "\")]");
            if (V != null)
                return V;
            else
                return null;
        }
        /// <summary>
        /// Appends an answer pair; the same pair can be added more than once.
        /// </summary>
        public void AddValidValue(ValidValues ValidValuesObject, String EnglishValue, String ArabicValue)
        {
            ValidValue ValidValueObject = new ValidValue("", "ValidValue", "", ValidValuesObject.OwnerDocument);
            ValidValueObject.ENValue = EnglishValue;
            ValidValueObject.ARValue = ArabicValue;
            ValidValuesObject.AppendChild(ValidValueObject);
        }

        public void DeleteValidValue(ValidValues ValidValuesObject, String EnglishValue, String ArabicValue)
        {
            ValidValue V = (ValidValue)ValidValuesObject.SelectSingleNode("ValidValue[@ENValue=\"" + EnglishValue + "\"][@ARValue=\"" + ArabicValue + "\"]");
            if (V != null)
            {
                V.RemoveAll();
                V.ParentNode.RemoveChild(V);
            }
        }

        /// <summary>
        /// Two columns, ENValue and ARValue, in document order; any failure returns the rows built
        /// so far.
        /// </summary>
        public DataTable ReturnValidValues(ValidValues ValidValuesObject)
        {
            DataTable dt = new DataTable();
            try
            {
                dt.Columns.Add("ENValue");
                dt.Columns.Add("ARValue");
                DataRow dr;
                XmlNodeList ValidValue_Nodes = ValidValuesObject.SelectNodes("ValidValue");

                for (int x = 0; x < ValidValue_Nodes.Count; x++)
                {
                    XmlElement Valid_ValueElement = (XmlElement)ValidValue_Nodes[x];
                    dr = dt.NewRow();
                    dr[0] = Valid_ValueElement.GetAttribute("ENValue");
                    dr[1] = Valid_ValueElement.GetAttribute("ARValue");
                    dt.Rows.Add(dr);
                }
                return dt;
            }
            catch (Exception)
            {
                return dt;
            }
        }
        #endregion

        #region -->> Methood For Domain Analysis <<--
        /// <summary>
        /// Finds PS nodes at any depth with //PS and reads names through the ProblemSolver
        /// properties, with columns named EnglishName and ArabicName rather than Name.
        /// </summary>
        public DataTable GetProplemSolverList()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("EnglishName");
            dt.Columns.Add("ArabicName");
            XmlNodeList PSlist = this.DocumentElement.SelectNodes("//PS");
            for (int i = 0; i < PSlist.Count; i++)
            {
                DataRow dataRow = dt.NewRow();
                ProblemSolver PS = (ProblemSolver)PSlist[i];
                dataRow["EnglishName"] = PS.PS_Name;
                dataRow["ArabicName"] = PS.Arabic_Name;
                dt.Rows.Add(dataRow);
            }
            return dt;
        }

        /// <summary>
        /// Gathers every question of one problem solver into a table keyed on Concept plus Prop, so
        /// each pair appears once. Example: specialist question (Age, Value) and plan questions
        /// (Age, Value) and (Weight, Value) give two rows, and the Age row keeps the specialist's
        /// type and prompts.
        /// </summary>
        public DataTable GetProblemSolverQuestions(String PS_Name)
        {
            DataTable dt = new DataTable();
            // Primary key over the first two columns, Concept and Prop; adding a row with a pair
            // already present throws a constraint exception.
            DataColumn[] pkc = new DataColumn[2];
            dt.Columns.Add("Concept");
            dt.Columns.Add("Prop");
            dt.Columns.Add("Type");
            dt.Columns.Add("ENPrompet");
            dt.Columns.Add("ARPrompet");
            pkc[0] = dt.Columns[0];
            pkc[1] = dt.Columns[1];
            dt.PrimaryKey = pkc;
            // Qs holds plan-level questions and Sqs specialist-level ones; Sqs is processed first,
            // so its entries win when pairs repeat.
            XmlNodeList Qs = this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/PlanList/Plan/Questions/Question");
            XmlNodeList Sqs = this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/Questions/Question");
            for (int i = 0; i < Sqs.Count; i++)
            {
                DataRow dataRow = dt.NewRow();
                Question Q = (Question)Sqs[i];
                // Repeats among the specialist questions are skipped with Contains before any
                // value is set.
                if (dt.Rows.Contains(new object[] { Q.Concept, Q.Prop }))
                    continue;
                dataRow["Concept"] = Q.Concept;
                dataRow["Prop"] = Q.Prop;
                dataRow["Type"] = Q.Type;
                dataRow["ENPrompet"] = Q.ENPrompet;
                dataRow["ARPrompet"] = Q.ARPrompet;
                dt.Rows.Add(dataRow);

            }
            for (int i = 0; i < Qs.Count; i++)
            {
                // Plan questions are added without a Contains test; a repeated pair makes Rows.Add
                // throw, and the empty catch drops that row and moves on.
                try
                {
                    DataRow dataRow = dt.NewRow();
                    Question Q = (Question)Qs[i];
                    dataRow["Concept"] = Q.Concept;
                    dataRow["Prop"] = Q.Prop;
                    dataRow["Type"] = Q.Type;
                    dataRow["ENPrompet"] = Q.ENPrompet;
                    dataRow["ARPrompet"] = Q.ARPrompet;
                    dt.Rows.Add(dataRow);
                }
                catch (Exception)
                {
                }
            }
            return dt;
        }

        /// <summary>
        /// Reads questions from one level chosen by TypeOfQuestions: PlanSponsor takes the
        /// Special-level questions, TaskSponsor the Plan-level ones and TaskStep the Task-level
        /// ones. Any other value leaves the list empty and returns a table with columns but no
        /// rows. Repeated Concept and Prop pairs keep the first one met, the rest being dropped by
        /// the key and the empty catch.
        /// </summary>
        public DataTable GetProblemSolverQuestions(string PS_Name, string TypeOfQuestions)
        {
            DataTable dt = new DataTable();
            DataColumn[] pkc = new DataColumn[2];
            dt.Columns.Add("Concept");
            dt.Columns.Add("Prop");
            dt.Columns.Add("Type");
            dt.Columns.Add("ENPrompet");
            dt.Columns.Add("ARPrompet");
            pkc[0] = dt.Columns[0];
            pkc[1] = dt.Columns[1];
            dt.PrimaryKey = pkc;

            XmlNodeList _QsList;
            ArrayList _QuestionsList = new ArrayList();

            // The three tests compare against different strings, so at most one branch fills the
            // list.
            if (TypeOfQuestions == "PlanSponsor")
            {
                _QsList = this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/Questions/Question");
                for (int i = 0; i < _QsList.Count; i++)
                {
                    _QuestionsList.Add(_QsList[i]);
                }
            }

            if (TypeOfQuestions == "TaskSponsor")
            {
                _QsList = this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/PlanList/Plan/Questions/Question");
                for (int i = 0; i < _QsList.Count; i++)
                {
                    _QuestionsList.Add(_QsList[i]);
                }
            }

            if (TypeOfQuestions == "TaskStep")
            {
                _QsList = this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/PlanList/Plan/Task/Questions/Question");
                for (int i = 0; i < _QsList.Count; i++)
                {
                    _QuestionsList.Add(_QsList[i]);
                }
            }

            for (int i = 0; i < _QuestionsList.Count; i++)
            {
                try
                {
                    DataRow dataRow = dt.NewRow();
                    Question _Q = (Question)_QuestionsList[i];
                    dataRow["Concept"] = _Q.Concept;
                    dataRow["Prop"] = _Q.Prop;
                    dataRow["Type"] = _Q.Type;
                    dataRow["ENPrompet"] = _Q.ENPrompet;
                    dataRow["ARPrompet"] = _Q.ARPrompet;
                    dt.Rows.Add(dataRow);
                }
                catch (Exception)
                {
                }
            }
            return dt;
        }

        /// <summary>
        /// Reads questions only for the items in WorkingItems, which have to be Plan nodes when
        /// NodeName is Plan or PlanStep and Task nodes when it is Task. Plan takes each plan's own
        /// questions; Task takes each task's questions; PlanStep takes the questions of every task
        /// in each plan. Any other NodeName gives an empty table.
        /// </summary>
        public DataTable GetProblemSolverQuestions(String PS_Name, String NodeName, ArrayList WorkingItems)
        {
            DataTable dt = new DataTable();
            DataColumn[] pkc = new DataColumn[2];
            dt.Columns.Add("Concept");
            dt.Columns.Add("Prop");
            dt.Columns.Add("Type");
            dt.Columns.Add("ENPrompet");
            dt.Columns.Add("ARPrompet");
            pkc[0] = dt.Columns[0];
            pkc[1] = dt.Columns[1];
            dt.PrimaryKey = pkc;

            XmlNodeList _PlanQuestions, _TaskQuestions, _StepQuestions;
            ArrayList _QuestionsList = new ArrayList();
            int i, j;
            String _PlanName;

            if (NodeName == "Plan")
            {
                for (i = 0; i < WorkingItems.Count; i++)
                {
                    // Each plan is matched again by name inside the given solver, so the item only
                    // supplies the name; a plan of the same name under another specialist of that
                    // solver also matches.
                    _PlanQuestions = this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/PlanList/Plan[@Name=\"" + ((Plan)WorkingItems[i]).Plan_Name + "\"]/Questions/Question");
                    for (j = 0; j < _PlanQuestions.Count; j++)
                    {
                        _QuestionsList.Add(_PlanQuestions[j]);
                    }
                }
            }

            if (NodeName == "Task")
            {
                for (i = 0; i < WorkingItems.Count; i++)
                {
                    // The task's parent has to be a Plan. This cast sits outside any try, so a
                    // task whose parent is a Variable throws InvalidCastException to the caller.
                    _PlanName = ((Plan)((Task)WorkingItems[i]).ParentNode).Plan_Name;

                    // The path narrows by solver, by the parent plan's name and then by the task's
                    // own name.
                    _TaskQuestions = this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/PlanList/Plan[@Name=\"" + _PlanName + "\"]/Task[@Name=\"" + ((Task)WorkingItems[i]).Task_Name + "\"]/Questions/Question");
                    for (j = 0; j < _TaskQuestions.Count; j++)
                    {
                        _QuestionsList.Add(_TaskQuestions[j]);
                    }
                }
            }

            if (NodeName == "PlanStep")
            {
                for (i = 0; i < WorkingItems.Count; i++)
                {

                    // Here the path has no task name, so the questions of all the plan's direct
                    // tasks are collected.
                    _StepQuestions = this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/PlanList/Plan[@Name=\"" + ((Plan)WorkingItems[i]).Plan_Name + "\"]/Task/Questions/Question");
                    for (j = 0; j < _StepQuestions.Count; j++)
                    {
                        _QuestionsList.Add(_StepQuestions[j]);
                    }
                }
            }

            // The order of WorkingItems decides which repeat survives, since the first pair added
            // holds the key and later ones are dropped by the empty catch.
            for (i = 0; i < _QuestionsList.Count; i++)
            {
                try
                {
                    DataRow dataRow = dt.NewRow();
                    Question _Q = (Question)_QuestionsList[i];
                    dataRow["Concept"] = _Q.Concept;
                    dataRow["Prop"] = _Q.Prop;
                    dataRow["Type"] = _Q.Type;
                    dataRow["ENPrompet"] = _Q.ENPrompet;
                    dataRow["ARPrompet"] = _Q.ARPrompet;
                    dt.Rows.Add(dataRow);
                }
                catch (Exception)
                {
                }
            }
            return dt;
        }

        /// <summary>
        /// Plans of all specialists of the solver are listed together in document order.
        /// </summary>
        public DataTable GetProblemSolverPlans(String PS_Name)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("ArabicName");
            XmlNodeList Plans= this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/PlanList/Plan");
            for (int i = 0; i < Plans.Count; i++)
            {
                DataRow dataRow = dt.NewRow();
                Plan P= (Plan)Plans[i];
                dataRow["Name"] = P.Plan_Name;
                dataRow["ArabicName"] = P.Arabic_Name;
                dt.Rows.Add(dataRow);
            }
            return dt;
        }

        /// <summary>
        /// Absent Name or ArabicName leave those cells DBNull rather than empty strings.
        /// </summary>
        public DataTable GetProblemSolverTasks(String PS_Name, String PLan_Name)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("ArabicName");
            dt.Columns.Add("IsVisible");
            XmlNodeList TaskList = this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/PlanList/Plan[@Name=\"" + PLan_Name+ "\"]/Task");
            for (int i = 0; i < TaskList.Count; i++)
            {
                DataRow dataRow = dt.NewRow();
                if(TaskList[i].Attributes["Name"]!=null)
                    dataRow["Name"] = TaskList[i].Attributes["Name"].Value;

                if (TaskList[i].Attributes["ArabicName"] != null)
                    dataRow["ArabicName"] = TaskList[i].Attributes["ArabicName"].Value;

                // IsVisible comes from an attribute named Visiable. When it is absent the cell
                // gets true.ToString(), the text True; otherwise the attribute text is copied as
                // it stands.
                if (TaskList[i].Attributes["Visiable"] == null)
                {
                    dataRow["IsVisible"] = true.ToString();
                }
                else
                {
                    dataRow["IsVisible"] = TaskList[i].Attributes["Visiable"].Value;
                }
                
                dt.Rows.Add(dataRow);
            }
            return dt;
        }

        /// <summary>
        /// Same pattern for the steps of one task, found by plan and task name within the solver:
        /// each attribute is copied only if present, and IsVisible defaults to True when Visiable
        /// is absent.
        /// </summary>
        public DataTable GetProblemSolverSteps(String PS_Name,String PLan_Name,String Task_Name)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("ArabicName");
            dt.Columns.Add("Concept");
            dt.Columns.Add("Property");
            dt.Columns.Add("Parent");
            dt.Columns.Add("IsVisible");            
            XmlNodeList StepList = this.DocumentElement.SelectNodes("//PS[@Name=\"" + PS_Name + "\"]/Special/PlanList/Plan[@Name=\"" + PLan_Name + "\"]/Task[@Name=\"" + Task_Name + "\"]/StepList/Step");
            for (int i = 0; i < StepList.Count; i++)
            {
                DataRow dataRow = dt.NewRow();
                if (StepList[i].Attributes["Name"] != null)
                    dataRow["Name"] = StepList[i].Attributes["Name"].Value;

                if (StepList[i].Attributes["ArabicName"] != null)
                    dataRow["ArabicName"] = StepList[i].Attributes["ArabicName"].Value;

                if (StepList[i].Attributes["Concept"] != null)
                    dataRow["Concept"] = StepList[i].Attributes["Concept"].Value;

                if (StepList[i].Attributes["Property"] != null)
                    dataRow["Property"] = StepList[i].Attributes["Property"].Value;

                if (StepList[i].Attributes["Parent"] != null)
                    dataRow["Parent"] = StepList[i].Attributes["Parent"].Value;

                if (StepList[i].Attributes["Visiable"] == null)
                {
                    dataRow["IsVisible"] = true.ToString();
                }
                else
                {
                    dataRow["IsVisible"] = StepList[i].Attributes["Visiable"].Value;
                }

                dt.Rows.Add(dataRow);
            }
            return dt;
        }

        /// <summary>
        /// Variables are children of a Plan keyed by concept and property; tasks can in turn sit
        /// under a Variable.
        /// </summary>
        public Variable SelectVariable(Plan PlanObject, String Concept, String Property)
        {
            Variable V = (Variable)PlanObject.SelectSingleNode("Variable[@Concept=\"" + Concept + "\"][@Prop=\"" + Property + "\"]");
            if (V != null)
                return V;
            else
                return null;
        }

        /// <summary>
        /// Appends a Variable with the given concept and property; the same pair can be added
        /// twice.
        /// </summary>
        public void AddVariable(Plan PlanObject, String Concept, String Property)
        {
            Variable VariableObject = new Variable("", "Variable", "", PlanObject.OwnerDocument);
            VariableObject.Concept = Concept;
            VariableObject.Prop = Property;
            PlanObject.AppendChild(VariableObject);
        }

        /// <summary>
        /// Removes the first Variable matching both values, emptying it before detaching.
        /// </summary>
        public void DeleteVariable(Plan PlanObject, String Concept, String Property)
        {
            Variable V = (Variable)PlanObject.SelectSingleNode("Variable[@Concept=\"" + Concept + "\"][@Prop=\"" + Property + "\"]");
            if (V != null)
            {
                V.RemoveAll();
                V.ParentNode.RemoveChild(V);
            }
        }

        /// <summary>
        /// Lists the plan's Variable children as Concept and Prop columns, not its questions; any
        /// failure returns the rows built so far.
        /// </summary>
        public DataTable ReturnQuestions(Plan PlanObject)
        {
            DataTable dt = new DataTable();
            try
            {
                dt.Columns.Add("Concept");
                dt.Columns.Add("Prop");
                DataRow dr;
                XmlNodeList Variable_Nodes = PlanObject.SelectNodes("Variable");

                for (int x = 0; x < Variable_Nodes.Count; x++)
                {
                    XmlElement VariableElement = (XmlElement)Variable_Nodes[x];
                    dr = dt.NewRow();
                    dr[0] = VariableElement.GetAttribute("Concept");
                    dr[1] = VariableElement.GetAttribute("Prop");
                    dt.Rows.Add(dr);
                }
                return dt;
            }
            catch (Exception)
            {
                return dt;
            }
        }
        #endregion

        #region -->> Cause Operation <<--
        /// <summary>
        /// Cause nodes can be added to a Plan, a Task or a Step. Each add returns the new node, or
        /// null if any step throws.
        /// </summary>
        public Cause AddCause(Plan PlanObject, String Reason, String ArabicReason)
        {
            try
            {
                Cause CauseObject = new Cause("", "Cause", "", PlanObject.OwnerDocument);
                CauseObject.Reason = Reason;
                CauseObject.Arabic_Reason = ArabicReason;
                PlanObject.AppendChild(CauseObject);
                return CauseObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Cause AddCause(Task TaskObject, String Reason, String ArabicReason)
        {
            try
            {
                Cause CauseObject = new Cause("", "Cause", "", TaskObject.OwnerDocument);
                CauseObject.Reason = Reason;
                CauseObject.Arabic_Reason = ArabicReason;
                TaskObject.AppendChild(CauseObject);
                return CauseObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Cause AddCause(Step StepObject, String Reason, String ArabicReason)
        {
            try
            {
                Cause CauseObject = new Cause("", "Cause", "", StepObject.OwnerDocument);
                CauseObject.Reason = Reason;
                CauseObject.Arabic_Reason = ArabicReason;
                StepObject.AppendChild(CauseObject);
                return CauseObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Removes the cause at a zero-based position among the Cause children. An index with no
        /// cause gives a null node, removing it fails, and the catch turns that and any other
        /// failure into false.
        /// </summary>
        public bool DeleteCause(Plan PlanObject, int Index)
        {
            try
            {
                XmlNodeList Causes = PlanObject.SelectNodes("Cause");
                PlanObject.RemoveChild(Causes[Index]);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool DeleteCause(Task TaskObject, int Index)
        {
            try
            {
                XmlNodeList Causes = TaskObject.SelectNodes("Cause");
                TaskObject.RemoveChild(Causes[Index]);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool DeleteCause(Step StepObject, int Index)
        {
            try
            {
                XmlNodeList Causes = StepObject.SelectNodes("Cause");
                StepObject.RemoveChild(Causes[Index]);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Detaches the given cause from its parent. A null or already detached cause makes the
        /// call fail, and the method returns false.
        /// </summary>
        public bool DeleteCause(Cause CauseObject)
        {
            try
            {
                CauseObject.ParentNode.RemoveChild(CauseObject);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the same cause after the change, or null when the change throws, as it does for
        /// a null argument.
        /// </summary>
        public Cause ChangeCauseReason(Cause CauseObject, String NewReason)
        {
            try
            {
                CauseObject.Reason = NewReason;
                return CauseObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Cause ChangeCauseArabicReason(Cause CauseObject, String ArabicNewReason)
        {
            try
            {
                CauseObject.Arabic_Reason = ArabicNewReason;
                return CauseObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Index overloads look up the cause by zero-based position and change it. An index past
        /// the end reaches a null node, and the resulting exception makes the method return null.
        /// </summary>
        public Cause ChangeCauseReason(Plan PlanObject, int Index, String NewReason)
        {
            try
            {
                XmlNodeList Causes = PlanObject.SelectNodes("Cause");
                ((Cause)Causes[Index]).Reason = NewReason;
                return (Cause)Causes[Index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Cause ChangeCauseArabicReason(Plan PlanObject, int Index, String ArabicNewReason)
        {
            try
            {
                XmlNodeList Causes = PlanObject.SelectNodes("Cause");
                ((Cause)Causes[Index]).Arabic_Reason = ArabicNewReason;
                return (Cause)Causes[Index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Cause ChangeCauseReason(Task TaskObject, int Index, String NewReason)
        {
            try
            {
                XmlNodeList Causes = TaskObject.SelectNodes("Cause");
                ((Cause)Causes[Index]).Reason = NewReason;
                return (Cause)Causes[Index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Cause ChangeCauseArabicReason(Task TaskObject, int Index, String ArabicNewReason)
        {
            try
            {
                XmlNodeList Causes = TaskObject.SelectNodes("Cause");
                ((Cause)Causes[Index]).Arabic_Reason = ArabicNewReason;
                return (Cause)Causes[Index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Cause ChangeCauseReason(Step StepObject, int Index, String NewReason)
        {
            try
            {
                XmlNodeList Causes = StepObject.SelectNodes("Cause");
                ((Cause)Causes[Index]).Reason = NewReason;
                return (Cause)Causes[Index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Cause ChangeCauseArabicReason(Step StepObject, int Index, String ArabicNewReason)
        {
            try
            {
                XmlNodeList Causes = StepObject.SelectNodes("Cause");
                ((Cause)Causes[Index]).Arabic_Reason = ArabicNewReason;
                return (Cause)Causes[Index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// An index past the end gives null from the node list directly; the catch covers other
        /// failures.
        /// </summary>
        public Cause SelectCause(Plan PlanObject, int Index)
        {
            try
            {
                XmlNodeList Causes = PlanObject.SelectNodes("Cause");
                return (Cause)Causes[Index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Cause SelectCause(Task TaskObject, int Index)
        {
            try
            {
                XmlNodeList Causes = TaskObject.SelectNodes("Cause");
                return (Cause)Causes[Index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Cause SelectCause(Step StepObject, int Index)
        {
            try
            {
                XmlNodeList Causes = StepObject.SelectNodes("Cause");
                return (Cause)Causes[Index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists the causes with reason and Arabic reason. Each Cause needs both attributes, since
        /// a missing one makes the indexer give null, reading Value then throws, and there is no
        /// catch here.
        /// </summary>
        public DataTable ReturnDisorders(Plan PlanObject)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Reason");
            dt.Columns.Add("ArabicReason");
            DataRow dr;

            XmlNodeList CauseNodes = PlanObject.SelectNodes("Cause");

            foreach (XmlNode DisorderNode in CauseNodes)
            {
                dr = dt.NewRow();
                dr[0] = DisorderNode.Attributes["Reason"].Value;
                dr[1] = DisorderNode.Attributes["ArabicReason"].Value;
                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// Same cause table for a Task.
        /// </summary>
        public DataTable ReturnDisorders(Task TaskObject)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Reason");
            dt.Columns.Add("ArabicReason");
            DataRow dr;

            XmlNodeList CauseNodes = TaskObject.SelectNodes("Cause");

            foreach (XmlNode DisorderNode in CauseNodes)
            {
                dr = dt.NewRow();
                dr[0] = DisorderNode.Attributes["Reason"].Value;
                dr[1] = DisorderNode.Attributes["ArabicReason"].Value;
                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// Same cause table for a Step.
        /// </summary>
        public DataTable ReturnDisorders(Step StepObject)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Reason");
            dt.Columns.Add("ArabicReason");
            DataRow dr;

            XmlNodeList CauseNodes = StepObject.SelectNodes("Cause");

            foreach (XmlNode DisorderNode in CauseNodes)
            {
                dr = dt.NewRow();
                dr[0] = DisorderNode.Attributes["Reason"].Value;
                dr[1] = DisorderNode.Attributes["ArabicReason"].Value;
                dt.Rows.Add(dr);
            }

            return dt;
        }
    }

        #endregion
}
