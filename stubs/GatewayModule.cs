// Stand-in for the HART-to-Modbus gateway module and the HART field devices on its channels; the
// real ones are hardware. HART_MF_NET talks to it in place of the serial line.
using System;
using System.Collections.Generic;

/// <summary>
/// The module keeps an active configuration (the frame DeviceConfig.SendSystemSettingData builds,
/// decoded), the output area (1000 bytes), the input area (user commands below 1000, default command
/// 0 of device i at 1012 + 14i, command 3 at 1236 + 26i), the default output data, the diagnostic
/// status and the last three failed exchanges. The name it reports comes from the environment
/// variable TORTAVEL_MODULE_NAME (HRT-711 when unset).
/// </summary>
public class GatewayModule
{
    public const int MAX_MODULE = 8;
    public const int MAX_USER_CMD = 32;
    public const int CMD_SLOTS = MAX_USER_CMD + 2 * MAX_MODULE;
    private const int FRAME_CMDS = 20 + 16 * MAX_MODULE;
    private const int FRAME_TRAILER = FRAME_CMDS + 12 * MAX_USER_CMD;
    private const int DB_MCMD0_Addr = 1012;
    private const int DB_MCMD3_Addr = 1236;

    public readonly string Name = Environment.GetEnvironmentVariable("TORTAVEL_MODULE_NAME") ?? "HRT-711";
    public readonly string FWVersion = "1.00";

    public STRUCT_HART config;
    public byte[] output = new byte[1000];
    public byte[] input = new byte[DB_MCMD3_Addr + 16 * 26];
    public byte[] defout = new byte[1000];
    public STRUC_HSTATUS status;
    public byte[] cmdstatus = new byte[CMD_SLOTS];
    public byte[] throughReply;

    private byte[] pending;
    private bool initialDone;
    private readonly bool[] trigger = new bool[CMD_SLOTS];
    private readonly List<byte[]> records = new List<byte[]>();
    private List<FieldDevice> devices = new List<FieldDevice>();
    private readonly int startTick = Environment.TickCount;

    /// <summary>
    /// A new module has no HART devices and talks Modbus RTU at 115200, 8, N, 1, net id 1.
    /// </summary>
    public GatewayModule()
    {
        config = NewHart();
        config.sys.setting.cmd_interval = 1000;
        config.sys.setting.cmd_timeout = 1000;
        config.sys.setting.auto_polling = 1;
        config.sys.setting.retry_cnt = 3;
        config.sys.setting.MSet.com.baud = 115200;
        config.sys.setting.MSet.com.databits = 8;
        config.sys.setting.MSet.com.stopbits = 1;
        config.sys.setting.MSet.protocol = 1;
        config.sys.setting.MSet.netid = 1;
        Restart();
    }

    public static STRUCT_HART NewHart()
    {
        STRUCT_HART h = new STRUCT_HART();
        h.mod = new STRUC_HMODULE[MAX_MODULE];
        h.cmd = new STRUCT_HART_CMD[CMD_SLOTS];
        return h;
    }

    /// <summary>
    /// True when a request with these settings reaches the module.
    /// </summary>
    public bool Answers(uint baud, byte parity, byte databits, byte stopbits, byte protocol, byte netid)
    {
        STRUCT_MSetting m = config.sys.setting.MSet;
        return baud == m.com.baud && parity == m.com.parity && databits == m.com.databits
            && stopbits == m.com.stopbits && protocol == m.protocol && netid == m.netid;
    }

    public STRUCT_HART Configuration()
    {
        STRUCT_HART h = config;
        h.mod = (STRUC_HMODULE[])config.mod.Clone();
        h.cmd = (STRUCT_HART_CMD[])config.cmd.Clone();
        h.sys.status = status;
        for (int i = 0; i < CMD_SLOTS; i++)
            h.cmd[i].status = cmdstatus[i];
        return h;
    }

    /// <summary>
    /// Keeps a configuration frame until the next reset, if its "HART" trailer and its check byte
    /// (the XOR of every byte before the trailer) are right.
    /// </summary>
    public bool ReceiveConfiguration(byte[] frame, int len)
    {
        if (len < FRAME_TRAILER + 5 || frame[FRAME_TRAILER] != 'H' || frame[FRAME_TRAILER + 1] != 'A'
            || frame[FRAME_TRAILER + 2] != 'R' || frame[FRAME_TRAILER + 3] != 'T')
            return false;
        byte lrc = 0;
        for (int i = 0; i < FRAME_TRAILER; i++)
            lrc ^= frame[i];
        if (lrc != frame[FRAME_TRAILER + 4])
            return false;
        pending = new byte[FRAME_TRAILER];
        Array.Copy(frame, pending, FRAME_TRAILER);
        return true;
    }

    /// <summary>
    /// Makes a received configuration active and starts again with the default output data.
    /// </summary>
    public void Reset()
    {
        if (pending != null)
        {
            config = Decode(pending);
            pending = null;
        }
        Restart();
    }

    private void Restart()
    {
        Array.Copy(defout, output, output.Length);
        Array.Clear(input, 0, input.Length);
        for (int i = 0; i < CMD_SLOTS; i++)
            cmdstatus[i] = 1;
        status = new STRUC_HSTATUS();
        status.autopolling = config.sys.setting.auto_polling;
        status.error_cmd_index = 255;
        records.Clear();
        Array.Clear(trigger, 0, trigger.Length);
        initialDone = false;
        throughReply = null;
        devices = new List<FieldDevice>();
        for (int i = 0; i < config.sys.setting.module_count; i++)
            devices.Add(new FieldDevice(config.mod[i].setting));
    }

    private static STRUCT_HART Decode(byte[] f)
    {
        STRUCT_HART h = NewHart();
        STRUC_HSYS_Setting s = h.sys.setting;
        s.module_count = f[0];
        s.cmd_count = f[1];
        s.cmd_interval = (uint)(f[2] | f[3] << 8);
        s.cmd_timeout = (uint)(f[4] | f[5] << 8);
        s.auto_polling = f[6];
        s.retry_cnt = f[7];
        s.MSet.com.port = f[8];
        s.MSet.com.parity = f[9];
        s.MSet.com.baud = (uint)(f[10] | f[11] << 8 | f[12] << 16 | f[13] << 24);
        s.MSet.com.databits = f[14];
        s.MSet.com.stopbits = f[15];
        s.MSet.protocol = f[16];
        s.MSet.netid = f[17];
        s.MSet.swap_code = f[18];
        h.sys.setting = s;

        for (int i = 0; i < MAX_MODULE; i++)
        {
            int p = 20 + 16 * i;
            STRUC_HModule_Setting m = new STRUC_HModule_Setting();
            m.ch = f[p];
            m.auto_config = f[p + 1];
            m.preamble_len = f[p + 2];
            m.master_type = f[p + 3];
            m.frame_type = f[p + 4];
            m.network = f[p + 5];
            m.address = f[p + 6];
            m.manufacturerid = f[p + 7];
            m.devicetype = f[p + 8];
            m.hartdeviceid = (uint)(f[p + 9] | f[p + 10] << 8 | f[p + 11] << 16);
            m.cmd0_mode = f[p + 12];
            m.cmd3_mode = f[p + 13];
            m.auto_getid = f[p + 14];
            h.mod[i].setting = m;
            // The frame does not carry the default slots: they follow the device's modes, as
            // DeviceConfig.SetModSetting builds them.
            h.cmd[2 * i] = DefaultSlot(i, m.cmd0_mode, 0, 14, DB_MCMD0_Addr + 14 * i);
            h.cmd[2 * i + 1] = DefaultSlot(i, m.cmd3_mode, 3, 26, DB_MCMD3_Addr + 26 * i);
        }

        for (int j = 0; j < MAX_USER_CMD; j++)
        {
            int p = FRAME_CMDS + 12 * j;
            STRUCT_HART_CMD c = new STRUCT_HART_CMD();
            c.mode = (byte)(j < s.cmd_count ? 2 : 0);
            c.setting.mod_index = f[p];
            c.setting.cmd_num = f[p + 1];
            c.setting.mode = f[p + 2];
            c.setting.in_offset = f[p + 5];
            c.setting.in_len = f[p + 6];
            c.setting.out_len = f[p + 7];
            c.setting.in_addr = (uint)(f[p + 8] | f[p + 9] << 8);
            c.setting.out_addr = (uint)(f[p + 10] | f[p + 11] << 8);
            h.cmd[2 * MAX_MODULE + j] = c;
        }
        return h;
    }

    private static STRUCT_HART_CMD DefaultSlot(int mod, byte devmode, byte cmd_num, byte in_len, int in_addr)
    {
        STRUCT_HART_CMD c = new STRUCT_HART_CMD();
        if (devmode == 0)
            return c;
        c.mode = 1;
        c.setting.mod_index = (byte)mod;
        c.setting.cmd_num = cmd_num;
        c.setting.mode = (byte)(devmode == 1 ? 0 : 1);
        c.setting.in_len = in_len;
        c.setting.in_addr = (uint)in_addr;
        return c;
    }

    /// <summary>
    /// The setting of a configured command slot.
    /// </summary>
    public bool Command(uint slot, out STRUCT_HART_CMD_Setting setting)
    {
        setting = new STRUCT_HART_CMD_Setting();
        if (slot >= CMD_SLOTS || config.cmd[slot].mode == 0)
            return false;
        setting = config.cmd[slot].setting;
        return true;
    }

    /// <summary>
    /// Writes the output area; each manual command whose output data changed runs once.
    /// </summary>
    public void WriteOutput(byte[] data, int len)
    {
        for (int s = 0; s < CMD_SLOTS; s++)
        {
            STRUCT_HART_CMD_Setting c = config.cmd[s].setting;
            if (config.cmd[s].mode == 2 && (c.mode & 0x07) == 2)
            {
                for (int i = (int)c.out_addr; i < c.out_addr + c.out_len && i < len && i < output.Length; i++)
                    if (output[i] != data[i])
                        trigger[s] = true;
            }
        }
        Array.Copy(data, output, Math.Min(len, output.Length));
    }

    /// <summary>
    /// Writes one command's output data; a manual command runs once after it.
    /// </summary>
    public bool WriteCommandOutput(uint slot, byte[] data, int len)
    {
        STRUCT_HART_CMD_Setting c;
        if (!Command(slot, out c))
            return false;
        Array.Copy(data, 0, output, (int)c.out_addr, Math.Min(len, c.out_len));
        if ((c.mode & 0x07) == 2)
            trigger[slot] = true;
        return true;
    }

    public byte[] ErrorRecord(int index)
    {
        return index < records.Count ? records[index] : new byte[114];
    }

    /// <summary>
    /// Runs the commands that are due: initial ones once after a reset, polling ones while auto
    /// polling is on, a manual one once after its output data was written.
    /// </summary>
    public void Scan()
    {
        int modules = Math.Min((int)config.sys.setting.module_count, MAX_MODULE);
        int users = Math.Min((int)config.sys.setting.cmd_count, MAX_USER_CMD);
        for (int s = 0; s < CMD_SLOTS; s++)
        {
            bool used = s < 2 * MAX_MODULE ? s / 2 < modules : s - 2 * MAX_MODULE < users;
            if (!used || config.cmd[s].mode == 0)
                continue;
            int kind = config.cmd[s].setting.mode & 0x07;
            if ((kind == 0 && !initialDone) || (kind == 1 && config.sys.setting.auto_polling != 0) || (kind == 2 && trigger[s]))
            {
                trigger[s] = false;
                Run(s);
            }
        }
        initialDone = true;
        status.state_machine = (byte)(config.sys.setting.auto_polling != 0 ? 1 : 0);
    }

    private void Run(int s)
    {
        STRUCT_HART_CMD_Setting c = config.cmd[s].setting;
        STRUC_HModule_Setting m = config.mod[c.mod_index].setting;
        byte[] data = new byte[c.out_len];
        Array.Copy(output, (int)c.out_addr, data, 0, Math.Min(data.Length, output.Length - (int)c.out_addr));
        byte[] frame = FieldDevice.Request(m, c.cmd_num, data);

        status.cmd_index = (byte)s;
        status.request_count++;
        byte[] reply = Send(frame, m.ch);
        if (reply == null)
        {
            Fail(s, 2, frame, null);
            return;
        }
        status.response_count++;
        // The input data is the reply from its response code on: response code, device status,
        // then the command's data.
        int from = FieldDevice.DataStart(reply);
        int len = Math.Min(Math.Min((int)c.in_len, reply.Length - 1 - from), input.Length - (int)c.in_addr);
        Array.Copy(reply, from, input, (int)c.in_addr, len);
        if (reply[from] != 0)
            Fail(s, 9, frame, reply);
        else
            cmdstatus[s] = 0;
    }

    private byte[] Send(byte[] frame, int ch)
    {
        foreach (FieldDevice d in devices)
        {
            if (ch >= 0 && d.Channel != ch)
                continue;
            byte[] reply = d.Answer(frame);
            if (reply != null)
                return reply;
        }
        return null;
    }

    private void Fail(int s, byte code, byte[] sent, byte[] received)
    {
        cmdstatus[s] = code;
        status.error_count++;
        status.error_status = code;
        status.error_cmd_index = (byte)s;
        byte[] rec = new byte[114];
        rec[0] = (byte)Math.Min(sent.Length, 53);
        Array.Copy(sent, 0, rec, 1, rec[0]);
        if (received != null)
        {
            rec[54] = (byte)Math.Min(received.Length, 55);
            Array.Copy(received, 0, rec, 55, rec[54]);
        }
        uint t = (uint)unchecked(Environment.TickCount - startTick);
        for (int i = 0; i < 4; i++)
            rec[110 + i] = (byte)(t >> (8 * i));
        records.Insert(0, rec);
        if (records.Count > 3)
            records.RemoveAt(3);
    }

    /// <summary>
    /// Through mode: sends the frame on every channel and keeps the reply, null when no field
    /// device answered.
    /// </summary>
    public void Through(byte[] frame)
    {
        throughReply = Send(frame, -1);
    }
}

/// <summary>
/// A HART field device: it answers a frame addressed to it (short frame: its polling address; long
/// frame: its manufacturer id, device type and device id) with command 0, 3 or 14, and with
/// response code 64 (command not implemented) to any other command. A frame with a wrong checksum
/// gets no answer.
/// </summary>
public class FieldDevice
{
    private readonly STRUC_HModule_Setting id;

    // What the device measures: loop current (mA), then PV in degC, SV in kPa, TV in V, QV in %.
    private const float Current = 10.0f;
    private static readonly byte[] Units = { 32, 12, 58, 57 };
    private static readonly float[] Values = { 25.0f, 101.3f, 24.0f, 50.0f };
    // Its sensor: serial number, limits in degC, minimum span.
    private static readonly uint SensorSerial = 123456;
    private const float UpperLimit = 150.0f, LowerLimit = -50.0f, MinimumSpan = 10.0f;

    public FieldDevice(STRUC_HModule_Setting setting)
    {
        id = setting;
    }

    public int Channel { get { return id.ch; } }

    /// <summary>
    /// The frame the module sends for a command: short or long address as the device's setting
    /// says, the master bit for a primary master.
    /// </summary>
    public static byte[] Request(STRUC_HModule_Setting m, byte cmd, byte[] data)
    {
        byte master = (byte)(m.master_type == 1 ? 0x80 : 0);
        byte[] address = m.frame_type == 0
            ? new byte[] { (byte)(master | (m.address & 0x3F)) }
            : new byte[] { (byte)(master | (m.manufacturerid & 0x3F)), m.devicetype, (byte)(m.hartdeviceid >> 16), (byte)(m.hartdeviceid >> 8), (byte)m.hartdeviceid };
        return Frame((byte)(m.frame_type == 0 ? 0x02 : 0x82), address, cmd, data);
    }

    private static byte[] Frame(byte delimiter, byte[] address, byte cmd, byte[] data)
    {
        byte[] f = new byte[address.Length + data.Length + 4];
        f[0] = delimiter;
        Array.Copy(address, 0, f, 1, address.Length);
        f[address.Length + 1] = cmd;
        f[address.Length + 2] = (byte)data.Length;
        Array.Copy(data, 0, f, address.Length + 3, data.Length);
        for (int i = 0; i < f.Length - 1; i++)
            f[f.Length - 1] ^= f[i];
        return f;
    }

    /// <summary>
    /// Where a frame's data starts: after delimiter, address, command and byte count.
    /// </summary>
    public static int DataStart(byte[] frame)
    {
        return (frame[0] & 0x80) != 0 ? 8 : 4;
    }

    public byte[] Answer(byte[] frame)
    {
        if (frame.Length < 5)
            return null;
        int start = DataStart(frame);
        if (frame.Length < start + 1 || frame.Length != start + frame[start - 1] + 1)
            return null;
        byte check = 0;
        for (int i = 0; i < frame.Length; i++)
            check ^= frame[i];
        if (check != 0)
            return null;
        bool mine = start == 4
            ? (frame[1] & 0x3F) == id.address
            : (frame[1] & 0x3F) == (id.manufacturerid & 0x3F) && frame[2] == id.devicetype
              && (uint)(frame[3] << 16 | frame[4] << 8 | frame[5]) == (id.hartdeviceid & 0xFFFFFF);
        if (!mine)
            return null;

        byte cmd = frame[start - 2];
        List<byte> data = new List<byte>();
        byte response = 0;
        switch (cmd)
        {
            case 0:
                data.AddRange(new byte[] { 254, id.manufacturerid, id.devicetype, id.preamble_len, 5, 1, 1, 1, 0 });
                data.AddRange(new byte[] { (byte)(id.hartdeviceid >> 16), (byte)(id.hartdeviceid >> 8), (byte)id.hartdeviceid });
                break;
            case 3:
                data.AddRange(Bytes(Current));
                for (int i = 0; i < 4; i++)
                {
                    data.Add(Units[i]);
                    data.AddRange(Bytes(Values[i]));
                }
                break;
            case 14:
                data.AddRange(new byte[] { (byte)(SensorSerial >> 16), (byte)(SensorSerial >> 8), (byte)SensorSerial, Units[0] });
                data.AddRange(Bytes(UpperLimit));
                data.AddRange(Bytes(LowerLimit));
                data.AddRange(Bytes(MinimumSpan));
                break;
            default:
                response = 64;
                break;
        }
        data.InsertRange(0, new byte[] { response, 0 });
        byte[] address = new byte[start - 3];
        Array.Copy(frame, 1, address, 0, address.Length);
        return Frame((byte)(frame[0] | 0x04), address, cmd, data.ToArray());
    }

    /// <summary>
    /// An IEEE 754 single, most significant byte first, as HART sends it.
    /// </summary>
    private static byte[] Bytes(float value)
    {
        byte[] b = BitConverter.GetBytes(value);
        Array.Reverse(b);
        return b;
    }
}
