// Stand-in for the module library (hart_mf_net), which is the maker's and is not part of this
// source. It has the calls TortaVel makes and talks to the GatewayModule stand-in beside it
// instead of a serial port: no port is opened.
using System;
using System.IO.Ports;

/// <summary>
/// A call that reaches the module returns a positive value while its reply is pending, 0 when it is
/// done and a negative code when it failed. The module answers only a request sent with its active
/// Modbus settings; any other request stays pending until its timeout has passed, then fails.
/// </summary>
public class HART_MF_NET
{
    public const int ERR_PORT_CLOSED = -1;
    public const int ERR_TIMEOUT = -2;
    public const int ERR_REFUSED = -3;
    public const int ERR_NO_COMMAND = -4;
    public const int ERR_POLLING_ON = -71;

    /// <summary>
    /// hart[0] holds what Get_Configuration and Diagnostic_ALL_Status read from the module.
    /// </summary>
    public STRUCT_HART[] hart = new STRUCT_HART[1];

    private readonly GatewayModule module = new GatewayModule();

    // The host side of the link: Hart_Init's port settings, the registration's protocol and net id.
    private bool open;
    private uint baud;
    private byte parity, databits, stopbits, protocol, netid;

    // The request in flight, repeated by the caller until it is answered or timed out.
    private string pendingOp;
    private int pendingStart;

    public HART_MF_NET()
    {
        hart[0] = GatewayModule.NewHart();
    }

    /// <summary>
    /// settings: "COM1:,115200,N,8,1". Returns 0, or -1 when the text does not parse.
    /// </summary>
    public int Hart_Init(string settings, ref SerialPort port, int index)
    {
        string[] s = settings.Split(',');
        uint b;
        byte d, st;
        if (s.Length != 5 || !uint.TryParse(s[1], out b) || !byte.TryParse(s[3], out d) || !byte.TryParse(s[4], out st))
            return -1;
        baud = b;
        parity = (byte)"NOE".IndexOf(s[2].ToUpper());
        databits = d;
        stopbits = st;
        open = true;
        pendingOp = null;
        return 0;
    }

    public int Hart_Release(int index)
    {
        open = false;
        pendingOp = null;
        return 0;
    }

    /// <summary>
    /// protocol: "RTU,1" or "ASCII,5", the Modbus framing and net id the requests go out with.
    /// </summary>
    public int HartDevice_REGISTRATION(int index, byte port, int option, string protocol)
    {
        string[] s = protocol.Split(',');
        byte id;
        if (s.Length != 2 || (s[0] != "RTU" && s[0] != "ASCII") || !byte.TryParse(s[1], out id))
            return -1;
        this.protocol = (byte)(s[0] == "RTU" ? 1 : 2);
        netid = id;
        return 0;
    }

    private int Exchange(string op, uint timeout, Func<int> reply)
    {
        if (!open)
            return ERR_PORT_CLOSED;
        if (pendingOp != op)
        {
            pendingOp = op;
            pendingStart = Environment.TickCount;
            return 1;
        }
        if (module.Answers(baud, parity, databits, stopbits, protocol, netid))
        {
            pendingOp = null;
            return reply();
        }
        if (unchecked(Environment.TickCount - pendingStart) < timeout)
            return 1;
        pendingOp = null;
        return ERR_TIMEOUT;
    }

    public int Get_Configuration(int index, uint timeout)
    {
        return Exchange("cfg", timeout, () => { hart[0] = module.Configuration(); return 0; });
    }

    public int Get_NameOfModule(int index, ref char[] name, int len, uint timeout)
    {
        char[] buf = name;
        return Exchange("name", timeout, () => { Fill(buf, len, module.Name); return 0; });
    }

    public int Get_FWVersionOfModule(int index, ref char[] version, int len, uint timeout)
    {
        char[] buf = version;
        return Exchange("fw", timeout, () => { Fill(buf, len, module.FWVersion); return 0; });
    }

    public int Read_DefOut_Data(int index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("rdef", timeout, () => Copy(module.defout, 0, b, 0, len));
    }

    public int Write_DefOut_Data(int index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("wdef", timeout, () => Copy(b, 0, module.defout, 0, len));
    }

    public int HartMod_Reset(int index, uint timeout)
    {
        return Exchange("reset", timeout, () => { module.Reset(); return 0; });
    }

    public int Diagnostic_ALL_Status(int index, uint timeout)
    {
        return Exchange("diag", timeout, () =>
        {
            module.Scan();
            hart[0].sys.status = module.status;
            for (int i = 0; i < hart[0].cmd.Length; i++)
                hart[0].cmd[i].status = module.cmdstatus[i];
            return 0;
        });
    }

    /// <summary>
    /// record 0 is the latest failed exchange, 1 and 2 the ones before it.
    /// </summary>
    public int Get_ErrorRecord(int index, int record, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("rec" + record, timeout, () => Copy(module.ErrorRecord(record), 0, b, 0, len));
    }

    public int Read_SysOut_Data(int index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("rout", timeout, () => Copy(module.output, 0, b, 0, len));
    }

    public int Read_SysIn_Data(int index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("rin", timeout, () => { module.Scan(); return Copy(module.input, 0, b, 0, len); });
    }

    public int Write_SysOut_Data(int index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("wout", timeout, () => { module.WriteOutput(b, len); return 0; });
    }

    public int Read_Cmd_Out_Data(int index, uint cmd_index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("rcout" + cmd_index, timeout, () =>
        {
            STRUCT_HART_CMD_Setting c;
            if (!module.Command(cmd_index, out c))
                return ERR_NO_COMMAND;
            return Copy(module.output, (int)c.out_addr, b, 0, Math.Min(len, c.out_len));
        });
    }

    public int Read_Cmd_In_Data(int index, uint cmd_index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("rcin" + cmd_index, timeout, () =>
        {
            STRUCT_HART_CMD_Setting c;
            if (!module.Command(cmd_index, out c))
                return ERR_NO_COMMAND;
            module.Scan();
            return Copy(module.input, (int)c.in_addr, b, 0, Math.Min(len, c.in_len));
        });
    }

    public int Write_Cmd_Out_Data(int index, uint cmd_index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("wcout" + cmd_index, timeout, () => module.WriteCommandOutput(cmd_index, b, len) ? 0 : ERR_NO_COMMAND);
    }

    public int Send_Configuration(int index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("send", timeout, () => module.ReceiveConfiguration(b, len) ? 0 : ERR_REFUSED);
    }

    /// <summary>
    /// buf[0] is the frame's length, buf[1..] the HART frame from delimiter to checksum. Refused
    /// with -71 while the module polls on its own.
    /// </summary>
    public int TWrite_Cmd_Data(int index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("twrite", timeout, () =>
        {
            if (module.config.sys.setting.auto_polling != 0)
                return ERR_POLLING_ON;
            byte[] frame = new byte[Math.Min(b[0], len - 1)];
            Array.Copy(b, 1, frame, 0, frame.Length);
            module.Through(frame);
            return 0;
        });
    }

    /// <summary>
    /// buf[0] is the reply's length, 0 when no field device answered, buf[1..] the reply frame.
    /// </summary>
    public int TRead_Cmd_Data(int index, ref byte[] buf, int len, uint timeout)
    {
        byte[] b = buf;
        return Exchange("tread", timeout, () =>
        {
            byte[] reply = module.throughReply ?? new byte[0];
            b[0] = (byte)reply.Length;
            return Copy(reply, 0, b, 1, Math.Min(reply.Length, len - 1));
        });
    }

    /// <summary>
    /// Writes the name of a HART engineering unit code, NULs after it. 0 when the code is known.
    /// </summary>
    public int GetUnitFromCode(byte code, ref char[] name, int len)
    {
        string unit = HartUnits.Name(code);
        if (unit == null)
            return 1;
        Fill(name, len, unit);
        return 0;
    }

    /// <summary>
    /// Builds an IEEE 754 single from four bytes, most significant first. Nonzero for NaN.
    /// </summary>
    public int GetFloatFromByte(ref double value, byte b3, byte b2, byte b1, byte b0)
    {
        float f = BitConverter.ToSingle(new byte[] { b0, b1, b2, b3 }, 0);
        if (float.IsNaN(f))
            return 1;
        value = f;
        return 0;
    }

    private static void Fill(char[] buf, int len, string text)
    {
        for (int i = 0; i < Math.Min(len, buf.Length); i++)
            buf[i] = i < text.Length ? text[i] : '\0';
    }

    private static int Copy(byte[] from, int at, byte[] to, int into, int len)
    {
        Array.Copy(from, at, to, into, Math.Max(0, Math.Min(len, Math.Min(from.Length - at, to.Length - into))));
        return 0;
    }
}
