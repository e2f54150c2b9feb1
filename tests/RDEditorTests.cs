/*
 * Edits a routine-design data file through the editor, adding, updating and deleting tasks, steps,
 * rows and columns, and checks the XML saved to disk after each group of calls. Every edit shows
 * up when the data file is reloaded, with no separate save call. A second test opens two editors
 * over different data files and checks that one editor's change reaches only its own file.
 */
using System.IO;
using System.Xml;
using Brabetra.ES;
using Xunit;

// The older routine-design file editor, on the file's own layout.
public class RDEditorTests
{
    [Fact]
    public void EditingTasksStepsRowsAndColumnsIsSavedToTheFile()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string onto = Path.Combine(dir, "onto.xml"), data = Path.Combine(dir, "rd.xml");
        File.WriteAllText(onto, "<Root><CONCEPT NameL='Field'/></Root>");
        // The plan starts with task T1 holding an empty StepList.
        File.WriteAllText(data, "<RD><PS Name='Irr'><Special Name='Main'><PlanList><Plan Name='Drip'>"
            + "<Task Name='T1'><StepList/></Task></Plan></PlanList></Special></PS></RD>");

        RDEditor ed = new RDEditor(onto, data);
        ed.addNewTask("T2");
        Assert.Equal(new[] { "T1", "T2" }, ed.getAllTasks());
        Assert.Empty(ed.getTaskSteps("T2"));
        ed.addNewStep("T2", "S1", "Field", "Soil");
        // S9 goes under T1 and is still there after everything under T2 is deleted.
        ed.addNewStep("T1", "S9", "Field", "Area");
        Assert.Equal(new[] { "S1" }, ed.getTaskSteps("T2"));
        // updateStep takes the task last, while addNewStep takes it first; the step is renamed
        // from S1 to S2 with a new concept and property.
        ed.updateStep("S1", "S2", "Irrigation", "Method", "T2");
        Assert.Equal(new[] { "S2", "Irrigation", "Method" }, ed.getStepData("S2", "T2"));

        ed.addRow("T2", "S2", "Drip");
        ed.addRow("T2", "S2", "Flood");
        // Row indexes start at 0, so index 1 turns Flood into Sprinkler.
        ed.updateRow("T2", "S2", 1, "Sprinkler");
        Assert.Equal(new[] { "Drip", "Sprinkler" }, ed.getStepRows("S2", "T2"));
        // Columns take the step before the task, then the row index, then the four values:
        // concept, property, operator and value.
        ed.addCol("S2", "T2", 0, new[] { "Field", "Soil", "=", "Sandy" });
        ed.addCol("S2", "T2", 0, new[] { "Field", "Area", ">", "1" });
        ed.updateCol("S2", "T2", 0, 1, new[] { "Field", "Area", "<", "9" });
        Assert.Equal(2, ed.getColCount("S2", "T2", 0));
        Assert.Equal(new[] { "Field", "Area", "<", "9" }, ed.getColByIndex("S2", "T2", 0, 1));

        XmlDocument saved = new XmlDocument();
        saved.Load(data);
        // The < operator is escaped as &lt; in the attribute, and Sprinkler has no Columns element
        // because none was added.
        Assert.Equal("<Task Name=\"T2\"><StepList><Step Name=\"S2\" Concept=\"Irrigation\" Property=\"Method\"><EvalAgent><Rows>"
            + "<Row Result=\"Drip\"><Columns><Column Cpt=\"Field\" Prop=\"Soil\" Operator=\"=\" Value=\"Sandy\" />"
            + "<Column Cpt=\"Field\" Prop=\"Area\" Operator=\"&lt;\" Value=\"9\" /></Columns></Row>"
            + "<Row Result=\"Sprinkler\" /></Rows></EvalAgent></Step></StepList></Task>",
            saved.SelectSingleNode("//Task[@Name='T2']").OuterXml);

        // Deleting the last column, row, step and task removes their containers too.
        ed.deleteCol("S2", "T2", 0, 0);
        ed.deleteCol("S2", "T2", 0, 0);
        Assert.Equal(0, ed.getColCount("S2", "T2", 0));
        // Rows are deleted from the back, index 1 then 0, so each index still exists when it is
        // used.
        ed.deleteRow("S2", "T2", 1);
        ed.deleteRow("S2", "T2", 0);
        Assert.Empty(ed.getStepRows("S2", "T2"));
        ed.deleteStep("S2", "T2");
        ed.deleteTask("T2");
        saved.Load(data);
        // Only T1, with step S9, is left in the plan.
        Assert.Equal("<Plan Name=\"Drip\"><Task Name=\"T1\"><StepList><Step Name=\"S9\" Concept=\"Field\" Property=\"Area\" /></StepList></Task></Plan>",
            saved.SelectSingleNode("//Plan").OuterXml);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void TwoEditorsForDifferentFilesKeepTheirOwnDocuments()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string onto = Path.Combine(dir, "onto.xml"), first = Path.Combine(dir, "a.xml"), second = Path.Combine(dir, "b.xml");
        File.WriteAllText(onto, "<Root/>");
        // PS and Special carry no Name here, and the editor still finds the plan's tasks.
        string plan = "<RD><PS><Special><PlanList><Plan Name='Drip'><Task Name='{0}'/></Plan></PlanList></Special></PS></RD>";
        File.WriteAllText(first, string.Format(plan, "T1"));
        File.WriteAllText(second, string.Format(plan, "U1"));

        RDEditor a = new RDEditor(onto, first);
        RDEditor b = new RDEditor(onto, second);
        a.addNewTask("T2");
        // A fresh editor on the first file sees T2, so addNewTask wrote to disk; the second editor
        // still sees only U1.
        Assert.Equal(new[] { "T1", "T2" }, new RDEditor(onto, first).getAllTasks());
        Assert.Equal(new[] { "U1" }, b.getAllTasks());
        Directory.Delete(dir, true);
    }
}
