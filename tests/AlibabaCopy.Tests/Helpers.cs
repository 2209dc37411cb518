using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.CSharp;
using Xunit;
using 阿里巴巴产品复制店铺搬家完美版;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Places
{
    public static readonly string Repo = FindRepo(AppDomain.CurrentDomain.BaseDirectory);

    static string FindRepo(string dir)
    {
        return Directory.Exists(Path.Combine(dir, "stubs")) ? dir : FindRepo(Path.GetDirectoryName(dir.TrimEnd('/')));
    }

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "alibabacopy-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string file, string arguments)
    {
        ProcessStartInfo info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process process = Process.Start(info))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    // A managed exe that writes its arguments to ran.txt in its working folder.
    public static readonly Lazy<byte[]> Updater = new Lazy<byte[]>(() =>
    {
        string exe = Path.Combine(TempDir(), "updater.exe");
        CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe },
            "class Updater { static void Main(string[] args) { System.IO.File.WriteAllText(\"ran.txt\", string.Join(\" \", args)); } }");
        Assert.Empty(results.Errors);
        return File.ReadAllBytes(exe);
    });
}

// The update-server stand-in of stubs/, serving a folder of this test's own.
sealed class UpdateServer : IDisposable
{
    public readonly string Root = Places.TempDir();
    public readonly int Port;
    readonly List<string> log = new List<string>();
    readonly Process process;

    public UpdateServer()
    {
        ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + Path.Combine(Places.Repo, "stubs", "updateserver.py") + "\" \"" + Root + "\"")
        {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
        };
        process = Process.Start(info);
        process.ErrorDataReceived += (sender, e) => { lock (log) log.Add(e.Data); };
        process.BeginErrorReadLine();
        Port = int.Parse(process.StandardOutput.ReadLine().Split(' ')[2]);
    }

    public void Put(string hostAndPath, byte[] content)
    {
        string file = Path.Combine(Root, hostAndPath);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, content);
    }

    public void Put(string hostAndPath, string content)
    {
        Put(hostAndPath, Encoding.UTF8.GetBytes(content));
    }

    // AlibabaCopy.htm, softHost's soft.htm and the list page, listing the program at version with files.
    public void Site(string softHost, string version, params string[] files)
    {
        string key = "YOUR_DES_KEY_16C";
        Put("www.update.example/update/AlibabaCopy.htm", "<下载地址>http://www.update.example/update/soft.htm</下载地址>");
        Put(softHost + "/update/soft.htm", "<软件链接>www.update.example/update/list.htm</软件链接>");
        Put("www.update.example/update/list.htm", "<最新代码>" + frmReg.WebHelper.EncryptStr("OTHER|9.0.0.0|http://www.update.example/reg/20141130/x.up", key) + "_"
            + frmReg.WebHelper.EncryptStr(frmReg.ename + "|" + version + "|" + string.Join("|", files), key) + "</最新代码>");
    }

    // How many logged requests name text, once at least atLeast have come or 5 s have passed.
    public int Requests(string text, int atLeast)
    {
        int count = 0;
        for (int wait = 0; wait < 50 && count < atLeast; wait++, Thread.Sleep(100))
        {
            lock (log) count = log.FindAll(line => line != null && line.Contains(text)).Count;
        }
        return count;
    }

    public void Pause(bool pause)
    {
        Places.Run("kill", (pause ? "-STOP " : "-CONT ") + process.Id);
    }

    public void Dispose()
    {
        Pause(false);
        process.Kill();
        Directory.Delete(Root, true);
    }
}

// The built program, run from a copy of its files with the proxy at the server and stubs/ on PATH.
sealed class App : IDisposable
{
    public readonly string Dir = Places.TempDir();
    public readonly Process Process;

    public App(UpdateServer server, params string[] extraFiles)
    {
        string built = AppDomain.CurrentDomain.BaseDirectory;
        foreach (string file in new[] { "AlibabaCopy.exe", "Sunisoft.IrisSkin.dll" })
            File.Copy(Path.Combine(built, file), Path.Combine(Dir, file));
        foreach (string file in extraFiles)
            File.WriteAllText(Path.Combine(Dir, file), file);
        ProcessStartInfo info = new ProcessStartInfo("mono", "AlibabaCopy.exe") { UseShellExecute = false, WorkingDirectory = Dir };
        info.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + server.Port;
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        info.EnvironmentVariables["PATH"] = Path.Combine(Places.Repo, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
        Process = Process.Start(info);
    }

    public bool Ended()
    {
        return Process.WaitForExit(60000);
    }

    public int ExitCode()
    {
        return Ended() ? Process.ExitCode : -1;
    }

    public string Read(string file)
    {
        string path = Path.Combine(Dir, file);
        for (int wait = 0; wait < 200 && !File.Exists(path); wait++) Thread.Sleep(100);
        return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
    }

    public void Dispose()
    {
        if (!Process.HasExited) Process.Kill();
        Process.WaitForExit();
        Directory.Delete(Dir, true);
    }
}

// The test command's display, seen and worked through xdotool and Xlib.
static class Screen
{
    public const string Splash = "正在检查软件更新，请稍候...";

    public static string Find(string name)
    {
        foreach (string id in Places.Run("xdotool", "search --onlyvisible --name .").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (Places.Run("xdotool", "getwindowname " + id).Trim() == name) return id;
        }
        return null;
    }

    public static string WaitFor(string name)
    {
        string id = null;
        for (int wait = 0; wait < 300 && (id = Find(name)) == null; wait++) Thread.Sleep(100);
        return id;
    }

    public static void ClickOk()
    {
        string ok = WaitFor("OK");
        Assert.NotNull(ok);
        for (int tries = 0; tries < 20 && Find("OK") == ok; tries++, Thread.Sleep(500))
            Places.Run("xdotool", "mousemove --window " + ok + " 10 10 click 1");
    }

    // What a window manager sends when the user closes a window.
    public static void Close(string id)
    {
        IntPtr display = XOpenDisplay(IntPtr.Zero);
        XClientMessageEvent message = new XClientMessageEvent { type = 33, window = new IntPtr(long.Parse(id)), format = 32 };
        message.message_type = XInternAtom(display, "WM_PROTOCOLS", false);
        message.data0 = XInternAtom(display, "WM_DELETE_WINDOW", false);
        XSendEvent(display, message.window, false, IntPtr.Zero, ref message);
        XCloseDisplay(display);
    }

    [StructLayout(LayoutKind.Sequential, Size = 192)]
    struct XClientMessageEvent
    {
        public int type;
        public IntPtr serial;
        public int send_event;
        public IntPtr display;
        public IntPtr window;
        public IntPtr message_type;
        public int format;
        public IntPtr data0;
    }

    [DllImport("libX11.so.6")]
    static extern IntPtr XOpenDisplay(IntPtr name);

    [DllImport("libX11.so.6")]
    static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);

    [DllImport("libX11.so.6")]
    static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XClientMessageEvent message);

    [DllImport("libX11.so.6")]
    static extern int XCloseDisplay(IntPtr display);
}
