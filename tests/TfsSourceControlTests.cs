/*
 * Tests TfsSourceControl.CheckOut(folder, file): Config writes a tfs.xml into the test's folder
 * and points TFS_CONFIG at it, and each test checks the returned number.
 */
using System;
using System.IO;
using MiveZa.Windows.Updater.SharpPack.Plugin;
using Xunit;

public class TfsSourceControlTests
{
    // A fresh folder per test, as answers are remembered; $ in the XML is it.
    readonly string dir = Directory.CreateTempSubdirectory().FullName;

    void Config(string xml)
    {
        File.WriteAllText(dir + "/tfs.xml", "<tfs>" + xml.Replace("$", dir) + "</tfs>");
        Environment.SetEnvironmentVariable("TFS_CONFIG", dir + "/tfs.xml");
    }

    [Fact]
    public void ChecksOutThroughFirstUsableWorkspaceOfAParent()
    {
        // Only the fourth collection is not offline, has a project and isn't use='false'; its
        // workspace maps dir, a parent of dir/sln.
        Config("<collection offline='true'><project/><workspace folder='$/sln'/></collection>"
            + "<collection><workspace folder='$/sln'/></collection>"
            + "<collection><project/><workspace folder='$/sln' use='false'/></collection>"
            + "<collection><project/><workspace folder='$'/></collection>");
        var file = dir + "/tfs.xml";
        // Set read-only so the last assert proves check-out cleared it.
        File.SetAttributes(file, FileAttributes.ReadOnly);
        Assert.Equal(1, new TfsSourceControl().CheckOut(dir + "/sln", file));
        Assert.False(File.GetAttributes(file).HasFlag(FileAttributes.ReadOnly));
    }

    [Fact]
    public void RemembersAFolderThatNoWorkspaceMaps()
    {
        Config("<collection><project/></collection>");
        ISourceControl sourceControl = new TfsSourceControl();
        Assert.Equal(-1, sourceControl.CheckOut(dir, dir + "/tfs.xml"));
        // Adding a mapping doesn't change the result: the earlier -1 for this folder is
        // remembered.
        Config("<collection><project/><workspace folder='$'/></collection>");
        Assert.Equal(-1, sourceControl.CheckOut(dir, dir + "/tfs.xml"));
    }
}
