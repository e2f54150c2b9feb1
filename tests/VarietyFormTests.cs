/*
 * Exercises a variety form built by NewForm: three items, where Soil Type and Water Source each
 * get one Region/Governorate dependency and Color gets none. OpenForm saves that form to a temp
 * file and loads a fresh one, so most tests work on loaded data rather than the objects they
 * built. The tests then check the flag grid, item updates, dependency lookup and deletion by name.
 * Tests that never reopen the file delete it straight after loading.
 */
using System.Data;
using System.IO;
using Brabetra.ES.VareitalSelection;
using Xunit;

public class VarietyFormTests
{
    /// <summary>
    /// Soil Type is searched and displayed, Water Source searched only, and Color displayed only.
    /// </summary>
    static VarietyForm NewForm()
    {
        VarietyForm form = new VarietyForm();
        VarietyFormItem soil = form.AddVarietyFormItem("Soil Type");
        soil.ItemSearch = "Yes";
        soil.ItemDisplay = "Yes";
        form.AddDependencyNode(soil);
        // SelectDependancyNode is expected to return null for an item without a node, as Color
        // shows later, so each node is added before its dependency.
        form.AddItemDependency(form.SelectDependancyNode(soil), "Region", "Governorate", "Nominal", "Where?", "أين؟");
        VarietyFormItem water = form.AddVarietyFormItem("Water Source");
        water.ItemSearch = "Yes";
        water.ItemDisplay = "No";
        form.AddDependencyNode(water);
        form.AddItemDependency(form.SelectDependancyNode(water), "Region", "Governorate", "Nominal", "Where?", "أين؟");
        VarietyFormItem color = form.AddVarietyFormItem("Color");
        color.ItemSearch = "No";
        color.ItemDisplay = "Yes";
        return form;
    }

    static VarietyForm OpenForm(string file)
    {
        NewForm().Save(file);
        return new VarietyForm(file);
    }

    [Fact]
    public void EditedFormIsSavedReopenedAndGivesTheQuestions()
    {
        string file = Path.GetTempFileName();
        VarietyForm form = OpenForm(file);

        // Grid rows follow the order the items were added, with the item name in column 0; setting
        // column 1 for Water Source is what later makes its ItemDisplay "Yes".
        DataTable flags = form.loadVarietiesTable();
        Assert.Null(form.errMsg);
        Assert.Equal(new[] { "Soil Type", "Water Source", "Color" }, new[] { flags.Rows[0][0], flags.Rows[1][0], flags.Rows[2][0] });
        flags.Rows[1][1] = "Yes";
        form.saveVarietiesTable(flags);
        Assert.Equal(new object[] { "Region", "Governorate", "Nominal", "Where?", "أين؟" }, form.GetDependencyAtt("Soil Type").Rows[0].ItemArray);

        // UpdateItem takes a nine-field array, and errMsg is the assertion message, so a failure
        // shows its cause; here Color becomes a Fixed list with legal values Red,White.
        Assert.True(form.UpdateItem(new[] { "Color", "List", "Fixed", "", "", "Red,White", "True", "True", "True" }), form.errMsg);
        VarietyForm reopened = new VarietyForm(file);
        File.Delete(file);

        // The test expects only Color here, since Soil Type and Water Source still carry a
        // dependency.
        DataTable direct = reopened.GetItemsInferenceData();
        Assert.Single(direct.Rows);
        Assert.Equal(new object[] { "Color", "List", "", "", "Yes" }, direct.Rows[0].ItemArray);
        Assert.Equal("Red,White", reopened.GetVarietyFormItem("Color").GetAttribute("LegalValues"));
        Assert.Equal("Yes", reopened.GetVarietyFormItem("Water Source").ItemDisplay);
        // Both items hold the same Region/Governorate dependency, yet the test expects a single
        // row.
        DataTable asked = reopened.GetDependencyAll();
        Assert.Single(asked.Rows);
        Assert.Equal(new object[] { "Region", "Governorate", "Nominal", "Where?", "أين؟" }, asked.Rows[0].ItemArray);
    }

    [Fact]
    public void FlagsSavedFromTheGridAreReadOnTheirOwnIndex()
    {
        string file = Path.GetTempFileName();
        VarietyForm form = OpenForm(file);
        File.Delete(file);
        // Region Type is added after loading, giving four grid rows; row 2, Color, is removed
        // before saving, so Color is expected to be gone.
        form.AddVarietyFormItem("Region Type");
        DataTable grid = form.loadVarietiesTable();
        grid.Rows[1][1] = "Yes";
        grid.Rows[3][1] = "No";
        grid.Rows[3][2] = "Yes";
        grid.Rows.RemoveAt(2);
        form.saveVarietiesTable(grid);
        // loadVarieties refills varExprt and varUsr from the saved flags; the test checks the
        // listed indices only.
        form.loadVarieties();
        Assert.Null(form.GetVarietyFormItem("Color"));
        Assert.Equal(new[] { true, true, false, false, false }, new[] { form.varExprt[6], form.varExprt[7], form.varExprt[5], form.varExprt[23], form.varExprt[0] });
        Assert.Equal(new[] { true, true, false, true, false }, new[] { form.varUsr[6], form.varUsr[7], form.varUsr[5], form.varUsr[23], form.varUsr[0] });
    }

    [Fact]
    public void UpdateItemTakesSourceAndFailsOnUnknownItems()
    {
        string file = Path.GetTempFileName();
        VarietyForm form = OpenForm(file);
        // An unknown item name makes UpdateItem return false and puts that name into errMsg.
        Assert.False(form.UpdateItem(new[] { "Size", "List", "Fixed", "", "", "", "True", "True", "True" }));
        Assert.Contains("Size", form.errMsg);

        // With source Ontology, fields 3 and 4 carry the two names, and the empty legal-values
        // field leaves no LegalValues attribute.
        Assert.True(form.UpdateItem(new[] { "Color", "List", "Ontology", "Crop", "Color", "", "False", "False", "True" }));
        File.Delete(file);
        Assert.Equal(new object[] { "List", "Crop", "Color", "Yes", "No", "No", "Ontology" }, form.GetItemData("Color").Rows[0].ItemArray);
        Assert.False(form.GetVarietyFormItem("Color").HasAttribute("LegalValues"));
    }

    [Fact]
    public void DependenciesAndItemsAreFoundAndDeletedByName()
    {
        VarietyForm form = NewForm();
        Dependancy dep = form.SelectDependancyNode(form.SelectItem("Soil Type"));
        // A second Region property gives Soil Type one concept with two properties, and two
        // dependency rows in all.
        form.AddItemDependency(dep, "Region", "Rainfall", "Number", "", "");
        Assert.Single(form.GetcnceptDependency("Soil Type").Rows);
        Assert.Equal(2, form.GetpropertyDependency("Soil Type", "Region").Rows.Count);
        Assert.Equal(2, form.GetDependencyAll().Rows.Count);

        // Deletion matches both the concept and the property, so only Governorate goes and
        // Rainfall remains.
        form.DeleteItemDependency(dep, "Region", "Governorate");
        Assert.Equal("Rainfall", form.GetpropertyDependency("Soil Type", "Region").Rows[0][0]);
        Assert.Null(form.SelectDependancyNode(form.SelectItem("Color")));

        form.DelVarietyFormItem("Water Source");
        Assert.Null(form.GetVarietyFormItem("Water Source"));
        // An empty filter returns every remaining item in order, and a non-empty one is an XPath
        // predicate over the Display and Search attributes.
        Assert.Equal(new[] { "Soil Type", "Color" }, new[] { form.GetVarietyFormItems("").Rows[0][0], form.GetVarietyFormItems("").Rows[1][0] });
        Assert.Equal("Color", form.GetVarietyFormItems("@Display='Yes' and @Search='No'").Rows[0][0]);
    }

    [Fact]
    public void AnItemWhoseLastDependencyIsDeletedIsAskedDirectly()
    {
        VarietyForm form = NewForm();
        // Once its only dependency is gone, Soil Type is expected among the directly asked items;
        // Color, which also has none, is not.
        form.DeleteItemDependency(form.SelectDependancyNode(form.SelectItem("Soil Type")), "Region", "Governorate");
        DataTable direct = form.GetItemsInferenceData();
        Assert.Single(direct.Rows);
        Assert.Equal("Soil Type", direct.Rows[0][0]);
    }
}
