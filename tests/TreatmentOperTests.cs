/*
 * Drives TreatmentOper against a temporary XML file that starts as an empty Root, covering
 * chemical operations with their pesticides, cultural practices and biological control agents,
 * kept per country, disorder and class. The file is read straight from disk after the calls with
 * no save step, so each edit is expected to be written at once, and a second TreatmentOper on the
 * same file sees the same data. Other tests cover operation title numbering, two classes sharing a
 * disorder name, apostrophes in names and two instances on separate files.
 */
using System.Data;
using System.IO;
using System.Xml;
using Brabetra.ES;
using Xunit;

public class TreatmentOperTests
{
    static string NewFile()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "<Root/>");
        return file;
    }

    /// <summary>
    /// Builds the nine-field pesticide array; the assertions show field 0 stored as Name, 1 as
    /// Concentration, 4 as Category and 7 as No.App.
    /// </summary>
    static string[] Pest(string name, string conc)
    {
        return new[] { name, conc, "Spray", "EC", "Insecticide", "14", "Gloves", "2", "" };
    }

    [Fact]
    public void MaintainATreatmentFile()
    {
        string file = NewFile();
        TreatmentOper t = new TreatmentOper(file);
        // The threshold names and values become attributes of the disorder's Operations element,
        // e.g. insectNum=5.
        t.AddChemicalThershold("Egypt", "Aphid", "Insect", new[] { "insectNum" }, new[] { "5" });
        Assert.Equal("Operation 1", t.addOper("Egypt", "Aphid", "Insect"));
        t.addPest("Egypt", "Aphid", "Insect", "Operation 1", Pest("Malathion", "57%"));
        t.addPest("Egypt", "Aphid", "Insect", "Operation 1", Pest("Pirimor", "50%"));
        t.updatePest("Egypt", "Aphid", "Insect", "Operation 1", Pest("Malathion", "60%"));
        // The index counts from zero: deleting 1 removes Pirimor, the second pesticide, leaving
        // Malathion as the only one.
        t.deletePest("Egypt", "Aphid", "Insect", "Operation 1", 1);
        // The two values go to Biological_control_agents and Cultivar_resistance; the call near
        // the end replaces the agents text.
        t.updateDisData("Egypt", "Aphid", "Insect", new[] { "Ladybird", "Giza 168" });
        // Fields are country, disorder, class, practice name and category, then values paired by
        // position with names; the row read back gives name, category, Time 30, Method Hand, then
        // Tool.
        string[] co = { "Egypt", "Aphid", "Insect", "Weeding", "Cultivation", "30", "Hoe", "Hand", "" };
        string[] names = { "Time", "Tool", "Method", null };
        Assert.True(t.addCOper("Egypt", co, names));
        // A second add with the same country, disorder, class and name is refused with false.
        Assert.False(t.addCOper("Egypt", co, names));
        co[6] = "Tractor";
        Assert.True(t.updateCOper("Egypt", co, names));
        string[] bio = { "Egypt", "Aphid", "Insect", "Predator", "Ladybird" };
        Assert.True(t.addBioCo("Egypt", bio, null));
        Assert.True(t.addBioCo("Egypt", new[] { "Egypt", "Aphid", "Insect", "Parasitoid", "Aphidius" }, null));
        t.updateDisData("Egypt", "Aphid", "Insect", new[] { "Ladybird and parasitoids", "Giza 168" });

        XmlDocument saved = new XmlDocument();
        saved.Load(file);
        XmlElement dis = (XmlElement)saved.SelectSingleNode("/Root/Country[@Name='Egypt']/Disorder[@Name='Aphid' and @Class='Insect']");
        Assert.Equal("5", ((XmlElement)dis.SelectSingleNode("Operations")).GetAttribute("insectNum"));
        XmlElement pest = (XmlElement)dis.SelectSingleNode("Operations/Operation[@Title='Operation 1']/Pesticide");
        Assert.Equal("Malathion", pest.GetAttribute("Name"));
        Assert.Equal("60%", pest.GetAttribute("Concentration"));
        Assert.Equal("Insecticide", pest.GetAttribute("Category"));
        Assert.Equal("2", pest.GetAttribute("No.App"));
        Assert.Equal(1, dis.SelectNodes("Operations/Operation/Pesticide").Count);
        Assert.Equal("Giza 168", dis.SelectSingleNode("Cultivar_resistance").InnerText);
        // text() reads only the element's own text, whereas InnerText would also include the text
        // of any child elements.
        Assert.Equal("Ladybird and parasitoids", dis.SelectSingleNode("Biological_control_agents/text()").Value);

        // A fresh instance reads what the first one wrote, so the practice and agents come back
        // from disk.
        TreatmentOper reopened = new TreatmentOper(file);
        DataRow op = reopened.getOneCOper("Egypt", "Aphid", "Insect", "Weeding").Rows[0];
        Assert.Equal(new object[] { "Weeding", "Cultivation", "30", "Hand", "Tractor" }, new[] { op[0], op[1], op[2], op[3], op[4] });
        // The argument order here is country, class, disorder, unlike the add and edit calls.
        Assert.Equal(new object[] { "Cultivation", "Weeding" }, reopened.GetCultOperations("Egypt", "Insect", "Aphid").Rows[0].ItemArray);
        Assert.Equal(4, reopened.getCOperAttr("Egypt", "Aphid", "Insect", "Weeding").Rows.Count);
        Assert.Equal(new object[] { "Predator", "Ladybird" }, reopened.GetBioCOOperations("Egypt", "Insect", "Aphid").Rows[0].ItemArray);
        Assert.True(reopened.updateBioCo("Egypt", bio, new[] { "Predator", "Lacewing" }));
        // The update renamed Ladybird to Lacewing, so deleting the old pair finds nothing and
        // returns false.
        Assert.False(reopened.delBioCo("Egypt", bio));
        Assert.True(reopened.delBioCo("Egypt", new[] { "Egypt", "Aphid", "Insect", "Predator", "Lacewing" }));
        Assert.Equal(new object[] { "Parasitoid", "Aphidius" }, reopened.GetBioCOOperations("Egypt", "Insect", "Aphid").Rows[0].ItemArray);
        Assert.True(reopened.delCOper("Egypt", co));
        Assert.Equal(0, reopened.GetCultOperations("Egypt", "Insect", "Aphid").Rows.Count);
        File.Delete(file);
    }

    [Fact]
    public void OperationTitlesStayUniqueAndTheLastDeletedOperationTakesItsList()
    {
        string file = NewFile();
        TreatmentOper t = new TreatmentOper(file);
        Assert.Equal("Operation 1", t.addOper("Egypt", "Rust", "Fungus"));
        Assert.Equal("Operation 2", t.addOper("Egypt", "Rust", "Fungus"));
        t.deleteOper("Egypt", "Rust", "Fungus", "Operation 1");
        // Titles are not reused after a delete: with Operation 2 left, the next title is Operation
        // 3.
        Assert.Equal("Operation 3", t.addOper("Egypt", "Rust", "Fungus"));
        Assert.Equal("Operation 1", t.addOper("Egypt", "Rust", "Other"));
        // Deleting a disorder's only operation also removes its Operations element, as the Null
        // check below expects.
        t.deleteOper("Egypt", "Rust", "Other", "Operation 1");
        XmlDocument saved = new XmlDocument();
        saved.Load(file);
        Assert.Null(saved.SelectSingleNode("//Disorder[@Class='Other']/Operations"));
        Assert.Equal(2, saved.SelectNodes("//Disorder[@Class='Fungus']/Operations/Operation").Count);
        File.Delete(file);
    }

    [Fact]
    public void DisordersOfOneNameInTwoClassesKeepTheirOwnPracticesAndAgents()
    {
        string file = NewFile();
        TreatmentOper t = new TreatmentOper(file);
        string[] names = { "Time", "Tool", "Method", null };
        Assert.True(t.addCOper("Egypt", new[] { "Egypt", "Blight", "Fungus", "Weeding", "Cultivation", "30", "Hoe", "Hand", "" }, names));
        // The same disorder name under another class is a separate record, so this add is not
        // refused as a duplicate.
        Assert.True(t.addCOper("Egypt", new[] { "Egypt", "Blight", "Bacteria", "Weeding", "Cultivation", "30", "Hoe", "Hand", "" }, names));
        Assert.True(t.addBioCo("Egypt", new[] { "Egypt", "Blight", "Fungus", "Fungus", "Trichoderma" }, null));
        Assert.True(t.addBioCo("Egypt", new[] { "Egypt", "Blight", "Bacteria", "Fungus", "Trichoderma" }, null));
        Assert.Equal(1, t.GetCultOperations("Egypt", "Bacteria", "Blight").Rows.Count);
        Assert.Equal(1, t.GetBioCOOperations("Egypt", "Bacteria", "Blight").Rows.Count);
        Assert.Equal(1, t.GetBioCOOperations("Egypt", "Fungus", "Blight").Rows.Count);
        File.Delete(file);
    }

    [Fact]
    public void NamesWithAnApostropheAreFound()
    {
        string file = NewFile();
        TreatmentOper t = new TreatmentOper(file);
        Assert.Equal("Operation 1", t.addOper("Cote d'Ivoire", "Farmer's blight", "Fungus"));
        t.addPest("Cote d'Ivoire", "Farmer's blight", "Fungus", "Operation 1", Pest("Bordeaux mix", "1%"));
        // Getting Operation 2 shows the apostrophe-bearing country and disorder were found again
        // rather than added twice.
        Assert.Equal("Operation 2", t.addOper("Cote d'Ivoire", "Farmer's blight", "Fungus"));
        XmlDocument saved = new XmlDocument();
        saved.Load(file);
        Assert.Equal(1, saved.SelectNodes("/Root/Country").Count);
        Assert.Equal(1, saved.SelectNodes("//Pesticide[@Name='Bordeaux mix']").Count);
        File.Delete(file);
    }

    [Fact]
    public void TwoOpenFilesKeepTheirOwnEdits()
    {
        string first = NewFile(), second = NewFile();
        TreatmentOper a = new TreatmentOper(first);
        TreatmentOper b = new TreatmentOper(second);
        // Each instance writes only its own file; nothing is shared between the two.
        a.addOper("Egypt", "Aphid", "Insect");
        b.addOper("Sudan", "Rust", "Fungus");
        Assert.Contains("Aphid", File.ReadAllText(first));
        Assert.DoesNotContain("Rust", File.ReadAllText(first));
        Assert.Contains("Rust", File.ReadAllText(second));
        File.Delete(first);
        File.Delete(second);
    }
}
