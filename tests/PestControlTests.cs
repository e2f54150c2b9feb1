/*
 * Builds pest-control knowledge bases through the editor API, checks them after a save and reload,
 * and checks that deletes through one parent leave everything else alone. The chain runs from
 * country to disorder to operations, pesticides, conditions, cultural practices and biological
 * agents. The select methods hand back typed nodes that later add, change and delete calls take as
 * their parent, so each step needs the node selected by the step before. A second test fills two
 * countries with the same data and deletes through one of them, checking that the other country
 * and the global pesticide list stay intact.
 */
using System.Data;
using System.IO;
using Brabetra.ES.PestControl;
using Brabetra.ES.PestIdentifcationCom;
using Xunit;

public class PestControlTests
{
    /// <summary>
    /// Adds an Operations container to the disorder, adds a titled operation inside it, and returns
    /// that operation selected by title.
    /// </summary>
    static Operation AddOperation(PestControl kb, Disorder d, string title)
    {
        kb.AddOperations(d);
        Operations ops = kb.SelectOperations(d);
        kb.AddOperation(ops, title);
        return kb.SelectOperation(ops, title);
    }

    [Fact]
    public void EditSaveAndLoadAKnowledgeBase()
    {
        PestControl kb = new PestControl();
        Assert.True(kb.AddCountry("Egypt", "مصر"));
        Country egypt = kb.SelectCountry("Egypt");
        // The apostrophe in the disorder name is carried through select, save, reload and rename.
        Assert.True(kb.AddDisorder(egypt, "Farmer's aphid", "من", "Insect", "حشرة"));
        Disorder aphid = kb.SelectDisorder(egypt, "Farmer's aphid");
        Operation op = AddOperation(kb, aphid, "Spray");
        // The eight strings are English name, Arabic name, active ingredient, its Arabic name,
        // concentration, rate, pre-harvest interval and notes, in the order the reloaded row gives
        // them back.
        Assert.True(kb.AddPesticide(op, "Malathion", "ملاثيون", "Malathion", "ملاثيون", "57%", "1 l/fed", "14", "none"));
        // Preconditions hang on the Operations container, not on a single operation.
        Assert.True(kb.AddPreConditions(kb.SelectOperations(aphid)));
        PreConditions pre = kb.SelectPreConditions(kb.SelectOperations(aphid));
        Assert.True(kb.AddCondition(pre, "Field", "Aphids", ">", "10"));
        Assert.True(kb.AddCulturalpractices(aphid));
        Culturalpractices cult = kb.SelectCulturalpractices(aphid);
        Assert.True(kb.AddCulturalOperation(cult, "Weeding", "تعشيب", "Cultivation", "خدمة"));
        // Adds a child named Stage to the Weeding operation; its value is set only after the
        // reload.
        Assert.True(kb.AddNodeName(kb.SelectCulturalOperation(cult, "Weeding"), "Stage"));
        Assert.True(kb.AddBiologicalControlAgents(aphid));
        Assert.True(kb.AddAgent(kb.SelectBiologicalControlAgents(aphid), "Ladybird", "أبو العيد", "Predator", "مفترس"));
        // Without an operation, the pesticide goes to the global pesticide list, which the
        // parameterless ReturnAgents reads.
        Assert.True(kb.AddPesticide("Pirimor", "بريمور", "Pirimicarb", "بيريميكارب", "50%", "300 g/fed", "7", ""));

        string file = Path.GetTempFileName();
        kb.Save(file);
        PestControl loaded = new PestControl(file);
        File.Delete(file);
        // With the file gone, loading throws an IOException or a subtype of it.
        Assert.ThrowsAny<IOException>(() => new PestControl(file));

        Assert.Equal("مصر", loaded.ReturnCountries().Rows[0]["ArabicName"]);
        egypt = loaded.SelectCountry("Egypt");
        DataRow dis = loaded.ReturnDisorders(egypt).Rows[0];
        Assert.Equal(new object[] { "Farmer's aphid", "من", "Insect", "حشرة" }, dis.ItemArray);
        aphid = loaded.SelectDisorder(egypt, "Farmer's aphid");
        // The index overload picks the first Operations container of the disorder.
        op = loaded.SelectOperation(loaded.SelectOperations(aphid, 0), "Spray");
        Assert.Equal(new object[] { "Malathion", "ملاثيون", "Malathion", "ملاثيون", "57%", "1 l/fed", "14", "none" },
            loaded.ReturnAgents(op).Rows[0].ItemArray);
        Assert.Equal("Malathion", loaded.SelectPesticide(op).English_Name);
        pre = loaded.SelectPreConditions(loaded.SelectOperations(aphid));
        Condition c = loaded.SelectCondition(pre, "Field", "Aphids", ">", "10");
        // Changing the value in place makes the condition findable by 20 instead of 10.
        loaded.ChangeConditionValue(c, "20");
        Assert.NotNull(loaded.SelectCondition(pre, "Field", "Aphids", ">", "20"));
        Culturalpractices loadedCult = loaded.SelectCulturalpractices(aphid);
        Assert.Equal(new object[] { "Weeding", "تعشيب", "Cultivation", "خدمة" },
            loaded.ReturnCulturalOperations(loadedCult).Rows[0].ItemArray);
        Assert.True(loaded.ChangeNodeNameValue(loaded.SelectCulturalOperation(loadedCult, "Weeding"), "Stage", "Tillering"));
        Assert.Equal(new object[] { "Ladybird", "أبو العيد", "Predator", "مفترس" },
            loaded.ReturnAgents(loaded.SelectBiologicalControlAgents(aphid)).Rows[0].ItemArray);
        Assert.Equal("7", loaded.SelectPesticide("Pirimor").PreHarvestInterval);
        // Pirimicarb is the third field given for Pirimor, read back as ActiveIngredient.
        Assert.Equal("Pirimicarb", loaded.ReturnAgents().Rows[0]["ActiveIngredient"]);

        Assert.True(loaded.ChangeDisorderName(egypt, "Farmer's aphid", "Aphid"));
        Assert.True(loaded.ChangePesticideConcentration(op, "Malathion", "60%"));
        Assert.Equal("60%", loaded.ReturnAgents(op).Rows[0]["Concentration"]);
        // Pirimor exists only in the global list, not in this operation, so changing its notes
        // here fails.
        Assert.False(loaded.ChangePesticideNotes(op, "Pirimor", "x"));
        Assert.True(loaded.DeleteCountry("Egypt"));
        Assert.Equal(0, loaded.ReturnCountries().Rows.Count);
    }

    [Fact]
    public void DeletesStayInsideTheGivenParent()
    {
        PestControl kb = new PestControl();
        kb.AddCountry("Egypt", "");
        kb.AddCountry("Sudan", "");
        Country egypt = kb.SelectCountry("Egypt"), sudan = kb.SelectCountry("Sudan");
        // Egypt and Sudan get identical Aphid data, so any delete that reached past its parent
        // would show in Egypt.
        foreach (Country country in new[] { egypt, sudan })
        {
            kb.AddDisorder(country, "Aphid", "", "Insect", "");
            Disorder d = kb.SelectDisorder(country, "Aphid");
            // Fields other than the name are left empty; the deletes select by name alone.
            kb.AddPesticide(AddOperation(kb, d, "Spray"), "Malathion", "", "", "", "", "", "", "");
            kb.AddCulturalpractices(d);
            kb.AddCulturalOperation(kb.SelectCulturalpractices(d), "Weeding", "", "", "");
            kb.AddBiologicalControlAgents(d);
            kb.AddAgent(kb.SelectBiologicalControlAgents(d), "Ladybird", "", "", "");
        }
        kb.AddPesticide("Malathion", "", "", "", "", "", "", "");
        Disorder sudanAphid = kb.SelectDisorder(sudan, "Aphid");
        Operation sudanSpray = kb.SelectOperation(kb.SelectOperations(sudanAphid), "Spray");

        // Deleting from the operation removes only that entry; the global Malathion stays as one
        // row.
        Assert.True(kb.DeletePesticide(sudanSpray, "Malathion"));
        Assert.Equal(0, kb.ReturnAgents(sudanSpray).Rows.Count);
        Assert.Equal(1, kb.ReturnAgents().Rows.Count);
        Assert.True(kb.DeleteAgent(kb.SelectBiologicalControlAgents(sudanAphid), "Ladybird"));
        Assert.Equal(0, kb.ReturnAgents(kb.SelectBiologicalControlAgents(sudanAphid)).Rows.Count);
        Assert.True(kb.DeleteCulturalOperation(kb.SelectCulturalpractices(sudanAphid), "Weeding"));
        Assert.Equal(0, kb.ReturnCulturalOperations(kb.SelectCulturalpractices(sudanAphid)).Rows.Count);
        Assert.True(kb.DeleteDisorder(sudan, "Aphid"));
        Assert.Equal(0, kb.ReturnDisorders(sudan).Rows.Count);
        // The global delete leaves Egypt's operation entry in place, as the checks below show.
        Assert.True(kb.DeletePesticide("Malathion"));
        Assert.Equal(0, kb.ReturnAgents().Rows.Count);

        Disorder egyptAphid = kb.SelectDisorder(egypt, "Aphid");
        Assert.Equal(1, kb.ReturnAgents(kb.SelectOperation(kb.SelectOperations(egyptAphid), "Spray")).Rows.Count);
        Assert.Equal(1, kb.ReturnAgents(kb.SelectBiologicalControlAgents(egyptAphid)).Rows.Count);
        Assert.Equal(1, kb.ReturnCulturalOperations(kb.SelectCulturalpractices(egyptAphid)).Rows.Count);
        // Sudan's Aphid is already gone, so a second delete reports false.
        Assert.False(kb.DeleteDisorder(sudan, "Aphid"));
    }
}
