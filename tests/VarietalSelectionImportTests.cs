/*
 * Imports a variety table and a table of variety reactions to disorders into a knowledge base file
 * and a form file, then reads them back through XMLHelper.GetVarietyDetial and VarietyForm. xUnit
 * builds a new instance for each test, so the constructor gives every test its own directory under
 * the temp path with fresh source files, and Dispose removes that directory with everything in it.
 * The reaction import runs after the variety import, on the knowledge base that import wrote.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Brabetra.ES;
using Brabetra.ES.VareitalSelection;
using Xunit;

public class VarietalSelectionImportTests : IDisposable
{
    /// <summary>
    /// Row_x0020_Type is the XML-encoded form of Row Type, the name the details and the form show.
    /// Empty elements, such as Cham6's Uses, give no attribute.
    /// </summary>
    const string Varieties = "<NewDataSet>"
        + "<Table><Name>Giza168</Name><CountryName>Egypt</CountryName><Row_x0020_Type>Six</Row_x0020_Type><Color>Red</Color><Height>Tall</Height><Uses>Bread</Uses></Table>"
        + "<Table><Name>Sakha93</Name><CountryName>Egypt</CountryName><Row_x0020_Type>Two</Row_x0020_Type><Color>Red</Color><Height></Height><Uses></Uses></Table>"
        + "<Table><Name>Cham6</Name><CountryName>Syria</CountryName><Row_x0020_Type>Six</Row_x0020_Type><Color>White</Color><Height>Short</Height><Uses></Uses></Table>"
        + "</NewDataSet>";

    /// <summary>
    /// category is raw XML inserted as is, so an empty string leaves the reaction without a
    /// Category element.
    /// </summary>
    static string Reaction(string variety, string disorder, string reaction, string category)
    {
        return "<QVariety_x0020_Reaction_x0020_to_x0020_Disorders><Variety>" + variety + "</Variety><Disorder>" + disorder
            + "</Disorder><Reaction>" + reaction + "</Reaction>" + category + "</QVariety_x0020_Reaction_x0020_to_x0020_Disorders>";
    }

    readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    string P(string name) { return Path.Combine(dir, name); }

    public VarietalSelectionImportTests()
    {
        Directory.CreateDirectory(dir);
        File.WriteAllText(P("varieties.xml"), Varieties);
        File.WriteAllText(P("reactions.xml"), "<NewDataSet>" + Reaction("Giza168", "Rust", "Resistant", "<Category>Fungi</Category>")
            + Reaction("Giza168", "Rust", "Resistant", "") + Reaction("Giza168", "Smut", "Susceptible", "")
            + Reaction("Unknown", "Rust", "Resistant", "") + "</NewDataSet>");
    }

    public void Dispose() { Directory.Delete(dir, true); }

    static string[] Details(XmlDocument doc, string path)
    {
        // Turns each detail row into name=value for easy comparison.
        return XMLHelper.GetVarietyDetial(doc, path).Rows.Cast<DataRow>().Select(r => r[0] + "=" + r[1]).ToArray();
    }

    [Fact]
    public void ImportedVarietiesAndReactionsFeedTheDetailsAndTheForm()
    {
        VarietalSelectionImport import = new VarietalSelectionImport();
        Assert.True(import.ImportFromXml(P("varieties.xml"), P("kb.xml"), P("form.xml")));
        Assert.True(import.ImportVarityReactionFromXml(P("reactions.xml"), P("kb.xml"), P("form.xml")));

        XmlDocument kb = new XmlDocument();
        kb.Load(P("kb.xml"));
        // Reactions follow the fixed attributes; the duplicate Rust row and the reaction for
        // Unknown add nothing here.
        Assert.Equal(new[] { "Row Type=Six", "Color=Red", "Height=Tall", "Uses=Bread", "Resistant-To=Rust", "Susceptible-To=Smut" },
            Details(kb, "//Country[@Name='Egypt']/Variety[@Name='Giza168']/Attribute"));
        Assert.Equal(new[] { "Row Type=Six", "Color=White", "Height=Short" }, Details(kb, "//Country[@Name='Syria']/Variety[@Name='Cham6']/Attribute"));

        VarietyForm form = new VarietyForm(P("form.xml"));
        // Only the three attributes marked Search in the next test are used for inference; Uses is
        // left out.
        Assert.Equal(new object[] { "Row Type", "Color", "Height" }, form.GetItemsInferenceData().Rows.Cast<DataRow>().Select(r => r["Name"]).ToArray());
    }

    [Fact]
    public void FormItemsListDistinctValuesAndSearchTheThreeCommonest()
    {
        Assert.True(new VarietalSelectionImport().ImportFromXml(P("varieties.xml"), P("kb.xml"), P("form.xml")));
        VarietyForm form = new VarietyForm(P("form.xml"));
        DataTable items = form.GetVarietyFormItemsAttributes("");
        // LegalValues lists distinct non-empty values in first-seen order. Counting non-empty
        // values gives Row Type 3, Color 3, Height 2 and Uses 1, so the three commonest get Search
        // Yes and Uses gets No.
        Assert.Equal(new[] { "Row Type|Six,Two|Yes", "Color|Red,White|Yes", "Height|Tall,Short|Yes", "Uses|Bread|No" },
            items.Rows.Cast<DataRow>().Select(r => r["Name"] + "|" + r["LegalValues"] + "|" + r["Search"]).ToArray());
        Assert.True(items.Rows.Cast<DataRow>().All(r => (string)r["Display"] == "Yes" && (string)r["Source"] == "Fixed"));
    }

    [Fact]
    public void ReactionsAreAddedOnceAndOnlyToKnownVarieties()
    {
        VarietalSelectionImport import = new VarietalSelectionImport();
        Assert.True(import.ImportFromXml(P("varieties.xml"), P("kb.xml"), P("form.xml")));
        Assert.True(import.ImportVarityReactionFromXml(P("reactions.xml"), P("kb.xml"), P("form.xml")));
        // A second import of the same reactions adds nothing.
        Assert.True(import.ImportVarityReactionFromXml(P("reactions.xml"), P("kb.xml"), P("form.xml")));

        XmlDocument kb = new XmlDocument();
        kb.Load(P("kb.xml"));
        XmlNodeList disorders = kb.SelectNodes("//Variety[@Name='Giza168']/Attribute[@Name='Resistant-To']/Disorder");
        // Both reactions sit under one Resistant-To attribute with their degree in Res-Degree; the
        // first Rust row, with Category Fungi, is kept, not the later one without a category.
        Assert.Equal(new[] { "Fungi|Rust|Resistant", "|Smut|Susceptible" },
            disorders.Cast<XmlElement>().Select(d => d.GetAttribute("Category") + "|" + d.GetAttribute("Name") + "|" + d.GetAttribute("Res-Degree")).ToArray());
        Assert.Single(kb.SelectNodes("//Attribute[@Name='Resistant-To']"));
    }

    [Fact]
    public void ApostrophesAndVarietiesOfSeveralCountriesAreImported()
    {
        File.WriteAllText(P("varieties.xml"), "<NewDataSet><Table><Name>Ma'mura</Name><CountryName>Cote d'Ivoire</CountryName><Color>Red</Color></Table>"
            + "<Table><Name>Giza168</Name><CountryName>Syria</CountryName><Color>Red</Color></Table>"
            + "<Table><Name>Giza168</Name><CountryName>Egypt</CountryName><Color>White</Color></Table></NewDataSet>");
        // The reaction rows name no country, so the Smut reaction reaches Giza168 in both Syria
        // and Egypt.
        File.WriteAllText(P("reactions.xml"), "<NewDataSet>" + Reaction("Ma'mura", "Rust", "Resistant", "") + Reaction("Giza168", "Smut", "Susceptible", "") + "</NewDataSet>");
        VarietalSelectionImport import = new VarietalSelectionImport();
        Assert.True(import.ImportFromXml(P("varieties.xml"), P("kb.xml"), P("form.xml")));
        Assert.True(import.ImportVarityReactionFromXml(P("reactions.xml"), P("kb.xml"), P("form.xml")));

        XmlDocument kb = new XmlDocument();
        kb.Load(P("kb.xml"));
        // Each Disorder sits under an Attribute, under the Variety, under the Country, hence the
        // three ParentNode steps.
        Assert.Equal(new[] { "Cote d'Ivoire/Ma'mura=Rust", "Syria/Giza168=Smut", "Egypt/Giza168=Smut" }, kb.SelectNodes("//Disorder").Cast<XmlElement>()
            .Select(d => ((XmlElement)d.ParentNode.ParentNode.ParentNode).GetAttribute("Name") + "/" + ((XmlElement)d.ParentNode.ParentNode).GetAttribute("Name") + "=" + d.GetAttribute("Name")).ToArray());
    }

    [Fact]
    public void MissingSourceFailsAndWritesNothing()
    {
        VarietalSelectionImport import = new VarietalSelectionImport();
        Assert.False(import.ImportFromXml(P("none.xml"), P("kb.xml"), P("form.xml")));
        // A failed import leaves no knowledge base file behind.
        Assert.False(File.Exists(P("kb.xml")));
        // The reaction import fails when the knowledge base it updates does not exist.
        Assert.False(import.ImportVarityReactionFromXml(P("reactions.xml"), P("none.xml"), P("form.xml")));
    }
}
