/*
 * Exercises the data jobs of a configured module: device information with the command 14 dialog,
 * default output data, the address map and through mode. Each test connects and saves a
 * configuration through Device Configuration, so the module resets with it. It then opens the
 * job's form from a main-window icon and waits on the helper until the form's asynchronous job
 * ends. Values are read back from the forms' own controls. Wrong input is checked twice: no job
 * may start (iScanUserProcess stays 0), and the helper must have recorded the error box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TortaVel;
using Xunit;

/// <summary>
/// Jobs 5, 7, 8 and 10: Device Information with Cmd14_OP, Default Output Data, Address Map and
/// Through Mode, on a module configured through Device Configuration.
/// </summary>
public class DataTests
{
    /// <summary>
    /// Load Default Setting with auto polling off.
    /// </summary>
    private static MForm PollingOff(Ui ui)
    {
        // Index 0 of the polling combo box shows as "Auto Polling = Disable"; through mode is
        // refused while polling is on, so its test starts from here.
        return ui.Configured(config =>
        {
            ui.Dialogs.Enqueue(Ui.Fill("spollingcomboBox", 0));
            Ui.Menu(config, "System", "SEdit_Item_Click");
        });
    }

    private static T OpenFrom<T>(MForm form, string icon) where T : Form
    {
        Ui.Click(form, icon);
        // Last picks the newest instance in case an earlier form of the same type is still open.
        return Application.OpenForms.OfType<T>().Last();
    }

    private static Dictionary<string, string> Info(Device_Info info)
    {
        // Items with only one column are skipped, and a label shown more than once keeps its last
        // value, so the dictionary reflects the latest fill of the list.
        return Ui.Get<ListView>(info, "listView1").Items.Cast<ListViewItem>().Where(i => i.SubItems.Count > 1)
            .GroupBy(i => i.Text).ToDictionary(g => g.Key, g => g.Last().SubItems[1].Text);
    }

    [Fact]
    public void DeviceInformationShowsEachDevicesIdentityAndVariables()
    {
        using (Ui ui = new Ui())
        {
            // Device 0 of Load Default Setting made multi-drop, and a second multi-drop device.
            MForm form = ui.Configured(config =>
            {
                ui.Dialogs.Enqueue(Ui.Fill("mnetworkcomboBox", 1));
                Ui.Menu(config, "HART Device 0", "MEdit_Item_Click");
                ui.Dialogs.Enqueue(Ui.Fill("mnetworkcomboBox", 1, "maddresstextBox", "1", "mmanufacturertextBox", "30",
                    "mdevtypetextBox", "40", "mdevidtextBox", "555", "mcmd0comboBox", 2));
                Ui.Menu(config, "System", "SAMod_Item_Click");
            });
            Device_Info info = OpenFrom<Device_Info>(form, "Device_info_PB_Click");
            // The list fills asynchronously, so the QV row is waited for before any row is read.
            ui.Until(() => Info(info).ContainsKey("QV"));
            Dictionary<string, string> rows = Info(info);
            Assert.Equal("22", rows["Manufacturer ID"]);
            Assert.Equal("133", rows["Device Type"]);
            Assert.Equal("723522", rows["HART Device ID"]);
            Assert.Equal("10", rows["Loop Current (mA)"]);
            Assert.Equal("25 degC", rows["PV"]);
            Assert.Equal("24 V", rows["TV"]);
            Assert.Equal("50 %", rows["QV"]);

            // Index 1 of the device combo box selects the added device; the wait needs both its
            // name and a QV row, because device 0's rows stay until the list is refilled.
            Ui.Set(info, "devcomboBox", 1);
            ui.Until(() => Info(info)["HART Device Name"] == "HART Device 1" && Info(info).ContainsKey("QV"));
            rows = Info(info);
            // Device 1 shows the IDs entered in its dialog: 30, 40 and 555.
            Assert.Equal("30", rows["Manufacturer ID"]);
            Assert.Equal("40", rows["Device Type"]);
            Assert.Equal("555", rows["HART Device ID"]);
            // Skip(1) leaves out the reset prompt that Save records, so no other box may appear.
            Assert.Empty(ui.Messages.Skip(1));
        }
    }

    [Fact]
    public void DeviceInformationShowsADisabledCommandWithoutAskingForIt()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Configured(config =>
            {
                // Cmd3 mode index 0 shows as "Command Mode = Disable"; the identity still appears,
                // but no PV row does.
                ui.Dialogs.Enqueue(Ui.Fill("mcmd3comboBox", 0));
                Ui.Menu(config, "HART Device 0", "MEdit_Item_Click");
            });
            Device_Info info = OpenFrom<Device_Info>(form, "Device_info_PB_Click");
            ui.Until(() => Info(info).ContainsKey("Command Mode"));
            Assert.Equal("Disable", Info(info)["Command Mode"]);
            Assert.Equal("22", Info(info)["Manufacturer ID"]);
            Assert.False(Info(info).ContainsKey("PV"));
        }
    }

    [Fact]
    public void CommandFourteenOpensItsDialogWithTheSensorData()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Configured();
            Device_Info info = OpenFrom<Device_Info>(form, "Device_info_PB_Click");
            ui.Until(() => Info(info).ContainsKey("QV"));
            ComboBox cmds = Ui.Get<ComboBox>(info, "ucmdcomboBox");
            cmds.SelectedIndex = cmds.Items.IndexOf("User Cmd(14)");
            // Done waits for iScanUserProcess to reach 0 and for iodataupdate_tri to clear, then
            // pumps for 150 ms.
            ui.Done(form, info);
            Assert.True(Ui.Get<Button>(info, "Cmd14_BTN").Enabled);
            Ui.Click(info, "Cmd14_BTN_Click");
            Cmd14_OP op = Application.OpenForms.OfType<Cmd14_OP>().Single();
            ui.Done(form, op);
            Ui.Click(op, "OUpdatebutton_Click");
            ui.Done(form, op);
            Assert.Equal("123456", Ui.Get<Label>(op, "SSNlabel").Text);
            // Trailing NUL characters in the unit label are removed before comparing.
            Assert.Equal("degC", Ui.Get<Label>(op, "SLUlabel").Text.TrimEnd('\0'));
            Assert.Equal("150", Ui.Get<Label>(op, "USLlabel").Text);
            Assert.Equal("-50", Ui.Get<Label>(op, "LSLlabel").Text);
            Assert.Equal("10", Ui.Get<Label>(op, "MSpanlabel").Text);
        }
    }

    [Fact]
    public void UserCommandOutputDataIsWrittenAndReadBack()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Configured();
            Device_Info info = OpenFrom<Device_Info>(form, "Device_info_PB_Click");
            ui.Until(() => Info(info).ContainsKey("QV"));
            ComboBox cmds = Ui.Get<ComboBox>(info, "ucmdcomboBox");
            cmds.SelectedIndex = cmds.Items.IndexOf("User Cmd(19)");
            ui.Done(form, info);
            // User Cmd(19) has three output bytes, all zero before any write.
            Assert.Equal("00 00 00", Ui.Get<TextBox>(info, "couttextBox").Text);

            // Lower-case hex is accepted and is read back in upper case.
            Ui.Set(info, "couttextBox", "0A 1b 2C");
            Ui.Click(info, "CWrite_BTN_Click");
            ui.Done(form, info);
            // Clearing the box before Read shows that the value comes back from the module, not
            // from text left over.
            Ui.Set(info, "couttextBox", "");
            Ui.Click(info, "CRead_BTN_Click");
            ui.Done(form, info);
            Assert.Equal("0A 1B 2C", Ui.Get<TextBox>(info, "couttextBox").Text);
            // The manual command ran once its output data was written: the field device answered 64.
            Assert.Equal("40 00 00 00 00", Ui.Get<TextBox>(info, "cintextBox").Text);

            // A bad digit, too few bytes, too many bytes and a three-digit value are each refused
            // before any job starts; all give the same message, counted after a pause.
            foreach (string bad in new[] { "0A 1G 2C", "0A 1B", "0A 1B 2C 3D", "100 1B 2C" })
            {
                Ui.Set(info, "couttextBox", bad);
                Ui.Click(info, "CWrite_BTN_Click");
                Assert.Equal(0, form.module.iScanUserProcess);
            }
            ui.Pump(300);
            Assert.Equal(4, ui.Messages.Count(m => m == "Error: Out Data : 3 hex bytes are needed, such as 00 1F"));
        }
    }

    [Fact]
    public void DefaultOutputDataIsWrittenReadAndTakenAtReset()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Configured();
            DefOutput def = OpenFrom<DefOutput>(form, "DefOutput_PB_Click");
            ui.Done(form, def);
            DataGridView grid = Ui.Get<DataGridView>(def, "dataGridView1");
            // The grid has 51 rows, and row i is address i, as the error for row 1 names Address
            // 1.
            Assert.Equal(51, grid.Rows.Count);
            grid.Rows[0].Cells[1].Value = "11";
            grid.Rows[2].Cells[1].Value = "22";
            grid.Rows[50].Cells[1].Value = "3c";
            Ui.Click(def, "Write_BTN_Click");
            ui.Done(form, def);
            foreach (DataGridViewRow row in grid.Rows)
                row.Cells[1].Value = "";
            Ui.Click(def, "Read_BTN_Click");
            ui.Done(form, def);
            // Row 1 was not set and reads back as 00; "3c" reads back as 3C.
            Assert.Equal(new[] { "11", "00", "22", "3C" }, new[] { 0, 1, 2, 50 }.Select(i => grid.Rows[i].Cells[1].Value));

            // 1FF does not fit in a byte, so Write is refused without a job.
            grid.Rows[1].Cells[1].Value = "1FF";
            Ui.Click(def, "Write_BTN_Click");
            Assert.Equal(0, form.module.iScanUserProcess);
            ui.Pump(200);
            Assert.Equal("Error: Address 1 : Data is not a byte (00~FF)", ui.Messages.Last());

            // A reset starts the output area with the default output data.
            DeviceConfig config = OpenFrom<DeviceConfig>(form, "Device_config_PB_Click");
            // Save resets the module, after which the address map must show the byte 11, written
            // at address 0, in row 4's output column.
            ui.Save(form, config);
            AddrMap map = OpenFrom<AddrMap>(form, "Addr_Map_PB_Click");
            // The map fills after it opens, so the cell is awaited before comparing.
            ui.Until(() => Convert.ToString(Ui.Get<DataGridView>(map, "dataGridView1").Rows[4].Cells[7].Value) != "");
            Assert.Equal("11", Ui.Get<DataGridView>(map, "dataGridView1").Rows[4].Cells[7].Value);
        }
    }

    [Fact]
    public void AddressMapListsTheAddressesAndWritesAManualCommandOnce()
    {
        using (Ui ui = new Ui())
        {
            MForm form = PollingOff(ui);
            AddrMap map = OpenFrom<AddrMap>(form, "Addr_Map_PB_Click");
            DataGridView grid = Ui.Get<DataGridView>(map, "dataGridView1");
            // Read_BTN being enabled again marks the end of the map's current job.
            ui.Until(() => Ui.Get<Button>(map, "Read_BTN").Enabled);
            // Column 2 lists the input addresses: 1012 and 1236 for the two default commands, then
            // the eleven packed user-command addresses of Load Default Setting.
            Assert.Equal(new[] { "1012", "1236", "0", "8", "18", "22", "48", "72", "90", "110", "116", "142", "166" },
                grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value));
            // Row 0's input data is 14 bytes, the input length of slot 0.
            Assert.Equal("00 00 FE 16 85 05 05 01 01 01 00 0B 0A 42", grid.Rows[0].Cells[6].Value);

            DataGridViewRow cmd6 = grid.Rows[4];
            Assert.Equal("User Cmd(6)", cmd6.Cells[1].Value);
            // The edited cell is made current before Write, as it would be after a user's edit.
            grid.CurrentCell = cmd6.Cells[7];
            cmd6.Cells[7].Value = "05";
            Ui.Click(map, "Write_BTN_Click");
            ui.Until(() => Ui.Get<Button>(map, "Read_BTN").Enabled);
            Assert.Equal("05", cmd6.Cells[7].Value);
            // The written 05 stays, and the command's input data now starts with 40 hex, the reply
            // of 64.
            Assert.Equal("40 00 00", cmd6.Cells[6].Value);
            Ui.Click(map, "Read_BTN_Click");
            ui.Until(() => Ui.Get<Button>(map, "Read_BTN").Enabled);
            // GG is not hex, so the write is refused with no job and with a one-byte message.
            cmd6.Cells[7].Value = "GG";
            Ui.Click(map, "Write_BTN_Click");
            Assert.Equal(0, form.module.iScanUserProcess);
            ui.Pump(200);
            Assert.Equal("Error: Out Data : 1 hex bytes are needed, such as 00 1F", ui.Messages.Last());

            // Command 0, once after the reset, and command 6, once after its write.
            DeviceDiag diag = OpenFrom<DeviceDiag>(form, "Device_diag_PB_Click");
            ui.Done(form, diag);
            TreeView tree = Ui.Get<TreeView>(diag, "treeView1");
            tree.SelectedNode = tree.Nodes[0].FirstNode;
            // A count of 2 means no requests beyond the two named above, as polling is off.
            Assert.Contains("Request Count = 2", Ui.Rows(Ui.Get<ListView>(diag, "listView1")));
            Ui.Click(diag, "Record1_BTN_Click");
            ui.Done(form, diag);
            // Record 1 lists a send frame that ends with the 05 written above.
            Assert.Contains("Send Data = 0x02 0x80 0x06 0x01 0x05 ", Ui.Rows(Ui.Get<ListView>(diag, "listView1")));
        }
    }

    /// <summary>
    /// Returns the reply text once the Send button is enabled again, which marks the end of the
    /// exchange.
    /// </summary>
    private static string Send(Ui ui, MForm form, ThroughMode through, string frame)
    {
        Ui.Set(through, "sendtextBox", frame);
        Ui.Click(through, "Send_BTN_Click");
        ui.Until(() => Ui.Get<Button>(through, "Send_BTN").Enabled);
        return Ui.Get<TextBox>(through, "recvtextBox").Text;
    }

    [Fact]
    public void ThroughModeSendsAFrameAndShowsTheReply()
    {
        using (Ui ui = new Ui())
        {
            MForm form = PollingOff(ui);
            ThroughMode through = OpenFrom<ThroughMode>(form, "Through_mode_PB_Click");
            string identity = "FE 16 85 05 05 01 01 01 00 0B 0A 42";
            // The reply to this short frame carries the same 12 identity bytes that row 0 of the
            // address map shows.
            Assert.Equal("06 80 00 0E 00 00 " + identity + " A7", Send(ui, form, through, "02 80 00 00"));
            Assert.Equal("0 (Success)", Ui.Get<Label>(through, "rcodelabel").Text);
            Assert.Equal("0x00 (OK)", Ui.Get<Label>(through, "dstatuslabel").Text);
            // The same long frame is sent twice; one reply is checked for the identity bytes and
            // the other for its leading bytes.
            Assert.Contains("00 00 " + identity, Send(ui, form, through, "82 96 85 0B 0A 42 00 00"));
            Assert.StartsWith("86 96 85 0B 0A 42 00 0E", Send(ui, form, through, "82 96 85 0B 0A 42 00 00"));
            // Command 1 gets response code 64, Command Not Implemented, as the manual commands
            // above do.
            Assert.Contains("40 00", Send(ui, form, through, "02 80 01 00"));
            Assert.Equal("64 (Command Not Implemented)", Ui.Get<Label>(through, "rcodelabel").Text);
            // No device answers this frame, so the reply box shows the timeout text.
            Assert.Equal("No reply (Receive Timeout)", Send(ui, form, through, "02 85 00 00"));

            // A short frame missing a byte, a long frame missing a byte and a non-hex byte each
            // raise the frame prompt, and the reply box reads the timeout text.
            foreach (string bad in new[] { "02 80 00", "82 96 85 0B 0A 42 00", "02 8G 00 00" })
                Assert.Equal("No reply (Receive Timeout)", Send(ui, form, through, bad));
            Assert.Equal(3, ui.Messages.Count(m => m.StartsWith("Error: Please enter the frame")));
        }
    }

    [Fact]
    public void ThroughModeIsRefusedWhileAutoPollingIsOn()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Configured();
            ThroughMode through = OpenFrom<ThroughMode>(form, "Through_mode_PB_Click");
            // Load Default Setting leaves auto polling on, so the send is refused with an empty
            // reply while the connection stays at level 3.
            Assert.Equal("", Send(ui, form, through, "02 80 00 00"));
            Assert.StartsWith("Error: Send command data (Through mode) failed !!", ui.Messages.Last());
            Assert.Contains("The Auto-Polling mode should not be enabled.", ui.Messages.Last());
            Assert.Equal(3, form.module.connection);
        }
    }
}
