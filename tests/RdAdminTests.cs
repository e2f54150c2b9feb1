/*
 * Tests RdAdmin's two jobs: keeping user records in an XML file, and laying out project folders on
 * disk. The user test adds, changes and deletes users. Between steps it builds new RdAdmin objects
 * over the same file, so each change must already be saved to disk, and it checks that passwords
 * never appear in plain text there. The project test builds a template folder with a nested
 * subfolder. It then checks the return codes of CreateNewProject and DeleteProject, and the files
 * copied by filesCheck and Copy_Directory.
 */
using System.Data;
using System.IO;
using Brabetra.ES;
using Xunit;

// Users and project folders.
public class RdAdminTests
{
    /// <summary>
    /// Each call makes a new folder with a random name under the temp path, so tests never share
    /// files; each test deletes its folder recursively when it ends.
    /// </summary>
    static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void UsersAreKeptInTheFileAndAWrongPasswordIsRefused()
    {
        string dir = NewDir();
        string file = Path.Combine(dir, "users.xml");
        RdAdmin admin = new RdAdmin(file);
        // The array passed to addUser is name, password, level, email, country, region, in that
        // order, as the getUsers check at the end shows.
        Assert.True(admin.addUser(new[] { "ali", "pw1", "expert", "a@x.eg", "Egypt", "Delta" }));
        Assert.True(admin.addUser(new[] { "sara", "pw2", "user", "s@x.eg", "Egypt", "Giza" }));
        // The test expects this name, which differs from "ali" only by its surrounding spaces, to
        // be refused as a duplicate.
        Assert.False(admin.addUser(new[] { " ali ", "x", "user", "", "", "" }));
        // The password text must not be found anywhere in the saved file.
        Assert.DoesNotContain("pw1", File.ReadAllText(file));

        // A new RdAdmin over the same file can only verify "pw1" if addUser wrote the user to
        // disk.
        admin = new RdAdmin(file);
        Assert.True(admin.verifyUserPass("ali", "pw1"));
        Assert.False(admin.verifyUserPass("ali", "pw2"));
        // changePass needs the current password; with a wrong one it returns false, and the next
        // line relies on pw1 still being in place.
        Assert.False(admin.changePass("ali", "wrong", "pw3"));
        Assert.True(admin.changePass("ali", "pw1", "pw3"));
        Assert.True(admin.verifyUserPass("ali", "pw3"));
        // The second argument names the user to update; the new password must also be stored
        // without its plain text, which the next checks confirm.
        Assert.True(admin.updateUser(new[] { "sara", "pw4", "expert", "s@x.eg", "Sudan", "Khartoum" }, "sara"));
        Assert.True(admin.verifyUserPass("sara", "pw4"));
        Assert.DoesNotContain("pw4", File.ReadAllText(file));
        Assert.Equal("Sudan", admin.getUserCountry("sara"));
        Assert.Equal("expert", admin.getUserLevel("sara"));
        Assert.True(admin.delUser("ali"));
        // Deleting a user who is already gone returns false.
        Assert.False(admin.delUser("ali"));

        // A third instance is used, so the deletion must also have reached the file.
        DataTable users = new RdAdmin(file).getUsers();
        Assert.Equal(1, users.Rows.Count);
        // The pass column holds the stored salted hash, not the password.
        Assert.Equal("sara|s@x.eg|Sudan|Khartoum|expert", string.Join("|", users.Rows[0]["user"], users.Rows[0]["email"],
            users.Rows[0]["country"], users.Rows[0]["region"], users.Rows[0]["level"]));
        Assert.NotEqual("pw4", users.Rows[0]["pass"]);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void AProjectFromATemplateHoldsItsFilesAndSubFolders()
    {
        string dir = NewDir();
        // The template has a nested "kb" folder so that the copies can be checked for recursion.
        string template = Path.Combine(dir, "template"), projects = Path.Combine(dir, "projects");
        Directory.CreateDirectory(Path.Combine(template, "kb"));
        Directory.CreateDirectory(projects);
        File.WriteAllText(Path.Combine(template, "rd.xml"), "<RD/>");
        File.WriteAllText(Path.Combine(template, "kb", "onto.xml"), "<Root/>");

        // The expected return codes are 1 when the projects folder does not exist, 0 when the
        // project is created, and 2 when it already exists.
        Assert.Equal(1, RdAdmin.CreateNewProject("P1", Path.Combine(dir, "none"), template));
        Assert.Equal(0, RdAdmin.CreateNewProject("P1", projects, template));
        Assert.Equal(2, RdAdmin.CreateNewProject("P1", projects, template));
        string p1 = Path.Combine(projects, "P1");
        Assert.Equal("<RD/>", File.ReadAllText(Path.Combine(p1, "rd.xml")));
        Assert.Equal("<Root/>", File.ReadAllText(Path.Combine(p1, "kb", "onto.xml")));
        // Only P1 is in the projects folder, so the refused calls left nothing behind.
        Assert.Equal(new[] { p1 }, Directory.GetFileSystemEntries(projects));

        // A crop and country folder gets the files of its source folder.
        new RdAdmin(Path.Combine(dir, "users.xml")).filesCheck(template, "Egypt", "Wheat", p1);
        // The folder is nested crop first, then country, even though filesCheck takes the country
        // before the crop.
        Assert.Equal("<RD/>", File.ReadAllText(Path.Combine(p1, "Wheat", "Egypt", "rd.xml")));

        Assert.True(RdAdmin.Copy_Directory(template, Path.Combine(dir, "copy"), true));
        Assert.True(File.Exists(Path.Combine(dir, "copy", "kb", "onto.xml")));
        // DeleteProject returns 0 when it removes the folder and 1 when the folder is already
        // gone.
        Assert.Equal(0, RdAdmin.DeleteProject(p1));
        Assert.Equal(1, RdAdmin.DeleteProject(p1));
        Directory.Delete(dir, true);
    }
}
