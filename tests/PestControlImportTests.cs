/*
 * Drives the importer that turns flat row and item XML into the pest-control treatment file, then
 * reads the result back through the treatment reader and the inference engine. Each test writes
 * source and target to temporary files, runs the import, and inspects the saved target with XPath.
 * The checks cover a fresh target, re-importing over earlier data, and a target where another
 * country is listed first. They also cover the separate import of variety reactions, which must
 * not duplicate entries when run twice.
 */
using System.IO;
using System.Xml;
using Brabetra.ES;
using Xunit;

public class PestControlImportTests
{
    /// <summary>
    /// Each Row names a disorder, and each Item gives a control kind, a property and a value. Aphid
    /// gets two chemical, one biological and two cultural items; Rust gets a single biological one.
    /// </summary>
    const string Source = @"<Root><Row Disorder='Aphid'>
  <Item cpt='Chemical Control' prop='Insecticide' val='Malathion'/>
  <Item cpt='Chemical Control' prop='Insecticide' val='Pirimor'/>
  <Item cpt='Biological Control' prop='Predator' val='Ladybird'/>
  <Item cpt='Cultural Control' prop='Weeding' val='Remove weeds'/>
  <Item cpt='Cultural Control' prop='Sowing date' val='Early'/>
</Row><Row Disorder='Rust'><Item cpt='Biological Control' prop='Fungus' val='Trichoderma'/></Row></Root>";

    /// <summary>
    /// Returns the path of a new temporary file holding the given XML; callers delete it.
    /// </summary>
    static string Write(string xml)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, xml);
        return file;
    }

    [Fact]
    public void ImportedDataIsReadByTheTreatmentFileAndTheInference()
    {
        string source = Write(Source), target = Path.GetTempFileName();
        // The target is removed so the import has to create the treatment file itself.
        File.Delete(target);
        Assert.True(new PestControlImport().ImportFromXml(source, target, null));

        TreatmentOper t = new TreatmentOper(target);
        // The source names neither a country nor a class, yet the data is read back under country
        // Egypt and class General; the biological item becomes a row of category, then name.
        Assert.Equal(new object[] { "Predator", "Ladybird" }, t.GetBioCOOperations("Egypt", "General", "Aphid").Rows[0].ItemArray);
        // The second cultural row is the Sowing date item, carrying the category Post-Cultivation
        // that the source never states.
        Assert.Equal(new object[] { "Post-Cultivation", "Sowing date" }, t.GetCultOperations("Egypt", "General", "Aphid").Rows[1].ItemArray);
        // The cultural item's value is stored as its Method.
        Assert.Equal("Remove weeds", t.getOneCOper("Egypt", "Aphid", "General", "Weeding").Rows[0]["Method"]);
        Assert.Equal(1, t.GetBioCOOperations("Egypt", "General", "Rust").Rows.Count);

        PestInference inference = new PestInference(target);
        XmlDocument diagnosed = new XmlDocument();
        diagnosed.LoadXml("<Disorders><Disorder Name='Aphid' Class='General'><Field PHI='10' insectNum='0'/></Disorder></Disorders>");
        inference.Treat(diagnosed.DocumentElement);
        // Both Insecticide items, Malathion and Pirimor, end up as pesticides of the operation
        // titled Operation 1.
        Assert.Equal(2, inference.GetTreatment().SelectNodes("Disorder/Operations/Operation[@Title='Operation 1']/Pesticide").Count);
        Assert.True(inference.HasCulturalControl("Aphid"));
        File.Delete(source);
        File.Delete(target);
    }

    [Fact]
    public void ReimportReplacesADisordersDataAndKeepsTheOthers()
    {
        string source = Write(Source);
        // The target already holds an Aphid of class Insect with operations, plus a Thrips that no
        // source mentions.
        string target = Write("<Root><Country Name='Egypt'><Disorder Name='Aphid' Class='Insect'><Operations/></Disorder>"
            + "<Disorder Name='Thrips' Class='Insect'/></Country></Root>");
        Assert.True(new PestControlImport().ImportFromXml(source, target, null));
        File.WriteAllText(source, "<Root><Row Disorder='Aphid'><Item cpt='Biological Control' prop='Parasitoid' val='Aphidius'/></Row></Root>");
        Assert.True(new PestControlImport().ImportFromXml(source, target, null));
        XmlDocument saved = new XmlDocument();
        saved.Load(target);
        // One Aphid is left, so the earlier Insect entry was replaced rather than kept beside the
        // new one.
        Assert.Equal(1, saved.SelectNodes("//Disorder[@Name='Aphid']").Count);
        // The second import had only a biological item, so the General Aphid now holds one child
        // element; the first import's operations and cultural practices are gone too.
        Assert.Equal(1, saved.SelectNodes("//Disorder[@Name='Aphid' and @Class='General']/*").Count);
        Assert.NotNull(saved.SelectSingleNode("//Disorder[@Name='Aphid']/Biological_control_agents/Agent[@Name='Aphidius']"));
        Assert.NotNull(saved.SelectSingleNode("//Disorder[@Name='Thrips']"));
        // Rust came only from the first import and is kept, because re-importing replaces only the
        // disorders the new source names.
        Assert.NotNull(saved.SelectSingleNode("//Disorder[@Name='Rust']"));

        // A Row without a Disorder attribute makes the import report false, as does a source that
        // is not well-formed XML.
        File.WriteAllText(source, "<Root><Row><Item cpt='Biological Control' prop='P' val='X'/></Row></Root>");
        Assert.False(new PestControlImport().ImportFromXml(source, target, null));
        File.WriteAllText(source, "<Root>");
        Assert.False(new PestControlImport().ImportFromXml(source, target, null));
        File.Delete(source);
        File.Delete(target);
    }

    [Fact]
    public void ImportGoesToEgyptWhenAnotherCountryComesFirst()
    {
        string source = Write(Source);
        string target = Write("<Root><Country Name='Sudan'><Disorder Name='Aphid' Class='Insect'><Operations/></Disorder></Country>"
            + "<Country Name='Egypt'/></Root>");
        Assert.True(new PestControlImport().ImportFromXml(source, target, null));
        XmlDocument saved = new XmlDocument();
        saved.Load(target);
        // Egypt gets both imported disorders, Aphid and Rust, even though Sudan comes first in the
        // file; Sudan's own Aphid keeps its Insect class and operations.
        Assert.Equal(2, saved.SelectNodes("/Root/Country[@Name='Egypt']/Disorder[@Class='General']").Count);
        Assert.NotNull(saved.SelectSingleNode("/Root/Country[@Name='Sudan']/Disorder[@Name='Aphid' and @Class='Insect']/Operations"));
        File.Delete(source);
        File.Delete(target);
    }

    [Fact]
    public void VarietyReactionsAreAddedOnceUnderResistantTo()
    {
        // Row element names use _x0020_ for spaces, the escape that XML element names need.
        string row = "<QVariety_x0020_Reaction_x0020_to_x0020_Disorders><Variety>{0}</Variety><Disorder>{1}</Disorder>"
            + "<Reaction>{2}</Reaction>{3}</QVariety_x0020_Reaction_x0020_to_x0020_Disorders>";
        // Giza 168 reacts to Rust, with a Category, and to Smut without one; Sakha 93 reacts only
        // to Rust.
        string source = Write("<NewDataSet>" + string.Format(row, "Giza 168", "Rust", "Resistant", "<Category>Fungus</Category>")
            + string.Format(row, "Giza 168", "Smut", "Susceptible", "") + string.Format(row, "Sakha 93", "Rust", "Resistant", "") + "</NewDataSet>");
        string target = Write("<Root><Countries><Country Name='Egypt'><Variety Name='Giza 168'><Attribute Name='Type' Value='Bread'/></Variety>"
            + "</Country></Countries></Root>");
        PestControlImport import = new PestControlImport();
        Assert.True(import.ImportMaterialsDetialFromXml(source, target, null));
        // Running the same import twice checks that reactions already present are not added again.
        Assert.True(import.ImportMaterialsDetialFromXml(source, target, null));

        XmlDocument saved = new XmlDocument();
        saved.Load(target);
        XmlNodeList reactions = saved.SelectNodes("//Variety[@Name='Giza 168']/Attribute[@Name='Resistant-To']/Disorder");
        // There are two reactions, not four, after the double import.
        Assert.Equal(2, reactions.Count);
        Assert.Equal("Fungus", ((XmlElement)reactions[0]).GetAttribute("Category"));
        Assert.Equal("Resistant", ((XmlElement)reactions[0]).GetAttribute("Res-Degree"));
        // The Susceptible Smut reaction is also stored under Resistant-To.
        Assert.Equal("Smut", ((XmlElement)reactions[1]).GetAttribute("Name"));
        // Sakha 93 is not a variety in the target, so its reaction is dropped instead of creating
        // the variety.
        Assert.Null(saved.SelectSingleNode("//Variety[@Name='Sakha 93']"));
        File.Delete(source);
        File.Delete(target);
    }
}
