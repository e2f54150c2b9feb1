/*
 * Exercises the variety utility against a temp file holding one country, one region inside it, and
 * a variety named Old. A variety is written from a 24-entry state array that picks which of 27
 * values to use, plus a reaction table that becomes Resistant-To and Susceptible-To attributes.
 * The tests cover saving, editing, reloading, rejecting duplicates, and deleting by country,
 * region and name. Details flattens a variety's attribute rows into "Name=Value" strings for
 * comparison.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Brabetra.ES;
using Xunit;

public class VarietyUtilityTests
{
    /// <summary>
    /// Old sits directly under the country rather than under Delta, and the deletion test depends
    /// on that.
    /// </summary>
    const string Layout = "<Countries><Country Name='Egypt'><Region Name='Delta'/><Variety Name='Old'/></Country></Countries>";

    static DataTable Reactions()
    {
        DataTable t = new DataTable();
        t.Columns.Add("Category");
        t.Columns.Add("Name");
        t.Columns.Add("Res-Degree");
        t.Rows.Add("Fungi", "Rust", "Resistant");
        t.Rows.Add("Fungi", "Smut", "Susceptible");
        return t;
    }

    static VarietyUtililty Open(string file)
    {
        File.WriteAllText(file, Layout);
        return new VarietyUtililty(file);
    }

    static string[] Details(XmlDocument doc, string variety)
    {
        DataTable t = XMLHelper.GetVarietyDetial(doc, "//Variety[@Name='" + variety + "']/Attribute");
        return t.Rows.Cast<DataRow>().Select(r => r[0] + "=" + r[1]).ToArray();
    }

    [Fact]
    public void VarietyIsSavedEditedAndShown()
    {
        string file = Path.GetTempFileName();
        VarietyUtililty util = Open(file);
        XmlDocument doc = util.GetDoc();
        XmlElement region = (XmlElement)doc.SelectSingleNode("//Region[@Name='Delta']");
        // A state can use several values: state 9 reads values 9 to 11 into "18 - 22  ardab", and
        // state 10 reads values 12 and 13 into "140 - 150 Days "; the double and trailing spaces
        // belong to the expected text.
        bool[] state = new bool[24];
        string[] values = new string[27];
        state[0] = true; values[0] = "Six";
        state[9] = true; values[9] = "ardab"; values[10] = "18"; values[11] = "22";
        state[10] = true; values[12] = "140"; values[13] = "150";
        Assert.True(util.saveVariety(doc, region, state, values, Reactions(), "Giza168"));
        // The test expects a second save of Giza168 to return false.
        Assert.False(util.saveVariety(doc, region, state, values, new DataTable(), "Giza168"));
        Assert.Equal(new[] { "Row Type=Six", "Yeild=18 - 22  ardab", "Growth Duration=140 - 150 Days ", "Resistant-To=Rust", "Susceptible-To=Smut" }, Details(doc, "Giza168"));

        // The edit is built on a detached element: clearing state 9 drops the yield and the empty
        // reaction table drops both reaction attributes, then UpdateVariety replaces the copy
        // under the region.
        XmlElement edited = doc.CreateElement("Variety");
        edited.SetAttribute("Name", "Giza168");
        state[9] = false; values[0] = "Two";
        util.updateVariety(doc, edited, state, values, new DataTable());
        Assert.True(util.UpdateVariety(doc, region, edited));
        util.Save();

        // The file is reloaded through a new utility, confirming Save persisted the edit.
        XmlDocument reloaded = new VarietyUtililty(file).GetDoc();
        File.Delete(file);
        Assert.Equal(new[] { "Row Type=Two", "Growth Duration=140 - 150 Days " }, Details(reloaded, "Giza168"));
    }

    [Fact]
    public void EachStateWritesItsOwnValue()
    {
        string file = Path.GetTempFileName();
        VarietyUtililty util = Open(file);
        File.Delete(file);
        XmlDocument doc = util.GetDoc();
        XmlElement variety = doc.CreateElement("Variety");
        bool[] state = new bool[24];
        string[] values = Enumerable.Range(0, 27).Select(i => "v" + i).ToArray();
        // The value index drifts from the state index after the multi-value states: state 4 uses
        // value 4, state 11 value 14, state 14 value 17, and state 23 value 26.
        state[4] = state[11] = state[14] = state[23] = true;
        util.updateVariety(doc, variety, state, values, new DataTable());
        Assert.Equal(new[] { "Agricultral Rotation=v4", "Crop Species=v14", "Row Type=v17", "Region Type=v26" },
            variety.ChildNodes.Cast<XmlElement>().Select(e => e.GetAttribute("Name") + "=" + e.GetAttribute("Value")).ToArray());

        // Running it again on the same element is expected to leave the changed value, colon
        // included, on the last child.
        values[26] = "1:2";
        util.updateVariety(doc, variety, state, values, new DataTable());
        Assert.Equal("1:2", ((XmlElement)variety.LastChild).GetAttribute("Value"));
    }

    [Fact]
    public void IndexedTableKeepsItsIndexColumnBesideTheValues()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<Root><Item Name='Rust' Degree='High'/></Root>");
        // The "-1,All" row comes first and holds DBNull in the extra Kind column, while data rows
        // get Fungi in that column from "Kind:Fungi".
        DataTable t = XMLHelper.xml2Table(doc, "Item", "Name,Degree", "Name,Degree", "-1,All", "Kind:Fungi");
        Assert.Equal(new object[] { System.DBNull.Value, "-1", "All" }, t.Rows[0].ItemArray);
        Assert.Equal(new object[] { "Fungi", "Rust", "High" }, t.Rows[1].ItemArray);
    }

    [Fact]
    public void VarietiesAreAddedOnceAndDeletedWherePathsLead()
    {
        string file = Path.GetTempFileName();
        VarietyUtililty util = Open(file);
        XmlDocument doc = util.GetDoc();
        XmlElement region = (XmlElement)doc.SelectSingleNode("//Region");
        XmlElement giza = doc.CreateElement("Variety");
        giza.SetAttribute("Name", "Giza168");
        // UpdateVariety fails while Giza168 is not yet under the region; saveVariety accepts it
        // once and rejects a deep copy with the same name.
        Assert.False(util.UpdateVariety(doc, region, giza));
        Assert.True(util.saveVariety(doc, region, giza));
        Assert.False(util.saveVariety(doc, region, (XmlElement)giza.CloneNode(true)));
        Assert.Equal(new object[] { "Giza168", "Old" }, util.getVarities("//Variety").Rows.Cast<DataRow>().Select(r => r["Name"]).ToArray());

        // The region path must lead to where the variety lies: an empty region reaches only Old at
        // country level, while Delta reaches only Giza168.
        Assert.False(util.DeleteVariety("Egypt", "", "Giza168"));
        Assert.False(util.DeleteVariety("Egypt", "Delta", "Old"));
        Assert.True(util.DeleteVariety("Egypt", "Delta", "Giza168"));
        Assert.True(util.DeleteVariety("Egypt", "", "Old"));
        Assert.Empty(util.getVarities("//Variety").Rows);
        File.Delete(file);
    }
}
