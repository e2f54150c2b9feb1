using System.Data;
using System.IO;
using System.Xml;
using Brabetra.ES;
using Brabetra.ES.RoutineDesign;
using Xunit;

// J4: the older engine on a variable-list document (attributes read by position:
// Concept, Property, class type, HasNoInput, input flag; then @output and a Value child).
public class VariableListConsultationTests
{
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

    const string Spec = "PS[@Name='Irr']/Special[@Name='Main']";

    static RDReasoner Open()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, Doc);
        RDReasoner r = new RDReasoner();
        r.OpenRDDoc(file);
        File.Delete(file);
        return r;
    }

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
        Assert.Equal("<Root><Att Concept=\"Field\" Property=\"Soil\"><Val Value=\"Sandy\" /><Val Value=\"Clay\" /></Att>"
            + "<Att Concept=\"\" Property=\"Area\"><Val Value=\"0\" /></Att></Root>", req.OuterXml);

        // Sandy: Drip is perfect and Flood ruled out; Water is computed from the answered Area.
        r.SetValToAttribute("Field", "Soil", "Sandy", "");
        r.SetValToAttribute("", "Area", "5", "");
        r.SpecialistHandler(Spec);
        Assert.Equal("Irrigation::Method=Drip;::Water=5 2 *;", Outputs(r));
        Assert.Equal("10", r.getResultFrmPnf(r.GetOuputAtt().SelectSingleNode("Root/Att[@Name='Water']/@Val").Value));

        // Clay after a reset: Flood is perfect and Drip ruled out, so no Water.
        r.RestAllAttribute();
        Assert.Equal("", Outputs(r));
        r.SetValToAttribute("Field", "Soil", "Clay", "");
        r.SpecialistHandler(Spec);
        Assert.Equal("Irrigation::Method=Flood;", Outputs(r));
    }

    [Fact]
    public void ObjectStepsFillOneObjectInWorkingMemory()
    {
        RDReasoner r = Open();
        r.SetValToAttribute("Field", "Soil", "Sandy", "");
        r.SetValToAttribute("", "Area", "5", "");
        r.SpecialistHandler(Spec);
        Assert.Equal("<Root><Field Name=\"Field1\"><Slot Cpt=\"Pump\" Prop=\"Type\"><Val>Electric</Val></Slot>"
            + "<Slot Cpt=\"Pump\" Prop=\"Power\"><Val>Low</Val></Slot></Field></Root>", r.ws.doc.OuterXml);

        // WorkingMemo, the other object memory, puts a slot under the node given.
        WorkingMemo wm = new WorkingMemo();
        XmlNode obj = wm.createObject(WorkingMemo.doc, "Field", "Field2");
        wm.createSlot(obj, "Pump", "Type", new[] { "Diesel", "Solar" });
        Assert.Equal(new object[] { "Diesel", "Solar" }, wm.getVal(wm.findSlot(WorkingMemo.doc, "Field", "[@Name='Field2']/", "Slot[@Cpt='Pump' and @Prop='Type']", "")));
    }
}
