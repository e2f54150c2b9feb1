/*
 * Builds a variety knowledge base with MainVariety: countries hold varieties, and each variety can
 * get regions, images, uploaded files, general attributes and conditional attributes with
 * conditions. Each list node is first added to a variety and then fetched with its Select call to
 * take items. Save writes the base to a file and the file-taking constructor loads it; the change
 * methods tested take an old and a new value per field and apply only those whose old value
 * matches.
 */
using System.Data;
using Brabetra.ES.VareitalSelectionEditor;
using Xunit;
using IO = System.IO;

public class VarietiesEditorTests
{
    static object[] Row(DataTable t, int i) { return t.Rows[i].ItemArray; }

    [Fact]
    public void KnowledgeBaseIsEditedSavedAndReadBack()
    {
        // The temp file is overwritten by the first Save and reloaded before the varieties are
        // added.
        string file = IO.Path.GetTempFileName();
        MainVariety kb = new MainVariety();
        kb.AddCountry("Egypt", "مصر", true);
        kb.Save(file);
        kb = new MainVariety(file);
        kb.AddVariety(kb.SelectCountry_Var("Egypt"), "Sakha93", "سخا93");
        kb.AddVariety(kb.SelectCountry_Var("Egypt"), "Giza168");
        Variety v = kb.SelectVariety_Con("Egypt", "Giza168");
        kb.AddRegions(v);
        kb.AddRegion(kb.SelectRegions(v), "Delta", "الدلتا");
        kb.AddImages(v);
        kb.AddImage(kb.SelectImages(v), "giza.jpg");
        kb.AddFiles(v);
        kb.AddUploadedFile(kb.SelectUploadedFiles(v), "giza.pdf");
        kb.AddGeneralAttribute(v);
        // The row read back keeps this order but moves the type, Number, to the end.
        kb.AddAttribute(kb.SelectGeneralAttribute(v), "Yield", "الانتاج", "Yield", "Yield?", "الانتاج؟", "Number", "20", "٢٠", "Variety");
        kb.AddConditionalAttribute(v);
        kb.AddAttribute(kb.SelectConditionalAttribute(v), "Yield", "25");
        var yield = kb.SelectCondChildAttribute(kb.SelectConditionalAttribute(v), "Yield", "25");
        kb.AddConditionsNode(yield);
        kb.AddCondition(kb.selectConditions(yield), "Soil", "Type", "=", "Clay");
        kb.Save(file);

        MainVariety loaded = new MainVariety(file);
        IO.File.Delete(file);
        // The base is held in memory after loading, so deleting the file leaves loaded usable
        // while a new load fails.
        Assert.Throws<IO.FileNotFoundException>(() => new MainVariety(file));
        // Giving a variety name filters to that variety, and AddVariety without an Arabic name
        // stores an empty one.
        Assert.Equal(new object[] { "Giza168", "" }, Row(loaded.GetVarieties("Egypt", "Giza168"), 0));
        Assert.Single(loaded.GetVarieties("Egypt", "Giza168").Rows);
        // Without a name filter, varieties come back in the order they were added.
        Assert.Equal(new object[] { "Sakha93", "سخا93" }, Row(loaded.GetVarieties("Egypt"), 0));
        Assert.Equal(new object[] { "Giza168", "" }, Row(loaded.GetVariety("Egypt", "Giza168"), 0));
        Assert.Equal(new object[] { "Delta", "الدلتا" }, Row(loaded.GetRegion("Giza168"), 0));
        Assert.Equal("giza.jpg", loaded.GetImages("Giza168").Rows[0][0]);
        Assert.Equal("giza.pdf", loaded.GetFiles("Giza168").Rows[0][0]);
        Assert.Equal(new object[] { "Yield", "الانتاج", "Yield", "Yield?", "الانتاج؟", "20", "٢٠", "Variety", "Number" }, Row(loaded.GetGeneralAttributes("Giza168"), 0));
        Assert.Equal(new object[] { "Yield", "25" }, Row(loaded.GetConditionalAttributes("Giza168"), 0));
        Variety lv = loaded.SelectVariety("Giza168");
        // The conditional attribute is found by name, and its condition comes back as concept,
        // property, operator, value.
        Assert.Equal(new object[] { "Soil", "Type", "=", "Clay" }, Row(loaded.GetConditionalAtt(loaded.SelectConditionalAttributeNode(lv), "Yield"), 0));
        Assert.Equal("مصر", loaded.SelectCountry_Att("Egypt").Ar_Country_Name);
    }

    [Fact]
    public void ChangesTouchOnlyTheValuesThatMatchTheOldOnes()
    {
        MainVariety kb = new MainVariety();
        kb.AddCountry("Egypt", "مصر");
        Country cn = kb.SelectCountry_Con("Egypt");
        kb.AddVariety(cn, "Giza168", "جيزة168");
        // The old Arabic value wrong does not match مصر, so only the English name changes; cn is
        // the same object and shows it.
        kb.ChangeCountryName("Egypt", "Misr", "wrong", "x");
        Assert.Equal("مصر", cn.Ar_Country_Name);
        Assert.Equal("Misr", cn.Country_Name);
        // Both old values match, so both names are replaced.
        kb.ChangeVarietyName(cn, "Giza168", "Giza171", "جيزة168", "جيزة171");
        Assert.Equal(new object[] { "Giza171", "جيزة171" }, Row(kb.GetVariety("Misr", "Giza171"), 0));
        kb.AddVariety(cn, "Sakha93");
        Assert.Equal("Sakha93", kb.GetVarieties("Misr").Rows[1][0]);

        Variety v = kb.SelectVariety_con("Giza171");
        kb.AddGeneralAttribute(v);
        kb.AddAttribute(kb.SelectGeneralAttribute(v), "Yield", "", "Yield", "", "", "Number", "20", "", "Variety");
        // Old and new values come in pairs: value 20 matches and becomes 22 and Variety becomes
        // Crop, but the type pair gives Text as the old value, which does not match Number, so the
        // type is kept.
        kb.ChangeAttributeData(kb.SelectGeneralAttribute(v), "Yield", "Yield", "", "", "Yield", "Yield", "", "", "", "", "20", "22", "", "", "Text", "Date", "Variety", "Crop");
        Assert.Equal(new object[] { "Yield", "", "Yield", "", "", "22", "", "Crop", "Number" }, Row(kb.GetGeneralAttributes("Giza171"), 0));

        kb.AddConditionalAttribute(v);
        kb.AddAttribute(kb.SelectConditionalAttribute(v), "Yield", "25");
        var att = kb.SelectCondChildAttribute(kb.SelectConditionalAttribute(v), "Yield");
        kb.AddConditionsNode(att);
        kb.AddCondition(kb.selectConditions(att), "Soil", "Type", "=", "Clay");
        // Each pair is old then new; the old operator <> does not match =, so = is kept while Type
        // becomes Texture and Clay becomes Sand.
        kb.EditCondition(kb.selectConditions(att), "Soil", "Soil", "Type", "Texture", "<>", ">", "Clay", "Sand");
        Assert.Equal(new object[] { "Soil", "Texture", "=", "Sand" }, Row(kb.GetConditionalAtt(kb.SelectConditionalAttribute(v), "Yield"), 0));
    }

    [Fact]
    public void DeletesRemoveOnlyTheNamedElement()
    {
        MainVariety kb = new MainVariety();
        kb.AddCountry("Egypt", "مصر", true);
        Country cn = kb.SelectCountry_Var("Egypt");
        kb.AddVariety(cn, "A", "");
        kb.AddVariety(cn, "B", "");
        foreach (string name in new[] { "A", "B" })
        {
            Variety v = kb.SelectVariety(name);
            kb.AddRegions(v);
            kb.AddRegion(kb.SelectRegions(v), "Delta", "");
            kb.AddRegion(kb.SelectRegions(v), name + "Only", "");
        }
        // Regions are counted once across the country's varieties: Delta, AOnly and BOnly.
        Assert.Equal(3, kb.GetAllRegions("Egypt").Rows.Count);

        Variety a = kb.SelectVariety("A");
        kb.DeleteRegion(kb.SelectRegions(a), "Delta");
        Assert.Equal("AOnly", kb.GetRegion("A").Rows[0][0]);
        // An empty old Arabic name matches the empty one stored, so the Arabic name is set to
        // الساحل.
        kb.ChangeRegionName(kb.SelectRegions(a), "AOnly", "Coast", "", "الساحل");
        Assert.Equal("الساحل", kb.SelectRegion_Con(kb.SelectRegions(a), "Coast").Ar_Region_Name);
        kb.AddImages(a);
        kb.AddImage(kb.SelectImages(a), "1.jpg");
        kb.AddImage(kb.SelectImages(a), "2.jpg");
        kb.ChangeImageName(kb.SelectImages(a), "2.jpg", "3.jpg");
        // Renaming 2.jpg to 3.jpg and then deleting 1.jpg leaves 3.jpg alone.
        kb.DeleteImage(kb.SelectImages(a), "1.jpg");
        Assert.Equal("3.jpg", kb.GetImages("A").Rows[0][0]);
        Assert.Single(kb.GetImages("A").Rows);
        kb.AddFiles(a);
        kb.AddUploadedFile(kb.SelectUploadedFiles(a), "1.pdf");
        kb.ChangeFileName(kb.SelectUploadedFiles(a), "1.pdf", "2.pdf");
        Assert.Equal("2.pdf", kb.GetFiles("A").Rows[0][0]);
        kb.DeleteUploadedFile(kb.SelectUploadedFiles(a), "2.pdf");
        Assert.Empty(kb.GetFiles("A").Rows);

        kb.AddConditionalAttribute(a);
        kb.AddAttribute(kb.SelectConditionalAttribute(a), "Yield", "20");
        kb.AddAttribute(kb.SelectConditionalAttribute(a), "Yield", "25");
        // The value picks which of the two Yield entries to delete, leaving the one with 20.
        kb.DeleteConAttribute(kb.SelectConditionalAttribute(a), "Yield", "25");
        Assert.Equal(new object[] { "Yield", "20" }, Row(kb.GetConditionalAttributes("A"), 0));
        Assert.Single(kb.GetConditionalAttributes("A").Rows);

        kb.DeleteVariety(cn, "A");
        Assert.Equal("B", kb.GetVarieties("Egypt").Rows[0][0]);
        Assert.Single(kb.GetVarieties("Egypt").Rows);
        kb.DeleteCountry("Egypt");
        // After DeleteCountry the lookup returns null rather than throwing.
        Assert.Null(kb.SelectCountry_Con("Egypt"));
    }
}
