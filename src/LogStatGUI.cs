/*
 * A Windows Forms tool that lets the user pick a text log, scans it line by line, and lists the
 * most frequent first fields, three-digit status codes and request paths in a grid. The
 * constructor lays out the controls, makes the pick button fill a read-only path box and sends the
 * run button to Run, which tallies regex matches into three dictionaries through Count before
 * filling the grid.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.IO;

class LogStatGUI : Form {
    TextBox fileBox;
    Button pickBtn, runBtn;
    Label status;
    DataGridView grid;

    public LogStatGUI() {
        Text = "LogStat · 示例工作室出品"; Width = 640; Height = 540;
        var brand = new Label{Text="示例工作室 · DORLEDEX 出品", ForeColor=System.Drawing.Color.FromArgb(20,100,192), Font=new System.Drawing.Font("Microsoft YaHei",11,System.Drawing.FontStyle.Bold), AutoSize=true, Location=new System.Drawing.Point(12,10)};
        var lb = new Label{Text="日志文件:", AutoSize=true, Location=new System.Drawing.Point(12,44)};
        fileBox = new TextBox(){Location=new System.Drawing.Point(90,40), Width=380, ReadOnly=true};
        pickBtn = new Button(){Text="选择文件", Location=new System.Drawing.Point(480,38), Width=90, Height=28};
        runBtn = new Button(){Text="开始分析", Location=new System.Drawing.Point(12,82), Width=100, Height=30};
        status = new Label(){Text="就绪", AutoSize=true, Location=new System.Drawing.Point(130,90), ForeColor=System.Drawing.Color.Gray};
        grid = new DataGridView(){Location=new System.Drawing.Point(12,126), Size=new System.Drawing.Size(600,370), ReadOnly=true, AllowUserToAddRows=false, AutoSizeColumnsMode=DataGridViewAutoSizeColumnsMode.Fill};
        grid.Columns.Add("Item","条目"); grid.Columns.Add("Count","次数");
        Controls.AddRange(new Control[]{brand,lb,fileBox,pickBtn,runBtn,status,grid});
        pickBtn.Click += (s,e)=>{ using(var d=new OpenFileDialog()){ if(d.ShowDialog()==DialogResult.OK) fileBox.Text=d.FileName; } };
        runBtn.Click += Run;
    }

    void Run(object sender, EventArgs e) {
        string path = fileBox.Text.Trim();
        // An empty or missing path returns before the grid is cleared, so earlier results stay
        // visible.
        if(path=="" || !File.Exists(path)){ status.Text="请选择日志文件"; return; }
        grid.Rows.Clear(); status.Text="分析中...";
        var ip = new Dictionary<string,int>(); var code = new Dictionary<string,int>(); var url = new Dictionary<string,int>();
        Regex reIp = new Regex(@"^(\S+)");
        // Takes the three digits after the quote that closes an HTTP version, so "GET /a HTTP/1.1"
        // 404 yields 404.
        Regex reCode = new Regex(@"HTTP/[\d.]+""\s(\d{3})");
        // Takes the token between a quoted word and HTTP, so the same line yields /a.
        Regex reUrl = new Regex(@"""\w+\s(\S+)\sHTTP");
        long total=0;
        foreach(string line in File.ReadLines(path)){
            total++;
            // The three patterns are tried independently, so a line lacking one field still counts
            // toward the others, and total counts every line read.
            var m1=reIp.Match(line); if(m1.Success) Count(ip,m1.Groups[1].Value);
            var m2=reCode.Match(line); if(m2.Success) Count(code,m2.Groups[1].Value);
            var m3=reUrl.Match(line); if(m3.Success) Count(url,m3.Groups[1].Value);
        }
        grid.Rows.Clear();
        // Take caps the grid at 15 IP, 10 status and 15 URL rows, 40 at most.
        foreach(var kv in ip.OrderByDescending(x=>x.Value).Take(15)) grid.Rows.Add("IP: "+kv.Key, kv.Value);
        foreach(var kv in code.OrderByDescending(x=>x.Value).Take(10)) grid.Rows.Add("状态码: "+kv.Key, kv.Value);
        foreach(var kv in url.OrderByDescending(x=>x.Value).Take(15)) grid.Rows.Add("URL: "+kv.Key, kv.Value);
        status.Text = "共 "+total+" 行，分析完成。";
    }
    /// <summary>
    /// TryGetValue leaves c at 0 for a new key, so its first sighting stores 1.
    /// </summary>
    static void Count(Dictionary<string,int> d, string k){ int c; d.TryGetValue(k,out c); d[k]=c+1; }
}

static class Program {
    /// <summary>
    /// Windows Forms and OpenFileDialog need a single-threaded apartment.
    /// </summary>
    [STAThread]
    static void Main() { Application.EnableVisualStyles(); Application.SetCompatibleTextRenderingDefault(false); Application.Run(new LogStatGUI()); }
}
