/*
 * Exercises the Device Configuration form against a connected module: each test opens the form,
 * loads the default setting or edits it through the program's own dialogs, and then checks the
 * tree, the system list and the private chart structure. The edit dialogs are modal, so a test
 * queues a Fill action on the Ui helper before the menu click that opens the dialog, and the
 * helper's timer runs that action once the dialog is up. Chart flattens the chart into
 * comma-joined rows so that whole configurations compare as lists. InAddresses pulls the input
 * addresses of the user commands, whose packing several tests check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TortaVel;
using Xunit;

/// <summary>
/// Job 6, Device Configuration: loads, saves, and the edits through Sys_Edit, Mod_Edit and
/// Cmd_Edit.
/// </summary>
public class ConfigTests
{
    /// <summary>
    /// The configuration the form holds, field by field.
    /// </summary>
    private static List<string> Chart(DeviceConfig config, int modules = 8, int cmds = 48)
    {
        // Row 0 holds the system setting, row 1+i holds module i and row 1+modules+j holds command
        // slot j; with modules 1 and cmds 17, row 2 is slot 0 and row 18 is slot 16, the first
        // user command.
        STRUCT_HART c = Ui.Get<STRUCT_HART>(config, "chart");
        STRUC_HSYS_Setting s = c.sys.setting;
        List<string> rows = new List<string> { string.Join(",", s.module_count, s.cmd_count, s.cmd_interval, s.cmd_timeout, s.auto_polling, s.retry_cnt,
            s.MSet.com.port, s.MSet.com.baud, s.MSet.com.databits, s.MSet.com.stopbits, s.MSet.com.parity, s.MSet.protocol, s.MSet.netid, s.MSet.swap_code) };
        for (int i = 0; i < modules; i++)
        {
            STRUC_HModule_Setting m = c.mod[i].setting;
            rows.Add(string.Join(",", m.ch, m.auto_config, m.preamble_len, m.master_type, m.frame_type, m.network, m.address,
                m.manufacturerid, m.devicetype, m.hartdeviceid, m.cmd0_mode, m.cmd3_mode, m.auto_getid));
        }
        // The first field of a command row is the slot's own mode, read from the slot rather than
        // from its setting, and it comes before the setting's fields.
        for (int i = 0; i < cmds; i++)
        {
            STRUCT_HART_CMD_Setting m = c.cmd[i].setting;
            rows.Add(string.Join(",", c.cmd[i].mode, m.mod_index, m.cmd_num, m.mode, m.in_len, m.out_len, m.in_addr, m.out_addr, m.in_offset));
        }
        return rows;
    }

    private static List<string> Tree(DeviceConfig config)
    {
        // Skip(1) drops the first node in depth-first order, the root above "System", so a fresh
        // form yields only {"System"}.
        return Ui.Nodes(Ui.Get<TreeView>(config, "treeView1").Nodes).Skip(1).Select(n => n.Text).ToList();
    }

    private static List<string> SystemRows(DeviceConfig config)
    {
        TreeView tree = Ui.Get<TreeView>(config, "treeView1");
        // The System node, the first child of the root, is selected before the list is read so
        // that listView1 shows the system rows; Rows joins each item's columns as "name = value".
        tree.SelectedNode = tree.Nodes[0].FirstNode;
        return Ui.Rows(Ui.Get<ListView>(config, "listView1"));
    }

    private static uint[] InAddresses(DeviceConfig config)
    {
        STRUCT_HART c = Ui.Get<STRUCT_HART>(config, "chart");
        // The first 16 command slots come before the user commands, so skipping them and taking
        // cmd_count slots leaves only the user commands.
        return c.cmd.Skip(16).Take(c.sys.setting.cmd_count).Select(x => x.setting.in_addr).ToArray();
    }

    [Fact]
    public void LoadDefaultSettingListsOneDeviceAndElevenCommands()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Connected();
            // The button handler opens the form itself, so the test finds it among the open forms
            // instead of creating it with ui.Open.
            Ui.Click(form, "Device_config_PB_Click");
            DeviceConfig config = Application.OpenForms.OfType<DeviceConfig>().Single();
            Assert.Equal(new[] { "System" }, Tree(config));
            Ui.Click(config, "LDS_BTN_Click");
            List<string> tree = Tree(config);
            Assert.Equal(1, tree.Count(t => t.StartsWith("HART Device")));
            Assert.Equal(11, tree.Count(t => t.StartsWith("User Cmd")));
            Assert.Contains("HART Device Count = 1", SystemRows(config));
            Assert.Contains("User Cmd Count = 11", SystemRows(config));
            // The addresses are packed, so each gap is the previous command's input length: 0 plus
            // 8 gives 8, 8 plus 10 gives 18, and so on up to 166.
            Assert.Equal(new uint[] { 0, 8, 18, 22, 48, 72, 90, 110, 116, 142, 166 }, InAddresses(config));
        }
    }

    [Fact]
    public void SaveToDeviceResetAndLoadFromDeviceGiveBackTheSameChart()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Connected();
            DeviceConfig config = ui.Open<DeviceConfig>(form);
            Click_LoadDefault_And_Edit(ui, config);
            List<string> saved = Chart(config);
            // Save clicks Save to Device, expects the reset prompt and waits until the module is
            // back at connection level 3.
            ui.Save(form, config);
            Assert.Equal(3, form.module.connection);

            // A second form, created after the reset, must show the saved chart, so the chart it
            // loads from the module has to match all 57 rows Chart produces.
            DeviceConfig again = ui.Open<DeviceConfig>(form);
            Assert.Equal(saved, Chart(again));
        }
    }

    /// <summary>
    /// Load Default Setting, with a system setting and a device changed by their dialogs.
    /// </summary>
    private static void Click_LoadDefault_And_Edit(Ui ui, DeviceConfig config)
    {
        // Each Fill is queued before its menu click, because the click opens a modal dialog and
        // only returns after the helper's timer has run the queued action and clicked OK.
        Ui.Click(config, "LDS_BTN_Click");
        ui.Dialogs.Enqueue(Ui.Fill("sintervaltextBox", "500", "spollingcomboBox", 0, "mswapcomboBox", 2));
        Ui.Menu(config, "System", "SEdit_Item_Click");
        // Device 0 gets frame index 1 and device ID 4660, values that the saved and the reloaded
        // charts must both hold.
        ui.Dialogs.Enqueue(Ui.Fill("mframecomboBox", 1, "mdevidtextBox", "4660"));
        Ui.Menu(config, "HART Device 0", "MEdit_Item_Click");
    }

    [Fact]
    public void SaveToFileAndLoadFromFileGiveBackTheSameChart()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Connected();
            DeviceConfig config = ui.Open<DeviceConfig>(form);
            Click_LoadDefault_And_Edit(ui, config);
            // User command 20's input offset lies past the first 32 slots.
            Ui.Get<STRUCT_HART>(config, "chart").cmd[16 + 20].setting.in_offset = 7;
            List<string> saved = Chart(config);

            // The file lives in the run's shared temp directory and is deleted first, so the
            // length checked is that of the file just written.
            string path = Path.Combine(Ui.Dir, "chart.bin");
            File.Delete(path);
            // The helper fills the next file dialog it sees with FileName and presses its button,
            // so FileDialog and FileName are set before each click that opens a dialog.
            ui.FileDialog = Ui.Get<FileDialog>(config, "saveFileDialog1");
            ui.FileName = path;
            Ui.Click(config, "STF_BTN_Click");
            // For this chart the saved file's length is fixed at 651 bytes.
            Assert.Equal(651, new FileInfo(path).Length);

            // Load Default Setting runs before the load from file, so the chart is overwritten and
            // only the file can restore the edits, including the offset of slot 36.
            Ui.Click(config, "LDS_BTN_Click");
            ui.FileDialog = Ui.Get<FileDialog>(config, "openFileDialog1");
            ui.FileName = path;
            Ui.Click(config, "LFF_BTN_Click");
            Assert.Equal(saved, Chart(config));
        }
    }

    [Fact]
    public void SystemEditReachesTheList()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Connected();
            DeviceConfig config = ui.Open<DeviceConfig>(form);
            Ui.Click(config, "LDS_BTN_Click");
            // Every system field gets a value in one Sys_Edit dialog; combo boxes are set by index
            // and text boxes by text.
            ui.Dialogs.Enqueue(Ui.Fill("sintervaltextBox", "500", "stimeouttextBox", "2000", "spollingcomboBox", 0,
                "sretrytextBox", "5", "mbaudcomboBox", 3, "mparitycomboBox", 2, "mprotocolcomboBox", 2, "mnetidtextBox", "7", "mswapcomboBox", 3));
            Ui.Menu(config, "System", "SEdit_Item_Click");
            List<string> rows = SystemRows(config);
            // Each index chosen in the dialog shows up as its text in the list: baud index 3 as
            // 9600, parity 2 as Even, protocol 2 as Modbus ASCII Slave, swap 3 as Word & Byte.
            foreach (string row in new[] { "Cmd Interval (ms) = 500", "Cmd Timeout (ms) = 2000", "Auto Polling = Disable", "Retry Count = 5",
                "Baud Rate(bps) = 9600", "Parity = Even", "Protocol = Modbus ASCII Slave", "Net ID = 7", "Swap Mode = Word & Byte" })
                Assert.Contains(row, rows);
        }
    }

    [Fact]
    public void EditDialogsRefuseValuesOutOfRange()
    {
        using (Ui ui = new Ui())
        {
            // The dialogs are built directly here, so the main window is only started and not
            // connected.
            MForm form = ui.Start();
            string[][] sys = { new[] { "sintervaltextBox", "65536" }, new[] { "stimeouttextBox", "-1" }, new[] { "sretrytextBox", "256" },
                new[] { "mporttextBox", "x" }, new[] { "mnetidtextBox", "248" } };
            foreach (string[] bad in sys)
            {
                // A new setting has netid 0, outside 1~247, so netid is set to 1 and each dialog
                // then reports only the field the test made bad.
                STRUC_HSYS_Setting setting = new STRUC_HSYS_Setting();
                setting.MSet.netid = 1;
                Sys_Edit dialog = new Sys_Edit(ref setting, form);
                Ui.Set(dialog, bad[0], bad[1]);
                // A refused value leaves the dialog without an OK result; the message box it shows
                // is answered by the helper.
                Ui.Click(dialog, "OK_BTN_Click");
                Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
            }
            string[][] mod = { new[] { "mchtextBox", "8" }, new[] { "mpreambletextBox", "4" }, new[] { "maddresstextBox", "64" },
                new[] { "mmanufacturertextBox", "256" }, new[] { "mdevtypetextBox", "" }, new[] { "mdevidtextBox", "16777216" } };
            foreach (string[] bad in mod)
            {
                STRUC_HModule_Setting setting = new STRUC_HModule_Setting();
                Mod_Edit dialog = new Mod_Edit(form, ref setting, true);
                Ui.Set(dialog, bad[0], bad[1]);
                Ui.Click(dialog, "OK_BTN_Click");
                Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
            }
            // The pause lets the helper's timer record the last message boxes. The messages arrive
            // in the order of the bad entries, five from Sys_Edit and then six from Mod_Edit, and
            // each has its "Error: " caption stripped.
            ui.Pump(300);
            Assert.Equal(new[] { "Cmd Interval : Data is not between 0~65535", "Cmd Timeout : Data is not between 0~65535",
                "Retry Count : Data is not between 0~255", "Port No. : Data is not between 0~255", "Net ID : Data is not between 1~247",
                "HART Channel : Data is not between 0~7", "Preamble Length : Data is not between 5~20", "Module Address : Data is not between 0~63",
                "Manufacturer ID : Data is not between 0~255", "Device Type : Data is not between 0~255", "HART Device ID : Data is not between 0~16777215" },
                ui.Messages.Select(m => m.Substring("Error: ".Length)));
        }
    }

    [Fact]
    public void AddingADeviceFollowsTheChannelRules()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Connected();
            DeviceConfig config = ui.Open<DeviceConfig>(form);
            Ui.Click(config, "LDS_BTN_Click");
            // Device 0 of Load Default Setting holds channel 0 in point-to-point mode, so adding a
            // multi-drop device there is refused.
            ui.Dialogs.Enqueue(Ui.Fill("mnetworkcomboBox", 1));
            Ui.Menu(config, "System", "SAMod_Item_Click");
            Assert.Contains("already \"Ponit to Point\" mode", ui.Messages.Last());
            // With the default module name only channel 0 is allowed, so channel 1 is refused too,
            // and the tree still has one device.
            ui.Dialogs.Enqueue(Ui.Fill("mchtextBox", "1"));
            Ui.Menu(config, "System", "SAMod_Item_Click");
            Assert.Contains("just supports one HART Channel : 0.", ui.Messages.Last());
            Assert.Equal(1, Tree(config).Count(t => t.StartsWith("HART Device")));
        }
        using (Ui ui = new Ui())
        {
            // The helper's constructor clears this variable, so the module name set here holds
            // only for this second helper; with it, channels 0 and 1 are both accepted.
            Environment.SetEnvironmentVariable("TORTAVEL_MODULE_NAME", "I-9720");
            MForm form = ui.Connected();
            DeviceConfig config = ui.Open<DeviceConfig>(form);
            Ui.Click(config, "LDS_BTN_Click");
            // The first add, on channel 1, gives no message; the multi-drop add on the same
            // channel and the add on channel 2 are the two refusals.
            ui.Dialogs.Enqueue(Ui.Fill("mchtextBox", "1"));
            Ui.Menu(config, "System", "SAMod_Item_Click");
            ui.Dialogs.Enqueue(Ui.Fill("mchtextBox", "1", "mnetworkcomboBox", 1));
            Ui.Menu(config, "System", "SAMod_Item_Click");
            ui.Dialogs.Enqueue(Ui.Fill("mchtextBox", "2"));
            Ui.Menu(config, "System", "SAMod_Item_Click");
            Assert.Equal(2, ui.Messages.Count);
            Assert.Contains("\"Ponit to Point\" mode is already set in CH1", ui.Messages[0]);
            Assert.Contains("just supports HART Channel 0 & 1.", ui.Messages[1]);
            Assert.Equal(new[] { "HART Device 0", "HART Device 1" }, Tree(config).Where(t => t.StartsWith("HART Device")));
            // With two modules and no command rows, row 2 is device 1: channel 1, network 0.
            Assert.Equal("1,1,5,1,0,0,0,0,0,0,1,2,0", Chart(config, 2, 0)[2]);
        }
    }

    [Fact]
    public void EditingAndDeletingADeviceTakesItsCommandsAlong()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Connected();
            DeviceConfig config = ui.Open<DeviceConfig>(form);
            Ui.Click(config, "LDS_BTN_Click");
            // Device 0 becomes multi-drop and its cmd3 mode is set to index 0, which removes its
            // Default Cmd(3) node.
            ui.Dialogs.Enqueue(Ui.Fill("mnetworkcomboBox", 1, "mcmd3comboBox", 0));
            Ui.Menu(config, "HART Device 0", "MEdit_Item_Click");
            Assert.DoesNotContain("Default Cmd(3)", Tree(config));
            // A second multi-drop device at address 1 gets user command 13, so 12 user commands
            // exist: 11 on device 0 and one on device 1.
            ui.Dialogs.Enqueue(Ui.Fill("mnetworkcomboBox", 1, "maddresstextBox", "1"));
            Ui.Menu(config, "System", "SAMod_Item_Click");
            ui.Dialogs.Enqueue(Ui.Fill("ccmdnumtextBox", "13"));
            Ui.Menu(config, "HART Device 1", "MACmd_Item_Click");
            Assert.Equal(12, InAddresses(config).Length);

            // Deleting device 0 removes its 11 user commands; the remaining device is renamed HART
            // Device 0, and its tree shows its two default commands and command 13.
            Ui.Menu(config, "HART Device 0", "MDel_Item_Click");
            Assert.Equal(new[] { "System", "HART Device 0", "Default Cmd(0)", "Default Cmd(3)", "User Cmd(13)" }, Tree(config));
            List<string> chart = Chart(config, 1, 17);
            // Module row: channel 0, network 1, address 1, which is the device added above, now in
            // slot 0.
            Assert.Equal("0,1,5,1,0,1,1,0,0,0,1,2,0", chart[1]);
            // Slot 0: mode 1, module 0, command 0, input length 14 at address 1012.
            Assert.Equal("1,0,0,0,14,0,1012,0,0", chart[2]);
            // Slot 16, the first user command: mode 2, module index 0 after the renumbering,
            // command 13, input length 23 at address 0, as it is now the only user command.
            Assert.Equal("2,0,13,1,23,0,0,0,0", chart[18]);
        }
    }

    [Fact]
    public void CommandsAreAddedEditedAndDeletedWithPackedAddresses()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Connected();
            DeviceConfig config = ui.Open<DeviceConfig>(form);
            // A Fill with no pairs only clicks OK, so the added device keeps the dialog's
            // defaults.
            ui.Dialogs.Enqueue(Ui.Fill());
            Ui.Menu(config, "System", "SAMod_Item_Click");
            foreach (string cmd in new[] { "1", "2", "6" })
            {
                ui.Dialogs.Enqueue(Ui.Fill("ccmdnumtextBox", cmd));
                Ui.Menu(config, "HART Device 0", "MACmd_Item_Click");
            }
            // Packed addresses give the input lengths: command 1 takes 8 bytes and command 2 takes
            // 10.
            Assert.Equal(new uint[] { 0, 8, 18 }, InAddresses(config));

            ui.Dialogs.Enqueue(Ui.Fill("ccmdnumtextBox", "3"));
            Ui.Menu(config, "User Cmd(2)", "CEdit_Item_Click");
            // Changing User Cmd(2) to command 3 moves the next address from 18 to 34, so command 3
            // takes 26 bytes.
            Assert.Equal(new uint[] { 0, 8, 34 }, InAddresses(config));
            Ui.Menu(config, "User Cmd(1)", "CDel_Item_Click");
            // Deleting command 1 shifts the rest down: command 3 to address 0 and command 6 to
            // address 26.
            Assert.Equal(new uint[] { 0, 26 }, InAddresses(config));
            Assert.Equal(new[] { "User Cmd(3)", "User Cmd(6)" }, Tree(config).Where(t => t.StartsWith("User")));
            // With no module rows, row 18 is slot 17, the second user command: command 6, input
            // length 3 at address 26, output length 1.
            Assert.Equal("2,0,6,1,3,1,26,0,0", Chart(config, 0, 18)[18]);
        }
    }
}
