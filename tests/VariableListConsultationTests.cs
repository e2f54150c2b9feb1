/*
 * Runs RDReasoner consultations over two small inline documents, written to a temporary file and
 * loaded with OpenRDDoc. Answers are set with SetValToAttribute, a specialist is run with
 * SpecialistHandler or one plan with PlanHandler, and outputs are read back as
 * Concept::Property=value pairs. Sponsor rows rank the plans, their results such as Perfect,
 * Suitable or Roleout deciding whose tasks run, and step rows may give postfix expressions over
 * answered attributes. One test also exercises WorkingMemo, a separate object memory.
 */
using System.Data;
using System.IO;
using System.Xml;
using Brabetra.ES;
using Brabetra.ES.RoutineDesign;
using Xunit;

// The older engine on a variable-list document (attributes read by position:
// Concept, Property, class type, HasNoInput, input flag; then @output and a Value child).
public class VariableListConsultationTests
{
    /// <summary>
    /// Here Soil decides the plan: Sandy makes Drip perfect and Flood ruled out, and Clay does the
    /// reverse. S2's result is a postfix expression over Area, and S3 and S4 name a parent object,
    /// so their results go into working memory rather than the outputs.
    /// </summary>
    const string Doc = @"<RD><VarList>
<attribute Concept='Field' Property='Soil' Type='RDNominalVar' HasNoInput='true' Input='true' output='false'><Value/></attribute>
<attribute Concept='' Property='Area' Type='RDNumericalVar' HasNoInput='true' Input='true' output='false'><Value/></attribute>
<attribute Concept='Irrigation' Property='Method' Type='RDNominalVar' HasNoInput='true' Input='false' output='true'><Value/></attribute>
<attribute Concept='' Property='Water' Type='RDNumericalVar' HasNoInput='true' Input='false' output='true'><Value/></attribute>
</VarList><PS Name='Irr'><Special Name='Main'><PlanList>
<Plan Name='Drip'><Sponsor><Rows>
 <Row Result='Perfect'><Columns><Column Cpt='Field' Prop='Soil' Operator='=' Value='Sandy'/></Columns></Row>
 <Row Result='Roleout'><Columns><Column Cpt='Field' Prop='Soil' Operator='=' Value='Clay'/></Columns></Row>
 </Rows></Sponsor>
 <Task Name='T1'><StepList>
 <Step Name='S1' Concept='Irrigation' Property='Method' Parent=''><EvalAgent><Rows>
  <Row Result='Drip'><Columns><Column Cpt='Field' Prop='Soil' Operator='=' Value='Sandy'/></Columns></Row></Rows></EvalAgent></Step>
 <Step Name='S2' Concept='' Property='Water' Parent=''><AttList><Att Cpt='' Prop='Area'/></AttList><EvalAgent><Rows>
  <Row Result='Area 2 *'><Columns><Column Cpt='' Prop='Area' Operator='&gt;' Value='0'/></Columns></Row></Rows></EvalAgent></Step>
 <Step Name='S3' Concept='Pump' Property='Type' Parent='Field1::Field'><EvalAgent><Rows>
  <Row Result='Electric'><Columns><Column Cpt='Field' Prop='Soil' Operator='?' Value='Sandy'/></Columns></Row></Rows></EvalAgent></Step>
 <Step Name='S4' Concept='Pump' Property='Power' Parent='Field1::Field'><EvalAgent><Rows>
  <Row Result='Low'><Columns><Column Cpt='Field' Prop='Soil' Operator='?' Value='Sandy'/></Columns></Row></Rows></EvalAgent></Step>
 </StepList></Task></Plan>
<Plan Name='Flood'><Sponsor><Rows>
 <Row Result='Perfect'><Columns><Column Cpt='Field' Prop='Soil' Operator='=' Value='Clay'/></Columns></Row>
 <Row Result='Roleout'><Columns><Column Cpt='Field' Prop='Soil' Operator='=' Value='Sandy'/></Columns></Row>
 </Rows></Sponsor>
 <Task Name='T2'><StepList><Step Name='S5' Concept='Irrigation' Property='Method' Parent=''><EvalAgent><Rows>
  <Row Result='Flood'><Columns><Column Cpt='Field' Prop='Soil' Operator='=' Value='Clay'/></Columns></Row></Rows></EvalAgent></Step>
 </StepList></Task></Plan>
</PlanList></Special></PS></RD>";

    /// <summary>
    /// XPath to the specialist that the handlers run, chosen by the PS and Special names.
    /// </summary>
    const string Spec = "PS[@Name='Irr']/Special[@Name='Main']";

    // Crop is tested by sponsors only; Maize is ruled out and Wheat suitable for Wheat; Wheat's nested
    // specialist computes Seed and Bags (from Seed), then Wheat's task tests Seed.
    const string Sowing = @"<RD><VarList>
<attribute Concept='Field' Property='Crop' Type='RDNominalVar' HasNoInput='true' Input='true' output='false'><Value/></attribute>
<attribute Concept='' Property='Feddans' Type='RDNumericalVar' HasNoInput='true' Input='true' output='false'><Value/></attribute>
<attribute Concept='' Property='Seed' Type='RDNumericalVar' HasNoInput='true' Input='false' output='true'><Value/></attribute>
<attribute Concept='' Property='Bags' Type='RDNumericalVar' HasNoInput='true' Input='false' output='true'><Value/></attribute>
<attribute Concept='Sowing' Property='Method' Type='RDNominalVar' HasNoInput='true' Input='false' output='true'><Value/></attribute>
</VarList><PS Name='Sow'><Special Name='Main'><PlanList>
<Plan Name='Maize'><Sponsor><Rows><Row Result='Roleout'><Columns><Column Cpt='Field' Prop='Crop' Operator='=' Value='Wheat'/></Columns></Row></Rows></Sponsor>
 <Task Name='M'><StepList><Step Name='M1' Concept='Sowing' Property='Method' Parent=''><EvalAgent><Rows>
  <Row Result='Ridge'><Columns><Column Cpt='' Prop='Feddans' Operator='&gt;' Value='0'/></Columns></Row></Rows></EvalAgent></Step></StepList></Task></Plan>
<Plan Name='Wheat'><Sponsor><Rows><Row Result='Suitable'><Columns><Column Cpt='Field' Prop='Crop' Operator='=' Value='Wheat'/></Columns></Row></Rows></Sponsor>
 <Special Name='Rate'><PlanList><Plan Name='Seeding'><Task Name='R'><StepList>
  <Step Name='R1' Concept='' Property='Seed' Parent=''><AttList><Att Cpt='' Prop='Feddans'/></AttList><EvalAgent><Rows>
   <Row Result='Feddans 60 *'><Columns><Column Cpt='' Prop='Feddans' Operator='&gt;' Value='0'/></Columns></Row></Rows></EvalAgent></Step>
  <Step Name='R2' Concept='' Property='Bags' Parent=''><AttList><Att Cpt='' Prop='Seed'/></AttList><EvalAgent><Rows>
   <Row Result='Seed 30 /'><Columns><Column Cpt='' Prop='Seed' Operator='?' Value=''/></Columns></Row></Rows></EvalAgent></Step>
 </StepList></Task></Plan></PlanList></Special>
 <Task Name='W'><StepList><Step Name='W1' Concept='Sowing' Property='Method' Parent=''><EvalAgent><Rows>
  <Row Result='Drill'><Columns><Column Cpt='' Prop='Seed' Operator='&gt;=' Value='100'/></Columns></Row>
  <Row Result='Hand'><Columns><Column Cpt='' Prop='Seed' Operator='&lt;' Value='100'/></Columns></Row></Rows></EvalAgent></Step></StepList></Task></Plan>
</PlanList></Special></PS></RD>";

    const string SowSpec = "PS[@Name='Sow']/Special[@Name='Main']";

    /// <summary>
    /// The file is removed right after loading, so the reasoner goes on working from the document
    /// it read into memory.
    /// </summary>
    static RDReasoner Open(string doc = Doc)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, doc);
        RDReasoner r = new RDReasoner();
        r.OpenRDDoc(file);
        File.Delete(file);
        return r;
    }

    /// <summary>
    /// Joins each output row as name=value; with an empty Concept the name starts with ::, as in
    /// ::Water.
    /// </summary>
    static string Outputs(RDReasoner r)
    {
        string s = "";
        foreach (DataRow row in r.GetOuputValues().Rows)
            s += row[0] + "=" + row[1] + ";";
        return s;
    }

    [Fact]
    public void ConsultationAnsweredTwoWaysRunsThePerfectPlanAndComputesTheNumericStep()
    {
        RDReasoner r = Open();
        // Questions before any answer: an unanswered attribute under '>' must not throw.
        XmlDocument req = r.GetReqAtt("Irr");
        // The offered values are the distinct Soil values from the rows in document order, Sandy
        // then Clay, and 0 for the numeric Area tested with >.
        Assert.Equal("<Root><Att Concept=\"Field\" Property=\"Soil\"><Val Value=\"Sandy\" /><Val Value=\"Clay\" /></Att>"
            + "<Att Concept=\"\" Property=\"Area\"><Val Value=\"0\" /></Att></Root>", req.OuterXml);

        // Sandy: Drip is perfect and Flood ruled out; Water is computed from the answered Area.
        r.SetValToAttribute("Field", "Soil", "Sandy", "");
        r.SetValToAttribute("", "Area", "5", "");
        r.SpecialistHandler(Spec);
        // Water comes from S2's result Area 2 *: with Area 5 that is 5 × 2 = 10.
        Assert.Equal("Irrigation::Method=Drip;::Water=10;", Outputs(r));
        Assert.Equal("10", r.GetOuputAtt().SelectSingleNode("Root/Att[@Name='Water']/@Val").Value);

        // Clay after a reset: Flood is perfect and Drip ruled out, so no Water.
        r.RestAllAttribute();
        // RestAllAttribute also clears the outputs, so the next run starts empty.
        Assert.Equal("", Outputs(r));
        r.SetValToAttribute("Field", "Soil", "Clay", "");
        r.SpecialistHandler(Spec);
        Assert.Equal("Irrigation::Method=Flood;", Outputs(r));

        // Sandy with Area unanswered: the row testing Area > 0 does not match, so no Water.
        r.RestAllAttribute();
        r.SetValToAttribute("Field", "Soil", "Sandy", "");
        r.SpecialistHandler(Spec);
        Assert.Equal("Irrigation::Method=Drip;", Outputs(r));
    }

    [Fact]
    public void ObjectStepsFillOneObjectInWorkingMemory()
    {
        RDReasoner r = Open();
        r.SetValToAttribute("Field", "Soil", "Sandy", "");
        r.SetValToAttribute("", "Area", "5", "");
        r.SpecialistHandler(Spec);
        // Both object steps have Parent Field1::Field, so they share one Field object named
        // Field1, each adding a slot with its value.
        Assert.Equal("<Root><Field Name=\"Field1\"><Slot Cpt=\"Pump\" Prop=\"Type\"><Val>Electric</Val></Slot>"
            + "<Slot Cpt=\"Pump\" Prop=\"Power\"><Val>Low</Val></Slot></Field></Root>", r.ws.doc.OuterXml);

        // WorkingMemo, the other object memory, puts a slot under the node given.
        WorkingMemo wm = new WorkingMemo();
        // WorkingMemo.doc is reached through the type, so it is one document shared by every
        // WorkingMemo in the process.
        XmlNode obj = wm.createObject(WorkingMemo.doc, "Field", "Field2");
        wm.createSlot(obj, "Pump", "Type", new[] { "Diesel", "Solar" });
        // The path pieces select the Pump/Type slot of the Field named Field2, and getVal returns
        // both values in the order given.
        Assert.Equal(new object[] { "Diesel", "Solar" }, wm.getVal(wm.findSlot(WorkingMemo.doc, "Field", "[@Name='Field2']/", "Slot[@Cpt='Pump' and @Prop='Type']", "")));
    }

    [Fact]
    public void PostfixMinusAndDivideTakeTheirOperandsInOrder()
    {
        RDReasoner r = Open();
        // Operands are taken in order: 10 4 - is 10 − 4 = 6, not 4 − 10.
        Assert.Equal("6", r.getResultFrmPnf("10 4 -"));
        // 3 60 * gives 180, then 180 30 / gives 180 ÷ 30 = 6.
        Assert.Equal("6", r.getResultFrmPnf("3 60 * 30 /"));
    }

    [Fact]
    public void ARuledOutPlanIsNotRankedWhenAnotherIsSuitable()
    {
        RDReasoner r = Open(Sowing);
        r.SetValToAttribute("Field", "Crop", "Wheat", "");
        // With Crop Wheat, Maize's only row gives Roleout and Wheat's gives Suitable, so only
        // Wheat is ranked.
        XmlNodeList plans = r.GetRankingPlanList(SowSpec);
        Assert.Equal(1, plans.Count);
        Assert.Equal("Wheat", plans[0].Attributes["Name"].Value);
    }

    [Fact]
    public void APlanRunsItsTasksAfterANestedSpecialist()
    {
        RDReasoner r = Open(Sowing);
        // Crop stays unanswered, yet the plan runs, so PlanHandler is expected to run the named
        // plan without testing its sponsor.
        r.SetValToAttribute("", "Feddans", "3", "");
        Assert.True(r.PlanHandler(SowSpec + "/PlanList/Plan[@Name='Wheat']"));
        // The nested Rate specialist runs first: Seed = 3 × 60 = 180 and Bags = 180 ÷ 30 = 6; then
        // W1 sees Seed ≥ 100 and picks Drill.
        Assert.Equal("::Seed=180;::Bags=6;Sowing::Method=Drill;", Outputs(r));
    }

    // A program asks only what GetReqAtt returns: the sponsors' Crop and the input Feddans, not the computed Seed.
    [Theory]
    [InlineData("3", "::Seed=180;::Bags=6;Sowing::Method=Drill;")]
    [InlineData("1", "::Seed=60;::Bags=2;Sowing::Method=Hand;")]
    public void QuestionsFromGetReqAttAreEnoughForTheConsultation(string feddans, string outputs)
    {
        RDReasoner r = Open(Sowing);
        XmlDocument req = r.GetReqAtt("Sow");
        Assert.Equal("<Root><Att Concept=\"Field\" Property=\"Crop\"><Val Value=\"Wheat\" /></Att>"
            + "<Att Concept=\"\" Property=\"Feddans\"><Val Value=\"0\" /></Att></Root>", req.OuterXml);
        // Each asked attribute is answered: Feddans from the theory data, the others with their
        // first offered value, here Crop = Wheat.
        foreach (XmlElement att in req.DocumentElement.ChildNodes)
            r.SetValToAttribute(att.GetAttribute("Concept"), att.GetAttribute("Property"), att.GetAttribute("Property") == "Feddans" ? feddans : att.FirstChild.Attributes["Value"].Value, "");
        r.SpecialistHandler(SowSpec);
        // With Feddans 1, Seed = 60 and Bags = 2, and Seed < 100 selects Hand.
        Assert.Equal(outputs, Outputs(r));
    }
}
