/*
 * Tests ObservationsCauses, which edits disorders, their observation tuples and each tuple's
 * causes, then saves them to a file and loads them back. The loaded copy is edited by name, by
 * tuple fields and by cause index.
 */
using System.IO;
using Brabetra.ES.ObservationCause;
using Xunit;

public class ObservationCausesTests
{
    [Fact]
    public void EditSaveAndLoadObservationCauses()
    {
        ObservationsCauses kb = new ObservationsCauses();
        Disorder rust = kb.AddDisorder("Rust", "صدأ", "Fungus", "فطر");
        // Adding a name that already exists returns the existing disorder instead of a new one.
        Assert.Same(rust, kb.AddDisorder("Rust", "صدأ", "Fungus", "فطر"));
        Tuple tuple = kb.AddTuple(rust, "Leaf", "Colour", "=", "yellow", "", "Leaf colour?", "لون الورقة؟");
        kb.AddTuple(rust, "Leaf", "Spots", "=", "orange", "", "", "");
        kb.AddCause(tuple, "Spores", "جراثيم");
        kb.AddCause(tuple, "Cold", "برد");
        kb.AddCause(tuple, "Wind", "رياح");
        kb.AddDisorder("Smut", "تفحم", "Fungus", "فطر");

        string file = Path.GetTempFileName();
        kb.Save(file);
        ObservationsCauses loaded = new ObservationsCauses(file);
        File.Delete(file);
        // Once the file is deleted, loading it fails with an IOException or a subclass of it.
        Assert.ThrowsAny<IOException>(() => new ObservationsCauses(file));

        Assert.Equal("Smut", loaded.ReturnDisorders().Rows[1]["Name"]);
        rust = loaded.SelectDisorder("Rust");
        tuple = loaded.SelectTuple(rust, "Leaf", "Colour", "yellow");
        Assert.Equal("لون الورقة؟", tuple.Arabic_Prompt);
        // Causes are listed in the order they were added, so row 1 is Cold.
        Assert.Equal("برد", loaded.ReturnDisorders(tuple).Rows[1]["ArabicReason"]);

        // Index 1 is Cold, which becomes Rain. Deleting index 0 removes Spores, which leaves Rain
        // and Wind, and SelectCause(tuple, 1) then removes Wind.
        Assert.Equal("Rain", loaded.ChangeCauseReason(tuple, 1, "Rain").Reason);
        Assert.Equal("مطر", loaded.ChangeCauseArabicReason(loaded.SelectCause(tuple, 1), "مطر").Arabic_Reason);
        Assert.True(loaded.DeleteCause(tuple, 0));
        Assert.True(loaded.DeleteCause(loaded.SelectCause(tuple, 1)));
        // An index past the end returns false instead of throwing.
        Assert.False(loaded.DeleteCause(tuple, 5));
        Assert.Equal("Rain", loaded.ReturnDisorders(tuple).Rows[0]["Reason"]);
        Assert.Single(loaded.ReturnDisorders(tuple).Rows);

        Assert.True(loaded.ChangeDisorderName("Rust", "Leaf rust"));
        Assert.True(loaded.ChangeDisorderClassArabicName("Leaf rust", "فطريات"));
        // The tuple's fields are changed in place, and the same object is returned.
        Assert.Same(tuple, loaded.ChangeTupleFileds(tuple, "Leaf", "Colour", "=", "brown"));
        Assert.True(loaded.DeleteTuple(loaded.SelectDisorder("Leaf rust"), "Leaf", "Spots", "=", "orange"));
        Assert.Null(loaded.SelectTuple(loaded.SelectDisorder("Leaf rust"), "Leaf", "Spots", "orange"));
        Assert.True(loaded.DeleteDisorder("Smut"));
        Assert.False(loaded.DeleteDisorder("Smut"));
        Assert.Equal("فطريات", loaded.ReturnDisorders().Rows[0]["ClassArabicName"]);
        Assert.Single(loaded.ReturnDisorders().Rows);
    }

    [Fact]
    public void DeletingATupleDeletesTheOneWithTheGivenOperator()
    {
        ObservationsCauses kb = new ObservationsCauses();
        Disorder rust = kb.AddDisorder("Rust", "", "Fungus", "");
        kb.AddTuple(rust, "Leaf", "Count", ">", "10", "", "", "");
        kb.AddTuple(rust, "Leaf", "Count", "<", "10", "", "", "");
        // Two tuples differ only by operator, and only the one with the operator given is removed.
        Assert.True(kb.DeleteTuple(rust, "Leaf", "Count", "<", "10"));
        Assert.Equal(">", ((Tuple)rust.FirstChild).Tuple_Operator);
    }
}
