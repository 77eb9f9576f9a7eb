/*
 * Covers the settings file and the command-line override at start, window dragging and closing,
 * the Communication Settings dialog, and the WinPAC serial wrapper with no device. Each Ui deletes
 * TortaVel.set, so every test begins from defaults. Later Start calls within one Ui share that
 * file, which lets a test read in the next window what the previous one stored.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using TortaVel;
using Xunit;

/// <summary>
/// Jobs 1 to 3 and 13: the start, TortaVel.set, the window, Communication Settings and WinPAC.
/// </summary>
public class SettingsTests
{
    private static byte[] SetFile()
    {
        // Ui.Dir is the working directory set once for the run, where the program keeps
        // TortaVel.set.
        return File.ReadAllBytes(Path.Combine(Ui.Dir, "TortaVel.set"));
    }

    [Fact]
    public void StartWritesTheSettingsFileAndTheArgumentOverridesIt()
    {
        using (Ui ui = new Ui())
        {
            MForm first = ui.Start();
            // A plain start with no file writes a 23-byte settings file.
            Assert.Equal(23, SetFile().Length);
            Assert.Equal(9, first.Controls.OfType<Label>().Count());

            // Field 1 gives the port number, 2 the baud, 3 the parity letter, 6 the protocol and 7
            // the net ID. COM3 maps to port index 2 and E to parity 2, overriding what the first
            // start stored.
            MForm second = ui.Start("3,9600,E,8,1,2,5");
            Assert.Equal("COM3", second.module.ccomport);
            Assert.Equal(2, second.module.comport.port);
            Assert.Equal(9600u, second.module.comport.baud);
            Assert.Equal(2, second.module.comport.parity);
            Assert.Equal(2, second.module.comprotocol);
            Assert.Equal(5, second.module.comnetid);
        }
    }

    [Fact]
    public void AnArgumentWithAFieldOutOfRangeChangesNothing()
    {
        using (Ui ui = new Ui())
        {
            // Each argument breaks one field: port 9, baud 1000, parity X, net ID 0. Any one bad
            // field leaves every value at its default instead of applying the valid ones.
            foreach (string arg in new[] { "9,9600,E,8,1,2,5", "3,1000,E,8,1,2,5", "3,9600,X,8,1,2,5", "3,9600,E,8,1,2,0" })
            {
                MForm form = ui.Start(arg);
                Assert.Equal("COM1", form.module.ccomport);
                Assert.Equal(115200u, form.module.comport.baud);
                Assert.Equal(0, form.module.comport.parity);
                Assert.Equal(1, form.module.comprotocol);
                Assert.Equal(1, form.module.comnetid);
            }
        }
    }

    [Fact]
    public void ASettingsFileFromBeforeTheCutoffIsReplacedByTheDefaults()
    {
        using (Ui ui = new Ui())
        {
            // Matching the current 23-byte length means only the file's age can get it rejected.
            byte[] old = new byte[23];
            old[1] = 4;
            old[10] = 33;
            string path = Path.Combine(Ui.Dir, "TortaVel.set");
            File.WriteAllBytes(path, old);
            // Mono reads a file's creation time from its modification time.
            File.SetCreationTime(path, new DateTime(2010, 1, 1));
            File.SetLastWriteTime(path, new DateTime(2010, 1, 1));

            MForm form = ui.Start();
            // The old values are ignored and the file is rewritten with defaults: byte 10 goes
            // from 33 to 1.
            Assert.Equal(0, form.module.comport.port);
            Assert.Equal(1, form.module.comnetid);
            Assert.Equal(23, SetFile().Length);
            Assert.Equal(1, SetFile()[10]);
        }
    }

    [Fact]
    public void TheWindowDragsAndClosingReleasesTheModule()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Connected();
            System.Drawing.Point at = form.Location;
            // Pressing at (10, 10) and moving to (40, 30) shifts the window by the difference: 30
            // right and 20 down.
            Ui.Call(form, "MForm_MouseDown", form, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            Ui.Call(form, "MForm_MouseMove", form, new MouseEventArgs(MouseButtons.Left, 0, 40, 30, 0));
            Ui.Call(form, "MForm_MouseUp", form, new MouseEventArgs(MouseButtons.Left, 1, 40, 30, 0));
            Assert.Equal(new System.Drawing.Point(at.X + 30, at.Y + 20), form.Location);


            Ui.Click(form, "Close_PB_Click");
            System.ComponentModel.BackgroundWorker worker = Ui.Get<System.ComponentModel.BackgroundWorker>(form, "CmdWorker");
            // The module is checked as released only after CmdWorker, which closing shuts down,
            // has stopped.
            ui.Until(() => !worker.IsBusy);
            Assert.Equal(0, form.module.connection);
            Assert.Equal(HART_MF_NET.ERR_PORT_CLOSED, form.module.hart_mf_net.Get_Configuration(0, 200));
        }
    }

    private static CPSetting OpenSettings(Ui ui, MForm form)
    {
        Ui.Click(form, "ComSetting_PB_Click");
        // Last picks the newest dialog, since an earlier one may still be open.
        return Application.OpenForms.OfType<CPSetting>().Last();
    }

    [Fact]
    public void SettingsShowTheModuleAndOkStoresThemForTheNextStart()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Start();
            CPSetting dialog = OpenSettings(ui, form);
            Assert.Equal(new[] { "COM1", "115200", "8", "1", "None", "Modbus RTU", "1", "20" },
                new[] { "PortcomboBox", "BaudratecomboBox", "DatabitscomboBox", "StopbitscomboBox", "ParitycomboBox", "ProtocolcomboBox", "NetIDtextBox", "TOtextBox" }
                    .Select(c => Ui.Get<Control>(dialog, c).Text));

            // Items are picked by index, and the next start reads them back: port 2 is COM3, baud
            // 3 is 9600, data bits 0 is 7, and stop bits 1 is 2.
            Ui.Set(dialog, "PortcomboBox", 2);
            Ui.Set(dialog, "BaudratecomboBox", 3);
            Ui.Set(dialog, "DatabitscomboBox", 0);
            Ui.Set(dialog, "StopbitscomboBox", 1);
            Ui.Set(dialog, "ParitycomboBox", 1);
            Ui.Set(dialog, "ProtocolcomboBox", 1);
            Ui.Set(dialog, "NetIDtextBox", "17");
            Ui.Set(dialog, "TOtextBox", "50");
            Ui.Click(dialog, "OKbutton_Click");
            // OK closes the dialog and applies the port name and timeout to the running module at
            // once.
            Assert.True(dialog.IsDisposed);
            Assert.Equal("COM3", form.module.ccomport);
            Assert.Equal(50, form.module.com_ExtTOVal);

            MForm next = ui.Start();
            Assert.Equal(2, next.module.comport.port);
            Assert.Equal(9600u, next.module.comport.baud);
            Assert.Equal(7, next.module.comport.databits);
            Assert.Equal(2, next.module.comport.stopbits);
            Assert.Equal(1, next.module.comport.parity);
            Assert.Equal(2, next.module.comprotocol);
            Assert.Equal(17, next.module.comnetid);
            Assert.Equal(50, next.module.com_ExtTOVal);
        }
    }

    [Fact]
    public void SettingsRefuseANetIdOrTimeoutOutOfRangeAndStoreNothing()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Start();
            byte[] before = SetFile();
            // Each pair is a net ID and a timeout: 0 and 248 fall outside 1 to 247, and 300
            // exceeds 255.
            foreach (string[] bad in new[] { new[] { "0", "20" }, new[] { "248", "20" }, new[] { "17", "300" } })
            {
                CPSetting dialog = OpenSettings(ui, form);
                // The valid baud change shows that a refused OK drops the other fields too.
                Ui.Set(dialog, "BaudratecomboBox", 3);
                Ui.Set(dialog, "NetIDtextBox", bad[0]);
                Ui.Set(dialog, "TOtextBox", bad[1]);
                Ui.Click(dialog, "OKbutton_Click");
                // Pumping lets the error box be answered and recorded before checking that the
                // dialog stayed open.
                ui.Pump(200);
                Assert.False(dialog.IsDisposed);
                dialog.Close();
            }
            Assert.Equal(new[] { "Error: Net ID is not between 1~247", "Error: Net ID is not between 1~247", "Error: Timeout Max Value is 255 !!" }, ui.Messages);
            Assert.Equal(115200u, form.module.comport.baud);
            Assert.Equal(1, form.module.comnetid);
            Assert.Equal(20, form.module.com_ExtTOVal);
            Assert.Equal(before, SetFile());
        }
    }

    [Fact]
    public void SettingsShowOnlyThePortForTheSecondDeviceKindAndRefuseToOpenWhileConnected()
    {
        using (Ui ui = new Ui())
        {
            MForm form = ui.Start();
            CPSetting dialog = OpenSettings(ui, form);
            // Picking the second device kind leaves only the port list visible.
            Ui.Set(dialog, "cbxDeviceList", 1);
            Assert.True(Ui.Get<ComboBox>(dialog, "PortcomboBox").Visible);
            foreach (string hidden in new[] { "BaudratecomboBox", "DatabitscomboBox", "StopbitscomboBox", "ParitycomboBox", "ProtocolcomboBox", "NetIDtextBox", "TOtextBox" })
                Assert.False(Ui.Get<Control>(dialog, hidden).Visible, hidden);
            dialog.Close();

            Ui.Click(form, "Connect_BTN_Click");
            ui.Until(() => form.module.connection == 3);
            // Counting dialogs before the click shows that, while connected, the click opens none
            // and shows a warning instead.
            int open = Application.OpenForms.OfType<CPSetting>().Count();
            Ui.Click(form, "ComSetting_PB_Click");
            ui.Pump(200);
            Assert.Equal(open, Application.OpenForms.OfType<CPSetting>().Count());
            Assert.StartsWith("Warning: The utility has connected to module.", ui.Messages.Last());
        }
    }

    [Fact]
    public void WinPacFailsCleanlyWithoutASerialDevice()
    {
        WinPAC pac = new WinPAC();
        SerialPort closed = new SerialPort("COM99");
        SerialPort port = closed;
        // Opening a port with no device returns -1 and leaves the ref argument on the same
        // SerialPort.
        Assert.Equal(-1, pac.uart_Open(ref port, "COM99:,9600,N,8,1"));
        Assert.Same(closed, port);
        // Close, send and receive on the unopened port all return false, and the data size reads
        // 0.
        Assert.False(pac.uart_Close(closed));
        Assert.False(pac.uart_Send(closed, "x"));
        Assert.False(pac.uart_BinSend(closed, new byte[1], 1));
        Assert.False(pac.uart_BinRecv(closed, new byte[1], 1));
        byte b = 0;
        Assert.False(pac.uart_BinRecv(closed, ref b));
        Assert.Equal(0u, pac.uart_GetDataSize(closed, 5));
    }
}
