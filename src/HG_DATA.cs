/*
 * Plain value-type records with no behaviour of their own: STRUCT_HART gathers a system record
 * (runtime status bytes plus settings that nest a port setting) with arrays of module and command
 * records. Because every type here is a struct, assigning or passing one copies all its fields,
 * nested structs included, while array fields still point at the same arrays.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;

#region 结构体枚举
public struct STRUCT_HSYS
{
    public STRUC_HSTATUS status;
    public STRUC_HSYS_Setting setting;
}
public struct STRUC_HSTATUS
{
    public byte reset;
    public byte autopolling;
    public byte output_trigger;
    public byte cmd_index;
    public byte state_machine;
    public byte request_count;
    public byte response_count;
    public byte error_count;
    public byte error_status;
    public byte error_cmd_index;
}
public struct STRUC_HSYS_Setting
{
    public byte module_count;
    public byte cmd_count;
    public uint cmd_interval;
    public uint cmd_timeout;
    public byte auto_polling;
    public byte retry_cnt;
    /// <summary>
    /// Nested by value, so copying a settings record also copies this one.
    /// </summary>
    public STRUCT_MSetting MSet;
}
public struct STRUCT_MSetting
{
    public STRUCT_HCOMSetting com;
    public byte protocol;
    public byte netid;
    public byte swap_code;
}
public struct STRUC_HMODULE
{
    public STRUC_HModule_Setting setting;
}
public struct STRUC_HModule_Setting
{
    public byte ch;
    public byte auto_config;
    public byte preamble_len;
    public byte master_type;
    public byte frame_type;
    public byte network;
    public byte address;
    public byte manufacturerid;
    public byte devicetype;
    public uint hartdeviceid;
    public byte cmd0_mode;
    public byte cmd3_mode;
    public byte auto_getid;
}
public struct STRUCT_HART
{
    public STRUCT_HSYS sys;
    /// <summary>
    /// A new STRUCT_HART leaves mod and cmd null, so both arrays must be created before indexing,
    /// and copies of the struct share them.
    /// </summary>
    public STRUC_HMODULE[] mod;
    public STRUCT_HART_CMD[] cmd;
}
public struct STRUCT_HART_CMD
{
    public byte mode;
    public byte status;
    public uint status_addr;
    public STRUCT_HART_CMD_Setting setting;
}
public struct STRUCT_HART_CMD_Setting
{
    public byte mod_index;
    public byte cmd_num;
    public byte mode;
    public byte in_len;
    public byte out_len;
    public uint in_addr;
    public uint out_addr;
    public byte in_offset;
}
/// <summary>
/// Has the same fields as STRUCT_HCOMSetting but is a separate type, so moving values between the
/// two means copying each field.
/// </summary>
public struct STRUC_COM
{
    public byte port;
    public uint baud;
    public byte databits;
    public byte stopbits;
    public byte parity;
}
public struct STRUC_HDEVICE_INFO
{
    public byte cmd0_response1;
    public byte cmd0_response2;
    public byte manufacturerid;
    public byte devicetype;
    public byte preamble_len;
    public byte command_reversion;
    public byte specific_revision;
    public byte soft_version;
    public byte hard_version;
    public byte flags;
    public uint hartdeviceid;
    public byte cmd3_response1;
    public byte cmd3_response2;
    /// <summary>
    /// This array and the four value arrays below start null and carry no fixed length, so readers
    /// must check both before use.
    /// </summary>
    public byte[] pv_cuttent;
    public byte pv1_unit;
    public byte[] pv1_value;
    public byte pv2_unit;
    public byte[] pv2_value;
    public byte pv3_unit;
    public byte[] pv3_value;
    public byte pv4_unit;
    public byte[] pv4_value;
}
public struct STRUCT_HCOMSetting
{
    public byte port;
    public UInt32 baud;
    public byte databits;
    public byte stopbits;
    public byte parity;
}
#endregion
