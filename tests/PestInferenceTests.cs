/*
 * Checks the inference step that turns diagnosed disorders into a treatment, using one fixed
 * knowledge base loaded from a temporary file. Each diagnosis gives the days left to harvest and
 * an insect count. Pesticides whose PHI is longer than the days left are dropped, and chemical
 * control is dropped when the count is below the disorder's threshold. The tests read the result
 * as data tables and XML, walk the farmer through one-material choices, and filter materials by
 * how many times they were already applied.
 */
using System.Data;
using System.IO;
using System.Xml;
using Brabetra.ES;
using Xunit;

public class PestInferenceTests
{
    /// <summary>
    /// Aphid has a threshold of 3 insects and two operations with PHIs from 3 to 40; Rust has two
    /// pesticides with a PHI of 10; Smut has only a biological agent.
    /// </summary>
    const string Kb = @"<Root><Country Name='Egypt'>
<Disorder Name='Aphid' Class='Insect'>
  <Operations insectNum='3'>
    <Operation Title='Operation 1'>
      <Pesticide Name='Malathion' Concentration='57%' PHI='7' No.App='2' Remark=''/>
      <Pesticide Name='Pirimor' PHI='30' No.App='1'/>
      <Pesticide Name='Actara' PHI='3' No.App='1'/>
      <Pesticide Name='Confidor' PHI='5' No.App=''/>
    </Operation>
    <Operation Title='Operation 2'><Pesticide Name='Sulphur' PHI='40'/></Operation>
  </Operations>
  <Biological_control_agents><Agent Category='Predator' Name='Ladybird'/><Agent Category='Predator' Name='Lacewing'/>
    <Agent Category='Parasitoid' Name='Aphidius'/></Biological_control_agents>
  <Cultural_practices><Operation Name='Weeding' Category='Cultivation'><Time Value='30'/><Method Value='Hand'/></Operation>
    <Operation Name='Sowing' Category='Pre-Cultivation'><Method Value='Early'/></Operation></Cultural_practices>
</Disorder>
<Disorder Name='Rust' Class='Fungus'><Operations><Operation Title='Operation 1'>
  <Pesticide Name='Tilt' PHI='10' No.App='2'/><Pesticide Name='Score' PHI='10' No.App='2'/></Operation></Operations></Disorder>
<Disorder Name='Smut' Class='Fungus'><Biological_control_agents><Agent Category='Fungus' Name='Trichoderma'/></Biological_control_agents></Disorder>
</Country></Root>";

    /// <summary>
    /// The file is deleted right after construction, so the engine must already hold the knowledge
    /// base when Treat runs.
    /// </summary>
    static PestInference Treat(params string[] disorders)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, Kb);
        PestInference inference = new PestInference(file);
        File.Delete(file);
        XmlDocument diagnosed = new XmlDocument();
        diagnosed.LoadXml("<Disorders>" + string.Concat(disorders) + "</Disorders>");
        inference.Treat(diagnosed.DocumentElement);
        return inference;
    }

    /// <summary>
    /// The Field element's PHI carries the days left to harvest, and insectNum carries the counted
    /// insects.
    /// </summary>
    static string Diagnosed(string name, string cls, int daysToHarvest, int insects)
    {
        return "<Disorder Name='" + name + "' Class='" + cls + "'><Field PHI='" + daysToHarvest + "' insectNum='" + insects + "'/></Disorder>";
    }

    /// <summary>
    /// Builds a Name and Applications table from alternating name and count arguments.
    /// </summary>
    static DataTable Given(params object[] nameAndCount)
    {
        DataTable given = new DataTable();
        given.Columns.Add("Name");
        given.Columns.Add("Applications");
        for (int i = 0; i < nameAndCount.Length; i += 2)
            given.Rows.Add(nameAndCount[i], nameAndCount[i + 1]);
        return given;
    }

    [Fact]
    public void RecommendATreatmentForDiagnosedDisorders()
    {
        PestInference inference = Treat(Diagnosed("Aphid", "Insect", 14, 5));
        Assert.Equal("Aphid", inference.GetDisorderNames().Rows[0][0]);
        Assert.True(inference.HasChemicalControl("Aphid"));
        // With 14 days left, Operation 2 (Sulphur, PHI 40) is removed whole and only Operation 1
        // remains.
        Assert.Equal(1, inference.GetTreatment().SelectNodes("Disorder/Operations/Operation").Count);
        DataTable malathion = inference.GetSpecificChemicalControl("Aphid", "Malathion");
        Assert.Equal(new object[] { "Concentration", "57%" }, malathion.Rows[1].ItemArray);
        Assert.Equal(4, malathion.Rows.Count);
        Assert.Equal(9, inference.GetChemicalControl("Aphid").Rows.Count);

        DataTable bio = inference.GetBiologicalControl("Aphid");
        // Agents are grouped by category: the two Predators become one numbered list joined by
        // <br> with a count of 2, and Aphidius forms a list of one.
        Assert.Equal(new object[] { "Predator", "(1)- Ladybird<br>(2)- Lacewing", "2" }, bio.Rows[0].ItemArray);
        Assert.Equal("(1)- Aphidius", bio.Rows[1]["Value"]);
        DataTable cultural = inference.GetCulturalControl("Aphid");
        // An operation with several children lists each child's name and value after <br>; Sowing,
        // with one child, gives just its value.
        Assert.Equal(new object[] { "Weeding", "<br>Time:<br>30<br>Method:<br>Hand" }, cultural.Rows[0].ItemArray);
        Assert.Equal(new object[] { "Sowing", "Early" }, cultural.Rows[1].ItemArray);
    }

    [Fact]
    public void PesticidesPastTheHarvestOrUnderTheThresholdAreDropped()
    {
        PestInference inference = Treat(Diagnosed("Aphid", "Insect", 14, 2), Diagnosed("Smut", "Fungus", 0, 0),
            Diagnosed("Mildew", "Fungus", 0, 0), Diagnosed("Rust", "Fungus", 5, 0));
        // Mildew is not in the knowledge base, so only Aphid, Smut and Rust are named.
        Assert.Equal(3, inference.GetDisorderNames().Rows.Count);
        // Two insects are under Aphid's threshold of 3, so chemical control goes while biological
        // control stays.
        Assert.False(inference.HasChemicalControl("Aphid"));
        Assert.True(inference.HasBiologicalControl("Aphid"));
        Assert.True(inference.HasBiologicalControl("Smut"));
        Assert.False(inference.HasCulturalControl("Smut"));
        // Both of Rust's pesticides need 10 days, and only 5 are left.
        Assert.False(inference.HasChemicalControl("Rust"));

        // Exactly 3 insects meet the threshold, and Malathion's PHI of 7 equals the days left, so
        // it is kept. Confidor is kept too, but with an empty No.App it is not in the materials
        // list.
        inference = Treat(Diagnosed("Aphid", "Insect", 7, 3));
        Assert.Equal(new[] { "Malathion", "Actara" }, inference.GetMaterials());
    }

    [Fact]
    public void TheFarmerChoosesOneMaterialPerOperation()
    {
        PestInference inference = Treat(Diagnosed("Aphid", "Insect", 14, 5), Diagnosed("Rust", "Fungus", 14, 0));
        // After PHI filtering at 14 days, Aphid's operation keeps Malathion, Actara and Confidor,
        // listed comma-joined.
        Assert.Equal(new object[] { "Aphid", "Malathion,Actara,Confidor" }, inference.GetDisordersWithOpMaterial().Rows[0].ItemArray);
        Assert.Equal(0, inference.GetDisordersWithSingleOpMaterial().Rows.Count);
        // Both disorders have an operation with more than one material, so two choices are
        // pending.
        Assert.Equal(2, inference.GetNumberOfChioces());
        Assert.Equal(new[] { "Operation 1", "Malathion", "Actara", "Confidor" }, inference.GetChoice());
        // Both operations are titled Operation 1, and each SetChoice answers the choice GetChoice
        // last showed: first Aphid's, then Rust's.
        inference.SetChoice("Operation 1", "Confidor");
        Assert.Equal(1, inference.GetNumberOfChioces());
        Assert.Equal(new[] { "Operation 1", "Tilt", "Score" }, inference.GetChoice());
        inference.SetChoice("Operation 1", "Score");
        Assert.Equal(0, inference.GetNumberOfChioces());
        Assert.Equal(new object[] { "Aphid", "Confidor" }, inference.GetDisordersWithSingleOpMaterial().Rows[0].ItemArray);
        Assert.Equal(new object[] { "Rust", "Score" }, inference.GetDisordersWithSingleOpMaterial().Rows[1].ItemArray);
    }

    [Fact]
    public void MaterialsAppliedTheirAllowedTimesAreDropped()
    {
        PestInference inference = Treat(Diagnosed("Aphid", "Insect", 14, 5), Diagnosed("Rust", "Fungus", 14, 0));
        // Confidor is missing from the list; it is the only kept pesticide with an empty No.App.
        Assert.Equal(new[] { "Malathion", "Actara", "Tilt", "Score" }, inference.GetMaterials());
        // Malathion was applied 2 times, its full No.App, so it is dropped; Tilt, at 1 of 2,
        // stays.
        inference.FilterMaterials(Given("Malathion", 2, "Tilt", 1));
        Assert.Equal(new[] { "Actara", "Tilt", "Score" }, inference.GetMaterials());
        // Actara at 1 of 1 and Score at 2 of 2 are used up, Tilt at 0 of 2 stays, and Malathion
        // does not return even though it is not listed here.
        inference.SetMaterialsAppNum(Given("Actara", 1, "Score", 2, "Tilt", 0));
        Assert.Equal(new[] { "Tilt" }, inference.GetMaterials());

        inference = Treat(Diagnosed("Aphid", "Insect", 40, 5));
        inference.SetMaterialsAppNum(Given("Pirimor", 1, "Confidor", 1, "Sulphur", 1));
        // At 40 days every PHI passes; Pirimor's single allowed application is used up, leaving
        // Malathion and Actara.
        Assert.Equal(new[] { "Malathion", "Actara" }, inference.GetMaterials());
        // Four of the five pesticides that pass at 40 days remain in the treatment XML.
        Assert.Equal(4, inference.GetTreatment().SelectNodes("Disorder/Operations/Operation/Pesticide").Count);
    }

    [Fact]
    public void EachTreatmentStartsFromTheWholeKnowledgeBase()
    {
        PestInference inference = Treat(Diagnosed("Aphid", "Insect", 7, 5));
        XmlDocument diagnosed = new XmlDocument();
        diagnosed.LoadXml("<Disorders>" + Diagnosed("Aphid", "Insect", 40, 5) + "</Disorders>");
        inference.Treat(diagnosed.DocumentElement);
        // The first Treat's result stays as Disorder[1], with 3 pesticides at 7 days. The second
        // is appended as Disorder[2], with all 5 at 40 days, so the second pass did not start from
        // the first pass's pruned data.
        Assert.Equal(3, inference.GetTreatment().SelectNodes("Disorder[1]/Operations/Operation/Pesticide").Count);
        Assert.Equal(5, inference.GetTreatment().SelectNodes("Disorder[2]/Operations/Operation/Pesticide").Count);
    }
}
