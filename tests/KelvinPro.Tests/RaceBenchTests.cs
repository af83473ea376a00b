/*
 * Covers the race bench results. Demo results must fill the RAM tiles with positive
 * invariant-culture numbers and every disk cell with an MB/s value. Pointing the storage bench at
 * a folder under a regular file must make every cell fail.
 */
using System.Globalization;

namespace KelvinPro.Tests;

public class RaceBenchTests
{
    [Fact]
    public void FillDemoResults_FillsRamTilesAndDiskCells()
    {
        using var f = TestKit.OpenForm();
        f.FillDemoResults();
        foreach (var n in new[] { "_rbReadVal", "_rbWriteVal", "_rbLatVal" })
            Assert.True(double.Parse(TestKit.Get<Label>(f, n).Text, CultureInfo.InvariantCulture) > 0, n);
        foreach (var row in TestKit.Get<Label[][]>(f, "_dbCells"))
            foreach (var c in row) Assert.EndsWith(" MB/s", c.Text);
    }

    [Fact]
    public void StorageBench_FolderUnderAFile_EveryCellFails()
    {
        // Tests run as root, so only a parent that is a regular file stops the writes.
        var file = Path.Combine(TestKit.TempDir(), "plain");
        File.WriteAllText(file, "x");
        var cells = new Dictionary<(int, int), double>();
        // Progress messages are ignored and each (row, op) result is kept, so a repeated cell
        // would overwrite rather than add.
        StorageBench.Run(Path.Combine(file, "sub"), _ => { }, (r, op, mbs) => cells[(r, op)] = mbs);
        Assert.Equal(4, cells.Count);
        // Each of the 4 cells must report -1, meaning that operation failed.
        Assert.All(cells.Values, v => Assert.Equal(-1, v));
    }
}
