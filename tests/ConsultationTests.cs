/*
 * Exercises a routine-design consultation end to end. String helpers build a problem solver whose
 * plans carry sponsor rows and tasks of steps, answers go into working memory, the plans are
 * ranked, the reasoner runs, and the result document and explanation tables are checked. Ranking
 * happens inside WorkingPlans, so each test answers the sponsor's questions before calling it. The
 * helpers splice values into single-quoted attributes unescaped, so names passed to them cannot
 * contain an apostrophe.
 */
using System.Collections;
using System.Data;
using System.Xml;
using Brabetra.ES;
using Brabetra.ES.RoutineDesign;
using Brabetra.ES.WorkingMemory;
using Xunit;

public class ConsultationTests
{
    static string Col(string cpt, string prop, string op, string value)
    {
        return "<Column Cpt='" + cpt + "' Prop='" + prop + "' Operator='" + op + "' Value='" + value + "'/>";
    }

    /// <summary>
    /// A row without columns gets no Columns element at all, which the tests use as the
    /// unconditional last row.
    /// </summary>
    static string Row(string result, params string[] cols)
    {
        return "<Row Result='" + result + "'>" + (cols.Length > 0 ? "<Columns>" + string.Concat(cols) + "</Columns>" : "") + "</Row>";
    }

    static string Sponsor(params string[] rows)
    {
        return "<Sponsor><Rows>" + string.Concat(rows) + "</Rows></Sponsor>";
    }

    static string Step(string name, string prop, params string[] rows)
    {
        // Every step writes to a property of the Fert concept, the only concept the ontology built
        // by Load declares.
        return "<Step Name='" + name + "' Concept='Fert' Property='" + prop + "'><EvalAgent><Rows>" + string.Concat(rows) + "</Rows></EvalAgent></Step>";
    }

    static RoutineDesign Load(string plans, string excution = "Single Plan")
    {
        RoutineDesign rd = new RoutineDesign();
        // One problem solver named PS with a single Special node, whose execution type decides
        // whether more than one working plan runs.
        rd.LoadXml("<Root><PS Name='PS'><Special Name='S' PlanExcutionType='" + excution + "'><PlanList>" + plans + "</PlanList></Special></PS></Root>");
        rd.OnEd = new OntologyEd();
        rd.OnEd.LoadXml("<ontology><CONCEPT NameL='Fert'><PROPERTY NameL='NDose' Type='Integer'/>" +
            "<PROPERTY NameL='Total' Type='Integer'/><PROPERTY NameL='Days' Type='Integer'/><PROPERTY NameL='Date' Type='Date'/><PROPERTY NameL='Due' Type='Date'/></CONCEPT></ontology>");
        rd.WMDocObj = new WMDoc();
        return rd;
    }

    static void Answer(RoutineDesign rd, string cpt, string prop, string type, string value)
    {
        // The same text is passed as both arguments of SetValue.
        rd.WMDocObj.NewWMSlot(cpt, prop, type, "", "").SetValue(value, value);
    }

    static ArrayList WorkingPlans(RoutineDesign rd)
    {
        ArrayList plans = new ArrayList();
        // Plans count as working only when ranked Perfect. Tests that check a rank call this
        // first, even when they discard the list.
        foreach (Plan plan in rd.SelectProblemSolver("PS").GetSpecialList().GetRankingPlanList())
            if (plan.Plan_Rank == "Perfect")
                plans.Add(plan);
        return plans;
    }

    static string Value(XmlDocument result, string step)
    {
        // Takes the first Step in the result with that Name, or null when the step was not
        // emitted.
        XmlElement e = (XmlElement)result.SelectSingleNode("//Step[@Name='" + step + "']");
        return e == null ? null : e.GetAttribute("Value");
    }

    [Fact]
    public void ConsultationGivesEachStepValue()
    {
        RoutineDesign rd = Load("<Plan Name='Wheat'>" + Sponsor(Row("Perfect", Col("Crop", "Kind", "=", "Wheat")), Row("Rule out")) +
            "<Task Name='Nitrogen'><StepList>" +
            Step("Dose", "NDose", Row("60", Col("Field", "Area", ">=", "10")), Row("40")) +
            Step("Total", "Total", Row("({Fert$NDose}*{Field$Area})")) +
            Step("Date", "Date", Row("({Crop$SowingDate}+{30})")) +
            Step("Due", "Due", Row("({7}+{Crop$SowingDate})")) +
            Step("Days", "Days", Row("({Crop$HarvestDate}-{Crop$SowingDate})")) +
            "</StepList></Task></Plan>");
        // Crop$Kind is answered before ranking because the sponsor's first row tests it; the area
        // and dates are read by the steps, which run later.
        Answer(rd, "Crop", "Kind", PropertyType.NominalValue, "Wheat");
        ArrayList plans = WorkingPlans(rd);
        Answer(rd, "Field", "Area", PropertyType.IntegerValue, "12");
        Answer(rd, "Crop", "SowingDate", PropertyType.DateValue, "15/10/2024");
        Answer(rd, "Crop", "HarvestDate", PropertyType.DateValue, "29/10/2024");
        RDReasoner reasoner = new RDReasoner { RoutineDesignObj = rd };
        reasoner.RunSinglePs("PS");
        XmlDocument result = reasoner.GetResult("PS", plans, rd.OnEd);

        // Area 12 meets >= 10, so Dose takes 60 and Total is 60 * 12 = 720. Date is 15/10/2024
        // plus 30 days across 31-day October, giving 14/11/2024, and Due adds 7 to get 22/10/2024.
        // Days is 29/10 minus 15/10, which is 14, with dates written day/month/year.
        Assert.Equal("60", Value(result, "Dose"));
        Assert.Equal("720", Value(result, "Total"));
        Assert.Equal("14/11/2024", Value(result, "Date"));
        Assert.Equal("22/10/2024", Value(result, "Due"));
        Assert.Equal("14", Value(result, "Days"));
        // The plan table stores the matched sponsor row as the string "0", and the step table has
        // one row for each of the five steps.
        Assert.Equal("0", rd.ExplainingMemoryObject.PlanTable.Rows[0]["PlanSponsorRowIndex"]);
        Assert.Equal(5, rd.ExplainingMemoryObject.StepTable.Rows.Count);
    }

    [Theory]
    [InlineData("12", "Perfect", 0)]
    [InlineData("7", "Suitable", 1)]
    [InlineData("2", "Rule out", 2)]
    public void SponsorRowsAreTriedInOrderAndTheLastWithoutColumnsIsTheDefault(string area, string rank, int row)
    {
        // Area 12 passes the first row (row 0, Perfect). Area 7 fails >= 10 but passes >= 5 (row
        // 1, Suitable). Area 2 fails both and falls to the column-less row 2, Rule out.
        RoutineDesign rd = Load("<Plan Name='P'>" + Sponsor(Row("Perfect", Col("Field", "Area", ">=", "10")),
            Row("Suitable", Col("Field", "Area", ">=", "5")), Row("Rule out")) + "</Plan>");
        Answer(rd, "Field", "Area", PropertyType.IntegerValue, area);
        WorkingPlans(rd);
        Assert.Equal(rank, ((Plan)rd.SelectSingleNode("//Plan")).Plan_Rank);
        Assert.Equal(row, rd.ExplainingMemoryObject.GetPlanSponsorRowIndex("P"));
    }

    [Theory]
    [InlineData("Integer", "12", "=", "12", true)]
    [InlineData("Integer", "12", "!=", "12", false)]
    [InlineData("Integer", "12", "~=", "13", true)]
    [InlineData("Integer", "12", ">", "12", false)]
    [InlineData("Integer", "12", "<", "13", true)]
    [InlineData("Integer", "12", ">=", "12", true)]
    [InlineData("Integer", "13", "<=", "12", false)]
    [InlineData("Nominal", "Wheat", "=", "Wheat", true)]
    [InlineData("Nominal", "Wheat", "!=", "Wheat", false)]
    [InlineData("Nominal", "Wheat", "~=", "Maize", true)]
    [InlineData("Nominal-Multi", "Aphid,Rust", "=", "Rust", true)]
    [InlineData("Nominal-Multi", "Aphid,Rust", "~=", "Rust", false)]
    [InlineData("Nominal-Multi", "Aphid,Rust", "!=", "Smut", true)]
    [InlineData("", "", "?", "", true)]
    [InlineData("", "", "=", "Wheat", false)]
    public void EachOperatorComparesTheAnswer(string type, string answer, string op, string value, bool expected)
    {
        RoutineDesign rd = Load("");
        // A multi-valued answer is a table with Name and ArabicName columns and one row per
        // comma-separated entry. An empty type leaves no slot, which is the case the "?" and "="
        // rows with no answer test.
        if (type == PropertyType.NominalMultiValue)
        {
            DataTable values = new DataTable();
            values.Columns.Add("Name");
            values.Columns.Add("ArabicName");
            foreach (string v in answer.Split(','))
                values.Rows.Add(v, v);
            rd.WMDocObj.NewWMSlot("Crop", "X", type, "", "").SetValue(values);
        }
        else if (type != "")
            Answer(rd, "Crop", "X", type, answer);
        // The cast relies on the routine-design document creating Column objects for that tag.
        Column column = (Column)rd.CreateElement("Column");
        column.Cpt = "Crop";
        column.Prop = "X";
        column.Operator = op;
        column.Value = value;
        // In the data, "~=" holds for 12 against 13 and Wheat against Maize but not for Rust
        // against a multi answer that contains Rust; with no answer, "?" is true and "=" is false.
        Assert.Equal(expected, column.Evaluate());
    }

    [Fact]
    public void RuledOutPlansAndTasksAndHiddenStepsStayOutOfTheResult()
    {
        RoutineDesign rd = Load(
            "<Plan Name='A'>" + Sponsor(Row("Perfect", Col("Crop", "Kind", "=", "Maize")), Row("Rule out")) +
            "<Task Name='TA'><StepList>" + Step("SA", "NDose", Row("1")) + "</StepList></Task></Plan>" +
            "<Plan Name='B'><Task Name='T1'>" + Sponsor(Row("Rule out")) + "<StepList>" + Step("X", "NDose", Row("2")) + "</StepList></Task>" +
            "<Task Name='T2'><StepList><Step Name='Y' Concept='Fert' Property='Date' Visiable='false'><EvalAgent><Rows>" + Row("3") +
            "</Rows></EvalAgent></Step>" + Step("Z", "Total", Row("4")) + "</StepList></Task></Plan>" +
            "<Plan Name='C'/>");
        // Wheat fails plan A's Maize row and rules A out, while B has no plan sponsor and C is
        // empty, so both B and C count as working.
        Answer(rd, "Crop", "Kind", PropertyType.NominalValue, "Wheat");
        ArrayList plans = WorkingPlans(rd);
        Assert.Equal(2, plans.Count);
        RDReasoner reasoner = new RDReasoner { RoutineDesignObj = rd };
        reasoner.RunSinglePs("PS");
        XmlDocument result = reasoner.GetResult("PS", plans, rd.OnEd);

        // Task T1's only sponsor row is Rule out, so X never runs, and neither does A's SA, which
        // leaves no NDose slot. Y runs and writes Date but is hidden by Visiable='false', so Z is
        // the only step in the result.
        Assert.Equal("4", Value(result, "Z"));
        Assert.Equal(1, result.SelectNodes("//Step").Count);
        Assert.Null(rd.WMDocObj.FindSlot("Fert", "NDose"));
        Assert.Equal("3", rd.WMDocObj.FindSlot("Fert", "Date").GetValue());
        // Only one Plan element is produced, whether or not the ontology is passed to GetResult.
        Assert.Equal(1, result.SelectNodes("/PSResult/Plan").Count);
        Assert.Equal(1, reasoner.GetResult("PS", plans).SelectNodes("/PSResult/Plan").Count);
    }

    [Theory]
    [InlineData("Single Plan", false)]
    [InlineData("Multiple Plan", true)]
    public void SinglePlanRunsOnlyTheFirstWorkingPlan(string excution, bool secondRuns)
    {
        RoutineDesign rd = Load("<Plan Name='P1'><Task Name='T'><StepList>" + Step("S1", "NDose", Row("1")) + "</StepList></Task></Plan>" +
            "<Plan Name='P2'><Task Name='T'><StepList>" + Step("S2", "Total", Row("2")) + "</StepList></Task></Plan>", excution);
        WorkingPlans(rd);
        new RDReasoner { RoutineDesignObj = rd }.RunSinglePs("PS");
        // P1 runs in both modes; P2 writes Total only under Multiple Plan.
        Assert.NotNull(rd.WMDocObj.FindSlot("Fert", "NDose"));
        Assert.Equal(secondRuns, rd.WMDocObj.FindSlot("Fert", "Total") != null);
    }
}
