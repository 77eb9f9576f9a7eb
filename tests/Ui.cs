using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TortaVel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program the way a user does: real forms, their private handlers called by reflection,
/// the worker of the main window running, every message box answered and recorded.
/// </summary>
public sealed class Ui : IDisposable
{
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// One working directory for the whole run, as CPSetting resolves TortaVel.set once.
    /// </summary>
    public static readonly string Dir = Path.Combine(Path.GetTempPath(), "tortavel-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Each message box shown, as "caption: text", in order.
    /// </summary>
    public readonly List<string> Messages = new List<string>();
    /// <summary>
    /// The answer given to the next message boxes (OK when none is queued).
    /// </summary>
    public readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
    /// <summary>
    /// The file the next file dialog of this dialog object chooses.
    /// </summary>
    public FileDialog FileDialog;
    /// <summary>
    /// What the test does in the next modal dialogs of the program's own (Mod_Edit, Cmd_Edit, ...).
    /// </summary>
    public readonly Queue<Action<Form>> Dialogs = new Queue<Action<Form>>();
    public string FileName;

    private readonly System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer();
    private readonly List<MForm> started = new List<MForm>();

    static Ui()
    {
        Directory.CreateDirectory(Dir);
        Environment.CurrentDirectory = Dir;
    }

    public Ui(bool freshSettings = true)
    {
        if (freshSettings)
            File.Delete(Path.Combine(Dir, "TortaVel.set"));
        Environment.SetEnvironmentVariable("TORTAVEL_MODULE_NAME", null);
        watch.Interval = 50;
        watch.Tick += (s, e) => AnswerMessageBoxes();
        watch.Start();
    }

    private void AnswerMessageBoxes()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
        {
            if (f.GetType().Name == "DialogForm" && FileDialog != null && f.Tag == null)
            {
                FileDialog d = FileDialog;
                string name = FileName;
                FileDialog = null;
                f.Tag = "answered";
                f.BeginInvoke((MethodInvoker)(() =>
                {
                    Get<ComboBox>(d, "fileNameComboBox").Text = name;
                    Get<Button>(d, "openSaveButton").PerformClick();
                }));
            }
            if (f.Modal && f.Tag == null && Dialogs.Count > 0 && f.GetType().Namespace == "TortaVel")
            {
                Action<Form> act = Dialogs.Dequeue();
                f.Tag = "answered";
                f.BeginInvoke((MethodInvoker)(() => act(f)));
            }
            if (!f.GetType().Name.Contains("MessageBoxForm") || f.Tag != null)
                continue;
            f.Tag = "answered";
            Messages.Add(f.Text + ": " + Get<string>(f, "msgbox_text"));
            DialogResult answer = Answers.Count > 0 ? Answers.Dequeue() : DialogResult.OK;
            f.BeginInvoke((MethodInvoker)(() => f.DialogResult = answer));
        }
    }

    public MForm Start(params string[] args)
    {
        MForm form = new MForm(args);
        form.Show();
        started.Add(form);
        return form;
    }

    /// <summary>
    /// Connect, and wait for the connect sequence to reach level 3.
    /// </summary>
    public MForm Connected()
    {
        MForm form = Start();
        Call(form, "Connect_BTN_Click", null, EventArgs.Empty);
        Until(() => form.module.connection == 3 && form.module.iScanUserProcess == 0);
        return form;
    }

    /// <summary>
    /// Connect, then save a configuration to the module through Device Configuration (Load Default
    /// Setting, then edit, when given), answer the reset prompt with OK and wait for the module to
    /// be identified again.
    /// </summary>
    public MForm Configured(Action<DeviceConfig> edit = null)
    {
        MForm form = Connected();
        DeviceConfig config = Open<DeviceConfig>(form);
        Click(config, "LDS_BTN_Click");
        if (edit != null)
            edit(config);
        Save(form, config);
        config.Close();
        return form;
    }

    public void Save(MForm form, DeviceConfig config)
    {
        int before = Messages.Count;
        Click(config, "STD_BTN_Click");
        Until(() => Messages.Count > before);
        Assert.Contains("reset the device", Messages[before]);
        Until(() => !Get<bool>(config, "sys_reset_event") && form.module.connection == 3, 30);
    }

    public T Open<T>(params object[] args) where T : Form
    {
        T form = (T)Activator.CreateInstance(typeof(T), args);
        form.Show();
        return form;
    }

    /// <summary>
    /// Keeps the forms' timers running until the condition holds.
    /// </summary>
    public void Until(Func<bool> condition, int seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out; messages: " + string.Join(" | ", Messages));
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Waits for the job a form asked for to end and for the form to show its result.
    /// </summary>
    public void Done(MForm main, Form form = null)
    {
        Until(() => main.module.iScanUserProcess == 0);
        if (form != null)
            Until(() => !Get<bool>(form, "iodataupdate_tri"));
        Pump(150);
    }

    public void Pump(int ms)
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    public static object Call(object target, string method, params object[] args)
    {
        try
        {
            return target.GetType().GetMethods(Any).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    public static void Click(Form form, string handler)
    {
        Call(form, handler, null, EventArgs.Empty);
    }

    public static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Any);
            if (f != null)
                return (T)f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>
    /// Right-clicks the tree node with this text, as the user opens its context menu, then clicks
    /// the menu item's handler.
    /// </summary>
    public static void Menu(Form form, string node, string handler)
    {
        TreeView tree = Get<TreeView>(form, "treeView1");
        TreeNode n = Nodes(tree.Nodes).First(t => t.Text == node);
        Call(form, "treeView1_MouseUp", tree, new MouseEventArgs(MouseButtons.Right, 1, n.Bounds.X + 2, n.Bounds.Y + 2, 0));
        foreach (string menu in new[] { "Sys_CMenu", "Mod_CMenu", "Cmd_CMenu" })
            Get<ContextMenuStrip>(form, menu).Close();
        Click(form, handler);
    }

    public static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
    {
        foreach (TreeNode n in nodes)
        {
            yield return n;
            foreach (TreeNode m in Nodes(n.Nodes))
                yield return m;
        }
    }

    /// <summary>
    /// Sets a text box or picks a combo box item of a form by control name.
    /// </summary>
    public static void Set(Form form, string control, object value)
    {
        Control c = Get<Control>(form, control);
        if (c is ComboBox && value is int)
            ((ComboBox)c).SelectedIndex = (int)value;
        else
            c.Text = value.ToString();
    }

    /// <summary>
    /// What a test does in an edit dialog: set these controls (name, value, ...), then click OK.
    /// </summary>
    public static Action<Form> Fill(params object[] controlsAndValues)
    {
        return d =>
        {
            for (int i = 0; i < controlsAndValues.Length; i += 2)
                Set(d, (string)controlsAndValues[i], controlsAndValues[i + 1]);
            Click(d, "OK_BTN_Click");
        };
    }

    public static List<string> Rows(ListView list)
    {
        return list.Items.Cast<ListViewItem>().Select(i => string.Join(" = ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToList();
    }

    public void Dispose()
    {
        foreach (MForm form in started)
        {
            if (!form.IsDisposed)
                form.Close();
            BackgroundWorker worker = Get<BackgroundWorker>(form, "CmdWorker");
            Until(() => !worker.IsBusy);
        }
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            f.Close();
        watch.Dispose();
    }
}
