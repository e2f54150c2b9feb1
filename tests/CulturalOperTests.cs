/*
 * Drives CulturalOper against throwaway XML files. It adds, lists, updates, reads and deletes
 * cultural operations keyed by country, pest and pest type, reopening the file to check that each
 * change was written. A second test opens two files at once and checks that their contents stay
 * apart.
 */
using System.Data;
using System.IO;
using System.Linq;
using Brabetra.ES;
using Xunit;

public class CulturalOperTests
{
    /// <summary>
    /// Field labels for the last four record entries: time, tool, method and material.
    /// </summary>
    static readonly string[] Names = { "Time", "Tool", "Method", "Material" };

    static string NewFile()
    {
        // GetTempFileName leaves an empty file, so a bare root element is written before
        // CulturalOper opens it.
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "<Root/>");
        return file;
    }

    static bool Add(CulturalOper c, string name, string category, string time)
    {
        // The record layout is country, pest, pest type, operation name and category, followed by
        // the values labelled by Names.
        return c.addCOper(new[] { "Egypt", "Farmer's aphid", "Insect", name, category, time, "Hoe", "Hand", "" }, Names);
    }

    [Fact]
    public void MaintainAFileAndListTheOperationsInSeasonOrder()
    {
        string file = NewFile();
        CulturalOper c = new CulturalOper(file);
        Assert.True(Add(c, "Harvest early", "Post-Cultivation", "120"));
        Assert.True(Add(c, "Weeding", "Cultivation", "40"));
        Assert.True(Add(c, "Ploughing", "Pre-Cultivation", "10"));
        Assert.True(Add(c, "Irrigation", "Cultivation", "15"));
        Assert.True(Add(c, "Removing residues", "Pre-Cultivation", "30"));
        Assert.True(Add(c, "Burning straw", "Post-Cultivation", "100"));
        // The same operation name under the same pest is refused.
        Assert.False(Add(c, "Weeding", "Cultivation", "50"));

        CulturalOper reopened = new CulturalOper(file);
        // This lookup takes pest type before pest, unlike the other calls.
        DataTable order = reopened.GetCultOperations("Egypt", "Insect", "Farmer's aphid");
        // Pre-Cultivation comes first with larger times first (30 before 10), then Cultivation and
        // Post-Cultivation, each in ascending time.
        Assert.Equal(new[] { "Removing residues", "Ploughing", "Irrigation", "Weeding", "Burning straw", "Harvest early" },
            order.Rows.Cast<DataRow>().Select(r => (string)r["Operation Name"]));
        Assert.Equal("Pre-Cultivation", order.Rows[0]["Operation Category"]);

        string[] weeding = { "Egypt", "Farmer's aphid", "Insect", "Weeding", "Cultivation", "5", "Tractor", "Hand", "" };
        Assert.True(reopened.updateCOper(weeding, Names));
        // With its time cut from 40 to 5, Weeding moves ahead of Irrigation (15) to the first
        // Cultivation place, index 2.
        Assert.Equal("Weeding", reopened.GetCultOperations("Egypt", "Insect", "Farmer's aphid").Rows[2]["Operation Name"]);
        DataRow one = reopened.getOneCOper("Egypt", "Farmer's aphid", "Insect", "Weeding").Rows[0];
        // The stored fields come back as name, category, time, method, tool and material, with
        // method ahead of tool.
        Assert.Equal(new object[] { "Weeding", "Cultivation", "5", "Hand", "Tractor", "" }, one.ItemArray);
        Assert.Equal("Tractor", reopened.getCOperAttr("Egypt", "Farmer's aphid", "Insect", "Weeding").Rows[2]["Value"]);
        Assert.Equal(new object[] { "Cultivation", "Weeding" },
            reopened.GetOneCultOperations("Egypt", "Farmer's aphid", "Insect", "Weeding").Rows[0].ItemArray);
        Assert.Equal(6, reopened.getCOpers("Egypt", "Farmer's aphid", "Insect").Rows.Count);
        Assert.Equal(0, reopened.getCOpers("Egypt", "Farmer's aphid", "Fungus").Rows.Count);
        Assert.True(reopened.delCOper(weeding));
        Assert.False(reopened.delCOper(weeding));
        Assert.False(reopened.updateCOper(weeding, Names));
        Assert.Equal(5, new CulturalOper(file).getCOpers("Egypt", "Farmer's aphid", "Insect").Rows.Count);
        File.Delete(file);
    }

    [Fact]
    public void TwoOpenFilesKeepTheirOwnEdits()
    {
        string first = NewFile(), second = NewFile();
        CulturalOper a = new CulturalOper(first);
        CulturalOper b = new CulturalOper(second);
        Assert.True(Add(a, "Weeding", "Cultivation", "40"));
        Assert.True(Add(b, "Ploughing", "Pre-Cultivation", "10"));
        // Reading the files directly shows that each add is written at once, and only to its own
        // file.
        Assert.Contains("Weeding", File.ReadAllText(first));
        Assert.DoesNotContain("Ploughing", File.ReadAllText(first));
        Assert.Contains("Ploughing", File.ReadAllText(second));
        File.Delete(first);
        File.Delete(second);
    }
}
