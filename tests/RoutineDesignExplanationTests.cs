/*
 * Runs a routine-design consultation over a small fertilizing knowledge base built from strings,
 * then asks AESGTExplainer to explain it and checks the XML it returns. Consult loads the base and
 * the ontology and answers the three question stages (plan sponsor, plan, task) by writing
 * working-memory slots. It keeps the Perfect-ranked plans and tasks, and then runs the reasoner.
 * Ask turns the explaining memory the run filled, the answered tables, and the working and total
 * plans into the Data block of a query. Values and Rows flatten the answer into strings so that
 * each test compares plain arrays.
 */
using System.Collections;
using System.Data;
using System.Xml;
using Brabetra.ES;
using Brabetra.ES.RoutineDesign;
using Brabetra.ES.WorkingMemory;
using Xunit;

// A routine-design consultation is run, then explained through AESGTExplainer with Sender "Routine Design".
public class RoutineDesignExplanationTests
{
    /// <summary>
    /// The problem solver's name; every lookup, question list and query in these tests uses it.
    /// </summary>
    const string Ps = "Fert";

    /// <summary>
    /// Builds a sponsor with one Perfect row, holding a single equality column, and one RoleOut row
    /// whose columns are ruleOutColumns; with the default, the rule-out row has no columns.
    /// </summary>
    static string Sponsor(string cpt, string prop, string value, string ruleOutColumns = "")
    {
        return "<Sponsor><Rows><Row Result='Perfect'><Columns><Column Cpt='" + cpt + "' Prop='" + prop + "' Operator='=' Value='" + value +
            "'/></Columns></Row><Row Result='RoleOut'>" + ruleOutColumns + "</Row></Rows></Sponsor>";
    }

    /// <summary>
    /// Builds a single question whose prompts are the property name followed by a question mark;
    /// the prompt attributes are spelled ENPrompet/ARPrompet, which Answer later renames.
    /// </summary>
    static string Question(string cpt, string prop, string type)
    {
        return "<Questions><Question Concept='" + cpt + "' Prop='" + prop + "' Type='" + type + "' ENPrompet='" + prop + "?' ARPrompet='" + prop + "؟'/></Questions>";
    }

    /// <summary>
    /// Every task gets a Field/Area question and a Dose step whose eval-agent rows are passed in;
    /// any extra steps are appended after Dose.
    /// </summary>
    static string Task(string name, string arabic, string sponsor, string rows, string steps = "")
    {
        return "<Task Name='" + name + "' ArabicName='" + arabic + "'>" + sponsor + Question("Field", "Area", "Integer") +
            "<StepList><Step Name='Dose' ArabicName='الجرعة' Concept='Fert' Property='NDose'><EvalAgent><Rows>" + rows + "</Rows></EvalAgent></Step>" + steps + "</StepList></Task>";
    }

    /// <summary>
    /// One column reused in two places: as Maize's rule-out column and, in CropTaskKb, inside task
    /// sponsors.
    /// </summary>
    const string Wheat = "<Column Cpt='Crop' Prop='Kind' Operator='=' Value='Wheat'/>";

    // the crop's kind sponsors a plan, the soil's type a task, the field's area chooses the dose
    static readonly string Kb = "<Root><PS Name='Fert' ArabicName='التسميد'><Special Name='N' PlanExcutionType='Single Plan'>" + Question("Crop", "Kind", "Nominal") +
        "<PlanList><Plan Name='Wheat' ArabicName='تسميد القمح'>" + Sponsor("Crop", "Kind", "Wheat") + Question("Soil", "Type", "Nominal") +
        Task("Clay", "طينية", Sponsor("Soil", "Type", "Clay"), "<Row Result='60' ArabicResult='٦٠'><Columns><Column Cpt='Field' Prop='Area' Operator='&gt;=' Value='10'/></Columns></Row><Row Result='75' ArabicResult='٧٥'/>",
            "<Step Name='Total' Concept='Fert' Property='Total'><EvalAgent><Rows><Row Result='({Fert$NDose}*{Field$Area})'/></Rows></EvalAgent></Step>") +
        Task("Sandy", "رملية", Sponsor("Soil", "Type", "Sandy"), "<Row Result='90'/>") + "</Plan>" +
        "<Plan Name='Maize' ArabicName='تسميد الذرة'>" + Sponsor("Crop", "Kind", "Maize", "<Columns>" + Wheat + "</Columns>") +
        Task("Clay", "طينية", "", "<Row Result='50'/>") + "</Plan></PlanList></Special></PS></Root>";

    // task sponsors testing the crop's kind too: with the soil's type in Clay's perfect row, alone in Sandy's rule-out row
    static readonly string CropTaskKb = Kb.Replace("Value='Clay'/>", "Value='Clay'/>" + Wheat).Replace(Sponsor("Soil", "Type", "Sandy"), Sponsor("Soil", "Type", "Sandy", "<Columns>" + Wheat + "</Columns>"));

    /// <summary>
    /// Gives the types and Arabic names of the values; Field/Area has no VALUE entries, so its
    /// Arabic value falls back to the answer itself, as in the "Area?|12|12" row.
    /// </summary>
    const string Onto = "<ontology><CONCEPT NameL='Crop'><PROPERTY NameL='Kind' Type='Nominal' Prompt='Crop?' ArabicPrompt='المحصول؟'>" +
        "<VALUE NameL='Wheat' ArabicName='قمح'/><VALUE NameL='Maize' ArabicName='ذرة'/></PROPERTY></CONCEPT>" +
        "<CONCEPT NameL='Soil'><PROPERTY NameL='Type' Type='Nominal'><VALUE NameL='Clay' ArabicName='طينية'/><VALUE NameL='Sandy' ArabicName='رملية'/></PROPERTY></CONCEPT>" +
        "<CONCEPT NameL='Field'><PROPERTY NameL='Area' Type='Integer'/></CONCEPT><CONCEPT NameL='Fert'><PROPERTY NameL='NDose' Type='Integer'/><PROPERTY NameL='Total' Type='Integer'/></CONCEPT></ontology>";

    /// <summary>
    /// Holds everything Ask needs after a run: the knowledge base (which also carries the
    /// explaining memory), the three stages' answered tables in order, the perfect plans and tasks,
    /// and the reasoner's result.
    /// </summary>
    class Consultation
    {
        public RoutineDesign Rd;
        public DataTable[] Answered = new DataTable[3];
        public ArrayList Plans = new ArrayList(), Tasks = new ArrayList();
        public XmlDocument Result;
    }

    /// <summary>
    /// Renames the prompt columns to ENPrompt/ARPrompt, the names the explanations read back, and
    /// adds Value and ArabicValue columns. Each answer is also set as a working-memory slot, so the
    /// ranking that follows sees it. The same table is changed and returned.
    /// </summary>
    static DataTable Answer(RoutineDesign rd, DataTable questions, string[] answers)
    {
        questions.Columns["ENPrompet"].ColumnName = "ENPrompt";
        questions.Columns["ARPrompet"].ColumnName = "ARPrompt";
        questions.Columns.Add("Value");
        questions.Columns.Add("ArabicValue");
        foreach (DataRow q in questions.Rows)
        {
            // The answer is picked by concept: Crop takes answers[0], Soil takes answers[1], and
            // any other concept takes answers[2]; for example, Field/Area takes "12" by default.
            q["Value"] = answers[q["Concept"].ToString() == "Crop" ? 0 : q["Concept"].ToString() == "Soil" ? 1 : 2];
            q["ArabicValue"] = ArabicValue(rd, q["Concept"].ToString(), q["Prop"].ToString(), q["Value"].ToString());
            rd.WMDocObj.NewWMSlot(q["Concept"].ToString(), q["Prop"].ToString(), q["Type"].ToString(), "", "").SetValue(q["Value"].ToString(), q["ArabicValue"].ToString());
        }
        return questions;
    }

    static string ArabicValue(RoutineDesign rd, string cpt, string prop, string value)
    {
        // When the ontology has no Arabic name for the value, the plain value is used.
        return rd.OnEd.GetProperty(cpt, prop).GetValueInAr(value) ?? value;
    }

    // a consultation as a program runs it (notes/consultation.md): answers are crop kind, soil type, field area
    static Consultation Consult(string kind = "Wheat", string soil = "Clay", string area = "12", string kb = null)
    {
        string[] answers = { kind, soil, area };
        Consultation c = new Consultation();
        // rd and c.Rd are the same object, so later explanations read the explaining memory that
        // this run fills.
        RoutineDesign rd = c.Rd = new RoutineDesign();
        rd.LoadXml(kb ?? Kb);
        // The ontology and working memory must be set before the first Answer, which uses both of
        // them.
        rd.OnEd = new OntologyEd();
        rd.OnEd.LoadXml(Onto);
        rd.WMDocObj = new WMDoc();
        // Stage one answers the plan-sponsor questions; with "Wheat", only the Wheat plan ranks
        // Perfect, because Maize's perfect row needs "Maize".
        c.Answered[0] = Answer(rd, rd.GetProblemSolverQuestions(Ps, "PlanSponsor"), answers);
        foreach (Plan plan in rd.SelectProblemSolver(Ps).GetSpecialList().GetRankingPlanList())
            if (plan.Plan_Rank == "Perfect")
                c.Plans.Add(plan);
        // Stage two asks only the questions of the kept plans, here Soil/Type from the Wheat plan.
        c.Answered[1] = Answer(rd, rd.GetProblemSolverQuestions(Ps, "Plan", c.Plans), answers);
        foreach (Plan plan in c.Plans)
            foreach (Task task in plan.GetRankingTaskList())
                if (task.Task_Rank == "Perfect")
                    c.Tasks.Add(task);
        // Stage three asks only the questions of the kept tasks; with "Clay" that is the Clay
        // task's Field/Area.
        c.Answered[2] = Answer(rd, rd.GetProblemSolverQuestions(Ps, "Task", c.Tasks), answers);
        // The reasoner runs on the same rd, whose working memory now holds all three answers.
        RDReasoner reasoner = new RDReasoner { RoutineDesignObj = rd };
        reasoner.RunSinglePs(Ps);
        c.Result = reasoner.GetResult(Ps, c.Plans, rd.OnEd);
        return c;
    }

    // <Name><Item column=".." ... ValueStage=".."/></Name>; no stage keeps the table's own ValueStage.
    internal static string Group(string name, DataTable table, string valueStage = null)
    {
        // Each call uses a fresh document and returns only the markup, so groups can be joined as
        // plain strings.
        XmlDocument doc = new XmlDocument();
        XmlElement group = doc.CreateElement(name);
        foreach (DataRow row in table.Rows)
        {
            XmlElement item = (XmlElement)group.AppendChild(doc.CreateElement("Item"));
            foreach (DataColumn col in table.Columns)
                item.SetAttribute(col.ColumnName, row[col].ToString());
            // This is set after the columns, so a given stage overrides any ValueStage column the
            // table has.
            if (valueStage != null)
                item.SetAttribute("ValueStage", valueStage);
        }
        return group.OuterXml;
    }

    /// <summary>
    /// Turns the Plan or Task elements of a consultation into Name/ArabicName rows; each item must
    /// be an XmlElement for the cast in the loop to work.
    /// </summary>
    static DataTable Names(ArrayList items)
    {
        DataTable t = new DataTable();
        t.Columns.Add("Name");
        t.Columns.Add("ArabicName");
        foreach (XmlElement e in items)
            t.Rows.Add(e.GetAttribute("Name"), e.GetAttribute("ArabicName"));
        return t;
    }

    static string E(string name, string text)
    {
        // The text is inserted without escaping, so it may itself be markup, as the Data pieces
        // are.
        return "<" + name + ">" + text + "</" + name + ">";
    }

    // the question asked about: stage, its concept/property and the value to reason with
    static string Asked(string stage, string cpt, string prop, string type, string value, string arabic)
    {
        // For stage "FirstStage" this yields FirstStageQuestion and QuestionValues elements, each
        // with one Item tagged with that stage.
        return E(stage + "Question", "<Item Concept='" + cpt + "' Property='" + prop + "' Type='" + type + "' ValueStage='" + stage + "'/>") +
            E("QuestionValues", "<Item Value='" + value + "' ArabicValue='" + arabic + "' ValueStage='" + stage + "'/>");
    }

    // OperationalData built from the consultation, plus the question's own elements
    static XmlDocument Ask(Consultation c, string question, string phase = "", string extra = "")
    {
        // The explaining memory is filled during the ranking and reasoning of Consult, so Ask
        // works only on a finished consultation.
        AESGTExplainer.ExplainingMemory em = c.Rd.ExplainingMemoryObject;
        string data = "<Data>" + E("ProblemSolverEnName", Ps) + E("ProblemSolverArName", "التسميد") + E("ProplemSolverName", Ps) +
            Group("ExplainingMemoryPlan", em.PlanTable) + Group("ExplainingMemoryTasks", em.TaskTable) + Group("ExplainingMemorySteps", em.StepTable) +
            Group("FirstStageAnsweredQuestions", c.Answered[0]) + Group("SecondStageAnsweredQuestions", c.Answered[1]) + Group("ThirdStageAnsweredQuestions", c.Answered[2]) +
            Group("WorkingPlans", Names(c.Plans), "WorkingPlans") + Group("WorkingTasks", Names(c.Tasks), "WorkingTasks") +
            Group("TotalPlans", c.Rd.GetProblemSolverPlans(Ps)) + extra + "</Data>";
        // The Data markup travels inside CDATA as text; the question name and the consultation
        // phase are separate elements.
        string query = "<Query><Sender>Routine Design</Sender><Language>English</Language><Representation>Text</Representation>" + E("Question", question) +
            E("ConsultationPhase", phase) + "<OperationalData><![CDATA[" + data + "]]></OperationalData></Query>";
        return new AESGTExplainer.AESGTExplainer(query, c.Rd).InferenceReasonning();
    }

    static string[] Values(XmlDocument doc, string path)
    {
        // Paths end in an attribute step such as "/@Name", so each node's Value is that
        // attribute's text.
        XmlNodeList nodes = doc.SelectNodes(path);
        string[] values = new string[nodes.Count];
        for (int i = 0; i < nodes.Count; i++)
            values[i] = nodes[i].Value;
        return values;
    }

    static string[] Rows(XmlDocument result, string group, params string[] attributes)
    {
        XmlNodeList items = result.SelectNodes("/Result/" + group + "/Item");
        string[] rows = new string[items.Count];
        for (int i = 0; i < items.Count; i++)
        {
            string[] values = new string[attributes.Length];
            for (int j = 0; j < attributes.Length; j++)
                values[j] = ((XmlElement)items[i]).GetAttribute(attributes[j]);
            rows[i] = string.Join("|", values);
        }
        return rows;
    }

    // the columns of the row that matched, as HowPlan/HowTask/HowStep read them
    static string Matched(RoutineDesign rd, string rowPath)
    {
        // The table has the sponsor column attributes plus an ArabicValue taken from the ontology;
        // for a numeric column such as Area>=10 it is "10".
        DataTable t = new DataTable();
        foreach (string col in new[] { "Cpt", "Prop", "Operator", "Value", "ArabicValue" })
            t.Columns.Add(col);
        // rowPath uses XPath positions, so Row[1] is the first row, the one at index 0 in the
        // explaining memory.
        foreach (XmlElement col in rd.SelectNodes(rowPath + "/Columns/Column"))
            t.Rows.Add(col.GetAttribute("Cpt"), col.GetAttribute("Prop"), col.GetAttribute("Operator"), col.GetAttribute("Value"),
                ArabicValue(rd, col.GetAttribute("Cpt"), col.GetAttribute("Prop"), col.GetAttribute("Value")));
        return Group("MatchedColumns", t);
    }

    [Fact]
    public void HowGivesThePlanTaskAndStepOfTheConsultationAndTheAnswersThatLedToThem()
    {
        Consultation c = Consult();
        // Area 12 meets Area>=10 in the first eval row, so the Dose is 60 rather than the 75 of
        // the fallback row.
        Assert.Equal("60", c.Result.SelectSingleNode("//Step[@Name='Dose']/@Value").Value);
        XmlDocument how = Ask(c, "How");

        Assert.Equal("التسميد", how.SelectSingleNode("/Result/ProblemSolverArabicName").InnerText);
        Assert.Equal(new[] { "Wheat" }, Values(how, "/Result/WorkingPlans/Item/@Name"));
        Assert.Equal(new[] { "Clay" }, Values(how, "/Result/WorkingTasks/Item/@Name"));
        // The Total step's value is its formula text as written in the knowledge base, and it has
        // no Arabic value.
        Assert.Equal(new[] { "Wheat|Clay|Dose|60|٦٠|0", "Wheat|Clay|Total|({Fert$NDose}*{Field$Area})||0" }, Rows(how, "ResultSteps",
            "PlanName", "TaskName", "StepName", "StepValue", "StepArabicValue", "StepSponsorRowIndex"));
        // Maize has row index 1: its rule-out row tests Crop/Kind = Wheat, which the answer
        // matches.
        Assert.Equal(new[] { "Wheat|0", "Maize|1" }, Rows(how, "ExplainingMemoryPlan", "PlanName", "PlanSponsorRowIndex"));
        Assert.Equal(new[] { "Kind?|Wheat|قمح" }, Rows(how, "FirstStageAnsweredQuestions", "ENPrompt", "Value", "ArabicValue"));
        Assert.Equal(new[] { "Type?|Clay|طينية" }, Rows(how, "SecondStageAnsweredQuestions", "ENPrompt", "Value", "ArabicValue"));
        Assert.Equal(new[] { "Area?|12|12" }, Rows(how, "ThirdStageAnsweredQuestions", "ENPrompt", "Value", "ArabicValue"));
    }

    // each gives its stage's answers and the sponsor or eval-agent row that matched (row 0 in the explaining memory)
    [Theory]
    [InlineData("HowPlan", "Sponsor", "FirstStageAnsweredQuestions", "Wheat", "MatchedColumns", "قمح")]
    [InlineData("HowTask", "Task[@Name='Clay']/Sponsor", "SecondStageAnsweredQuestions", "Clay", "MatchedRowColumns", "طينية")]
    [InlineData("HowStep", "Task[@Name='Clay']/StepList/Step[@Name='Dose']/EvalAgent", "ThirdtageAnsweredQuestions", "12", "MatchedRowColumns", "10")]
    public void HowPlanTaskAndStepGiveTheirStageAnswersAndTheMatchedRow(string question, string agent, string answers, string answer, string matched, string arabic)
    {
        Consultation c = Consult();
        // The matched row is the first row of the agent under the Wheat plan: the sponsor for
        // HowPlan, the Clay task's sponsor for HowTask, and the Dose eval agent for HowStep.
        XmlDocument result = Ask(c, question, "", Matched(c.Rd, "//Plan[@Name='Wheat']/" + agent + "/Rows/Row[1]"));
        Assert.Equal(new[] { answer }, Values(result, "/Result/" + answers + "/Item/@Value"));
        Assert.Equal(new[] { arabic }, Values(result, "/Result/" + matched + "/Item/@ArabicValue"));
        Assert.Equal(new[] { "Wheat" }, Values(result, "/Result/WorkingPlans/Item/@Name"));
    }

    // the plans the first question's answer makes perfect, the tasks of the second, the steps whose rows test the third
    [Theory]
    [InlineData("FirstStage", "Crop", "Kind", "Nominal", "Wheat", "PlansOfFirstQuestions/Item/@PlanName", "Wheat")]
    [InlineData("SecondStage", "Soil", "Type", "Nominal", "Clay", "TasksOfSecondQuestions/Item/@TaskName", "Clay")]
    [InlineData("ThirdStage", "Field", "Area", "Integer", "12", "StepsOfThirdQuestions/Item/@Name", "Dose")]
    public void WhyAskingGivesWhatTheQuestionDecidesInEachStage(string stage, string cpt, string prop, string type, string value, string path, string expected)
    {
        // Asked is given the value twice, so it is both the English and the Arabic value of the
        // question.
        XmlDocument result = Ask(Consult(), "Why-Asking", stage, Asked(stage, cpt, prop, type, value, value));
        Assert.Equal(new[] { expected }, Values(result, "/Result/" + path));
        // The explainer echoes the asked value under the stage's FirstQuestion group.
        Assert.Equal(new[] { value }, Values(result, "/Result/" + stage + "FirstQuestion/Item/@Value"));
    }

    [Fact]
    public void WhyNotPlanGivesTheColumnsThatRuledThePlanOut()
    {
        // WorkingPlan is the plan the consultation chose; ChoosedPlan is the plan the user asks
        // about.
        XmlDocument result = Ask(Consult(), "Why-Not-Plan", "", E("WorkingPlan", "Wheat") + E("ChoosedPlan", "Maize"));

        Assert.Equal("NotAllPerfect", result.SelectSingleNode("/Result/ResultType").InnerText);
        Assert.Equal(new[] { "Maize" }, Values(result, "/Result/NotPerfectPlans/Item/@Name"));
        // the perfect row's column the answer did not match, and the rule-out row's column it did
        Assert.Equal(new[] { "0|Crop|Kind|Maize|ذرة|Crop?|Perfect", "1|Crop|Kind|Wheat|قمح|Crop?|RoleOut" }, Rows(result, "NotMatchedColumns",
            "RowIndex", "Concept", "Property", "Value", "ArabicValue", "EnglishPrompt", "Source"));
        Assert.Equal("2", result.SelectSingleNode("/Result/WorkingPlanNumber").InnerText);
        // Asking about the working plan itself gives AllPerfect.
        Assert.Equal("AllPerfect", Ask(Consult(), "Why-Not-Plan", "", E("WorkingPlan", "Wheat") + E("ChoosedPlan", "Wheat")).SelectSingleNode("/Result/ResultType").InnerText);
    }

    // a task of the working plan: its sponsor's unmatched column; a task of another plan: the plans that have it
    [Theory]
    [InlineData("Wheat", "Sandy", "SamePlan", "NotMatchedColumns", "Concept,Value,ArabicValue", "Soil|Sandy|رملية")]
    [InlineData("Maize", "Clay", "NotSamePlan", "PlansTable", "Name", "Wheat,Maize")]
    public void WhyNotTaskNamesTheChosenTaskAndWhyItWasNotTaken(string plan, string task, string type, string group, string attributes, string expected)
    {
        // Sandy is in the working plan, so its sponsor's unmatched Soil/Type column is given; Clay
        // asked under Maize is NotSamePlan, and PlansTable lists Wheat and Maize, since both have
        // a Clay task.
        XmlDocument result = Ask(Consult(), "Why-Not-Task", "", E("WorkingPlan", "Wheat") + E("ChoosedTaskPlan", plan) + E("ChoosedTask", task));
        Assert.Equal(task, result.SelectSingleNode("/Result/ChoosedTask").InnerText);
        Assert.Equal(type, result.SelectSingleNode("/Result/ResultType").InnerText);
        Assert.Equal(expected, string.Join(",", Rows(result, group, attributes.Split(','))));
    }

    [Fact]
    public void WhyNotTaskGivesTheRuleOutRowThatTestsAFirstStageAnswer()
    {
        XmlDocument result = Ask(Consult(kb: CropTaskKb), "Why-Not-Task", "", E("WorkingPlan", "Wheat") + E("ChoosedTaskPlan", "Wheat") + E("ChoosedTask", "Sandy"));
        // In CropTaskKb, Sandy's rule-out row tests Crop/Kind = Wheat, which the first-stage
        // answer matches, so it is listed as row 1 from RoleOut next to the unmatched Perfect
        // column.
        Assert.Equal(new[] { "0|Soil|Sandy|Perfect", "1|Crop|Wheat|RoleOut" }, Rows(result, "NotMatchedColumns", "RowIndex", "Concept", "Value", "Source"));
    }

    // the dose the consultation gave (row that fired) against the dose asked about
    [Theory]
    [InlineData("12", "60", "0", "90", "ValueNotExist", "ValueTaskPlan", "PlanName,TaskName,StepName", "Wheat|Sandy|Dose")]
    [InlineData("12", "60", "0", "75", "ValueExistNotMatch", "NotMatchedColumns", "Concept", "")]
    [InlineData("5", "75", "1", "60", "ValueExistAfterNotMatch", "NotMatchedColumns", "Concept,Property,Operator,Value", "Field|Area|>=|10")]
    public void WhyNotStepTellsWhetherTheValueExistsAndWhichColumnFailed(string area, string value, string row, string chosen, string type, string group, string attributes, string expected)
    {
        // With area 12, row 0 fires with 60; 90 is not a Dose value of Clay but of Sandy, so it is
        // located there. 75 is in Clay's column-free row 1, so no column is listed. With area 5,
        // row 0 fails (5 < 10) and row 1 gives 75; asking for 60 names the failed Area>=10 column.
        XmlDocument result = Ask(Consult(area: area), "Why-Not-Step", "", E("PlanName", "Wheat") + E("TaskName", "Clay") + E("StepName", "Dose") +
            E("StepValue", value) + E("RowIndex", row) + E("ChoosedValue", chosen));
        Assert.Equal(type, result.SelectSingleNode("/Result/ResultType").InnerText);
        Assert.Equal(expected, string.Join(",", Rows(result, group, attributes.Split(','))));
    }

    // another answer than the consultation's gives another plan, task, step value (and the equation step follows it)
    [Theory]
    [InlineData("What-If-Plan", "FirstStage", "Crop", "Kind", "Nominal", "Maize", "/Result/PlansOfFirstQuestions/Item/@PlanName", "Maize")]
    [InlineData("What-If-Task", "SecondStage", "Soil", "Type", "Nominal", "Sandy", "/Result/TasksOfSecondQuestions/Item/@TaskName", "Sandy")]
    [InlineData("What-If-Step", "ThirdStage", "Field", "Area", "Integer", "5", "/PSResult/Plan/Task/Step/@Value", "75,375")]
    public void WhatIfGivesTheOutcomeOfAnotherAnswer(string question, string stage, string cpt, string prop, string type, string value, string path, string expected)
    {
        Consultation c = Consult();
        // an earlier explanation has replaced the working memory: each what-if works from the OperationalData
        Ask(c, "What-If-Task", "SecondStage", Asked("SecondStage", "Soil", "Type", "Nominal", "Clay", "Clay"));
        // Area 5 makes Dose 75 through the fallback row, and Total follows as 75*5 = 375; the
        // answer Maize makes the Maize plan perfect, and Sandy picks the Sandy task.
        XmlDocument result = Ask(c, question, stage, Asked(stage, cpt, prop, type, value, value));
        Assert.Equal(expected, string.Join(",", Values(result, path)));
    }

    [Theory]
    [InlineData("Why-Asking")]
    [InlineData("What-If-Task")]
    public void WhyAskingAndWhatIfTaskFindATaskWhoseSponsorTestsAFirstStageAnswer(string question)
    {
        // In CropTaskKb, Clay's perfect row also tests Crop/Kind = Wheat, which is not asked in
        // the second stage; the test expects Clay to be found, with Wheat coming from the
        // first-stage answers in the OperationalData.
        XmlDocument result = Ask(Consult(kb: CropTaskKb), question, "SecondStage", Asked("SecondStage", "Soil", "Type", "Nominal", "Clay", "Clay"));
        Assert.Equal(new[] { "Clay" }, Values(result, "/Result/TasksOfSecondQuestions/Item/@TaskName"));
    }
}
