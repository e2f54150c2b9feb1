/*
 * Exercises the ontology editor end to end. Concepts are built under parents and given typed
 * properties, values, prompts, limits and instances. They are then written to a temporary file and
 * read back by the file-taking constructor, so every getter is checked on the reloaded copy. Later
 * tests check that renames carry children, super links and instances along, that deleting a
 * concept empties the document, and that lookups of unknown names give null or false instead of
 * throwing.
 */
using System.IO;
using Brabetra.ES;
using Xunit;

public class OntologyEdTests
{
    [Fact]
    public void EditSaveAndLoadKeepsTheAnswers()
    {
        OntologyEd ed = new OntologyEd();
        // An empty parent name makes Crop a root concept; the third argument is its Arabic name,
        // which is read back after the reload.
        Assert.True(ed.AddConcept("Crop", "", "محصول"));
        Assert.True(ed.AddConcept("Wheat", "Crop"));
        // Adding the same concept name again under the same parent is refused with false.
        Assert.False(ed.AddConcept("Wheat", "Crop"));
        // This overload stores an Arabic property name as its second string; the overload on the
        // next line has none.
        Assert.True(ed.AddPropertyToConcept("Variety", "صنف", PropertyType.NominalValue, "Wheat"));
        Assert.True(ed.AddPropertyToConcept("Area", PropertyType.IntegerValue, "Wheat"));
        Assert.True(ed.AddValueToProperty("Wheat", "Variety", "Giza168", "جيزة168"));
        Assert.True(ed.AddValueToProperty("Wheat", "Variety", "Sakha93"));
        Assert.True(ed.SetConceptDefinition("Wheat", "A cereal"));
        Assert.True(ed.SetPropertyPrompt("Wheat", "Area", "Field area?"));
        Assert.True(ed.SetPropertyArabicPrompt("Wheat", "Area", "المساحة؟"));
        // Limits are kept as strings, and after the reload they compare as the same text, "100"
        // and "1".
        Assert.True(ed.SetPropertyUpperLimit("Wheat", "Area", "100"));
        Assert.True(ed.SetPropertyLowerLimit("Wheat", "Area", "1"));
        ed.CreateInstance("Wheat", "Field1");
        Assert.True(ed.SetInstancePropertyValue("Wheat", "Field1", "Area", "5"));

        // GetTempFileName creates an empty file that Save overwrites. The file is deleted right
        // after loading, so every later assert reads only what the constructor already holds in
        // memory.
        string file = Path.GetTempFileName();
        ed.Save(file);
        OntologyEd loaded = new OntologyEd(file);
        File.Delete(file);

        Assert.Equal(new[] { "Crop" }, loaded.GetRootConcepts());
        Assert.Equal(new[] { "Wheat" }, loaded.GetConceptChildren("Crop"));
        Assert.Equal("محصول", loaded.GetConceptArabicName("Crop"));
        // Properties come back in the order they were added, Variety before Area.
        Assert.Equal(new[] { "Variety", "Area" }, loaded.GetConceptProperties("Wheat"));
        Assert.Equal(PropertyType.NominalValue, loaded.GetProperty("Wheat", "Variety").Type);
        Assert.Equal("صنف", loaded.GetPropertyArabicName("Wheat", "Variety"));
        Assert.Equal(new[] { "Giza168", "Sakha93" }, loaded.GetPropertyVlaues("Wheat", "Variety"));
        Assert.Equal("جيزة168", loaded.GetProperty("Wheat", "Variety").GetValueInAr("Giza168"));
        Assert.Equal("A cereal", loaded.GetConceptDefinition("Wheat"));
        Assert.Equal("Field area?", loaded.GetPropertyPrompt("Wheat", "Area"));
        Assert.Equal("المساحة؟", loaded.GetPropertyArabicPrompt("Wheat", "Area"));
        Assert.Equal("100", loaded.GetPropertyUpperLimit("Wheat", "Area"));
        Assert.Equal("1", loaded.GetPropertyLowerLimit("Wheat", "Area"));
        // The instance Field1 survives the save and reload and still accepts a new Area value.
        Assert.True(loaded.SetInstancePropertyValue("Wheat", "Field1", "Area", "7"));

        Assert.True(loaded.ModifyValue("Wheat", "Variety", "Sakha93", "Sakha94", "سخا94"));
        Assert.Equal("سخا94", loaded.GetProperty("Wheat", "Variety").GetValueInAr("Sakha94"));
        Assert.True(loaded.DelValue("Wheat", "Variety", "Giza168"));
        // Deleting Area leaves Variety as the only property, with Giza168 already removed from its
        // values.
        Assert.True(loaded.DelProperty("Wheat", "Area"));
        Assert.Equal(new[] { "Variety" }, loaded.GetConceptProperties("Wheat"));
        Assert.True(loaded.DelConcept("Wheat"));
        Assert.False(loaded.IsConceptExist("Wheat"));
    }

    [Fact]
    public void RenamingAConceptKeepsItsSubConcepts()
    {
        OntologyEd ed = new OntologyEd();
        ed.AddConcept("Plant", "");
        ed.AddConcept("Tree", "Plant");
        ed.AddConcept("Herb", "");
        // Root concepts are listed in insertion order; Tree is left out because it has a parent.
        Assert.Equal(new[] { "Plant", "Herb" }, ed.GetRootConcepts());
        Assert.True(ed.ModifyConcept("Plant", "Flora"));
        // Renaming Tree to Herb fails because Herb already names a root concept, so names clash
        // across levels of the tree.
        Assert.False(ed.ModifyConcept("Tree", "Herb"));
        // After the rename, both the child list and the super link answer with the new name Flora.
        Assert.Equal(new[] { "Tree" }, ed.GetConceptChildren("Flora"));
        Assert.Equal("Flora", ed.GetConceptSuper("Tree"));
    }

    [Fact]
    public void RenamingAConceptOrPropertyKeepsItsInstances()
    {
        OntologyEd ed = new OntologyEd();
        ed.AddConcept("Wheat", "");
        ed.AddPropertyToConcept("Area", PropertyType.IntegerValue, "Wheat");
        ed.CreateInstance("Wheat", "Field1");
        // The instance made under Wheat is still reachable by the new concept name, and after the
        // property rename by the new property name Size.
        Assert.True(ed.ModifyConcept("Wheat", "Cereal"));
        Assert.True(ed.SetInstancePropertyValue("Cereal", "Field1", "Area", "5"));
        Assert.True(ed.ModifyProperty("Cereal", "Area", "Size"));
        Assert.True(ed.SetInstancePropertyValue("Cereal", "Field1", "Size", "7"));
        // The owning document is captured before deletion so it can be inspected afterwards; an
        // empty document element shows that deleting the concept also took its properties and
        // instances.
        var doc = ed.GetConcept("Cereal").OwnerDocument;
        Assert.True(ed.DelConcept("Cereal"));
        Assert.False(doc.DocumentElement.HasChildNodes);
    }

    [Fact]
    public void UnknownConceptsAndPropertiesAnswerNullOrFalse()
    {
        OntologyEd ed = new OntologyEd();
        ed.AddConcept("Crop", "");
        ed.AddPropertyToConcept("Variety", PropertyType.NominalValue, "Crop");
        // An unknown concept and an unknown property both give null from GetProperty rather than
        // an exception.
        Assert.Null(ed.GetProperty("Soil", "Type"));
        Assert.Null(ed.GetProperty("Crop", "Colour"));
        Assert.Null(ed.GetPropertyVlaues("Crop", "Colour"));
        Assert.Null(ed.GetProperty("Crop", "Variety").GetValueInAr("Unknown"));
        // A fresh instance made directly on the concept object answers null for a property the
        // concept does not define.
        Assert.Null(ed.GetConcept("Crop").CreateInstance("Field1").GetPropertyVlaue("Colour"));
        Assert.False(ed.AddValueToProperty("Soil", "Type", "Clay"));
        Assert.False(ed.SetPropertyPrompt("Crop", "Colour", "?"));
        Assert.False(ed.DelConcept("Soil"));
        Assert.False(ed.IsPropertyExist("Crop", "Colour"));
    }
}
