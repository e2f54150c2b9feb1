/*
 * Tests the RoutineDesign knowledge base: building every element kind, saving and reloading it,
 * collecting conditions on plans and tasks, listing questions, plans, tasks and steps per stage,
 * deleting child lists, and reporting missing files. Elements are built in pairs: an Add on a
 * parent, then a Select to get the new child for the next Add. Load wraps the given plan markup in
 * a base with one problem solver "PS", one specialist "S" and a specialist-level Crop/Kind
 * question. Col and Step build equality columns and eval-agent rows for the condition tests.
 */
using System.Collections;
using System.Data;
using System.IO;
using Brabetra.ES.RoutineDesign;
using Brabetra.ES.WorkingMemory;
using Xunit;

public class RoutineDesignTests
{
    [Fact]
    public void EditSaveAndLoadSelectsEveryElementKind()
    {
        // Each child can only be added after its parent is selected; for example, rows need
        // AddRows on the sponsor before AddRow on SelectRows.
        RoutineDesign rd = new RoutineDesign();
        rd.AddProblemSolver("Fertilize", "تسميد");
        ProblemSolver ps = rd.SelectProblemSolver("Fertilize");
        rd.AddSpcialist(ps, "Fert", "سماد");
        Special sp = rd.SelectSpcialist(ps, "Fert");
        rd.AddQuestions(sp);
        rd.AddQuestion(rd.SelectQuestions(sp), "Crop", "Kind", "Nominal", "المحصول؟", "Crop?");
        // Questions can be selected by position, as here, or by concept, property and type, as
        // after reloading.
        Question q = rd.SelectQuestion(rd.SelectQuestions(sp), 0);
        rd.AddValidValues(q);
        rd.AddValidValue(rd.SelectValidValues(q), "Wheat", "قمح");
        rd.AddPlanList(sp);
        rd.AddPlan(rd.SelectPlanList(sp), "Wheat", "قمح");
        Plan plan = rd.SelectPlan(rd.SelectPlanList(sp), "Wheat");
        rd.AddSponsor(plan, "");
        rd.AddRows(rd.SelectSponsor(plan));
        rd.AddRow(rd.SelectRows(rd.SelectSponsor(plan)), "Perfect", "مناسب");
        Row row = rd.SelectRow(rd.SelectRows(rd.SelectSponsor(plan)), 0);
        rd.AddColunms(row);
        rd.AddColumn(rd.SelectColumns(row), "Crop", "Kind", "=", "Wheat");
        rd.AddVariable(plan, "Field", "Area");
        rd.AddCause(plan, "Nitrogen need", "حاجة");
        rd.AddTask(plan, "Nitrogen", "نيتروجين");
        Task task = rd.SelectTask(plan, "Nitrogen");
        rd.AddStepList(task);
        rd.AddStep(rd.SelectStepList(task), "Dose", "الجرعة", "Fert", "NDose", "");
        Step step = rd.SelectStep(rd.SelectStepList(task), "Dose");
        rd.AddEvalAgent(step);
        rd.AddRows(rd.SelectEvalAgent(step));
        rd.AddRow(rd.SelectRows(rd.SelectEvalAgent(step)), "60", "٦٠");
        rd.AddAttributeList(step);
        rd.AddAttribute(rd.SelectAttributeList(step), "Field", "Area");
        rd.AddCause(step, "Soil", "التربة");

        // GetTempFileName creates an empty file that Save writes over; the file is deleted once
        // the constructor has read it.
        string file = Path.GetTempFileName();
        rd.Save(file);
        RoutineDesign kb = new RoutineDesign(file);
        File.Delete(file);

        sp = kb.SelectSpcialist(kb.SelectProblemSolver("Fertilize"), "Fert");
        // Plan_Excution_Type is never set while building, yet "Single Plan" is expected after the
        // reload.
        Assert.Equal("Single Plan", sp.Plan_Excution_Type);
        q = kb.SelectQuestion(kb.SelectQuestions(sp), "Crop", "Kind", "Nominal");
        Assert.Equal("قمح", kb.SelectValidValue(kb.SelectValidValues(q), "Wheat", "قمح").ARValue);
        plan = kb.SelectPlan(kb.SelectPlanList(sp), "Wheat");
        // Rows can be selected by their result string as well as by index.
        row = kb.SelectRow(kb.SelectRows(kb.SelectSponsor(plan)), "Perfect");
        Assert.Equal("Wheat", kb.SelectColumn(kb.SelectColumns(row), 0).Value);
        Assert.Equal("Area", kb.SelectVariable(plan, "Field", "Area").Prop);
        Assert.Equal("حاجة", kb.SelectCause(plan, 0).Arabic_Reason);
        step = kb.SelectStep(kb.SelectStepList(kb.SelectTask(plan, "Nitrogen")), "Dose");
        Assert.Equal("٦٠", kb.SelectRow(kb.SelectRows(kb.SelectEvalAgent(step)), 0).ArabicRowResult);
        Assert.Equal("Soil", kb.SelectCause(step, 0).Reason);
        kb.DeleteAttribute(kb.SelectAttributeList(step), "Field", "Area");
        // Deleting the only attribute leaves the attribute list with no child nodes.
        Assert.Equal(0, kb.SelectAttributeList(step).ChildNodes.Count);

        kb.ChangePlanName(kb.SelectPlanList(sp), "Wheat", "Barley");
        // The rename is checked through the Name column of ReturnPlan's table.
        Assert.Equal("Barley", kb.ReturnPlan(kb.SelectPlanList(sp)).Rows[0]["Name"]);
        // plan still refers to the reloaded plan selected from kb, so the task is deleted from kb.
        kb.DeleteTask(plan, "Nitrogen");
        Assert.Equal(0, kb.ReturnTasks(plan).Rows.Count);
        kb.DeleteProblemSolver("Fertilize");
        Assert.Equal(0, kb.ReturnProblemSolvers().Rows.Count);
    }

    [Fact]
    public void ProblemSolversAndPlansAddedWithoutArabicNamesAreListedWithAnEmptyOne()
    {
        // The loaded base already has the problem solver "PS", so the one added here is row 1.
        RoutineDesign rd = Load("");
        rd.AddProblemSolver("Irrigate");
        PlanList list = (PlanList)rd.SelectSingleNode("//PlanList");
        rd.AddPlan(list, "Wheat");
        // A name added with no Arabic name is listed with an empty ArabicName rather than a
        // missing one.
        Assert.Equal("", rd.ReturnProblemSolvers().Rows[1]["ArabicName"]);
        Assert.Equal("", rd.ReturnPlan(list).Rows[0]["ArabicName"]);
    }

    static string Col(string cpt, string prop, string value)
    {
        // Builds an equality column for a condition.
        return "<Column Cpt='" + cpt + "' Prop='" + prop + "' Operator='=' Value='" + value + "'/>";
    }

    static string Step(string name, params string[] rows)
    {
        // Each rows argument is the column markup of one row; every row has Result 1, and the
        // step's property repeats its name.
        string xml = "<Step Name='" + name + "' Concept='Fert' Property='" + name + "'><EvalAgent><Rows>";
        foreach (string cols in rows)
            xml += "<Row Result='1'><Columns>" + cols + "</Columns></Row>";
        return xml + "</Rows></EvalAgent></Step>";
    }

    static RoutineDesign Load(string plans)
    {
        RoutineDesign rd = new RoutineDesign();
        // The specialist-level Crop/Kind question gives every loaded base one plan-sponsor
        // question.
        rd.LoadXml("<Root><PS Name='PS'><Special Name='S'>" +
            "<Questions><Question Concept='Crop' Prop='Kind' Type='Nominal'/></Questions>" +
            "<PlanList>" + plans + "</PlanList></Special></PS></Root>");
        return rd;
    }

    [Fact]
    public void ConditionsOfPlansTasksAndStepsAreCollectedAndCommonOnesFound()
    {
        string wheat = Col("Crop", "Kind", "Wheat");
        // T1's S1 has two rows (Wheat with Clay, Wheat with Sand) and S2 has one (Wheat); T2's S3
        // has only Wheat.
        string xml = "<Plan Name='P'><Task Name='T1'><StepList>" +
            Step("S1", wheat + Col("Soil", "Type", "Clay"), wheat + Col("Soil", "Type", "Sand")) + Step("S2", wheat) +
            "</StepList></Task><Task Name='T2'><StepList>" + Step("S3", wheat) + "</StepList></Task></Plan>";
        // The task comes from a separate load, and both methods are called before the count is
        // taken, so repeated calls must not add rows to the result.
        Task fresh = (Task)Load(xml).SelectSingleNode("//Task");
        fresh.GetTaskConditions();
        fresh.GetCommonConditions();
        // The three distinct conditions are Wheat, Clay and Sand.
        Assert.Equal(3, fresh.GetTaskConditions().Rows.Count);

        RoutineDesign rd = Load(xml);
        Plan plan = (Plan)rd.SelectSingleNode("//Plan");
        Task t1 = rd.SelectTask(plan, "T1");

        DataTable common = t1.GetCommonConditions();
        // Only Crop/Kind = Wheat is in every row of T1.
        Assert.Equal(1, common.Rows.Count);
        Assert.Equal("Crop", common.Rows[0]["Concept"]);
        Assert.Equal(3, t1.GetTaskConditions().Rows.Count);
        Assert.Equal(1, t1.ContainCondition("Soil", "Type", "=", "Clay"));
        Assert.Equal(1, t1.GetCommonConceptProperties().Rows.Count);
        // The distinct concept-properties are Crop/Kind and Soil/Type; only the first is common.
        Assert.Equal(2, t1.GetConceptProperties().Rows.Count);
        Assert.Equal(1, t1.ContainConceptProperty("Soil", "Type"));

        Assert.Equal(1, plan.ContainCondition("Soil", "Type", "=", "Clay"));
        Assert.Equal(0, plan.ContainCondition("Soil", "Type", "=", "Loam"));
        // T2 only adds Wheat again, so the plan has the same three conditions as T1.
        Assert.Equal(3, plan.GetConditions().Rows.Count);
        common = plan.GetCommonConditions();
        Assert.Equal(1, common.Rows.Count);
        // Rows.Find only works on a table with a primary key, so the common table is keyed on
        // concept, property, operator and value.
        Assert.NotNull(common.Rows.Find(new object[] { "Crop", "Kind", "=", "Wheat" }));
        Assert.Equal(2, plan.GetConceptProperties().Rows.Count);
        Assert.Equal(1, plan.GetCommonConceptProperties().Rows.Count);
        // ContainConceptPropertyCom looks only at the common concept-properties, so Soil/Type,
        // present in just some rows, gives 0.
        Assert.Equal(1, plan.ContainConceptPropertyCom("Crop", "Kind"));
        Assert.Equal(0, plan.ContainConceptPropertyCom("Soil", "Type"));
    }

    [Fact]
    public void QuestionPlanTaskAndStepListsFollowTheWorkingItems()
    {
        // Plan A has its own Field/Area question and a hidden task T with a Soil/Type question and
        // steps S1 (hidden) and S2; plan B asks Crop/Kind.
        RoutineDesign rd = Load(
            "<Plan Name='A'><Questions><Question Concept='Field' Prop='Area' Type='Integer'/></Questions>" +
            "<Task Name='T' Visiable='false'><Questions><Question Concept='Soil' Prop='Type' Type='Nominal'/></Questions>" +
            "<StepList><Step Name='S1' Visiable='false'/><Step Name='S2'/></StepList></Task></Plan>" +
            "<Plan Name='B'><Questions><Question Concept='Crop' Prop='Kind' Type='Nominal'/></Questions></Plan>");
        Plan a = (Plan)rd.SelectSingleNode("//Plan[@Name='A']");

        Assert.Equal(2, rd.GetProblemSolverQuestions("PS").Rows.Count);
        Assert.Equal("Kind", rd.GetProblemSolverQuestions("PS", "PlanSponsor").Rows[0]["Prop"]);
        Assert.Equal(2, rd.GetProblemSolverQuestions("PS", "TaskSponsor").Rows.Count);
        Assert.Equal("Soil", rd.GetProblemSolverQuestions("PS", "TaskStep").Rows[0]["Concept"]);
        // The Plan stage lists only the questions of the plans passed in, so A gives just Area.
        DataTable asked = rd.GetProblemSolverQuestions("PS", "Plan", new ArrayList { a });
        Assert.Equal(1, asked.Rows.Count);
        Assert.Equal("Area", asked.Rows[0]["Prop"]);
        Assert.Equal("Type", rd.GetProblemSolverQuestions("PS", "Task", new ArrayList { rd.SelectTask(a, "T") }).Rows[0]["Prop"]);
        Assert.Equal(1, rd.GetProblemSolverQuestions("PS", "PlanStep", new ArrayList { a }).Rows.Count);

        Assert.Equal(2, rd.GetProblemSolverPlans("PS").Rows.Count);
        // IsVisible carries the Visiable attribute as written, "false".
        Assert.Equal("false", rd.GetProblemSolverTasks("PS", "A").Rows[0]["IsVisible"]);
        DataTable steps = rd.GetProblemSolverSteps("PS", "A", "T");
        Assert.Equal("false", steps.Rows[0]["IsVisible"]);
        // A step without Visiable is listed as "True", capitalized, unlike the "false" read from
        // the attribute.
        Assert.Equal("True", steps.Rows[1]["IsVisible"]);

        // A second specialist asking the same question: the problem solver lists it once.
        ProblemSolver ps = rd.SelectProblemSolver("PS");
        rd.AddSpcialist(ps, "S2");
        rd.AddQuestions(rd.SelectSpcialist(ps, "S2"));
        rd.AddQuestion(rd.SelectQuestions(rd.SelectSpcialist(ps, "S2")), "Crop", "Kind", "Nominal", "", "");
        // The count is still 2 after the second specialist repeats Crop/Kind.
        Assert.Equal(2, rd.GetProblemSolverQuestions("PS").Rows.Count);
    }

    [Fact]
    public void DeletingAListRemovesOnlyThatListFromItsOwner()
    {
        // Each delete below removes one child list: ValidValues, Columns, Rows, StepList and
        // Questions.
        RoutineDesign rd = Load("<Plan Name='A'><Questions><Question Concept='Field' Prop='Area' Type='Integer'><ValidValues/></Question></Questions>" +
            "<Sponsor Result='R'><Rows><Row Result='Perfect'><Columns/></Row></Rows></Sponsor><Task Name='T'><StepList/></Task></Plan>");
        Special sp = (Special)rd.SelectSingleNode("//Special");
        Plan plan = (Plan)rd.SelectSingleNode("//Plan");
        Question q = (Question)plan.SelectSingleNode("Questions/Question");
        Row row = (Row)rd.SelectSingleNode("//Row");
        rd.DeleteValidValues(q);
        rd.DeleteColumns(row);
        rd.DeleteRows(rd.SelectSponsor(plan));
        rd.DeleteStepList(rd.SelectTask(plan, "T"));
        rd.DeleteQuestions(plan);
        // The question keeps its attributes, and the emptied element is written with a full end
        // tag.
        Assert.Equal("<Question Concept=\"Field\" Prop=\"Area\" Type=\"Integer\"></Question>", q.OuterXml);
        Assert.Equal("<Row Result=\"Perfect\"></Row>", row.OuterXml);
        // The sponsor keeps its Result attribute when its Rows are deleted.
        Assert.Equal("<Plan Name=\"A\"><Sponsor Result=\"R\"></Sponsor><Task Name=\"T\"></Task></Plan>", plan.OuterXml);
        rd.DeleteQuestions(sp);
        rd.DeletePlanList(sp);
        // Deleting both of the specialist's lists leaves it empty.
        Assert.Equal("<Special Name=\"S\"></Special>", sp.OuterXml);
    }

    [Fact]
    public void AMissingFileIsReportedWhenLoaded()
    {
        // Deleting the newly created temp file gives a path that does not exist.
        string file = Path.GetTempFileName();
        File.Delete(file);
        Assert.Throws<FileNotFoundException>(() => new RoutineDesign(file));
        // WMDoc reports a missing file the same way as RoutineDesign.
        Assert.Throws<FileNotFoundException>(() => new WMDoc(file));
    }
}
