/*
 * Builds XML explanation documents for a consultation that runs in three answer stages. Each
 * method starts from an empty <Result/> document, pulls item lists out of the consultation data
 * with XMLHelper.xml2Table, and writes each table in as a named group through
 * AddDataTableToXmlDocument. The How methods echo recorded data. WhyAsking and the WhatIf methods
 * rebuild a temporary working memory from recorded answers, install it as
 * RoutineDesignObject.WMDocObj, then re-rank plans or tasks or rerun the reasoner. The WhyNot
 * methods walk the sponsor rows of a chosen plan, task or step and list conditions the answers
 * fail. Several methods replace WMDocObj on the shared routine design.
 */
using System;
using System.Xml;
using System.Data;
using Brabetra.ES;
using Brabetra.ES.WorkingMemory;
using Brabetra.ES.RoutineDesign;
using System.Collections;
namespace AESGTExplainer {
	/// <summary>
	/// Holds one consultation's context: the routine design model, the phase and the consultation
	/// data document. Each explanation method reads the fields set here and returns a fresh
	/// XmlDocument. WhatIfStep may instead return the document produced by the reasoner. Every
	/// method dereferences _OperationData, and most also use RoutineDesignObject, so the
	/// parameterless constructor leaves an object whose methods throw NullReferenceException until
	/// these fields are filled.
	/// </summary>
	public class RDExplainer {
		
		/// <summary>
		/// The routine design model that the WhyNot and WhatIf methods query by XPath and through
		/// its Select helpers. WhyAsking, WhyNotPlan, WhyNotTask and the WhatIf methods overwrite
		/// its WMDocObj property. The object is therefore changed by those calls, not just read.
		/// </summary>
		private RoutineDesign RoutineDesignObject;

		// this private varibale represnent type of explanation question
		private string _QuestionType;
		
		// this private varibale represnent type of consultation phase
		private string _ConsultationPhase;

        // this private varibale represnent type of explanation language
        private string _Language;
		
		// this private varibale represnent the data of the consultation operation
		private XmlDocument _OperationData;
		
		/// <summary>
		/// Leaves every reference field null and the language empty. No method in this class can
		/// run on an object built this way, because each one reads _OperationData first or soon
		/// after.
		/// </summary>
		public RDExplainer() {
			RoutineDesignObject					=	null;
			_QuestionType						=	null;
			_ConsultationPhase					=	null;
			_OperationData						=	null;
            // The language is set to an empty string rather than null, unlike the other fields, so
            // string operations on it would not throw.
            _Language                           =   "";
		}

        /// <summary>
        /// Stores the arguments as they are, without copying or validation. The consultation data
        /// document is shared with the caller, and the routine design object is later modified
        /// through its WMDocObj property. ConsultationPhase is compared by WhyAsking against the
        /// exact strings "FirstStage", "SecondStage" and "ThirdStage". Any other value, including
        /// null, makes WhyAsking return an empty result.
        /// </summary>
        public RDExplainer(RoutineDesign RoutineDesignObj, string QuestionType, string ConsultationPhase, XmlDocument OperationData, string Language) {
			RoutineDesignObject					=	RoutineDesignObj;
			_QuestionType						=	QuestionType;
			_ConsultationPhase					=	ConsultationPhase;
			_OperationData						=	OperationData;
            _Language                           =   Language;
		}

        /// <summary>
        /// Collects the full record of a finished consultation: both problem solver names, the
        /// explaining memory plan and task lists, the answered questions of all three stages, the
        /// working plans and tasks, and the generated steps. No reasoning is done; everything is
        /// read from _OperationData and copied into groups in the order the calls below appear.
        /// </summary>
        public XmlDocument How() {
            XmlDocument ResultOutput = new XmlDocument();
            // Every result starts as a bare Result root. AddDataTableToXmlDocument and the element
            // appends below all attach to this root, so this load must happen before any of them.
            ResultOutput.LoadXml("<Result/>");
            

            // this part is added to return the problem solver name
            string PSName = _OperationData.DocumentElement.SelectSingleNode("ProblemSolverEnName").InnerText;
            // The preceding SelectSingleNode path has no leading slash, so it looks only at direct
            // children of the data's root element. If ProblemSolverEnName is missing there,
            // InnerText is read on null and the method throws before anything is returned.
            XmlElement PSNameElement = ResultOutput.CreateElement("ProblemSolverName");
            PSNameElement.InnerText = PSName;
            ResultOutput.DocumentElement.AppendChild(PSNameElement);
            // this part is added to return the problem solver Arabic name
            string PSNameAR = _OperationData.DocumentElement.SelectSingleNode("ProblemSolverArName").InnerText;
            // Same lookup as the English name but for ProblemSolverArName. The two name elements
            // end up as the first two children of Result, ahead of every table group.
            XmlElement PSNameArElement = ResultOutput.CreateElement("ProblemSolverArabicName");
            PSNameArElement.InnerText = PSNameAR;
            ResultOutput.DocumentElement.AppendChild(PSNameArElement);

            // this part is added to return the explaining plan
            DataTable ExplainingMemPlan = XMLHelper.xml2Table(_OperationData, "//ExplainingMemoryPlan/Item", "PlanName,PlanSponsorRowIndex", "PlanName,PlanSponsorRowIndex", null);
            // Each call returns the same document it was given, so reassigning ResultOutput keeps
            // the same object. The group is appended at the end of the root, which makes the
            // output order follow these calls. The column list passed to xml2Table is the set of
            // attributes each Item in the group will carry.
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, ExplainingMemPlan, "ExplainingMemoryPlan");

            //// this part is added to return the explaining task
            DataTable ExplainingMemTask = XMLHelper.xml2Table(_OperationData, "//ExplainingMemoryTasks/Item", "PlanName,TaskName,TaskSponsorRowIndex", "PlanName,TaskName,TaskSponsorRowIndex", null);
            // The group is named ExplainingMemoryTask (singular) even though the source path is
            // ExplainingMemoryTasks; a consumer must look for the singular name.
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, ExplainingMemTask, "ExplainingMemoryTask");

            // first stage question that have been answered
            DataTable FirstStagresAns = XMLHelper.xml2Table(_OperationData, "//FirstStageAnsweredQuestions/Item", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", null);
            // Answered-question groups keep both the English and the Arabic prompt and value, so a
            // client can render either language from the same result.
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, FirstStagresAns, "FirstStageAnsweredQuestions");

            // the working Plan 
            DataTable Plans = XMLHelper.xml2Table(_OperationData, "//WorkingPlans/Item", "Name,ArabicName", "Name,ArabicName", null);
            // Working plans and working tasks are interleaved with the answered questions here:
            // first stage answers, plans, second stage answers, tasks, third stage answers, then
            // steps. That is the order a reader of Result will see.
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, Plans, "WorkingPlans");

            // second stage question that have been answered
            DataTable SecStagresAns = XMLHelper.xml2Table(_OperationData, "//SecondStageAnsweredQuestions/Item", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", null);
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, SecStagresAns, "SecondStageAnsweredQuestions");

            // the working Task
            DataTable Tasks = XMLHelper.xml2Table(_OperationData, "//WorkingTasks/Item", "Name,ArabicName", "Name,ArabicName", null);
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, Tasks, "WorkingTasks");

            // third stage question that have been answered
            DataTable ThirStagresAns = XMLHelper.xml2Table(_OperationData, "//ThirdStageAnsweredQuestions/Item", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", null);
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, ThirStagresAns, "ThirdStageAnsweredQuestions");

            // the resulted steps that was generated
            DataTable Steps = XMLHelper.xml2Table(_OperationData, "//ExplainingMemorySteps/Item", 
                "PlanName,TaskName,StepName,StepValue,StepConcept,StepProperty,PlanArabicName,TaskArabicName,StepArabicName,StepArabicValue,StepSponsorRowIndex", 
                "PlanName,TaskName,StepName,StepValue,StepConcept,StepProperty,PlanArabicName,TaskArabicName,StepArabicName,StepArabicValue,StepSponsorRowIndex", null);
            // The steps table carries eleven attributes per Item, including both language names
            // for plan, task and step and the sponsor row index. The group is renamed from
            // ExplainingMemorySteps to ResultSteps.
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, Steps, "ResultSteps");

            // If any section has no Items in the data, its group is still written, as an empty
            // element, so consumers can rely on every group name being present.
            return ResultOutput;
        }

        /// <summary>
        /// Explains how the plan was chosen by echoing three recorded lists: the first stage
        /// answers, the working plans, and the matched columns. Nothing is recomputed, and the
        /// matched columns are taken in their English-only form, with Cpt, Prop, Operator, Value
        /// and ArabicValue.
        /// </summary>
        public XmlDocument HowPlan() {
            XmlDocument ResultOutput = new XmlDocument();
            ResultOutput.LoadXml("<Result/>");
            // first stage question that have been answered
            DataTable FirstStagresAns = XMLHelper.xml2Table(_OperationData, "//FirstStageAnsweredQuestions/Item", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", null);
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, FirstStagresAns, "FirstStageAnsweredQuestions");

            // the working Plan 
            DataTable Plans = XMLHelper.xml2Table(_OperationData, "//WorkingPlans/Item", "Name,ArabicName", "Name,ArabicName", null);
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, Plans, "WorkingPlans");

            // the matched columns 
            DataTable PlanColumns = XMLHelper.xml2Table(_OperationData, "//MatchedColumns/Item", "Cpt,Prop,Operator,Value,ArabicValue", "Cpt,Prop,Operator,Value,ArabicValue", null);
            // The matched columns keep the recorded short names Cpt and Prop as attribute names;
            // they are not renamed to Concept and Property as in the WhyNot outputs.
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, PlanColumns, "MatchedColumns");

            return ResultOutput;
        }

        /// <summary>
        /// Explains a task choice from recorded data: the working plans, the working tasks, the
        /// second stage answers, and the matched columns with Arabic forms of concept and property.
        /// Like HowPlan it only copies data from _OperationData.
        /// </summary>
        public XmlDocument HowTask() {
            XmlDocument ResultOutput = new XmlDocument();
            ResultOutput.LoadXml("<Result/>");
            // the working Plan 
            DataTable Plans = XMLHelper.xml2Table(_OperationData, "//WorkingPlans/Item", "Name,ArabicName", "Name,ArabicName", null);
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, Plans, "WorkingPlans");

            // the working Task 
            DataTable Tasks = XMLHelper.xml2Table(_OperationData, "//WorkingTasks/Item", "Name,ArabicName", "Name,ArabicName", null);
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, Tasks, "WorkingTasks");

            // second stage question that have been answered
            DataTable SecStagresAns = XMLHelper.xml2Table(_OperationData, "//SecondStageAnsweredQuestions/Item", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", null);
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, SecStagresAns, "SecondStageAnsweredQuestions");

            // the matched row columns 
            DataTable PlanColumns = XMLHelper.xml2Table(_OperationData, "//MatchedColumns/Item", "Cpt,ArabicCpt,Prop,ArabicProp,Operator,Value,ArabicValue", "Cpt,ArabicCpt,Prop,ArabicProp,Operator,Value,ArabicValue", null);
            // The same MatchedColumns items are read with two more columns, ArabicCpt and
            // ArabicProp, and emitted under the name MatchedRowColumns rather than MatchedColumns.
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, PlanColumns, "MatchedRowColumns");

            return ResultOutput;
        }

        /// <summary>
        /// Explains a step from recorded data: working plans, working tasks, third stage answers
        /// and the matched row columns. The structure mirrors HowTask, with the third stage answers
        /// in place of the second.
        /// </summary>
        public XmlDocument HowStep() {
            XmlDocument ResultOutput = new XmlDocument();
            ResultOutput.LoadXml("<Result/>");

            // the working Plan 
            DataTable Plans = XMLHelper.xml2Table(_OperationData, "//WorkingPlans/Item", "Name,ArabicName", "Name,ArabicName", null);
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, Plans, "WorkingPlans");

            // the working Task 
            DataTable Tasks = XMLHelper.xml2Table(_OperationData, "//WorkingTasks/Item", "Name,ArabicName", "Name,ArabicName", null);
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, Tasks, "WorkingTasks");

            // third stage question that have been answered
            DataTable ThirStagresAns = XMLHelper.xml2Table(_OperationData, "//ThirdStageAnsweredQuestions/Item", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", "Concept,Prop,Type,ENPrompt,ARPrompt,Value,ArabicValue", null);
            // The group name is written exactly as ThirdtageAnsweredQuestions, which differs from
            // the ThirdStageAnsweredQuestions name that How emits; a consumer has to use this
            // exact spelling for HowStep output.
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, ThirStagresAns, "ThirdtageAnsweredQuestions");

            // the matched row columns 
            DataTable StepColumns = XMLHelper.xml2Table(_OperationData, "//MatchedColumns/Item", "Cpt,ArabicCpt,Prop,ArabicProp,Operator,Value,ArabicValue", "Cpt,ArabicCpt,Prop,ArabicProp,Operator,Value,ArabicValue", null);
            // Matched columns are read with Arabic concept and property forms, exactly as in
            // HowTask, and share the MatchedRowColumns group name.
            ResultOutput = AddDataTableToXmlDocument(ResultOutput, StepColumns, "MatchedRowColumns");

            return ResultOutput;
        }

        /// <summary>
        /// Answers why the current question is being asked, depending on _ConsultationPhase. The
        /// first stage re-ranks plans and the second re-ranks tasks, each under a working memory
        /// rebuilt from the answers plus the question's current value. The third stage searches the
        /// chosen plan's steps for conditions on the asked property. Each branch writes the
        /// question itself, with its value, plus the plans, tasks or steps it can decide.
        /// </summary>
        public XmlDocument WhyAsking() {

           
            XmlDocument ResultOutput = new XmlDocument();
           
            // An unknown or null phase skips every branch below, so the caller gets just this
            // empty Result element.
            ResultOutput.LoadXml("<Result/>");

             // to handle the first stage question reasoning
             if (_ConsultationPhase == "FirstStage") {
                // A fresh working memory is filled only from recorded data. The current first
                // stage question with its value comes first, then every first stage question with
                // its recorded English value. This way the ranking reflects this consultation
                // point, not whatever WMDocObj held before.
                WMDoc TemporalWorkingMemory							=	new WMDoc();
                // The ValueStage attribute filter keeps only items tagged with this stage. Items
                // with another or missing ValueStage are dropped, even under the right parent
                // element.
                DataTable QuestionsInformation						=	XMLHelper.xml2Table(_OperationData, "//FirstStageQuestion/Item[@ValueStage=\"FirstStage\"]",
                                                                                           "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", null);
                DataTable FirstStageQuestions                       =	XMLHelper.xml2Table(_OperationData, "//TotalFirstStageQuestions/Item[@ValueStage=\"FirstStage\"]",
                                                                                           "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,EnglishValue,ArabicValue,ValueStage","Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,EnglishValue,ArabicValue,ValueStage", null);
                DataTable AllPlan									=	XMLHelper.xml2Table(_OperationData, "//WorkingPlans/Item[@ValueStage=\"WorkingPlans\"]",
                                                                                           "Name,ArabicName,ValueStage", "Name,ArabicName,ValueStage", null);
                // TotalPlans is written before any ranking happens, so it is always the first
                // group in a FirstStage result. It lists the recorded working plans, not the
                // re-ranked ones.
                ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, AllPlan, "TotalPlans");
                DataTable QuestionsValue							=	XMLHelper.xml2Table(_OperationData, "//QuestionValues/Item[@ValueStage=\"FirstStage\"]",
                                                                                           "Value,ArabicValue", "Value,ArabicValue", null);
                string PSName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverEnName").InnerText;
                string PSArName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverArName").InnerText;
                // Only row 0 of QuestionsInformation is used as the question being asked. If the
                // data has no matching FirstStageQuestion item, Rows[0] throws
                // IndexOutOfRangeException. QuestionsValue row 0 is required in the same way on
                // the next line.
                WMSlot TemporalSlotObject							=	TemporalWorkingMemory.NewWMSlot(QuestionsInformation.Rows[0]["Concept"].ToString(), QuestionsInformation.Rows[0]["Property"].ToString(),
                                                                                           QuestionsInformation.Rows[0]["Type"].ToString(), "", "");
                
                // NewWMSlot may return null, in which case the value is not set and the question
                // simply does not enter the working memory.
                if (TemporalSlotObject != null) TemporalSlotObject.SetValue(QuestionsValue.Rows[0]["Value"].ToString(), QuestionsValue.Rows[0]["ArabicValue"].ToString());

                // Each first stage question is added with its recorded EnglishValue and
                // ArabicValue. If one has the same concept and property as the current question,
                // what happens to the earlier slot depends on how WMDoc handles a repeated slot.
                for (int FirstStageIndex = 0; FirstStageIndex < FirstStageQuestions.Rows.Count; FirstStageIndex++) {
                    TemporalSlotObject								=	TemporalWorkingMemory.NewWMSlot(FirstStageQuestions.Rows[FirstStageIndex]["Concept"].ToString(), FirstStageQuestions.Rows[FirstStageIndex]["Property"].ToString(),
                                                                                           FirstStageQuestions.Rows[FirstStageIndex]["Type"].ToString(), "", "");
                    if (TemporalSlotObject != null) TemporalSlotObject.SetValue(FirstStageQuestions.Rows[FirstStageIndex]["EnglishValue"].ToString(), FirstStageQuestions.Rows[FirstStageIndex]["ArabicValue"].ToString());
                }

                // The problem solver is looked up by its English name from the data. A name that
                // does not resolve gives a null LookingPS, and GetSpecialList on the next use then
                // throws.
                ProblemSolver LookingPS								=	RoutineDesignObject.SelectProblemSolver(PSName);
                // This assignment is the only link between the rebuilt memory and the routine
                // design; it replaces whatever memory the object held and stays in place after the
                // method returns.
                RoutineDesignObject.WMDocObj						=	TemporalWorkingMemory;
                Special SpObj					                    =	LookingPS.GetSpecialList();
                // GetRankingPlanList is called after WMDocObj has been replaced. The rank it
                // reports for each plan therefore comes from the routine design as it stands with
                // the temporary memory installed.
                Plan[] PlanTable									=	SpObj.GetRankingPlanList();
                ArrayList PerfectPlans								=	new ArrayList();

                // A null plan array is treated like an empty one: no plans are perfect and
                // PlansOfFirstQuestions is written with no Items.
                if (PlanTable != null) {
                    for (int PlanIndex = 0; PlanIndex < PlanTable.Length; PlanIndex++) {
                        // The rank is compared with the exact, case-sensitive string "Perfect";
                        // any other rank, such as a lower grade, is left out of the answer.
                        if (PlanTable[PlanIndex].Plan_Rank == "Perfect") {
                            PerfectPlans.Add(PlanTable[PlanIndex]);
                        }
                    }
                }

                // A new two-column table is built because the plan objects are not DataRows;
                // Plan_Name and Arabic_Name are copied into PlanName and PlanArabicName, one row
                // per perfect plan in ranking order.
                DataTable PossiblePlans				                =	new DataTable();
                PossiblePlans.Columns.Add("PlanName");
                PossiblePlans.Columns.Add("PlanArabicName");

                for (int PlanIndex = 0; PlanIndex < PerfectPlans.Count; PlanIndex++) {
                    DataRow newRow									=	PossiblePlans.NewRow();
                    
					newRow["PlanName"]						            =	((Plan)PerfectPlans[PlanIndex]).Plan_Name;
                    newRow["PlanArabicName"]                            =	((Plan)PerfectPlans[PlanIndex]).Arabic_Name;
                    
                    PossiblePlans.Rows.Add(newRow);
                }
                
				// The question table gains Value and ArabicValue columns so the emitted question
				// carries the answer used for the ranking. Only row 0 is filled; any other rows
				// keep empty values in these columns.
				QuestionsInformation.Columns.Add("Value");
                QuestionsInformation.Columns.Add("ArabicValue");
                QuestionsInformation.Rows[0]["Value"]				=	QuestionsValue.Rows[0]["Value"];
                QuestionsInformation.Rows[0]["ArabicValue"]			=	QuestionsValue.Rows[0]["ArabicValue"];
                // Output order for this phase is TotalPlans, FirstStageFirstQuestion,
                // TotalQuestionsFirstStage, then PlansOfFirstQuestions.
                ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, QuestionsInformation, "FirstStageFirstQuestion");
				ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, FirstStageQuestions, "TotalQuestionsFirstStage");
                ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, PossiblePlans, "PlansOfFirstQuestions");
            }

            // to handle the secound stage question reasoning
            else if (_ConsultationPhase == "SecondStage") {
                // For the second stage the memory starts from every first stage answer. Next come
                // the current second stage question with its value, then all second stage
                // questions with their recorded values. Perfect tasks are then gathered from each
                // working plan.
                WMDoc TemporalWorkingMemory							=	new WMDoc();
                // LoadAnsweredQuestions fills the memory before the second stage slots are added,
                // so first stage answers come first and the second stage slots follow them.
                LoadAnsweredQuestions(TemporalWorkingMemory, "//FirstStageAnsweredQuestions/Item");
				DataTable QuestionsInformation						=	XMLHelper.xml2Table(_OperationData, "//SecondStageQuestion/Item[@ValueStage=\"SecondStage\"]",
                                                                                           "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", null);
				DataTable SecStageQuestions							=	XMLHelper.xml2Table(_OperationData, "//TotalSecondStageQuestions/Item[@ValueStage=\"SecondStage\"]",
                                                                                           "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,EnglishValue,ArabicValue,ValueStage","Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,EnglishValue,ArabicValue,ValueStage", null);
				DataTable PossiblePlans								=	XMLHelper.xml2Table(_OperationData, "//WorkingPlans/Item[@ValueStage=\"WorkingPlans\"]",
                                                                                           "Name,ArabicName,ValueStage", "Name,ArabicName,ValueStage", null);
				DataTable PossibleTasks								=	XMLHelper.xml2Table(_OperationData, "//WorkingTasks/Item[@ValueStage=\"WorkingTasks\"]",
                                                                                           "Name,ArabicName,ValueStage", "Name,ArabicName,ValueStage", null);
                // TotalTasks, the recorded working tasks, is written before any ranking and is the
                // first group of a SecondStage result.
                ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, PossibleTasks, "TotalTasks");
                DataTable QuestionsValue							=	XMLHelper.xml2Table(_OperationData, "//QuestionValues/Item[@ValueStage=\"SecondStage\"]",
                                                                                           "Value,ArabicValue", "Value,ArabicValue", null);
                string PSName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverEnName").InnerText;
                string PSArName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverArName").InnerText;
                // As in the first stage, row 0 of the second stage question and of its value are
                // required; empty tables throw here.
                WMSlot TemporalSlotObject							=	TemporalWorkingMemory.NewWMSlot(QuestionsInformation.Rows[0]["Concept"].ToString(), QuestionsInformation.Rows[0]["Property"].ToString(),
                                                                                           QuestionsInformation.Rows[0]["Type"].ToString(), "", "");
                
                if (TemporalSlotObject != null) TemporalSlotObject.SetValue(QuestionsValue.Rows[0]["Value"].ToString(), QuestionsValue.Rows[0]["ArabicValue"].ToString());

                // Each second stage question is added with its recorded values, so the memory
                // holds both the first stage answers and every second stage answer when tasks are
                // ranked.
                for (int SecondStageIndex = 0; SecondStageIndex < SecStageQuestions.Rows.Count; SecondStageIndex++) {
					TemporalSlotObject								=	TemporalWorkingMemory.NewWMSlot(SecStageQuestions.Rows[SecondStageIndex]["Concept"].ToString(), SecStageQuestions.Rows[SecondStageIndex]["Property"].ToString(),
                                                                                           SecStageQuestions.Rows[SecondStageIndex]["Type"].ToString(), "", "");
					if (TemporalSlotObject != null) TemporalSlotObject.SetValue(SecStageQuestions.Rows[SecondStageIndex]["EnglishValue"].ToString(), SecStageQuestions.Rows[SecondStageIndex]["ArabicValue"].ToString());
                }

				// The working memory is installed before the plans are looked up and their task
				// lists ranked below.
				ProblemSolver LookingPS								=	RoutineDesignObject.SelectProblemSolver(PSName);
                RoutineDesignObject.WMDocObj						=	TemporalWorkingMemory;
                Special SpObj					                    =	LookingPS.GetSpecialList();
				Task[] TaskTable									=	null;
				ArrayList PerfectTasks								=	new ArrayList();

				// Each working plan is re-found in the routine design by problem solver and plan
				// name. A plan name with no matching node yields null and contributes no tasks.
				for (int PlanIndex = 0; PlanIndex < PossiblePlans.Rows.Count; PlanIndex++) {
					// XPathLiteral quotes both names so that a name containing an apostrophe or a
					// double quote still forms a valid XPath string literal.
					Plan TempPlanResult                             =	(Plan)RoutineDesignObject.SelectSingleNode("//PS[@Name=" + XPathLiteral(LookingPS.PS_Name) + "]/Special/PlanList/Plan[@Name=" + XPathLiteral(PossiblePlans.Rows[PlanIndex]["Name"].ToString()) + "]");

					if (TempPlanResult != null)	{
						// TaskTable is reused across plans; each iteration overwrites it with the
						// current plan's ranked tasks.
						TaskTable														=	TempPlanResult.GetRankingTaskList();
						
						if (TaskTable != null) {
							for (int TaskIndex = 0; TaskIndex < TaskTable.Length; TaskIndex++) {
								// Perfect tasks from all working plans are pooled into one list. A
								// task name that is perfect under two plans appears twice, once
								// per plan.
								if (TaskTable[TaskIndex].Task_Rank == "Perfect") {
									PerfectTasks.Add(TaskTable[TaskIndex]);
								}
							}
						}
					}
				}

                // Tasks are copied into a TaskName and TaskArabicName table in the order they were
                // collected: plan by plan, and within a plan in ranking order.
                DataTable PossibleTasksTable						=	new DataTable();
                PossibleTasksTable.Columns.Add("TaskName");
                PossibleTasksTable.Columns.Add("TaskArabicName");

                for (int TaskIndex = 0; TaskIndex < PerfectTasks.Count; TaskIndex++) {
                    DataRow newRow									=	PossibleTasksTable.NewRow();
                    newRow["TaskName"]						            =	((Task)PerfectTasks[TaskIndex]).Task_Name;
                    newRow["TaskArabicName"]                            =	((Task)PerfectTasks[TaskIndex]).Arabic_Name;
                    
                    PossibleTasksTable.Rows.Add(newRow);
                }

                // The current second stage question gets the value used for ranking, as in the
                // first stage, before it is written as SecondStageFirstQuestion.
                QuestionsInformation.Columns.Add("Value");
                QuestionsInformation.Columns.Add("ArabicValue");
                QuestionsInformation.Rows[0]["Value"]				=	QuestionsValue.Rows[0]["Value"];
                QuestionsInformation.Rows[0]["ArabicValue"]			=	QuestionsValue.Rows[0]["ArabicValue"];
                ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, QuestionsInformation, "SecondStageFirstQuestion");
                ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, PossibleTasksTable, "TasksOfSecondQuestions");
            }

            // to handle the third stage question reasoning
            else if (_ConsultationPhase == "ThirdStage") {
                // The third stage does no ranking. It looks in the first working plan, under each
                // working task, for steps whose evaluation rows test the asked concept and
                // property. It then lists those steps with their task.
                WMDoc TemporalWorkingMemory							=	new WMDoc();
				DataTable QuestionsInformation						=	XMLHelper.xml2Table(_OperationData, "//ThirdStageQuestion/Item[@ValueStage=\"ThirdStage\"]",
                                                                                           "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", null);
				DataTable FinalPlan									=	XMLHelper.xml2Table(_OperationData, "//WorkingPlans/Item[@ValueStage=\"WorkingPlans\"]",
                                                                                           "Name,ArabicName,ValueStage", "Name,ArabicName,ValueStage", null);
				DataTable FinalTask									=	XMLHelper.xml2Table(_OperationData, "//WorkingTasks/Item[@ValueStage=\"WorkingTasks\"]",
                                                                                           "Name,ArabicName,ValueStage", "Name,ArabicName,ValueStage", null);
                DataTable QuestionsValue							=	XMLHelper.xml2Table(_OperationData, "//QuestionValues/Item[@ValueStage=\"ThirdStage\"]",
                                                                                           "Value,ArabicValue", "Value,ArabicValue", null);
                string PSName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverEnName").InnerText;
                string PSArName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverArName").InnerText;

                // Each result row pairs a step with the task it was found under; the same step
                // name can appear several times if it occurs under several working tasks.
                DataTable StageSteps								=	new DataTable();
                StageSteps.Columns.Add("Name");
                StageSteps.Columns.Add("ArabicName");
				StageSteps.Columns.Add("TaskName");
                StageSteps.Columns.Add("TaskArabicName");
                
				// Only FinalPlan row 0 is used as the plan for every task. If the data lists no
				// working plan, Rows[0] throws once there is at least one working task.
				for (int TaskIndex = 0; TaskIndex < FinalTask.Rows.Count; TaskIndex++) {
					// The predicate keeps a Step only if some Column in its EvalAgent rows has Cpt
					// and Prop equal to the current question's concept and property. For example,
					// a question on Door.Width matches a step with a column Cpt='Door'
					// Prop='Width' under any operator.
					DataTable FinalSteps							=	XMLHelper.xml2Table(RoutineDesignObject, "//PS[@Name=" + XPathLiteral(PSName) + "]/Special/PlanList/Plan[@Name=" + XPathLiteral(FinalPlan.Rows[0]["Name"].ToString()) + "]/Task[@Name=" + XPathLiteral(FinalTask.Rows[TaskIndex]["Name"].ToString()) + "]/StepList/Step[(EvalAgent/Rows/Row/Columns/Column[@Cpt=" + XPathLiteral(QuestionsInformation.Rows[0]["Concept"].ToString()) + " and @Prop=" + XPathLiteral(QuestionsInformation.Rows[0]["Property"].ToString()) + "])]", "Name,ArabicName", "Name,ArabicName", null);
					
					// A null or empty result means the task has no step depending on the asked
					// property; that task then adds no rows.
					if (FinalSteps != null && FinalSteps.Rows.Count > 0) {
                        for (int TempIndex = 0; TempIndex < FinalSteps.Rows.Count; TempIndex++) {
                            DataRow newRow								=	StageSteps.NewRow();
                            newRow["Name"]						        =	FinalSteps.Rows[TempIndex]["Name"];
                            newRow["ArabicName"]                        =	FinalSteps.Rows[TempIndex]["ArabicName"];
							newRow["TaskName"]						    =	FinalTask.Rows[TaskIndex]["Name"];
                            newRow["TaskArabicName"]                    =	FinalTask.Rows[TaskIndex]["ArabicName"];
                    
                            StageSteps.Rows.Add(newRow);
                        }
					}
                }
				
				// As in the other phases, the asked question is written with the value from
				// QuestionValues row 0.
				QuestionsInformation.Columns.Add("Value");
                QuestionsInformation.Columns.Add("ArabicValue");
                QuestionsInformation.Rows[0]["Value"]				=	QuestionsValue.Rows[0]["Value"];
                QuestionsInformation.Rows[0]["ArabicValue"]			=	QuestionsValue.Rows[0]["ArabicValue"];
                ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, QuestionsInformation, "ThirdStageFirstQuestion");
				// Output order for this phase is ThirdStageFirstQuestion then
				// StepsOfThirdQuestions; there is no total-plans or total-tasks group here.
				ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, StageSteps, "StepsOfThirdQuestions");
            }
            // Whichever branch ran, the same Result document is returned; the ordering of its
            // groups is fixed by the branch that ran.
            return ResultOutput ;

        }

        /// <summary>
        /// Writes a table into the document as one element named NodeGroupName, holding one Item
        /// child per row. Each Item has one attribute per column, whose value is the cell's
        /// ToString; a DBNull cell becomes an empty attribute. Column names must be valid XML names
        /// or CreateAttribute throws. The same document instance is returned.
        /// </summary>
        private XmlDocument AddDataTableToXmlDocument(XmlDocument XmlDocumentObject, DataTable InformationDT, string NodeGroupName)
        {
            // The group element is created and attached to the root before its Items are added, so
            // it exists even when the table has no rows.
            XmlElement newXmlElementObject                              =   XmlDocumentObject.CreateElement(NodeGroupName);
            XmlDocumentObject.DocumentElement.AppendChild(newXmlElementObject);

            // Rows are written in table order; callers that build tables in a particular order,
            // such as the reversed plan list in WhyNotPlan, see that order preserved in the XML.
            for (int TableRowIndex = 0; TableRowIndex < InformationDT.Rows.Count; TableRowIndex++) {
                XmlElement tempNewXmlElementObject                      =   XmlDocumentObject.CreateElement("Item");

                for (int TableColIndex = 0; TableColIndex < InformationDT.Columns.Count; TableColIndex++) {
                    // Attribute names are taken from the DataTable columns, so whatever column
                    // names xml2Table or the caller created become the attribute names in the
                    // result.
                    XmlAttribute newXmlColumnAttributeObject            =   XmlDocumentObject.CreateAttribute(InformationDT.Columns[TableColIndex].ColumnName);
                    // Every value is stored as text; numbers such as RowIndex are written in the
                    // current culture's default string form.
                    newXmlColumnAttributeObject.Value                   =   InformationDT.Rows[TableRowIndex][TableColIndex].ToString();
                    tempNewXmlElementObject.Attributes.Append(newXmlColumnAttributeObject);
                }

                newXmlElementObject.AppendChild(tempNewXmlElementObject);
            }

            // The group is already a child of the root. XmlNode.AppendChild removes a node from
            // its current position before adding it, so this leaves a single group, still last.
            XmlDocumentObject.DocumentElement.AppendChild(newXmlElementObject);

            // Callers assign the return value back to ResultOutput, but it is the same object that
            // was passed in.
            return XmlDocumentObject ;
        }

        /// <summary>
        /// Explains why a chosen plan was not the working plan. The first stage answers are rebuilt
        /// into the working memory and the plans re-ranked. Perfect plans are compared with the
        /// recorded total plans; if the chosen plan is not perfect, the chosen plan's sponsor rows
        /// are checked against the answers to list unmet conditions. The chosen plan's 1-based
        /// position in the total plan list is always appended.
        /// </summary>
        public XmlDocument WhyNotPlan()
        {
            XmlDocument ResultOutput                                        =   new XmlDocument();
            ResultOutput.LoadXml("<Result/>");
            // This method reads the problem solver name from ProplemSolverName, spelled that way,
            // not from ProblemSolverEnName as How and WhyAsking do; the input for WhyNot questions
            // must carry this exact element.
            string TempPSName                                               =   _OperationData.DocumentElement.SelectSingleNode("ProplemSolverName").InnerText;
            string TempWorkPlan                                             =   _OperationData.DocumentElement.SelectSingleNode("WorkingPlan").InnerText;
            // ChoosedPlan is the plan the user asks about. Missing WorkingPlan or ChoosedPlan
            // elements throw here, since InnerText is read on the lookup result.
            string TempChoosePlan                                           =   _OperationData.DocumentElement.SelectSingleNode("ChoosedPlan").InnerText;
            // TotalPlans items are the recorded candidate plans. Their count is compared below
            // with the number of perfect plans after re-ranking.
            DataTable WorkingPlanItems                                      =   XMLHelper.xml2Table(_OperationData, "//TotalPlans/Item", "Name,ArabicName", "Name,ArabicName", null);
            DataTable UserAnswersItems                                      =   XMLHelper.xml2Table(_OperationData, "//FirstStageAnsweredQuestions/Item", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", null);
            // A brand-new working memory replaces the one on the routine design before the answers
            // are loaded into it, so ranking sees only the first stage answers.
            RoutineDesignObject.WMDocObj                                    =   new WMDoc();
            for (int UserAnswerIndex = 0; UserAnswerIndex < UserAnswersItems.Rows.Count; UserAnswerIndex++)
            {
                // Each answered first stage question becomes a slot with its recorded value; rows
                // whose slot comes back null are skipped.
                WMSlot TempWMSlot                                           =   RoutineDesignObject.WMDocObj.NewWMSlot(UserAnswersItems.Rows[UserAnswerIndex]["Concept"].ToString(), UserAnswersItems.Rows[UserAnswerIndex]["Prop"].ToString(), UserAnswersItems.Rows[UserAnswerIndex]["Type"].ToString(), "", "");
                if (TempWMSlot != null) TempWMSlot.SetValue(UserAnswersItems.Rows[UserAnswerIndex]["Value"].ToString(), UserAnswersItems.Rows[UserAnswerIndex]["ArabicValue"].ToString());
            }

            ArrayList PerfectResultsRP                                      =   new ArrayList();
            ProblemSolver ContainerPS                                       =   RoutineDesignObject.SelectProblemSolver(TempPSName);
            Special SpObj                                                   =   ContainerPS.GetSpecialList();
            // The ranking uses the answers just installed in WMDocObj; its Perfect entries are
            // what this method treats as plans the answers fully support.
            Plan[] PlanTable                                                =   SpObj.GetRankingPlanList();
            if (PlanTable != null)
            {
                for (int PlanIndex = 0; PlanIndex < PlanTable.Length; PlanIndex++)
                {
                    if (PlanTable[PlanIndex].Plan_Rank == "Perfect")
                    {
                        PerfectResultsRP.Add(PlanTable[PlanIndex]);
                    }
                }
            }
            // Only the counts are compared, not the names. With three total plans and three
            // perfect plans, the result is AllPerfect and no unmet conditions are computed. If
            // there are fewer total plans than perfect ones, neither branch below writes a
            // ResultType.
            if (WorkingPlanItems.Rows.Count == PerfectResultsRP.Count)
            {
                XmlElement TempResultType                               =   ResultOutput.CreateElement("ResultType");
                TempResultType.InnerText                                =   "AllPerfect";
                ResultOutput.DocumentElement.AppendChild(TempResultType);
            }
            else
            {
                // More total plans than perfect plans means at least one recorded plan did not
                // rank Perfect; those are collected and the chosen plan is checked against them.
                if (WorkingPlanItems.Rows.Count > PerfectResultsRP.Count)
                {
                    DataTable NotPerfectRankedPlans                     =   new DataTable();
                    NotPerfectRankedPlans.Columns.Add("Name");
                    NotPerfectRankedPlans.Columns.Add("ArabicName");
                    // The loop runs from the last total plan to the first, so NotPerfectPlans
                    // lists plans in reverse of their recorded order. For example, total plans P1,
                    // P2, P3 with only P2 perfect gives P3 then P1.
                    for (int WorkPlanIndex = (WorkingPlanItems.Rows.Count - 1); WorkPlanIndex > -1; WorkPlanIndex--)
                    {
                        bool IsPerfect                                  =   false;
                        // Names are compared with case-sensitive string equality; the loop does
                        // not stop early, which does not change the outcome since IsPerfect is
                        // only ever set to true.
                        for (int PerPlanIndex = 0; PerPlanIndex < PerfectResultsRP.Count; PerPlanIndex++)
                        {
                            if (((Plan)PerfectResultsRP[PerPlanIndex]).Plan_Name == WorkingPlanItems.Rows[WorkPlanIndex]["Name"].ToString())
                            {
                                IsPerfect                               =   true;
                            }
                        }
                        if (!IsPerfect)
                        {
                            DataRow newRow                              =   NotPerfectRankedPlans.NewRow();
                            newRow["Name"]                              =   WorkingPlanItems.Rows[WorkPlanIndex]["Name"];
                            newRow["ArabicName"]                        =   WorkingPlanItems.Rows[WorkPlanIndex]["ArabicName"];
                            
                            NotPerfectRankedPlans.Rows.Add(newRow);
                        }
                    }
                    // NotPerfectPlans is written before any ResultType element, so in this branch
                    // the group precedes the ResultType.
                    ResultOutput                                        =   AddDataTableToXmlDocument(ResultOutput, NotPerfectRankedPlans, "NotPerfectPlans");

                    // If the chosen plan ranked Perfect, it is not in NotPerfectRankedPlans and
                    // the result falls to the AllPerfect case below.
                    if (IfPlanExist(NotPerfectRankedPlans, TempChoosePlan))
                    {
                        XmlElement TempResultType2                      =   ResultOutput.CreateElement("ResultType");
                        TempResultType2.InnerText                       =   "NotAllPerfect";
                        ResultOutput.DocumentElement.AppendChild(TempResultType2);

                        // Each unmet condition becomes one row. The row carries the sponsor row
                        // index, the condition itself, its Arabic value, both prompts, and a
                        // Source that tells whether it came from a normal row ("Perfect") or a
                        // RoleOut row ("RoleOut").
                        DataTable NotMatchedColumns                     =   new DataTable();
                        NotMatchedColumns.Columns.Add("RowIndex");
                        NotMatchedColumns.Columns.Add("Concept");
                        NotMatchedColumns.Columns.Add("Property");
                        NotMatchedColumns.Columns.Add("Operator");
                        NotMatchedColumns.Columns.Add("Value");
                        NotMatchedColumns.Columns.Add("ArabicValue");
                        NotMatchedColumns.Columns.Add("ArabicPrompt");
                        NotMatchedColumns.Columns.Add("EnglishPrompt");
                        NotMatchedColumns.Columns.Add("Source");
                        // The chosen plan is re-found by problem solver and plan name. If it is
                        // not found, NotMatchedColumns is still written, but empty.
                        Plan ChoosedPlanObj                             =   (Plan)RoutineDesignObject.SelectSingleNode("//PS[@Name=" + XPathLiteral(TempPSName) + "]/Special/PlanList/Plan[@Name=" + XPathLiteral(TempChoosePlan) + "]");
                        if (ChoosedPlanObj != null)
                        {
                            // The sponsor of the plan holds the rows whose column conditions
                            // decide its rank; each null along the chain Sponsor, Rows, Row,
                            // Columns silently skips that part.
                            Sponsor SponObj                             =   RoutineDesignObject.SelectSponsor(ChoosedPlanObj);
                            if (SponObj != null)
                            {
                                // RowIndex counts child nodes of Rows, and SelectRow is asked for
                                // each index; the index written to the output is this position.
                                Rows TheRows                            =   RoutineDesignObject.SelectRows(SponObj);
                                if (TheRows != null)
                                {
                                    // RowIndex is the position among all child nodes of Rows, so
                                    // it is the value a caller sees in the RowIndex attribute.
                                    for (int RowIndex = 0; RowIndex < TheRows.ChildNodes.Count; RowIndex++)
                                    {
                                        Row TheRow                      =   RoutineDesignObject.SelectRow(TheRows, RowIndex);
                                        if (TheRow != null)
                                        {
                                            // The comparison lowercases both sides, so "RoleOut",
                                            // "roleout" and "ROLEOUT" all take the RoleOut branch
                                            // below; any other result, including an empty one, is
                                            // handled here as a normal row.
                                            if (TheRow.RowResult.ToLower() != "RoleOut".ToLower())
                                            {
                                                Columns WantedColumns   =   RoutineDesignObject.SelectColumns(TheRow);
                                                if (WantedColumns != null)
                                                {
                                                    DataTable ColInfo   =   RoutineDesignObject.ReturnColumns(WantedColumns);
                                                    // For a normal row, each column condition is checked
                                                    // in turn against every recorded answer; the first
                                                    // column no answer satisfies is reported and the row
                                                    // is left at that point.
                                                    for (int ColIndex = 0; ColIndex < ColInfo.Rows.Count; ColIndex++)
                                                    {
                                                        bool Found      =   false;
                                                        for (int UAIndex = 0; UAIndex < UserAnswersItems.Rows.Count; UAIndex++)
                                                        {
                                                            // Operator, concept, property and value are all
                                                            // trimmed before comparison. A column whose operator
                                                            // is not "=", "!=" or "?" can never be found, so it
                                                            // is always reported as unmet.
                                                            if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                                            {
                                                                if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == UserAnswersItems.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == UserAnswersItems.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == UserAnswersItems.Rows[UAIndex]["Value"].ToString().Trim())
                                                                {
                                                                    Found   =   true;
                                                                    break;
                                                                }
                                                            }
                                                            else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                                            {
                                                                if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == UserAnswersItems.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == UserAnswersItems.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != UserAnswersItems.Rows[UAIndex]["Value"].ToString().Trim())
                                                                {
                                                                    Found   =   true;
                                                                    break;
                                                                }
                                                            }
                                                            else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                                            {
                                                                // The "?" operator only needs an answer for the same
                                                                // concept and property, whatever its value. For
                                                                // example, a column Door.Width ? is satisfied by any
                                                                // recorded Door.Width answer.
                                                                if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == UserAnswersItems.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == UserAnswersItems.Rows[UAIndex]["Prop"].ToString().Trim())
                                                                {
                                                                    Found   =   true;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        // Found stays false only if no answer satisfies the
                                                        // column. With columns A.x = 1 and B.y = 2 and
                                                        // answers A.x = 1 and B.y = 3, the first column is
                                                        // found and B.y = 2 is reported.
                                                        if (!Found)
                                                        {
                                                            DataRow NewRow = NotMatchedColumns.NewRow();
                                                            NewRow["RowIndex"] = RowIndex;
                                                            NewRow["Concept"] = ColInfo.Rows[ColIndex]["Cpt"];
                                                            NewRow["Property"] = ColInfo.Rows[ColIndex]["Prop"];
                                                            NewRow["Operator"] = ColInfo.Rows[ColIndex]["Operator"];
                                                            NewRow["Value"] = ColInfo.Rows[ColIndex]["Value"];
                                                            // GetProperty is called for each type test. If the
                                                            // ontology has no such property and GetProperty
                                                            // returns null, reading Type throws.
                                                            if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalMultiValue)
                                                            {
                                                                // For nominal properties the English value is
                                                                // translated through the property's own Arabic value
                                                                // mapping.
                                                                NewRow["ArabicValue"] = RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).GetValueInAr(ColInfo.Rows[ColIndex]["Value"].ToString());
                                                            }
                                                            else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.StringValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.IntegerValue)
                                                            {
                                                                NewRow["ArabicValue"] = ColInfo.Rows[ColIndex]["Value"];
                                                            }
                                                            else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.BooleanValue)
                                                            {
                                                                // Boolean values are recognised only as the exact
                                                                // strings "Yes" and "No", each mapped to a fixed
                                                                // Arabic literal; any other spelling leaves
                                                                // ArabicValue unset.
                                                                if (ColInfo.Rows[ColIndex]["Value"].ToString() == "Yes")
                                                                {
                                                                    NewRow["ArabicValue"] = "نعم";
                                                                }
                                                                else if (ColInfo.Rows[ColIndex]["Value"].ToString() == "No")
                                                                {
                                                                    NewRow["ArabicValue"] = "لا";
                                                                }
                                                            }
                                                            // Prompts are taken from the ontology for the
                                                            // column's concept and property, not from the
                                                            // recorded answers, so they are present even when no
                                                            // answer exists for that property.
                                                            NewRow["EnglishPrompt"] = RoutineDesignObject.OnEd.GetPropertyPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                                            NewRow["ArabicPrompt"] = RoutineDesignObject.OnEd.GetPropertyArabicPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                                            // Source "Perfect" marks a condition from a normal
                                                            // row, as opposed to "RoleOut" for conditions from a
                                                            // RoleOut row.
                                                            NewRow["Source"] = "Perfect";
                                                            NotMatchedColumns.Rows.Add(NewRow);

                                                            // Only the first unmet column of a row is reported;
                                                            // later columns in the same row are not examined, so
                                                            // each normal row contributes at most one entry.
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // RoleOut rows are handled the other way round: the
                                                // whole row is listed when the answers meet it,
                                                // rather than reporting what they fail to meet.
                                                Columns WantedColumns   =   RoutineDesignObject.SelectColumns(TheRow);
                                                if (WantedColumns != null)
                                                {
                                                    DataTable ColInfo   =   RoutineDesignObject.ReturnColumns(WantedColumns);
                                                    // ThereisMatch ends each answer's scan as false if
                                                    // some column is satisfied by that answer. It ends
                                                    // as true if the last recognised column was not
                                                    // satisfied. CanAddRow starts true, so a row is
                                                    // listed when there are no answers at all.
                                                    bool ThereisMatch   =   false;
                                                    bool CanAddRow      =   true;
                                                    // The outer loop goes over answers and stops at the
                                                    // first answer that satisfies any column of the row.
                                                    // If every answer satisfies none of the columns,
                                                    // CanAddRow ends false and the row is skipped.
                                                    for (int UAIndex = 0; UAIndex < UserAnswersItems.Rows.Count; UAIndex++)
                                                    {
                                                        for (int ColIndex = 0; ColIndex < ColInfo.Rows.Count; ColIndex++)
                                                        {
                                                            if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                                            {
                                                                // The test is the negation of the normal-row "="
                                                                // test: ThereisMatch becomes true when this answer
                                                                // does not satisfy the column, and the first column
                                                                // it does satisfy ends the scan with false.
                                                                if ((ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() != UserAnswersItems.Rows[UAIndex]["Concept"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() != UserAnswersItems.Rows[UAIndex]["Prop"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != UserAnswersItems.Rows[UAIndex]["Value"].ToString().Trim()))
                                                                {
                                                                    ThereisMatch    =   true;
                                                                }
                                                                else
                                                                {
                                                                    ThereisMatch    =   false;
                                                                    break;
                                                                }
                                                            }
                                                            else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                                            {
                                                                if ((ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() != UserAnswersItems.Rows[UAIndex]["Concept"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() != UserAnswersItems.Rows[UAIndex]["Prop"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == UserAnswersItems.Rows[UAIndex]["Value"].ToString().Trim()))
                                                                {
                                                                    ThereisMatch    =   true;
                                                                }
                                                                else
                                                                {
                                                                    ThereisMatch    =   false;
                                                                    break;
                                                                }
                                                            }
                                                            else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                                            {
                                                                if ((ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() != UserAnswersItems.Rows[UAIndex]["Concept"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() != UserAnswersItems.Rows[UAIndex]["Prop"].ToString().Trim()))
                                                                {
                                                                    ThereisMatch    =   true;
                                                                }
                                                                else
                                                                {
                                                                    ThereisMatch    =   false;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        // For example, a RoleOut row with column A.x = 1: an
                                                        // answer A.x = 1 ends the scan false, so CanAddRow
                                                        // becomes true and the loop stops. With only A.x = 2
                                                        // answered, ThereisMatch stays true and CanAddRow
                                                        // ends false.
                                                        if (ThereisMatch)
                                                        {
                                                            CanAddRow   =   false;
                                                        }
                                                        else
                                                        {
                                                            CanAddRow   =   true;
                                                            break;
                                                        }
                                                    }
                                                    // Unlike normal rows, all columns of a qualifying
                                                    // RoleOut row are listed, one entry each, with the
                                                    // same RowIndex.
                                                    if (CanAddRow)
                                                    {
                                                        for (int ColIndex = 0; ColIndex < ColInfo.Rows.Count; ColIndex++)
                                                        {
                                                            DataRow NewRow                      =   NotMatchedColumns.NewRow();
                                                            NewRow["RowIndex"]                  =   RowIndex;
                                                            NewRow["Concept"] 	                =   ColInfo.Rows[ColIndex]["Cpt"];
                                                            NewRow["Property"] 	                =   ColInfo.Rows[ColIndex]["Prop"];
                                                            NewRow["Operator"] 	                =   ColInfo.Rows[ColIndex]["Operator"];
                                                            NewRow["Value"]                     =   ColInfo.Rows[ColIndex]["Value"];
                                                            if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalMultiValue)
                                                            {
                                                                NewRow["ArabicValue"]           =   RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).GetValueInAr(ColInfo.Rows[ColIndex]["Value"].ToString());
                                                            }
                                                            else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.StringValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.IntegerValue)
                                                            {
                                                                NewRow["ArabicValue"]           =   ColInfo.Rows[ColIndex]["Value"];
                                                            }
                                                            else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.BooleanValue)                                                            
                                                            {
                                                                if (ColInfo.Rows[ColIndex]["Value"].ToString() == "Yes")
                                                                {
                                                                    NewRow["ArabicValue"]       =   "نعم";
                                                                }
                                                                else if (ColInfo.Rows[ColIndex]["Value"].ToString() == "No")
                                                                {
                                                                    NewRow["ArabicValue"]       =   "لا";
                                                                }
                                                            }
                                                            NewRow["EnglishPrompt"]             =   RoutineDesignObject.OnEd.GetPropertyPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                                            NewRow["ArabicPrompt"]              =   RoutineDesignObject.OnEd.GetPropertyArabicPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                                            // These entries are tagged RoleOut so a client can
                                                            // tell them apart from unmet conditions of normal
                                                            // rows.
                                                            NewRow["Source"]                    =   "RoleOut";
                                                            NotMatchedColumns.Rows.Add(NewRow);
                                                        }                                                        
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        // NotMatchedColumns and the first stage answers are written after the
                        // NotAllPerfect ResultType, so this branch's order is NotPerfectPlans,
                        // ResultType, NotMatchedColumns, QuestionsFirstStage.
                        ResultOutput                                =   AddDataTableToXmlDocument(ResultOutput, NotMatchedColumns, "NotMatchedColumns");
                        ResultOutput                                =   AddDataTableToXmlDocument(ResultOutput, UserAnswersItems, "QuestionsFirstStage");                        
                    }
                    else
                    {
                        // The chosen plan ranked Perfect even though other plans did not, so this
                        // outcome also reports AllPerfect, after NotPerfectPlans.
                        XmlElement TempResultType                   =   ResultOutput.CreateElement("ResultType");
                        TempResultType.InnerText                    =   "AllPerfect";
                        ResultOutput.DocumentElement.AppendChild(TempResultType);
                    }
                }

            }
            // -1 is kept when the chosen plan is not among the total plans, and is written as the
            // text "-1".
            int TempIndex = -1;
            for (int PlanIndex = 0; PlanIndex < WorkingPlanItems.Rows.Count; PlanIndex++)
            {
                // Matching is case-sensitive and the loop does not stop, so if a name appears
                // twice the later position wins. For plans P1, P2, P3 and a choice of P2, the
                // number written is 2.
                if (WorkingPlanItems.Rows[PlanIndex]["Name"].ToString() == TempChoosePlan)
                    TempIndex = PlanIndex + 1;
            }
            // WorkingPlanNumber is written for every outcome, as the last child of Result.
            XmlElement TempWorkingPlanNumber     =    ResultOutput.CreateElement("WorkingPlanNumber");
            TempWorkingPlanNumber.InnerText      =    TempIndex.ToString();
            ResultOutput.DocumentElement.AppendChild(TempWorkingPlanNumber);

            return ResultOutput ;
        }

        /// <summary>
        /// Explains why a chosen task was not the working task. If the task belongs to another
        /// plan, the method reports that and lists every plan containing a task of that name.
        /// Otherwise it rebuilds the first and second stage answers into working memory and checks
        /// the task's sponsor rows against both answer sets. The same normal and RoleOut rules as
        /// WhyNotPlan are applied.
        /// </summary>
        public XmlDocument WhyNotTask()
        {
            XmlDocument ResultOutput                                        =   new XmlDocument();
            ResultOutput.LoadXml("<Result/>");
            // Like WhyNotPlan, this reads ProplemSolverName; the task question also needs
            // WorkingPlan, ChoosedTaskPlan and ChoosedTask, and a missing one throws here.
            string TempPSName                                               =   _OperationData.DocumentElement.SelectSingleNode("ProplemSolverName").InnerText;
            string TempWorkPlan                                             =   _OperationData.DocumentElement.SelectSingleNode("WorkingPlan").InnerText;
            string TempChoosedTaskPlan                                      =   _OperationData.DocumentElement.SelectSingleNode("ChoosedTaskPlan").InnerText;
            string TempChoosedTask                                          =   _OperationData.DocumentElement.SelectSingleNode("ChoosedTask").InnerText;
            // Plan names are compared with case-sensitive string inequality. A plan named "Main"
            // and a plan named "main" count as different plans here.
            if (TempWorkPlan != TempChoosedTaskPlan)
            {
                XmlElement TempResultType                                   =   ResultOutput.CreateElement("ResultType");
                TempResultType.InnerText                                    =   "NotSamePlan";
                ResultOutput.DocumentElement.AppendChild(TempResultType);

                XmlElement ChoosedTaskElement                               =   ResultOutput.CreateElement("ChoosedTask");
                ChoosedTaskElement.InnerText                                =   TempChoosedTask;
                ResultOutput.DocumentElement.AppendChild(ChoosedTaskElement);
              
                // The predicate keeps every plan of this problem solver that has a Task child with
                // the chosen name, so the list can include the working plan too.
                XmlNodeList PlanNodes                                       =   RoutineDesignObject.SelectNodes("//PS[@Name=" + XPathLiteral(TempPSName) + "]/Special/PlanList/Plan[(Task[@Name=" + XPathLiteral(TempChoosedTask) + "])]");
                DataTable PlanNameTable                                     =   new DataTable();
                PlanNameTable.Columns.Add("Name");
                PlanNameTable.Columns.Add("ArabicName");

                foreach (XmlNode tempNode in PlanNodes)
                {
                        DataRow TempRow                                     =   PlanNameTable.NewRow();
                        // Each plan node must carry both Name and ArabicName attributes; a missing
                        // attribute makes the indexer return null and reading Value throws.
                        TempRow["Name"]                                     =   tempNode.Attributes["Name"].Value;
                        TempRow["ArabicName"]                               =   tempNode.Attributes["ArabicName"].Value;
                        PlanNameTable.Rows.Add(TempRow);
                }
                ResultOutput                                                =   AddDataTableToXmlDocument(ResultOutput, PlanNameTable, "PlansTable");
                // This branch returns early with ResultType, ChoosedTask and PlansTable; no
                // working memory is touched.
                return ResultOutput;
            }
            else
            {
                // In the same-plan branch ChoosedTask is written first, then ResultType, the
                // reverse of the order in the other branch.
                XmlElement ChoosedTaskElement                               =   ResultOutput.CreateElement("ChoosedTask");
                ChoosedTaskElement.InnerText                                =   TempChoosedTask;
                ResultOutput.DocumentElement.AppendChild(ChoosedTaskElement);
              
                // First and second stage answers are read separately because the checks below scan
                // each set in turn and both are written to the output as separate groups.
                DataTable FirstState                                        =   XMLHelper.xml2Table(_OperationData, "//FirstStageAnsweredQuestions/Item", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", null);
                DataTable SecState                                          =   XMLHelper.xml2Table(_OperationData, "//SecondStageAnsweredQuestions/Item", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", null);
                // The working memory is replaced and filled with both stages' answers. Nothing in
                // this method ranks plans or tasks afterwards, but the installed memory stays on
                // the routine design.
                RoutineDesignObject.WMDocObj                                =   new WMDoc();
                for (int FSIndex = 0; FSIndex < FirstState.Rows.Count; FSIndex++)
                {
                    WMSlot TempWMSlot                                       =   RoutineDesignObject.WMDocObj.NewWMSlot(FirstState.Rows[FSIndex]["Concept"].ToString(), FirstState.Rows[FSIndex]["Prop"].ToString(), FirstState.Rows[FSIndex]["Type"].ToString(), "", "");
                    if (TempWMSlot != null) TempWMSlot.SetValue(FirstState.Rows[FSIndex]["Value"].ToString(), FirstState.Rows[FSIndex]["ArabicValue"].ToString());
                }
                for (int SSIndex = 0; SSIndex < SecState.Rows.Count; SSIndex++)
                {
                    WMSlot TempWMSlot                                       =   RoutineDesignObject.WMDocObj.NewWMSlot(SecState.Rows[SSIndex]["Concept"].ToString(), SecState.Rows[SSIndex]["Prop"].ToString(), SecState.Rows[SSIndex]["Type"].ToString(), "", "");
                    if (TempWMSlot != null) TempWMSlot.SetValue(SecState.Rows[SSIndex]["Value"].ToString(), SecState.Rows[SSIndex]["ArabicValue"].ToString());
                }

                // SamePlan means the chosen task lies in the working plan, so the explanation
                // turns to the task's own sponsor conditions.
                XmlElement TempResultType                                   =   ResultOutput.CreateElement("ResultType");
                TempResultType.InnerText                                    =   "SamePlan";
                ResultOutput.DocumentElement.AppendChild(TempResultType);

                DataTable NotMatchedColumns                                 =   new DataTable();
                NotMatchedColumns.Columns.Add("RowIndex");
                NotMatchedColumns.Columns.Add("Concept");
                NotMatchedColumns.Columns.Add("Property");
                NotMatchedColumns.Columns.Add("Operator");
                NotMatchedColumns.Columns.Add("Value");
                NotMatchedColumns.Columns.Add("ArabicValue");
                NotMatchedColumns.Columns.Add("ArabicPrompt");
                NotMatchedColumns.Columns.Add("EnglishPrompt");
                NotMatchedColumns.Columns.Add("Source");
                // The plan is found under the name from ChoosedTaskPlan, which equals WorkingPlan
                // in this branch.
                Plan ChoosedPlanObj                                         =   (Plan)RoutineDesignObject.SelectSingleNode("//PS[@Name=" + XPathLiteral(TempPSName) + "]/Special/PlanList/Plan[@Name=" + XPathLiteral(TempChoosedTaskPlan) + "]");
                if (ChoosedPlanObj != null)
                {
                    // SelectTask looks the chosen task up inside that plan; each null along the
                    // Task, Sponsor, Rows, Row and Columns chain leaves NotMatchedColumns empty
                    // for that part.
                    Task TheTask                                            =   RoutineDesignObject.SelectTask(ChoosedPlanObj, TempChoosedTask);
                    if (TheTask != null)
                    {
                        Sponsor SponObj                                     =   RoutineDesignObject.SelectSponsor(TheTask);
                        if (SponObj != null)
                        {
                            Rows TheRows                                    =   RoutineDesignObject.SelectRows(SponObj);
                            if (TheRows != null)
                            {
                                // RowIndex is the position among the child nodes of the task
                                // sponsor's Rows and is written as-is in the output.
                                for (int RowIndex = 0; RowIndex < TheRows.ChildNodes.Count; RowIndex++)
                                {
                                    Row TheRow                              =   RoutineDesignObject.SelectRow(TheRows, RowIndex);
                                    if (TheRow != null)
                                    {
                                        // Rows whose result is RoleOut, compared
                                        // case-insensitively, are handled in the else branch;
                                        // every other row is checked for unmet conditions.
                                        if (TheRow.RowResult.ToLower() != "RoleOut".ToLower())
                                        {
                                            Columns WantedColumns           =   RoutineDesignObject.SelectColumns(TheRow);
                                            if (WantedColumns != null)
                                            {
                                                DataTable ColInfo           =   RoutineDesignObject.ReturnColumns(WantedColumns);
                                                for (int ColIndex = 0; ColIndex < ColInfo.Rows.Count; ColIndex++)
                                                {
                                                    bool Found              =   false;
                                                    // A column counts as met if either the first stage
                                                    // or the second stage answers satisfy it, using the
                                                    // same "=", "!=" and "?" tests as WhyNotPlan.
                                                    for (int UAIndex = 0; UAIndex < FirstState.Rows.Count; UAIndex++)
                                                    {
                                                        if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                                        {
                                                            if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == FirstState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == FirstState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == FirstState.Rows[UAIndex]["Value"].ToString().Trim())
                                                            {
                                                                Found       = true;
                                                                break;
                                                            }
                                                        }
                                                        else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                                        {
                                                            if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == FirstState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == FirstState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != FirstState.Rows[UAIndex]["Value"].ToString().Trim())
                                                            {
                                                                Found       =   true;
                                                                break;
                                                            }
                                                        }
                                                        else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                                        {
                                                            if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == FirstState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == FirstState.Rows[UAIndex]["Prop"].ToString().Trim())
                                                            {
                                                                Found       =   true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    // The second stage scan runs even when the first
                                                    // stage already found the column; since it can only
                                                    // set Found to true, the outcome is the same as
                                                    // stopping early.
                                                    for (int UAIndex = 0; UAIndex < SecState.Rows.Count; UAIndex++)
                                                    {
                                                        if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                                        {
                                                            if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == SecState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == SecState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == SecState.Rows[UAIndex]["Value"].ToString().Trim())
                                                            {
                                                                Found       =   true;
                                                                break;
                                                            }
                                                        }
                                                        else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                                        {
                                                            if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == SecState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == SecState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != SecState.Rows[UAIndex]["Value"].ToString().Trim())
                                                            {
                                                                Found       =   true;
                                                                break;
                                                            }
                                                        }
                                                        else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                                        {
                                                            if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == SecState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == SecState.Rows[UAIndex]["Prop"].ToString().Trim())
                                                            {
                                                                Found       =   true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    // As in WhyNotPlan, only the first unmet column of a
                                                    // normal row is reported, with Source "Perfect".
                                                    if (!Found)
                                                    {
                                                        DataRow NewRow      =   NotMatchedColumns.NewRow();
                                                        NewRow["RowIndex"]  =   RowIndex;
                                                        NewRow["Concept"] 	=   ColInfo.Rows[ColIndex]["Cpt"];
                                                        NewRow["Property"] 	=   ColInfo.Rows[ColIndex]["Prop"];
                                                        NewRow["Operator"] 	=   ColInfo.Rows[ColIndex]["Operator"];
                                                        NewRow["Value"]     =   ColInfo.Rows[ColIndex]["Value"];
                                                        if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalMultiValue)
                                                        {
                                                            NewRow["ArabicValue"] = RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).GetValueInAr(ColInfo.Rows[ColIndex]["Value"].ToString());
                                                        }
                                                        else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.StringValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.IntegerValue)
                                                        {
                                                            NewRow["ArabicValue"] = ColInfo.Rows[ColIndex]["Value"];
                                                        }
                                                        else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.BooleanValue)
                                                        {
                                                            if (ColInfo.Rows[ColIndex]["Value"].ToString() == "Yes")
                                                            {
                                                                NewRow["ArabicValue"] = "نعم";
                                                            }
                                                            else if (ColInfo.Rows[ColIndex]["Value"].ToString() == "No")
                                                            {
                                                                NewRow["ArabicValue"] = "لا";
                                                            }
                                                        }
                                                        NewRow["EnglishPrompt"]  =   RoutineDesignObject.OnEd.GetPropertyPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                                        NewRow["ArabicPrompt"]  =   RoutineDesignObject.OnEd.GetPropertyArabicPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                                        NewRow["Source"]        =    "Perfect";
                                                        NotMatchedColumns.Rows.Add(NewRow);

                                                        // The break ends the column loop, so a row
                                                        // contributes at most one unmet condition.
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            Columns WantedColumns = RoutineDesignObject.SelectColumns(TheRow);
                                            if (WantedColumns != null)
                                            {
                                                DataTable ColInfo = RoutineDesignObject.ReturnColumns(WantedColumns);
                                                bool ThereisMatch = false;
                                                bool CanAddRow = true;
                                                // The first stage answers are scanned with the
                                                // RoleOut rule from WhyNotPlan: CanAddRow becomes
                                                // true, and the scan stops, at the first answer that
                                                // satisfies some column of the row.
                                                for (int UAIndex = 0; UAIndex < FirstState.Rows.Count; UAIndex++)
                                                {
                                                    for (int ColIndex = 0; ColIndex < ColInfo.Rows.Count; ColIndex++)
                                                    {
                                                        if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                                        {
                                                            if ((ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() != FirstState.Rows[UAIndex]["Concept"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() != FirstState.Rows[UAIndex]["Prop"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != FirstState.Rows[UAIndex]["Value"].ToString().Trim()))
                                                            {
                                                                ThereisMatch = true;
                                                            }
                                                            else
                                                            {
                                                                ThereisMatch = false;
                                                                break;
                                                            }
                                                        }
                                                        else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                                        {
                                                            if ((ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() != FirstState.Rows[UAIndex]["Concept"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() != FirstState.Rows[UAIndex]["Prop"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == FirstState.Rows[UAIndex]["Value"].ToString().Trim()))
                                                            {
                                                                ThereisMatch = true;
                                                            }
                                                            else
                                                            {
                                                                ThereisMatch = false;
                                                                break;
                                                            }
                                                        }
                                                        else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                                        {
                                                            if ((ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() != FirstState.Rows[UAIndex]["Concept"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() != FirstState.Rows[UAIndex]["Prop"].ToString().Trim()))
                                                            {
                                                                ThereisMatch = true;
                                                            }
                                                            else
                                                            {
                                                                ThereisMatch = false;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    if (ThereisMatch)
                                                    {
                                                        CanAddRow = false;
                                                    }
                                                    else
                                                    {
                                                        CanAddRow = true;
                                                        break;
                                                    }
                                                }
                                                // The second stage scan only runs while the row has
                                                // not yet qualified, or when there were no first
                                                // stage answers. In the latter case CanAddRow is
                                                // still its initial true, so this clause is what
                                                // lets second stage answers decide. For example,
                                                // with no first stage answers and no second stage
                                                // answer meeting a column, CanAddRow ends false.
                                                for (int UAIndex = 0; UAIndex < SecState.Rows.Count && (!CanAddRow || FirstState.Rows.Count == 0); UAIndex++)
                                                {
                                                    for (int ColIndex = 0; ColIndex < ColInfo.Rows.Count; ColIndex++)
                                                    {
                                                        if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                                        {
                                                            if ((ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() != SecState.Rows[UAIndex]["Concept"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() != SecState.Rows[UAIndex]["Prop"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != SecState.Rows[UAIndex]["Value"].ToString().Trim()))
                                                            {
                                                                ThereisMatch = true;
                                                            }
                                                            else
                                                            {
                                                                ThereisMatch = false;
                                                                break;
                                                            }
                                                        }
                                                        else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                                        {
                                                            if ((ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() != SecState.Rows[UAIndex]["Concept"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() != SecState.Rows[UAIndex]["Prop"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == SecState.Rows[UAIndex]["Value"].ToString().Trim()))
                                                            {
                                                                ThereisMatch = true;
                                                            }
                                                            else
                                                            {
                                                                ThereisMatch = false;
                                                                break;
                                                            }
                                                        }
                                                        else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                                        {
                                                            if ((ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() != SecState.Rows[UAIndex]["Concept"].ToString().Trim()) || (ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() != SecState.Rows[UAIndex]["Prop"].ToString().Trim()))
                                                            {
                                                                ThereisMatch = true;
                                                            }
                                                            else
                                                            {
                                                                ThereisMatch = false;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    if (ThereisMatch)
                                                    {
                                                        CanAddRow = false;
                                                    }
                                                    else
                                                    {
                                                        CanAddRow = true;
                                                        break;
                                                    }
                                                }
                                                // A qualifying RoleOut row lists all of its columns,
                                                // each with Source "RoleOut".
                                                if (CanAddRow)
                                                {
                                                    for (int ColIndex = 0; ColIndex < ColInfo.Rows.Count; ColIndex++)
                                                    {
                                                        DataRow NewRow = NotMatchedColumns.NewRow();
                                                        NewRow["RowIndex"] = RowIndex;
                                                        NewRow["Concept"] = ColInfo.Rows[ColIndex]["Cpt"];
                                                        NewRow["Property"] = ColInfo.Rows[ColIndex]["Prop"];
                                                        NewRow["Operator"] = ColInfo.Rows[ColIndex]["Operator"];
                                                        NewRow["Value"]    = ColInfo.Rows[ColIndex]["Value"];
                                                        if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalMultiValue)
                                                        {
                                                            NewRow["ArabicValue"] = RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).GetValueInAr(ColInfo.Rows[ColIndex]["Value"].ToString());
                                                        }
                                                        else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.StringValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.IntegerValue)
                                                        {
                                                            NewRow["ArabicValue"] = ColInfo.Rows[ColIndex]["Value"];
                                                        }
                                                        else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.BooleanValue)
                                                        {
                                                            if (ColInfo.Rows[ColIndex]["Value"].ToString() == "Yes")
                                                            {
                                                                NewRow["ArabicValue"] = "نعم";
                                                            }
                                                            else if (ColInfo.Rows[ColIndex]["Value"].ToString() == "No")
                                                            {
                                                                NewRow["ArabicValue"] = "لا";
                                                            }
                                                        }
                                                        NewRow["EnglishPrompt"] =   RoutineDesignObject.OnEd.GetPropertyPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                                        NewRow["ArabicPrompt"] =   RoutineDesignObject.OnEd.GetPropertyArabicPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                                        NewRow["Source"]        =   "RoleOut";
                                                        NotMatchedColumns.Rows.Add(NewRow);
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
                // The same-plan output order is ChoosedTask, ResultType, NotMatchedColumns,
                // QuestionsFirstStage, QuestionsSecoundStage, with the last name written exactly
                // as it stands here.
                ResultOutput                                                =   AddDataTableToXmlDocument(ResultOutput, NotMatchedColumns, "NotMatchedColumns");
                ResultOutput                                                =   AddDataTableToXmlDocument(ResultOutput, FirstState, "QuestionsFirstStage");
                ResultOutput                                                =   AddDataTableToXmlDocument(ResultOutput, SecState, "QuestionsSecoundStage");
                return ResultOutput;
            }
        }

        /// <summary>
        /// Explains a step's value against a value the user chose. It first looks for a row of the
        /// step whose result equals that value. If no row has it, the method lists every plan, task
        /// and step in the problem solver that can produce it. If one does, the method compares the
        /// given row index with the found row's index and reports the found row's conditions unmet
        /// by the three stages' answers.
        /// </summary>
        public XmlDocument WhyNotStep()
        {
            XmlDocument ResultOutput = new XmlDocument();
            ResultOutput.LoadXml("<Result/>");
            string TempPSName                                               =   _OperationData.DocumentElement.SelectSingleNode("ProplemSolverName").InnerText;
            string TempPlanName                                             =   _OperationData.DocumentElement.SelectSingleNode("PlanName").InnerText;
            string TempTaskName                                             =   _OperationData.DocumentElement.SelectSingleNode("TaskName").InnerText;
            string TempStepName                                             =   _OperationData.DocumentElement.SelectSingleNode("StepName").InnerText;
            string TempStepValue                                            =   _OperationData.DocumentElement.SelectSingleNode("StepValue").InnerText;
            // RowIndex arrives as text and is parsed with int.Parse further down; a value that is
            // not an integer throws FormatException at that point, but only when the chosen value
            // exists.
            string TempRowIndex                                             =   _OperationData.DocumentElement.SelectSingleNode("RowIndex").InnerText;
            string TempChoosedValue                                         =   _OperationData.DocumentElement.SelectSingleNode("ChoosedValue").InnerText;
            bool Exist                                                      =   false;
            // -1 means no row has been visited; after the loop below it holds the 0-based position
            // of the matching row, or of the last row visited when none matched.
            int RowIndex                                                    =   -1;
            // The step is addressed by the full path problem solver, plan, task and step name. If
            // any name is wrong, TheStep is null, no row is searched, Exist stays false and the
            // method takes the ValueNotExist path.
            Step TheStep                                                    =   (Step)RoutineDesignObject.SelectSingleNode("//PS[@Name=" + XPathLiteral(TempPSName) + "]/Special/PlanList/Plan[@Name=" + XPathLiteral(TempPlanName) + "]/Task[@Name=" + XPathLiteral(TempTaskName) + "]/StepList/Step[@Name=" + XPathLiteral(TempStepName) + "]");
            if (TheStep != null) 
            {
                // The path is relative to the step, so it returns this step's rows in document
                // order, which is the order RowIndex counts.
                XmlNodeList RowList                                         =   TheStep.SelectNodes("EvalAgent/Rows/Row");
                foreach (XmlNode tempNode in RowList)
                {
                    RowIndex                                               +=   1;
                    Row tempRow                                             =   (Row)tempNode;
                    if (tempRow != null)
                    {
                        // The row result is compared with exact, case-sensitive equality, unlike
                        // the case-insensitive RoleOut test in the other methods. The first
                        // matching row ends the search; for rows R0, R1, R2 where R1 matches,
                        // RowIndex ends as 1.
                        if (tempRow.RowResult == TempChoosedValue)
                        {
                            Exist                                           =   true;
                            break;
                        }
                    }
                }
            }
            // When no row of the step yields the chosen value, the answer shows where that value
            // can be produced instead.
            if (!Exist)
            {
                XmlElement TempResultType                                   =   ResultOutput.CreateElement("ResultType");
                TempResultType.InnerText                                    =   "ValueNotExist";
                ResultOutput.DocumentElement.AppendChild(TempResultType);
                // This path scans every plan, task and step of the problem solver for rows whose
                // Result attribute equals the chosen value, so a match may also come from the
                // asked step in another plan.
                XmlNodeList RowList                                         =   RoutineDesignObject.SelectNodes("//PS[@Name=" + XPathLiteral(TempPSName) + "]/Special/PlanList/Plan/Task/StepList/Step/EvalAgent/Rows/Row[@Result=" + XPathLiteral(TempChoosedValue) + "]");
                DataTable WantedPlans                                       =   new DataTable();
                WantedPlans.Columns.Add("PlanName");
                WantedPlans.Columns.Add("PlanArabicName");
                WantedPlans.Columns.Add("TaskName");
                WantedPlans.Columns.Add("TaskArabicName");
                WantedPlans.Columns.Add("StepName");
                WantedPlans.Columns.Add("StepArabicName");
                foreach (XmlNode tempNode in RowList)
                {
                    DataRow TempRow                                         =   WantedPlans.NewRow();
                    // The ancestor hops follow the shape of the query path: Row, Rows, EvalAgent,
                    // Step, StepList, Task, Plan. Six ParentNode steps from the Row reach the
                    // Plan, and the casts assume each node is of that routine design type.
                    TempRow["PlanName"]                                     =   ((Plan)tempNode.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode).Plan_Name;
                    TempRow["PlanArabicName"]                               =   ((Plan)tempNode.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode).Arabic_Name;
                    // Five hops from the Row reach the Task element above StepList.
                    TempRow["TaskName"]                                     =   ((Task)tempNode.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode).Task_Name;
                    TempRow["TaskArabicName"]                               =   ((Task)tempNode.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode).Arabic_Name;
                    // Three hops from the Row reach the Step above EvalAgent and Rows.
                    TempRow["StepName"]                                     =   ((Step)tempNode.ParentNode.ParentNode.ParentNode).StepName;
                    TempRow["StepArabicName"]                               =   ((Step)tempNode.ParentNode.ParentNode.ParentNode).Arabic_Name;
                    WantedPlans.Rows.Add(TempRow);
                }
                ResultOutput                                                =   AddDataTableToXmlDocument(ResultOutput, WantedPlans, "ValueTaskPlan");
            }
            else
            {


                // The three answer sets are loaded only as tables for comparison; this method does
                // not touch the working memory.
                DataTable FirstState                                        =   XMLHelper.xml2Table(_OperationData, "//FirstStageAnsweredQuestions/Item", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", null);
                DataTable SecondState                                       =   XMLHelper.xml2Table(_OperationData, "//SecondStageAnsweredQuestions/Item", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", null);
                DataTable ThirdState                                        =   XMLHelper.xml2Table(_OperationData, "//ThirdStageAnsweredQuestions/Item", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", "Concept,Prop,Type,Value,ArabicValue,ARPrompt,ENPrompt", null);
                DataTable NotMatchedColumns                                 =   new DataTable();
                NotMatchedColumns.Columns.Add("RowIndex");
                NotMatchedColumns.Columns.Add("Concept");
                NotMatchedColumns.Columns.Add("Property");
                NotMatchedColumns.Columns.Add("Operator");
                NotMatchedColumns.Columns.Add("Value");
                NotMatchedColumns.Columns.Add("ArabicValue");
                NotMatchedColumns.Columns.Add("ArabicPrompt");
                NotMatchedColumns.Columns.Add("EnglishPrompt");
                NotMatchedColumns.Columns.Add("Source");

                // The given index is compared with the position of the matching row. With a
                // matching row at 2, a given index of 4 takes this branch, while 2 or less, such
                // as 1, takes the ValueExistNotMatch branch below.
                if (int.Parse(TempRowIndex) > RowIndex)
                {
                    // Exist can only be true when TheStep was found, so the step is present here;
                    // RowIndex is the matching row's position in the same node list.
                    Row tempRow                                             =   (Row)TheStep.SelectNodes("EvalAgent/Rows/Row")[RowIndex];
                    if (tempRow != null)
                    {
                        Columns WantedColumns                               =   RoutineDesignObject.SelectColumns(tempRow);
                        DataTable ColInfo                                   =   RoutineDesignObject.ReturnColumns(WantedColumns);
                        // The found row's columns are checked against all three stages in turn; a
                        // column is met if any stage's answers satisfy it under the "=", "!=" or
                        // "?" rules.
                        for (int ColIndex = 0; ColIndex < ColInfo.Rows.Count; ColIndex++)
                        {
                            bool Found                                      =   false;
                            for (int UAIndex = 0; UAIndex < FirstState.Rows.Count; UAIndex++)
                            {
                                if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == FirstState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == FirstState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == FirstState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == FirstState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == FirstState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != FirstState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == FirstState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == FirstState.Rows[UAIndex]["Prop"].ToString().Trim())
                                    {
                                        Found = true;
                                        break;
                                    }
                                }
                            }
                            for (int UAIndex = 0; UAIndex < SecondState.Rows.Count; UAIndex++)
                            {
                                if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == SecondState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == SecondState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == SecondState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == SecondState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == SecondState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != SecondState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == SecondState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == SecondState.Rows[UAIndex]["Prop"].ToString().Trim())
                                    {
                                        Found = true;
                                        break;
                                    }
                                }
                            }
                            for (int UAIndex = 0; UAIndex < ThirdState.Rows.Count; UAIndex++)
                            {
                                if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == ThirdState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == ThirdState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == ThirdState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == ThirdState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == ThirdState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != ThirdState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == ThirdState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == ThirdState.Rows[UAIndex]["Prop"].ToString().Trim())
                                    {
                                        Found = true;
                                        break;
                                    }
                                }
                            }
                            // The RowIndex written is that of the matching row, not the index
                            // supplied in the data.
                            if (!Found)
                            {
                                DataRow NewRow      =   NotMatchedColumns.NewRow();
                                NewRow["RowIndex"]  =   RowIndex;
                                NewRow["Concept"] 	=   ColInfo.Rows[ColIndex]["Cpt"];
                                NewRow["Property"] 	=   ColInfo.Rows[ColIndex]["Prop"];
                                NewRow["Operator"] 	=   ColInfo.Rows[ColIndex]["Operator"];
                                NewRow["Value"]     =   ColInfo.Rows[ColIndex]["Value"];
                                if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalMultiValue)
                                {
                                    NewRow["ArabicValue"] = RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).GetValueInAr(ColInfo.Rows[ColIndex]["Value"].ToString());
                                }
                                else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.StringValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.IntegerValue)
                                {
                                    NewRow["ArabicValue"] = ColInfo.Rows[ColIndex]["Value"];
                                }
                                else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.BooleanValue)
                                {
                                    if (ColInfo.Rows[ColIndex]["Value"].ToString() == "Yes")
                                    {
                                        NewRow["ArabicValue"] = "نعم";
                                    }
                                    else if (ColInfo.Rows[ColIndex]["Value"].ToString() == "No")
                                    {
                                        NewRow["ArabicValue"] = "لا";
                                    }
                                }
                                NewRow["EnglishPrompt"] =   RoutineDesignObject.OnEd.GetPropertyPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                NewRow["ArabicPrompt"] =   RoutineDesignObject.OnEd.GetPropertyArabicPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                NewRow["Source"]        =   "Perfect";
                                NotMatchedColumns.Rows.Add(NewRow);

                                // As elsewhere, only the first unmet column is reported, so
                                // NotMatchedColumns holds at most one row in this method.
                                break;
                            }
                        }
                        
                        // The ResultType depends on whether the matching row had an unmet
                        // condition: ValueExistAfterNotMatch if one was found,
                        // ValueExistAfterMatch if every column was met.
                        if (NotMatchedColumns.Rows.Count > 0)
                        {
                            XmlElement TempResultType                       =   ResultOutput.CreateElement("ResultType");
                            TempResultType.InnerText                        =   "ValueExistAfterNotMatch";
                            ResultOutput.DocumentElement.AppendChild(TempResultType);
                        }
                        else
                        {
                            XmlElement TempResultType                       =   ResultOutput.CreateElement("ResultType");
                            TempResultType.InnerText                        =   "ValueExistAfterMatch";
                            ResultOutput.DocumentElement.AppendChild(TempResultType);
                        }
                        // In this branch only the conditions are returned; the three answer groups
                        // are not written.
                        ResultOutput                                        =   AddDataTableToXmlDocument(ResultOutput, NotMatchedColumns, "NotMatchedColumns");
                    }
                }
                else
                {
                    // The ResultType is fixed to ValueExistNotMatch before the check, whatever the
                    // condition check then finds.
                    XmlElement TempResultType                               =   ResultOutput.CreateElement("ResultType");
                    TempResultType.InnerText                                =   "ValueExistNotMatch";
                    ResultOutput.DocumentElement.AppendChild(TempResultType);
                    // The same matching row is examined as in the other branch; the difference
                    // between branches lies only in the ResultType and in which groups are
                    // written.
                    Row tempRow                                             =   (Row)TheStep.SelectNodes("EvalAgent/Rows/Row")[RowIndex];
                    if (tempRow != null)
                    {
                        Columns WantedColumns                               =   RoutineDesignObject.SelectColumns(tempRow);
                        DataTable ColInfo                                   =   RoutineDesignObject.ReturnColumns(WantedColumns);
                        for (int ColIndex = 0; ColIndex < ColInfo.Rows.Count; ColIndex++)
                        {
                            bool Found                                      =   false;
                            for (int UAIndex = 0; UAIndex < FirstState.Rows.Count; UAIndex++)
                            {
                                if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == FirstState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == FirstState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == FirstState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == FirstState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == FirstState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != FirstState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == FirstState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == FirstState.Rows[UAIndex]["Prop"].ToString().Trim())
                                    {
                                        Found = true;
                                        break;
                                    }
                                }
                            }
                            for (int UAIndex = 0; UAIndex < SecondState.Rows.Count; UAIndex++)
                            {
                                if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == SecondState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == SecondState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == SecondState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == SecondState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == SecondState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != SecondState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == SecondState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == SecondState.Rows[UAIndex]["Prop"].ToString().Trim())
                                    {
                                        Found = true;
                                        break;
                                    }
                                }
                            }
                            for (int UAIndex = 0; UAIndex < ThirdState.Rows.Count; UAIndex++)
                            {
                                if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == ThirdState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == ThirdState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() == ThirdState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "!=")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == ThirdState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == ThirdState.Rows[UAIndex]["Prop"].ToString().Trim() && ColInfo.Rows[ColIndex]["Value"].ToString().Trim() != ThirdState.Rows[UAIndex]["Value"].ToString().Trim())
                                    {
                                        Found                               =   true;
                                        break;
                                    }
                                }
                                else if (ColInfo.Rows[ColIndex]["Operator"].ToString().Trim() == "?")
                                {
                                    if (ColInfo.Rows[ColIndex]["Cpt"].ToString().Trim() == ThirdState.Rows[UAIndex]["Concept"].ToString().Trim() && ColInfo.Rows[ColIndex]["Prop"].ToString().Trim() == ThirdState.Rows[UAIndex]["Prop"].ToString().Trim())
                                    {
                                        Found = true;
                                        break;
                                    }
                                }
                            }
                            if (!Found)
                            {
                                DataRow NewRow      =   NotMatchedColumns.NewRow();
                                NewRow["RowIndex"]  =   RowIndex;
                                NewRow["Concept"] 	=   ColInfo.Rows[ColIndex]["Cpt"];
                                NewRow["Property"] 	=   ColInfo.Rows[ColIndex]["Prop"];
                                NewRow["Operator"] 	=   ColInfo.Rows[ColIndex]["Operator"];
                                NewRow["Value"]     =   ColInfo.Rows[ColIndex]["Value"];
                                if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.NominalMultiValue)
                                {
                                    NewRow["ArabicValue"] = RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).GetValueInAr(ColInfo.Rows[ColIndex]["Value"].ToString());
                                }
                                else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.StringValue || RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.IntegerValue)
                                {
                                    NewRow["ArabicValue"] = ColInfo.Rows[ColIndex]["Value"];
                                }
                                else if (RoutineDesignObject.OnEd.GetProperty(NewRow["Concept"].ToString(), NewRow["Property"].ToString()).Type == PropertyType.BooleanValue)
                                {
                                    if (ColInfo.Rows[ColIndex]["Value"].ToString() == "Yes")
                                    {
                                        NewRow["ArabicValue"] = "نعم";
                                    }
                                    else if (ColInfo.Rows[ColIndex]["Value"].ToString() == "No")
                                    {
                                        NewRow["ArabicValue"] = "لا";
                                    }
                                }
                                NewRow["EnglishPrompt"] =   RoutineDesignObject.OnEd.GetPropertyPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                NewRow["ArabicPrompt"] =   RoutineDesignObject.OnEd.GetPropertyArabicPrompt(ColInfo.Rows[ColIndex]["Cpt"].ToString(), ColInfo.Rows[ColIndex]["Prop"].ToString());
                                NewRow["Source"]        =   "Perfect";
                                NotMatchedColumns.Rows.Add(NewRow);

                                break;
                            }
                        }

                        // This branch writes the three stages' answers first, then the unmet
                        // conditions, giving the client the answers alongside the conditions.
                        ResultOutput                                        =   AddDataTableToXmlDocument(ResultOutput, FirstState, "QuestionsFirstStage");
                        ResultOutput                                        =   AddDataTableToXmlDocument(ResultOutput, SecondState, "QuestionsSecoundStage");
                        ResultOutput                                        =   AddDataTableToXmlDocument(ResultOutput, ThirdState, "QuestionsThirdStage");
                        ResultOutput                                        =   AddDataTableToXmlDocument(ResultOutput, NotMatchedColumns, "NotMatchedColumns");
                    }                        
                }
            }

            return ResultOutput ;

        }

        /// <summary>
        /// Returns true when some row's Name equals PlanName exactly, comparing case-sensitively;
        /// an empty table gives false.
        /// </summary>
        private bool IfPlanExist(DataTable PlansTable, string PlanName)
        {
            for (int Index = 0; Index < PlansTable.Rows.Count; Index++)
            {
                // The search stops at the first match, so duplicate names do not matter.
                if (PlanName == PlansTable.Rows[Index]["Name"].ToString())  return true;
            }
            return false;
        }

        // puts the answered questions that XPath selects in the OperationalData into a temporary working memory
        private void LoadAnsweredQuestions(WMDoc TemporalWorkingMemory, string XPath)
        {
            // The answered items must carry Concept, Prop, Type, Value and ArabicValue; the XPath
            // may be a union, as WhatIfStep passes, in which case the items come back in document
            // order.
            DataTable AnsweredQuestions = XMLHelper.xml2Table(_OperationData, XPath, "Concept,Prop,Type,Value,ArabicValue", "Concept,Prop,Type,Value,ArabicValue", null);
            // The slot returned by NewWMSlot is used without a null check. This requires a slot
            // for every answered row; a null slot ends in NullReferenceException.
            for (int AnswerIndex = 0; AnswerIndex < AnsweredQuestions.Rows.Count; AnswerIndex++)
                TemporalWorkingMemory.NewWMSlot(AnsweredQuestions.Rows[AnswerIndex]["Concept"].ToString(), AnsweredQuestions.Rows[AnswerIndex]["Prop"].ToString(),
                                                AnsweredQuestions.Rows[AnswerIndex]["Type"].ToString(), "", "").SetValue(AnsweredQuestions.Rows[AnswerIndex]["Value"].ToString(), AnsweredQuestions.Rows[AnswerIndex]["ArabicValue"].ToString());
        }

        private static string XPathLiteral(string Value)
        {
            // A null value is treated as empty and becomes the literal ''.
            if (Value == null) Value = "";
            // A value without apostrophes is wrapped in single quotes, so Main Plan becomes 'Main
            // Plan'.
            if (!Value.Contains("'")) return "'" + Value + "'";
            // A value with an apostrophe but no double quote is wrapped in double quotes, so
            // O'Hara becomes "O'Hara".
            if (!Value.Contains("\"")) return "\"" + Value + "\"";
            // A value with both quote kinds is split at each apostrophe and rejoined with concat.
            // For example, a'b"c becomes concat('a',"'",'b"c'), whose pieces evaluate back to the
            // original text.
            return "concat('" + Value.Replace("'", "',\"'\",'") + "')";
        }

		/// <summary>
		/// Gives the same answer as the FirstStage branch of WhyAsking, whatever _ConsultationPhase
		/// holds. It rebuilds the first stage memory from the current question and all first stage
		/// questions, re-ranks plans and returns the perfect ones with the question and totals.
		/// </summary>
		internal XmlDocument WhatIfPlan()
		{
			// The catch below rethrows with a bare throw, which keeps the original stack trace;
			// exceptions leave the method as if there were no handler.
			try
			{
				XmlDocument ResultOutput							=	new XmlDocument();
				ResultOutput.LoadXml("<Result/>");
				WMDoc TemporalWorkingMemory							=	new WMDoc();
				DataTable QuestionsInformation						=	XMLHelper.xml2Table(_OperationData, "//FirstStageQuestion/Item[@ValueStage=\"FirstStage\"]",
				                                                       "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", null);
				DataTable FirstStageQuestions                       =	XMLHelper.xml2Table(_OperationData, "//TotalFirstStageQuestions/Item[@ValueStage=\"FirstStage\"]",
				                                                       "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,EnglishValue,ArabicValue,ValueStage","Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,EnglishValue,ArabicValue,ValueStage", null);
				DataTable AllPlan									=	XMLHelper.xml2Table(_OperationData, "//WorkingPlans/Item[@ValueStage=\"WorkingPlans\"]",
				                                                       "Name,ArabicName,ValueStage", "Name,ArabicName,ValueStage", null);
				ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, AllPlan, "TotalPlans");
				DataTable QuestionsValue							=	XMLHelper.xml2Table(_OperationData, "//QuestionValues/Item[@ValueStage=\"FirstStage\"]",
				                                                       "Value,ArabicValue", "Value,ArabicValue", null);
				string PSName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverEnName").InnerText;
				string PSArName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverArName").InnerText;
				// QuestionsInformation and QuestionsValue must each have a row 0 for the stage;
				// otherwise Rows[0] throws here.
				WMSlot TemporalSlotObject							=	TemporalWorkingMemory.NewWMSlot(QuestionsInformation.Rows[0]["Concept"].ToString(), QuestionsInformation.Rows[0]["Property"].ToString(),
				                                                       QuestionsInformation.Rows[0]["Type"].ToString(), "", "");
				if (TemporalSlotObject != null) TemporalSlotObject.SetValue(QuestionsValue.Rows[0]["Value"].ToString(), QuestionsValue.Rows[0]["ArabicValue"].ToString());

				for (int FirstStageIndex = 0; FirstStageIndex < FirstStageQuestions.Rows.Count; FirstStageIndex++)
				{
					TemporalSlotObject								=	TemporalWorkingMemory.NewWMSlot(FirstStageQuestions.Rows[FirstStageIndex]["Concept"].ToString(), FirstStageQuestions.Rows[FirstStageIndex]["Property"].ToString(),
					                                                      FirstStageQuestions.Rows[FirstStageIndex]["Type"].ToString(), "", "");
					if (TemporalSlotObject != null) TemporalSlotObject.SetValue(FirstStageQuestions.Rows[FirstStageIndex]["EnglishValue"].ToString(), FirstStageQuestions.Rows[FirstStageIndex]["ArabicValue"].ToString());
				}

				// The problem solver is found by its English name, and the temporary memory is
				// installed before ranking, exactly as in WhyAsking.
				ProblemSolver LookingPS								=	RoutineDesignObject.SelectProblemSolver(PSName);
				// From here on, RoutineDesignObject holds this temporary memory, and it still
				// holds it after the method returns.
				RoutineDesignObject.WMDocObj						=	TemporalWorkingMemory;
				Special SpObj					                    =	LookingPS.GetSpecialList();
				Plan[] PlanTable									=	SpObj.GetRankingPlanList();
				ArrayList PerfectPlans								=	new ArrayList();

				if (PlanTable != null)
				{
					for (int PlanIndex = 0; PlanIndex < PlanTable.Length; PlanIndex++)
					{
						if (PlanTable[PlanIndex].Plan_Rank == "Perfect")
						{
							PerfectPlans.Add(PlanTable[PlanIndex]);
						}
					}
				}

				DataTable PossiblePlans				                =	new DataTable();
				PossiblePlans.Columns.Add("PlanName");
				PossiblePlans.Columns.Add("PlanArabicName");

				for (int PlanIndex = 0; PlanIndex < PerfectPlans.Count; PlanIndex++)
				{
					DataRow newRow									=	PossiblePlans.NewRow();
                    
					newRow["PlanName"]						            =	((Plan)PerfectPlans[PlanIndex]).Plan_Name;
					newRow["PlanArabicName"]                            =	((Plan)PerfectPlans[PlanIndex]).Arabic_Name;
                    
					PossiblePlans.Rows.Add(newRow);
				}
                
				QuestionsInformation.Columns.Add("Value");
				QuestionsInformation.Columns.Add("ArabicValue");
				QuestionsInformation.Rows[0]["Value"]				=	QuestionsValue.Rows[0]["Value"];
				QuestionsInformation.Rows[0]["ArabicValue"]			=	QuestionsValue.Rows[0]["ArabicValue"];
				// The output order matches WhyAsking's first stage: TotalPlans,
				// FirstStageFirstQuestion, TotalQuestionsFirstStage, PlansOfFirstQuestions.
				ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, QuestionsInformation, "FirstStageFirstQuestion");
				ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, FirstStageQuestions, "TotalQuestionsFirstStage");
				ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, PossiblePlans, "PlansOfFirstQuestions");
				return ResultOutput;
			}
			catch (Exception Exp)
			{
				// Rethrows the caught exception unchanged, so callers see the original exception
				// and its stack.
				throw;
			}
		}
		
		/// <summary>
		/// Gives the same answer as the SecondStage branch of WhyAsking, regardless of phase. It
		/// loads first stage answers, the current second stage question and all second stage
		/// questions into memory, then pools the perfect tasks of every working plan.
		/// </summary>
		internal XmlDocument WhatIfTask()
		{
			try
			{
				XmlDocument ResultOutput							=	new XmlDocument();
				ResultOutput.LoadXml("<Result/>");

				WMDoc TemporalWorkingMemory							=	new WMDoc();
				// First stage answers enter the memory before any second stage slot is added.
				LoadAnsweredQuestions(TemporalWorkingMemory, "//FirstStageAnsweredQuestions/Item");
				DataTable QuestionsInformation						=	XMLHelper.xml2Table(_OperationData, "//SecondStageQuestion/Item[@ValueStage=\"SecondStage\"]",
				                                                       "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", null);
				DataTable SecStageQuestions							=	XMLHelper.xml2Table(_OperationData, "//TotalSecondStageQuestions/Item[@ValueStage=\"SecondStage\"]",
				                                                       "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,EnglishValue,ArabicValue,ValueStage","Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,EnglishValue,ArabicValue,ValueStage", null);
				DataTable PossiblePlans								=	XMLHelper.xml2Table(_OperationData, "//WorkingPlans/Item[@ValueStage=\"WorkingPlans\"]",
				                                                       "Name,ArabicName,ValueStage", "Name,ArabicName,ValueStage", null);
				DataTable PossibleTasks								=	XMLHelper.xml2Table(_OperationData, "//WorkingTasks/Item[@ValueStage=\"WorkingTasks\"]",
				                                                       "Name,ArabicName,ValueStage", "Name,ArabicName,ValueStage", null);
				ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, PossibleTasks, "TotalTasks");
				DataTable QuestionsValue							=	XMLHelper.xml2Table(_OperationData, "//QuestionValues/Item[@ValueStage=\"SecondStage\"]",
				                                                       "Value,ArabicValue", "Value,ArabicValue", null);
				string PSName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverEnName").InnerText;
				string PSArName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverArName").InnerText;
				WMSlot TemporalSlotObject							=	TemporalWorkingMemory.NewWMSlot(QuestionsInformation.Rows[0]["Concept"].ToString(), QuestionsInformation.Rows[0]["Property"].ToString(),
				                                                       QuestionsInformation.Rows[0]["Type"].ToString(), "", "");
				if (TemporalSlotObject != null) TemporalSlotObject.SetValue(QuestionsValue.Rows[0]["Value"].ToString(), QuestionsValue.Rows[0]["ArabicValue"].ToString());

				for (int SecondStageIndex = 0; SecondStageIndex < SecStageQuestions.Rows.Count; SecondStageIndex++)
				{
					TemporalSlotObject								=	TemporalWorkingMemory.NewWMSlot(SecStageQuestions.Rows[SecondStageIndex]["Concept"].ToString(), SecStageQuestions.Rows[SecondStageIndex]["Property"].ToString(),
					                                                      SecStageQuestions.Rows[SecondStageIndex]["Type"].ToString(), "", "");
					if (TemporalSlotObject != null) TemporalSlotObject.SetValue(SecStageQuestions.Rows[SecondStageIndex]["EnglishValue"].ToString(), SecStageQuestions.Rows[SecondStageIndex]["ArabicValue"].ToString());
				}

				ProblemSolver LookingPS								=	RoutineDesignObject.SelectProblemSolver(PSName);
				RoutineDesignObject.WMDocObj						=	TemporalWorkingMemory;
				Special SpObj					                    =	LookingPS.GetSpecialList();
				Task[] TaskTable									=	null;
				ArrayList PerfectTasks								=	new ArrayList();

				// Each working plan name is resolved in the routine design; unknown names
				// contribute no tasks, and a task that is perfect in two plans is listed twice.
				for (int PlanIndex = 0; PlanIndex < PossiblePlans.Rows.Count; PlanIndex++)
				{
					Plan TempPlanResult                             =	(Plan)RoutineDesignObject.SelectSingleNode("//PS[@Name=" + XPathLiteral(LookingPS.PS_Name) + "]/Special/PlanList/Plan[@Name=" + XPathLiteral(PossiblePlans.Rows[PlanIndex]["Name"].ToString()) + "]");

					if (TempPlanResult != null)	
					{
						TaskTable														=	TempPlanResult.GetRankingTaskList();
						
						if (TaskTable != null)
						{
						   	for (int TaskIndex = 0; TaskIndex < TaskTable.Length; TaskIndex++)
							{
								if (TaskTable[TaskIndex].Task_Rank == "Perfect")
								{
									PerfectTasks.Add(TaskTable[TaskIndex]);
								}
							}
						}
					}
				}

				DataTable PossibleTasksTable						=	new DataTable();
				PossibleTasksTable.Columns.Add("TaskName");
				PossibleTasksTable.Columns.Add("TaskArabicName");

				for (int TaskIndex = 0; TaskIndex < PerfectTasks.Count; TaskIndex++)
				{
					DataRow newRow									=	PossibleTasksTable.NewRow();
					newRow["TaskName"]						            =	((Task)PerfectTasks[TaskIndex]).Task_Name;
					newRow["TaskArabicName"]                            =	((Task)PerfectTasks[TaskIndex]).Arabic_Name;
                    
					PossibleTasksTable.Rows.Add(newRow);
				}

				QuestionsInformation.Columns.Add("Value");
				QuestionsInformation.Columns.Add("ArabicValue");
				QuestionsInformation.Rows[0]["Value"]				=	QuestionsValue.Rows[0]["Value"];
				QuestionsInformation.Rows[0]["ArabicValue"]			=	QuestionsValue.Rows[0]["ArabicValue"];
				// The output order is TotalTasks, SecondStageFirstQuestion,
				// TasksOfSecondQuestions.
				ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, QuestionsInformation, "SecondStageFirstQuestion");
				ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, PossibleTasksTable, "TasksOfSecondQuestions");
				return ResultOutput ;
			}
			catch (Exception Exp)
			{
				throw;
			}
		}
		
		/// <summary>
		/// Reruns the problem solver with all three stages' answers plus the asked third stage
		/// question's value, and returns the reasoner's result for the working plans. The asked
		/// question is appended to that result. The reasoner works on RoutineDesignObject with the
		/// temporary memory installed.
		/// </summary>
		internal XmlDocument WhatIfStep()
		{
			try
			{
				XmlDocument ResultOutput							=	new XmlDocument();
				ResultOutput.LoadXml("<Result/>");
				WMDoc TemporalWorkingMemory							=	new WMDoc();
				DataTable QuestionsInformation						=	XMLHelper.xml2Table(_OperationData, "//ThirdStageQuestion/Item[@ValueStage=\"ThirdStage\"]",
				                                                       "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", "Concept,Property,ArabicProperty,Type,Prompt,ArabicPrompt,ValueStage", null);
				DataTable FinalPlan									=	XMLHelper.xml2Table(_OperationData, "//WorkingPlans/Item[@ValueStage=\"WorkingPlans\"]",
				                                                       "Name,ArabicName,ValueStage", "Name,ArabicName,ValueStage", null);
				DataTable FinalTask									=	XMLHelper.xml2Table(_OperationData, "//WorkingTasks/Item[@ValueStage=\"WorkingTasks\"]",
				                                                       "Name,ArabicName,ValueStage", "Name,ArabicName,ValueStage", null);
				DataTable QuestionsValue							=	XMLHelper.xml2Table(_OperationData, "//QuestionValues/Item[@ValueStage=\"ThirdStage\"]",
				                                                       "Value,ArabicValue", "Value,ArabicValue", null);
				string PSName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverEnName").InnerText;
				string PSArName										=	_OperationData.DocumentElement.SelectSingleNode("ProblemSolverArName").InnerText;
				ArrayList AllSpecialMemories						=	new ArrayList();

				// Each working plan name is looked up under the problem solver. The result is
				// added even when it is null, so the list passed to GetResult has one entry per
				// working plan, in recorded order.
				for (int PlanIndex = 0; PlanIndex < FinalPlan.Rows.Count; PlanIndex++)
				{
					Plan TheWantedPlan								=	(Plan)RoutineDesignObject.SelectSingleNode("//PS[@Name=" + XPathLiteral(PSName) + "]/Special/PlanList/Plan[@Name=" + XPathLiteral(FinalPlan.Rows[PlanIndex]["Name"].ToString()) + "]");
                    // The list keeps plan objects, not names, because GetResult receives them
                    // directly.
                    AllSpecialMemories.Add(TheWantedPlan);
				}

				// The XPath union loads first, second and third stage answers in document order
				// into the one memory.
				LoadAnsweredQuestions(TemporalWorkingMemory, "//FirstStageAnsweredQuestions/Item|//SecondStageAnsweredQuestions/Item|//ThirdStageAnsweredQuestions/Item");
				// The asked third stage question is added last with the value from QuestionValues
				// row 0. The slot is used without a null check, so NewWMSlot must return a slot
				// for it.
				TemporalWorkingMemory.NewWMSlot(QuestionsInformation.Rows[0]["Concept"].ToString(), QuestionsInformation.Rows[0]["Property"].ToString(),
				                                                       QuestionsInformation.Rows[0]["Type"].ToString(), "", "").SetValue(QuestionsValue.Rows[0]["Value"].ToString(), QuestionsValue.Rows[0]["ArabicValue"].ToString());
				// The memory is installed before the reasoner is created, so RunSinglePs runs
				// against these answers.
				RoutineDesignObject.WMDocObj						=	TemporalWorkingMemory;
				// A new reasoner is created for each call and given the routine design that now
				// carries the temporary memory.
				RDReasoner TempReasoner								=	new RDReasoner();
				TempReasoner.RoutineDesignObj						=	RoutineDesignObject;
				// The problem solver is run by its English name before GetResult is asked for the
				// outcome, and GetResult depends on this run having happened.
				TempReasoner.RunSinglePs(PSName);
				// The document built by GetResult replaces the empty Result created at the top, so
				// the later group is appended under that document's root element.
				ResultOutput                                        =	TempReasoner.GetResult(PSName, AllSpecialMemories, RoutineDesignObject.OnEd);

				// The question group is added as read, without the Value and ArabicValue columns
				// that the other stages attach.
				ResultOutput                                        =	AddDataTableToXmlDocument(ResultOutput, QuestionsInformation, "ThirdStageFirstQuestion");
				return ResultOutput;
			}
			catch (Exception Exp)
			{
				// Rethrows unchanged, as in the other WhatIf methods.
				throw;
			}
		}
	}
}
