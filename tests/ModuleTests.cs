/*
 * Drives the main window through connect, disconnect, the retry limit for a net ID the module does
 * not answer, and Device Diagnostic, calling private handlers through Ui and recording each
 * message box. Connecting is asynchronous: the click sets connection to 1, and later polling
 * raises it to 3, so tests wait with Until before checking identity or opening device forms.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TortaVel;
using Xunit;

/// <summary>
/// Job 4, connect and disconnect, and job 9, Device Diagnostic, on the module stand-in.
/// </summary>
public class ModuleTests
{
    [Fact]
    public void ConnectIdentifiesTheModuleAndDisconnectReleasesIt()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Start();
            Ui.Click(form, "Connect_BTN_Click");
            // The click only moves the level to 1; the name and firmware fields are filled later,
            // so they are checked after waiting for level 3.
            Assert.Equal(1, form.module.connection);
            ui.Until(() => form.module.connection == 3);
            // These fields may carry trailing NUL padding, so they are trimmed before comparing.
            Assert.Equal("HRT-711", form.module.devicename.TrimEnd('\0'));
            Assert.Equal("1.00", form.module.fwversion.TrimEnd('\0'));
            Assert.False(Ui.Get<Button>(form, "Connect_BTN").Enabled);

            Ui.Click(form, "Disconnect_BTN_Click");
            // Disconnect takes effect at once, and a configuration request afterwards reports the
            // port as closed.
            Assert.Equal(0, form.module.connection);
            Assert.True(Ui.Get<Button>(form, "Connect_BTN").Enabled);
            Assert.Equal(HART_MF_NET.ERR_PORT_CLOSED, form.module.hart_mf_net.Get_Configuration(0, 200));
            Assert.Empty(ui.Messages);
        }
    }

    [Fact]
    public void ConnectWithAnotherNetIdFailsThreeTimesAndStops()
    {
        using (Ui ui = new Ui())
        {
            // The last field sets net ID 9, which the module does not answer, so each
            // configuration request fails.
            MForm form = ui.Start("1,115200,N,8,1,1,9");
            Ui.Click(form, "Connect_BTN_Click");
            // Three failures plus the final count message make four boxes; 40 seconds leaves room
            // for the timeouts between retries.
            ui.Until(() => ui.Messages.Count == 4, 40);
            ui.Until(() => form.module.iScanUserProcess == 0);
            Assert.All(ui.Messages.Take(3), m => Assert.StartsWith("Error: Get configuration failed !!", m));
            Assert.StartsWith("Error: Error Count is bigger than 3 times !!", ui.Messages[3]);
            Assert.Equal(1, form.module.connection);
            // Still counting four after another half second shows that no new attempt starts after
            // the limit.
            ui.Pump(500);
            Assert.Equal(4, ui.Messages.Count);
        }
    }

    [Fact]
    public void DeviceFormsWaitForTheConnection()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Start();
            Ui.Click(form, "Device_diag_PB_Click");
            Assert.Equal("Warning: Please connect the module firstly !!", ui.Messages.Single());
            Assert.Empty(Application.OpenForms.OfType<DeviceDiag>());
        }
    }

    [Fact]
    public void DiagnosticShowsEachCommandsStatusAndTheFailedExchange()
    {
        using (Ui ui = new Ui())
        {
            // Commands 2, 12, 13, 15 and 16 go, so that the polled command 1 is the only one the
            // field device does not implement.
            MForm form = ui.Configured(config =>
            {
                foreach (string cmd in new[] { "User Cmd(2)", "User Cmd(12)", "User Cmd(13)", "User Cmd(15)", "User Cmd(16)" })
                    Ui.Menu(config, cmd, "CDel_Item_Click");
            });
            Ui.Click(form, "Device_diag_PB_Click");
            DeviceDiag diag = Application.OpenForms.OfType<DeviceDiag>().Single();
            ui.Done(form, diag);

            TreeView tree = Ui.Get<TreeView>(diag, "treeView1");
            // Maps each node text after the first two nodes, in depth-first order, to its image
            // index; ToDictionary throws if two nodes share a text.
            Dictionary<string, int> images = Ui.Nodes(tree.Nodes).Skip(2).ToDictionary(n => n.Text, n => n.ImageIndex);
            Assert.Equal(new Dictionary<string, int> { { "HART Device 0", 1 }, { "Default Cmd(0)", 1 }, { "Default Cmd(3)", 1 },
                { "User Cmd(1)", 3 }, { "User Cmd(6)", 2 }, { "User Cmd(14)", 1 }, { "User Cmd(17)", 2 }, { "User Cmd(18)", 2 }, { "User Cmd(19)", 2 } }, images);

            ListView list = Ui.Get<ListView>(diag, "listView1");
            // User Cmd(1) is the only node with image 3, and its rows report the error status.
            tree.SelectedNode = Ui.Nodes(tree.Nodes).First(n => n.Text == "User Cmd(1)");
            Assert.Contains("Error Status = Response Data have Some Error", Ui.Rows(list));
            tree.SelectedNode = tree.Nodes[0].FirstNode;
            Assert.Contains("Error Index of Command = 16", Ui.Rows(list));

            Ui.Click(diag, "Record1_BTN_Click");
            ui.Done(form, diag);
            List<string> rows = Ui.Rows(list);
            Assert.Equal("Error Record 1", rows[0]);
            Assert.Contains("Send Cmd Length = 5", rows);
            Assert.Contains("Send Data = 0x02 0x80 0x01 0x00 0x83 ", rows);
            // The seven received bytes span two Receive Data rows, five then two, while the five
            // sent bytes fit on one row.
            Assert.Contains("Receive Cmd Length = 7", rows);
            Assert.Contains("Receive Data = 0x06 0x80 0x01 0x02 0x40 ", rows);
            Assert.Contains("Receive Data = 0x00 0xC5 ", rows);
            // The one message allowed is the reset prompt that Configured answers while saving.
            Assert.Empty(ui.Messages.Skip(1));
        }
    }
}
