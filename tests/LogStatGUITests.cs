/*
 * Drives the real LogStatGUI window end to end. Analyse fills the form's only text box with a
 * path, clicks 开始分析 and reads the last label as status. It also flattens each grid row into
 * "key=count". AnalyseLines writes lines to a temp file first and deletes it afterwards, even when
 * analysis throws.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class LogStatGUITests {
    // Shows the real window, puts path into its file box, clicks 开始分析 and reads back the grid and status.
    static string[] Analyse(string path, out string status) {
        using (var f = new LogStatGUI()) {
            f.Show();
            f.Controls.OfType<TextBox>().Single().Text = path;
            f.Controls.OfType<Button>().Single(b => b.Text == "开始分析").PerformClick();
            // Read right after PerformClick, so the status shows the click's outcome.
            status = f.Controls.OfType<Label>().Last().Text;
            return f.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value).ToArray();
        }
    }

    static string[] AnalyseLines(string[] lines, out string status) {
        string path = Path.GetTempFileName();
        try { File.WriteAllLines(path, lines); return Analyse(path, out status); }
        finally { File.Delete(path); }
    }

    [Fact]
    public void ListsEachGroupByCountAndCountsEveryLine() {
        string status;
        var rows = AnalyseLines(new[] {
            "10.0.0.2 - - [10/Oct/2024:13:55:36 +0000] \"GET /a HTTP/1.1\" 404 0",
            "10.0.0.1 - - [10/Oct/2024:13:55:37 +0000] \"GET /b?x=1 HTTP/1.1\" 200 512",
            "10.0.0.1 - - [10/Oct/2024:13:55:38 +0000] \"POST /b?x=1 HTTP/1.0\" 200 12",
            "   ",
        }, out status);
        // Rows come grouped as IP, then status code, then URL, each sorted by descending count.
        Assert.Equal(new[] { "IP: 10.0.0.1=2", "IP: 10.0.0.2=1", "状态码: 200=2", "状态码: 404=1",
            "URL: /b?x=1=2", "URL: /a=1" }, rows);
        // The whitespace-only line adds no row, yet the total still counts all 4 lines.
        Assert.Equal("共 4 行，分析完成。", status);
    }

    [Fact]
    public void MissingFileAsksForOneAndAnalysesNothing() {
        string status;
        // A path that does not exist leaves the grid empty.
        Assert.Empty(Analyse(Path.Combine(Path.GetTempPath(), "no-such-log.txt"), out status));
        Assert.Equal("请选择日志文件", status);
    }

    [Fact]
    public void CutsGroupsAtFifteenTenAndFifteenKeepingTheMostFrequent() {
        // Key i appears i+1 times, so the cut must drop the rarest (i = 0) of each group.
        var lines = Enumerable.Range(0, 16).SelectMany(i => Enumerable.Repeat(
            "10.0.0." + i + " - - \"GET /p" + i + " HTTP/1.1\" " + (200 + i % 11), i + 1)).ToArray();
        string status;
        var rows = AnalyseLines(lines, out status);
        Assert.Equal(15, rows.Count(r => r.StartsWith("IP: ")));
        // 200 + i % 11 gives 11 distinct codes over i = 0..15, so a cap of 10 must drop one.
        Assert.Equal(10, rows.Count(r => r.StartsWith("状态码: ")));
        Assert.Equal(15, rows.Count(r => r.StartsWith("URL: ")));
        Assert.DoesNotContain("IP: 10.0.0.0=1", rows);
        Assert.DoesNotContain("URL: /p0=1", rows);
        Assert.Equal("IP: 10.0.0.15=16", rows[0]);
    }
}
