/*
 * Edits a HART device configuration held in the chart field and moves it between the main form, a
 * binary file and the device. The load handlers (from the main form's copy, from a file, or from
 * built-in defaults) replace chart and then call UpdateSetting, which rebuilds the tree of device,
 * system, module and command nodes. Selecting a node lists its values, and right-click menus open
 * edit dialogs that change chart before the tree is rebuilt. The command table keeps two
 * default-command slots per module at the front and packs user commands after them, and
 * Resort_UCmd restores that packing after each user-command add, edit or delete. Saving to the
 * device fills the main form's sdata buffer and posts a request code, then timer1_Tick waits for
 * the main form's iodataupdate flag before it offers a reset and re-enables the buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace TortaVel
{
    /// <summary>
    /// The form's state is chart plus the node map in tree_node. Every change to chart has to be
    /// followed by UpdateSetting, because the selection and menu handlers reach modules and
    /// commands only through the nodes recorded there.
    /// </summary>
    public class DeviceConfig : Form
    {
        /// <summary>
        /// Base in_addr for the default command-0 slot of module 0. SetModSetting and LDS_BTN_Click
        /// add 14 per module, which equals that command's in_len, so module 2 starts at 1012 + 28 =
        /// 1040.
        /// </summary>
        private const int DB_MCMD0_Addr = 1012;
        /// <summary>
        /// Base in_addr for the default command-3 slots, stepped by 26 per module to match its
        /// in_len; module 1 gets 1236 + 26 = 1262.
        /// </summary>
        private const int DB_MCMD3_Addr = 1236;
        /// <summary>
        /// Owner form. It supplies MAX_MODULE and MAX_USER_CMD, the display names, the
        /// configuration copied by LFD_BTN_Click, the sdata send buffer, and the iScanUserProcess
        /// and iodataupdate flags used for device requests.
        /// </summary>
        MForm mainform;
        /// <summary>
        /// Working configuration. cmd holds 2 * MAX_MODULE default slots first (slot 2i for command
        /// 0 of module i, slot 2i + 1 for command 3), then MAX_USER_CMD user slots. cmd.mode is 0
        /// for an empty slot, 1 for a default command and 2 for a user command.
        /// </summary>
        STRUCT_HART chart;
        /// <summary>
        /// Maps tree nodes back to modules and chart.cmd slots. UpdateSetting reallocates it, so
        /// node references taken before a rebuild no longer match.
        /// </summary>
        STRUCT_TREE_NODE tree_node;
        /// <summary>
        /// System node that tree_init creates; treeView1_MouseUp compares against it to decide when
        /// to show Sys_CMenu.
        /// </summary>
        private TreeNode sysnode = new TreeNode();
        /// <summary>
        /// Node under the right-click that opened a menu. The menu handlers search tree_node for it
        /// to find the module or command they act on.
        /// </summary>
        private TreeNode SelectNode;
        /// <summary>
        /// Set when a settings write has been handed to the main form, and cleared by timer1_Tick
        /// when the main form reports completion.
        /// </summary>
        private bool iodataupdate_tri = false;
        /// <summary>
        /// Set while a reset request is outstanding. timer1_Tick clears it and re-enables the
        /// buttons once iodataupdate becomes true again.
        /// </summary>
        private bool sys_reset_event = false;
        /// <summary>
        /// Request code of the pending device operation. STD_BTN_Click sets 0x22, and timer1_Tick
        /// resets it to 0 after handling the completion.
        /// </summary>
        private byte ioevent = 0;

        /// <summary>
        /// False while a device request is pending. treeView1_MouseUp then withholds the module and
        /// command menus, although the system menu is still shown.
        /// </summary>
        private bool data_edit_enable = true;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button LDS_BTN;
        private System.Windows.Forms.Button STD_BTN;
        private System.Windows.Forms.Button STF_BTN;
        private System.Windows.Forms.Button LFD_BTN;
        private System.Windows.Forms.Button LFF_BTN;
        /// <summary>
        /// Enabled in InitializeComponent; its tick handler polls the completion flags of device
        /// requests.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        /// <summary>
        /// Menu for the system node: edit the system settings or add a module.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip Sys_CMenu;
        private System.Windows.Forms.ToolStripMenuItem SEdit_Item;
        private System.Windows.Forms.ToolStripMenuItem SAMod_Item;
        /// <summary>
        /// Menu for module nodes: edit, delete, or add a user command.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip Mod_CMenu;
        private System.Windows.Forms.ToolStripMenuItem MEdit_Item;
        private System.Windows.Forms.ToolStripMenuItem MDel_Item;
        private System.Windows.Forms.ToolStripMenuItem MACmd_Item;
        /// <summary>
        /// Menu for user command nodes; default command nodes get no menu.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip Cmd_CMenu;
        private System.Windows.Forms.ToolStripMenuItem CEdit_Item;
        private System.Windows.Forms.ToolStripMenuItem CDel_Item;

        public DeviceConfig(MForm myForm)
        {
            // The controls must exist before the load below fills treeView1 and listView1.
            InitializeComponent();
            this.mainform = myForm;
            // Starts from the configuration the main form currently holds; the handler uses
            // neither of its arguments.
            this.LFD_BTN_Click(null, null);
        }

        /// <summary>
        /// Tree bookkeeping. modnode[i] is module i's node, and cmd lists every command node in the
        /// order tree_init created it, each paired with the chart.cmd slot it shows.
        /// </summary>
        public struct STRUCT_TREE_NODE
        {
            public TreeNode[] modnode;
            public STRUCT_CMD_NODE[] cmd;
        }

        /// <summary>
        /// Links one command tree node to its slot in chart.cmd.
        /// </summary>
        public struct STRUCT_CMD_NODE
        {
            public int cmdindex;
            public TreeNode cmdnode;         
        }

        /// <summary>
        /// Reallocates the tree_node arrays and redraws both views from chart. Old node references
        /// stop matching after this call, so callers run it after every change to chart rather than
        /// patching the tree.
        /// </summary>
        private void UpdateSetting()
        {
            this.tree_node.modnode = new TreeNode[this.mainform.module.MAX_MODULE];
            // Sized like chart.cmd, so every default and user slot can have a node entry.
            this.tree_node.cmd = new STRUCT_CMD_NODE[this.mainform.module.MAX_USER_CMD + (this.mainform.module.MAX_MODULE * 2)];
            this.tree_init();
            this.list_init();     
        }

        /// <summary>
        /// Builds the root (device name), the system node, and then one node per module. Each
        /// module node gets its default command nodes first, chosen by cmd0_mode and cmd3_mode
        /// rather than by the slot's mode, and then the user commands assigned to it.
        /// </summary>
        private void tree_init()
        {
            // Running index into tree_node.cmd, shared across all modules, so entries are numbered
            // in display order.
            byte cmd_cnt = 0;
            string cmd_num;
            TreeNode newNode = new TreeNode();
            
            treeView1.Nodes.Clear();

            newNode = this.treeView1.Nodes.Add(this.mainform.module.devicename);
            this.sysnode = newNode.Nodes.Add(mainform.module.systemname);

            // Only the first module_count modules get nodes; entries beyond that count are not
            // shown even if they hold data.
            for (int i = 0; i < chart.sys.setting.module_count; i++)
            {
                this.tree_node.modnode[i] = newNode.Nodes.Add(this.mainform.module.modulename[i]);

                if (chart.mod[i].setting.cmd0_mode > 0)
                {
                    // Module i's command-0 slot is 2i, so module 3 maps to slot 6, and its
                    // command-3 slot below is 7.
                    this.tree_node.cmd[cmd_cnt].cmdindex = (i * 2);
                    this.tree_node.cmd[cmd_cnt].cmdnode = this.tree_node.modnode[i].Nodes.Add(this.mainform.module.dcmd0name);
                    cmd_cnt++;
                }

                if (chart.mod[i].setting.cmd3_mode > 0)
                {
                    this.tree_node.cmd[cmd_cnt].cmdindex = (i * 2) + 1;
                    this.tree_node.cmd[cmd_cnt].cmdnode = this.tree_node.modnode[i].Nodes.Add(this.mainform.module.dcmd3name);
                    cmd_cnt++;
                }


                // Only the first cmd_count user slots are scanned. This relies on Resort_UCmd
                // keeping user commands packed from slot 2 * MAX_MODULE with no gaps. A user
                // command whose mod_index matches no shown module gets no node.
                for (int j = 0; j < chart.sys.setting.cmd_count; j++)
                {
                    if (chart.cmd[j+(this.mainform.module.MAX_MODULE*2)].mode == 2)
                    {
                        if (chart.cmd[j+(this.mainform.module.MAX_MODULE*2)].setting.mod_index == i)
                        {
                            // The label appends the HART command number in parentheses; command
                            // number 13 shows as the user command name followed by (13).
                            cmd_num = "(" + chart.cmd[j+(this.mainform.module.MAX_MODULE*2)].setting.cmd_num.ToString() + ")";
                            // cmdindex keeps the chart slot so the selection and menu handlers can
                            // reach this command from its node.
                            this.tree_node.cmd[cmd_cnt].cmdindex = j+(this.mainform.module.MAX_MODULE*2);
                            this.tree_node.cmd[cmd_cnt].cmdnode = this.tree_node.modnode[i].Nodes.Add(this.mainform.module.ucmdname + cmd_num);
                            cmd_cnt++;
                        }
                    }
                }
                

            }
            treeView1.ExpandAll();
        }

        /// <summary>
        /// Shows the same two rows that treeView1_AfterSelect lists when the root is selected.
        /// </summary>
        private void list_init()
        {
           
            ListViewItem viewitem = new ListViewItem();

            this.listView1.Items.Clear();
            viewitem = this.listView1.Items.Add("Module Name");
            viewitem.SubItems.Add(mainform.module.devicename);
            viewitem = this.listView1.Items.Add("Firmware Version");
            viewitem.SubItems.Add(mainform.module.fwversion);
        }

        /// <summary>
        /// Locks editing and all five operation buttons while a device request is outstanding.
        /// </summary>
        private void Disable_Control_Object()
        {
            this.data_edit_enable = false;
            this.STD_BTN.Enabled = false;
            this.STF_BTN.Enabled = false;
            this.LFD_BTN.Enabled = false;
            this.LFF_BTN.Enabled = false;
            this.LDS_BTN.Enabled = false;
        }

        /// <summary>
        /// Called only from timer1_Tick, when a request finishes or the reset prompt is declined.
        /// </summary>
        private void Enable_Control_Object()
        {
            this.data_edit_enable = true;
            this.STD_BTN.Enabled = true;
            this.STF_BTN.Enabled = true;
            this.LFD_BTN.Enabled = true;
            this.LFF_BTN.Enabled = true;
            this.LDS_BTN.Enabled = true;
        }

        /// <summary>
        /// Rebuilds listView1 for the selected node. The top node shows device info and its first
        /// child shows system and Modbus settings; any other node is looked up in tree_node as a
        /// module or a command.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode baseNode = new TreeNode();
            ListViewItem viewitem = new ListViewItem();
            string viewstr;
            

            listView1.Items.Clear();

            // TopNode is the first visible node. The comparisons below treat it as the root that
            // tree_init built and its FirstNode as the system node.
            baseNode = treeView1.TopNode;
            
            if (e.Node == baseNode)
            {
                viewitem = listView1.Items.Add("Module Name");
                viewitem.SubItems.Add(mainform.module.devicename);
                viewitem = listView1.Items.Add("Firmware Version");
                viewitem.SubItems.Add(mainform.module.fwversion);
            }
            else if (e.Node == baseNode.FirstNode)
            {
                viewitem = listView1.Items.Add("Module Name");
                viewitem.SubItems.Add(mainform.module.systemname);
                viewitem = listView1.Items.Add(" ");
                viewitem = listView1.Items.Add("[ --- System Info --- ]");

                viewitem = listView1.Items.Add("HART Device Count");
                viewitem.SubItems.Add(chart.sys.setting.module_count.ToString());
                viewitem = listView1.Items.Add("User Cmd Count");
                viewitem.SubItems.Add(chart.sys.setting.cmd_count.ToString());
                viewitem = listView1.Items.Add("Cmd Interval (ms)");
                viewitem.SubItems.Add(chart.sys.setting.cmd_interval.ToString());
                viewitem = listView1.Items.Add("Cmd Timeout (ms)");
                viewitem.SubItems.Add(chart.sys.setting.cmd_timeout.ToString());
                viewitem = listView1.Items.Add("Auto Polling");
                // Any nonzero auto_polling shows as Enable.
                if (chart.sys.setting.auto_polling == 0)
                {
                    viewitem.SubItems.Add("Disable");
                }
                else
                {
                    viewitem.SubItems.Add("Enable");
                }
                viewitem = listView1.Items.Add("Retry Count");
                viewitem.SubItems.Add(chart.sys.setting.retry_cnt.ToString());

                viewitem = listView1.Items.Add(" ");
                viewitem = listView1.Items.Add("[ --- Modbus Info --- ]");

                // The serial rows are listed only when selecteddevicesn is 0; swap mode is listed
                // in every case.
                if (mainform.module.selecteddevicesn == 0)
                {
                    viewitem = listView1.Items.Add("Port No.");
                    viewitem.SubItems.Add(chart.sys.setting.MSet.com.port.ToString());
                    viewitem = listView1.Items.Add("Baud Rate(bps)");
                    viewitem.SubItems.Add(chart.sys.setting.MSet.com.baud.ToString());
                    viewitem = listView1.Items.Add("Data Bit");
                    viewitem.SubItems.Add(chart.sys.setting.MSet.com.databits.ToString());
                    viewitem = listView1.Items.Add("Stop Bit");
                    viewitem.SubItems.Add(chart.sys.setting.MSet.com.stopbits.ToString());
                    viewitem = listView1.Items.Add("Parity");
                    // A parity or protocol value outside 0 to 2 adds the row with an empty value
                    // column.
                    if (chart.sys.setting.MSet.com.parity == 0)
                    {
                        viewitem.SubItems.Add("None");
                    }
                    else if (chart.sys.setting.MSet.com.parity == 1)
                    {
                        viewitem.SubItems.Add("Odd");
                    }
                    else if (chart.sys.setting.MSet.com.parity == 2)
                    {
                        viewitem.SubItems.Add("Even");
                    }
                    viewitem = listView1.Items.Add("Protocol");
                    if (chart.sys.setting.MSet.protocol == 0)
                    {
                        viewitem.SubItems.Add("Reserve");
                    }
                    else if (chart.sys.setting.MSet.protocol == 1)
                    {
                        viewitem.SubItems.Add("Modbus RTU Slave");
                    }
                    else if (chart.sys.setting.MSet.protocol == 2)
                    {
                        viewitem.SubItems.Add("Modbus ASCII Slave");
                    }
                    viewitem = listView1.Items.Add("Net ID");
                    viewitem.SubItems.Add(chart.sys.setting.MSet.netid.ToString());
                }

                viewitem = listView1.Items.Add("Swap Mode");
                // swap_code 0 to 3 maps to None, Byte, Word and Word & Byte; any other value
                // leaves the value column empty.
                if (chart.sys.setting.MSet.swap_code == 0)
                {
                    viewitem.SubItems.Add("None");
                }
                else if (chart.sys.setting.MSet.swap_code == 1)
                {
                    viewitem.SubItems.Add("Byte");
                }
                else if (chart.sys.setting.MSet.swap_code == 2)
                {
                    viewitem.SubItems.Add("Word");
                }
                else if (chart.sys.setting.MSet.swap_code == 3)
                {
                    viewitem.SubItems.Add("Word & Byte");
                }
            }
            else
            {
                bool md_node = false;
                bool cmd_node = false;
                int md_index = 0;
                int cmd_index = 0;
                
                md_index = 0;
                // Linear search of the module nodes. md_index stops at the match, which is also
                // that module's index in chart.mod and modulename.
                while (md_index < chart.sys.setting.module_count)
                {
                    if (e.Node == this.tree_node.modnode[md_index])
                    {
                        md_node = true;
                        break;
                    }
                    md_index++;
                }

                if (!md_node)
                {
                    cmd_index = 0;
                    // The bound covers all default slots plus cmd_count, which is every entry
                    // tree_init can have filled. Unused entries have a null node and never match
                    // the selected node.
                    while(cmd_index < chart.sys.setting.cmd_count + (this.mainform.module.MAX_MODULE*2))
                    {
                        if (e.Node == this.tree_node.cmd[cmd_index].cmdnode)
                        {
                            cmd_node = true;
                            break;
                        }
                        cmd_index++;
                    }
                }

                if (md_node)
                {
                    viewitem = listView1.Items.Add("HART Device Name");
                    viewitem.SubItems.Add(mainform.module.modulename[md_index]);
                    viewitem = listView1.Items.Add("HART Channel");
                    viewitem.SubItems.Add(chart.mod[md_index].setting.ch.ToString());
                    viewitem = listView1.Items.Add("Auto Configuration");
                    // auto_config 1 reads as Enable, 0 as Disable, and anything else as ???.
                    if (chart.mod[md_index].setting.auto_config == 1)
                    {
                        viewitem.SubItems.Add("Enable");
                    }
                    else if (chart.mod[md_index].setting.auto_config == 0)
                    {
                        viewitem.SubItems.Add("Disable");
                    }
                    else
                    {
                        viewitem.SubItems.Add("???");
                    }

                    viewitem = listView1.Items.Add("Network");
                    if (chart.mod[md_index].setting.network == 0)
                    {
                        viewitem.SubItems.Add("Point to Point");
                    }
                    else if (chart.mod[md_index].setting.network == 1)
                    {
                        viewitem.SubItems.Add("Multi-Drop");
                    }
                    else
                    {
                        viewitem.SubItems.Add("???");
                    }

                    // Addressing rows appear only when auto configuration is off. A long frame
                    // adds the unique-ID fields unless auto_getid is nonzero.
                    if (chart.mod[md_index].setting.auto_config == 0)
                    {
                        viewitem = listView1.Items.Add("Preamble Length");
                        viewitem.SubItems.Add(chart.mod[md_index].setting.preamble_len.ToString());
                        viewitem = listView1.Items.Add("Master Type");
                        if (chart.mod[md_index].setting.master_type == 1)
                        {
                            viewitem.SubItems.Add("Primary Master");
                        }
                        else if (chart.mod[md_index].setting.master_type == 0)
                        {
                            viewitem.SubItems.Add("Secondary Master");
                        }
                        viewitem = listView1.Items.Add("Frame Type");
                        if (chart.mod[md_index].setting.frame_type == 0)
                        {
                            viewitem.SubItems.Add("Short Frame");
                            viewitem = listView1.Items.Add("Module Address");
                            viewitem.SubItems.Add(chart.mod[md_index].setting.address.ToString());
                        }
                        else if (chart.mod[md_index].setting.frame_type == 1)
                        {
                            viewitem.SubItems.Add("Long Frame");
                            viewitem = listView1.Items.Add("Module Address");
                            viewitem.SubItems.Add(chart.mod[md_index].setting.address.ToString());
                            viewitem = listView1.Items.Add("Auto Get Unique ID");
                            if (chart.mod[md_index].setting.auto_getid == 0)
                            {
                                viewitem.SubItems.Add("Disable");
                                viewitem = listView1.Items.Add("Manufacturer ID");
                                viewitem.SubItems.Add(chart.mod[md_index].setting.manufacturerid.ToString());
                                viewitem = listView1.Items.Add("Device Type");
                                viewitem.SubItems.Add(chart.mod[md_index].setting.devicetype.ToString());
                                viewitem = listView1.Items.Add("HART Device ID");
                                viewitem.SubItems.Add(chart.mod[md_index].setting.hartdeviceid.ToString());
                            }
                            else
                            {
                                viewitem.SubItems.Add("Enable");
                            }
                        }
                    }

                    // cmd0_mode and cmd3_mode use 0 Disable, 1 Initial and 2 Polling. These are
                    // the same values SetModSetting turns into the module's default slots.
                    viewitem = listView1.Items.Add("Default Command(0)");
                    switch (chart.mod[md_index].setting.cmd0_mode)
                    {
                        case 0:
                            viewitem.SubItems.Add("Disable");
                            break;
                        case 1:
                            viewitem.SubItems.Add("Initial");
                            break;
                        case 2:
                            viewitem.SubItems.Add("Polling");
                            break;
                        default:
                            viewitem.SubItems.Add("xxxx");
                            break;
                    }

                    viewitem = listView1.Items.Add("Default Command(3)");
                    switch (chart.mod[md_index].setting.cmd3_mode)
                    {
                        case 0:
                            viewitem.SubItems.Add("Disable");
                            break;
                        case 1:
                            viewitem.SubItems.Add("Initial");
                            break;
                        case 2:
                            viewitem.SubItems.Add("Polling");
                            break;
                        default:
                            viewitem.SubItems.Add("xxxx");
                            break;
                    }
                }
                else if (cmd_node)
                {
                    // tmp is the chart.cmd slot; cmd_index only addresses tree_node.cmd.
                    int tmp = this.tree_node.cmd[cmd_index].cmdindex;
                    viewstr = "(" + chart.cmd[tmp].setting.cmd_num.ToString() + ")";
                    viewitem = listView1.Items.Add("Commnad Name");
                    // A default command (mode 1) is named by its command number, 0 or 3. A user
                    // command (mode 2) is named by the user name plus its number.
                    if (chart.cmd[tmp].mode == 1)
                    {
                        if (chart.cmd[tmp].setting.cmd_num == 0)
                        {
                            viewitem.SubItems.Add(mainform.module.dcmd0name);
                        }
                        else if (chart.cmd[tmp].setting.cmd_num == 3)
                        {
                            viewitem.SubItems.Add(mainform.module.dcmd3name);
                        }
                        else
                        {
                            viewitem.SubItems.Add("xxxx");
                        }
                    }
                    else if (chart.cmd[tmp].mode == 2)
                    {
                        viewitem.SubItems.Add(mainform.module.ucmdname + viewstr);
                    }
                    viewitem = listView1.Items.Add("HART Device Index");
                    viewitem.SubItems.Add(chart.cmd[tmp].setting.mod_index.ToString());

                    // User slots are numbered from zero after the default block; with MAX_MODULE =
                    // 4, slot 10 is user command 2. Default slots get no such row.
                    if (tmp >= this.mainform.module.MAX_MODULE * 2)
                    {
                        int tmpcmdindex = tmp - (this.mainform.module.MAX_MODULE * 2);
                        viewitem = listView1.Items.Add("User Command Index");
                        viewitem.SubItems.Add(tmpcmdindex.ToString());
                    }

                    viewitem = listView1.Items.Add("Command No.");
                    viewitem.SubItems.Add(chart.cmd[tmp].setting.cmd_num.ToString());
                    
                    
                    // The low three bits of setting.mode select the schedule: 0 Initial, 1
                    // Polling, 2 Manual. For example, mode 0x09 reads as Polling with the Simple
                    // format.
                    int mode = chart.cmd[tmp].setting.mode & 0x07;
                    viewitem = listView1.Items.Add("Command Mode");
                    if (mode == 0)
                    {
                        viewitem.SubItems.Add("Initial");
                    }
                    else if (mode == 1)
                    {
                        viewitem.SubItems.Add("Polling");
                    }
                    else if (mode == 2)
                    {
                        viewitem.SubItems.Add("Manual");
                    }
                    else
                    {
                        viewitem.SubItems.Add("xxxx");
                    }

                    // Bit 0x08 selects the command format independently of the schedule bits.
                    mode = chart.cmd[tmp].setting.mode & 0x08;
                    if (mode == 0)
                    {
                        viewitem = listView1.Items.Add("Command Format");
                        viewitem.SubItems.Add("Normal");
                    }
                    else
                    {
                        viewitem = listView1.Items.Add("Command Format");
                        viewitem.SubItems.Add("Simple");
                    }

                    viewitem = listView1.Items.Add("Cmd In Size");
                    viewitem.SubItems.Add(chart.cmd[tmp].setting.in_len.ToString());
                    viewitem = listView1.Items.Add("Cmd Out Size");
                    viewitem.SubItems.Add(chart.cmd[tmp].setting.out_len.ToString());
                    viewitem = listView1.Items.Add("Cmd In Address");
                    viewitem.SubItems.Add(chart.cmd[tmp].setting.in_addr.ToString());
                    viewitem = listView1.Items.Add("Cmd Out Address");
                    viewitem.SubItems.Add(chart.cmd[tmp].setting.out_addr.ToString());
                    viewitem = listView1.Items.Add("Cmd In Offset");
                    viewitem.SubItems.Add(chart.cmd[tmp].setting.in_offset.ToString());
                }
            }
        }

        /// <summary>
        /// Right-click handler. It selects the node under the pointer, records it in SelectNode and
        /// opens the matching context menu. The root node and default command nodes get no menu,
        /// and the module and command menus are withheld while data_edit_enable is false.
        /// </summary>
        private void treeView1_MouseUp(object sender, MouseEventArgs e)
        {
            bool md_node = false, cmd_node = false;
            int md_index = 0, cmd_index = 0;

            if (e.Button == MouseButtons.Right)
            {
                Point clickPoint = new Point(e.X, e.Y);
                TreeNode curTreeNode = treeView1.GetNodeAt(clickPoint);
                if (curTreeNode != null)
                {
                    // Selecting first also fires AfterSelect, so the list shows the node the menu
                    // will act on.
                    treeView1.SelectedNode = curTreeNode;

                    // The system menu opens even while a device request is pending.
                    if (curTreeNode == this.sysnode)
                    {
                        SelectNode = curTreeNode;
                        Sys_CMenu.Show(treeView1, clickPoint);
                        return;
                    }

                    

                    md_index = 0;
                    while (md_index < chart.sys.setting.module_count)
                    {
                        if (curTreeNode == this.tree_node.modnode[md_index])
                        {
                            md_node = true;
                            break;
                        }
                        md_index++;
                    }

                    if (!md_node)
                    {
                        cmd_index = 0;
                        while (cmd_index < chart.sys.setting.cmd_count + (this.mainform.module.MAX_MODULE*2))
                        {
                            if (curTreeNode == tree_node.cmd[cmd_index].cmdnode)
                            {
                                cmd_node = true;
                                break;
                            }
                            cmd_index++;
                        }
                    }

                    if (md_node)  //MD Node
                    {
                        if (this.data_edit_enable)
                        {
                            SelectNode = curTreeNode;
                            Mod_CMenu.Show(treeView1, clickPoint);
                        }
                    }
                    else if (cmd_node)
                    {
                        // Default commands (mode 1) follow their module's cmd0_mode and cmd3_mode
                        // and change only through the module dialog. Only user commands (mode 2)
                        // get the command menu.
                        int cmdindex = this.tree_node.cmd[cmd_index].cmdindex;

                        if (this.data_edit_enable)
                        {
                            if (chart.cmd[cmdindex].mode == 2)
                            {
                                SelectNode = curTreeNode;
                                Cmd_CMenu.Show(treeView1, clickPoint);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears chart, then fills it from a file written by STF_BTN_Click. The reset happens
        /// before the dialog, so cancelling leaves an empty configuration and the tree shows only
        /// the root and system nodes.
        /// </summary>
        private void LFF_BTN_Click(object sender, EventArgs e)
        {
            this.chart = new STRUCT_HART();
            this.chart.mod = new STRUC_HMODULE[this.mainform.module.MAX_MODULE];
            this.chart.cmd = new STRUCT_HART_CMD[this.mainform.module.MAX_USER_CMD + (this.mainform.module.MAX_MODULE * 2)];

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Stream myReadStream;
                // File size: 19 header bytes, 15 per module, 10 per command slot, then one
                // in_offset byte per user command. With MAX_MODULE = 4 and MAX_USER_CMD = 8 that
                // is 19 + 60 + 160 + 8 = 247 bytes.
                int buflen = this.mainform.module.MAX_USER_CMD + (10 * (this.mainform.module.MAX_USER_CMD + (this.mainform.module.MAX_MODULE*2))) + (15 * this.mainform.module.MAX_MODULE) + 19;
                byte[] buf = new byte[buflen];

                if ((myReadStream = openFileDialog1.OpenFile()) != null)
                {
                    BinaryReader reader = new BinaryReader(myReadStream);
                    // Read fills at most buflen bytes. Any bytes a shorter file does not supply
                    // stay zero and load as zero values.
                    reader.Read(buf, 0, buflen);

                    myReadStream.Close();

                    LoadSetting(ref buf);
                }
            }
            // Runs whether or not a file was loaded, so the views always match chart.
            this.UpdateSetting();
        }

        /// <summary>
        /// Copies the main form's configuration (hart[0]) field by field into freshly allocated
        /// chart arrays, so edits made here change only chart until it is sent. Modules beyond
        /// module_count and user slots beyond cmd_count stay zeroed.
        /// </summary>
        private void LFD_BTN_Click(object sender, EventArgs e)
        {
            this.chart = new STRUCT_HART();
            this.chart.mod = new STRUC_HMODULE[this.mainform.module.MAX_MODULE];
            this.chart.cmd = new STRUCT_HART_CMD[this.mainform.module.MAX_USER_CMD + (this.mainform.module.MAX_MODULE * 2)];

            chart.sys.setting.module_count = this.mainform.module.hart_mf_net.hart[0].sys.setting.module_count;
            chart.sys.setting.cmd_count = this.mainform.module.hart_mf_net.hart[0].sys.setting.cmd_count;
            chart.sys.setting.cmd_interval = this.mainform.module.hart_mf_net.hart[0].sys.setting.cmd_interval;
            chart.sys.setting.cmd_timeout = this.mainform.module.hart_mf_net.hart[0].sys.setting.cmd_timeout;
            chart.sys.setting.auto_polling = this.mainform.module.hart_mf_net.hart[0].sys.setting.auto_polling;
            chart.sys.setting.retry_cnt = this.mainform.module.hart_mf_net.hart[0].sys.setting.retry_cnt;
            chart.sys.setting.MSet.com.port = this.mainform.module.hart_mf_net.hart[0].sys.setting.MSet.com.port;
            chart.sys.setting.MSet.com.baud = this.mainform.module.hart_mf_net.hart[0].sys.setting.MSet.com.baud;
            chart.sys.setting.MSet.com.databits = this.mainform.module.hart_mf_net.hart[0].sys.setting.MSet.com.databits;
            chart.sys.setting.MSet.com.stopbits = this.mainform.module.hart_mf_net.hart[0].sys.setting.MSet.com.stopbits;
            chart.sys.setting.MSet.com.parity = this.mainform.module.hart_mf_net.hart[0].sys.setting.MSet.com.parity;
            chart.sys.setting.MSet.protocol = this.mainform.module.hart_mf_net.hart[0].sys.setting.MSet.protocol;
            chart.sys.setting.MSet.netid = this.mainform.module.hart_mf_net.hart[0].sys.setting.MSet.netid;
            chart.sys.setting.MSet.swap_code = this.mainform.module.hart_mf_net.hart[0].sys.setting.MSet.swap_code;
   
            for (int i = 0; i < chart.sys.setting.module_count; i++)
            {
                chart.mod[i].setting.ch = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.ch;
                chart.mod[i].setting.auto_config = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.auto_config;
                chart.mod[i].setting.preamble_len = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.preamble_len;
                chart.mod[i].setting.master_type = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.master_type;
                chart.mod[i].setting.frame_type = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.frame_type;
                chart.mod[i].setting.network = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.network;
                chart.mod[i].setting.address = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.address;
                chart.mod[i].setting.manufacturerid = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.manufacturerid;
                chart.mod[i].setting.devicetype = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.devicetype;
                chart.mod[i].setting.hartdeviceid = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.hartdeviceid;
                chart.mod[i].setting.cmd0_mode = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.cmd0_mode;
                chart.mod[i].setting.cmd3_mode = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.cmd3_mode;
                chart.mod[i].setting.auto_getid = this.mainform.module.hart_mf_net.hart[0].mod[i].setting.auto_getid;

            }

            // Copies all default slots plus the first cmd_count user slots, which covers every
            // user command while they are packed.
            for (int i = 0; i < chart.sys.setting.cmd_count + (this.mainform.module.MAX_MODULE * 2); i++)
            {
                chart.cmd[i].mode = this.mainform.module.hart_mf_net.hart[0].cmd[i].mode;
                chart.cmd[i].setting.mod_index = this.mainform.module.hart_mf_net.hart[0].cmd[i].setting.mod_index;
                chart.cmd[i].setting.cmd_num = this.mainform.module.hart_mf_net.hart[0].cmd[i].setting.cmd_num;
                chart.cmd[i].setting.mode = this.mainform.module.hart_mf_net.hart[0].cmd[i].setting.mode;
                chart.cmd[i].setting.in_len = this.mainform.module.hart_mf_net.hart[0].cmd[i].setting.in_len;
                chart.cmd[i].setting.out_len = this.mainform.module.hart_mf_net.hart[0].cmd[i].setting.out_len;
                chart.cmd[i].setting.in_addr = this.mainform.module.hart_mf_net.hart[0].cmd[i].setting.in_addr;
                chart.cmd[i].setting.out_addr = this.mainform.module.hart_mf_net.hart[0].cmd[i].setting.out_addr;
                chart.cmd[i].setting.in_offset = this.mainform.module.hart_mf_net.hart[0].cmd[i].setting.in_offset;
            }
            

            this.UpdateSetting();
        }

        /// <summary>
        /// Replaces chart with a built-in configuration: one module on channel 0 whose command 0
        /// runs at initialisation and whose command 3 is polled, plus eleven user commands, all
        /// owned by module 0.
        /// </summary>
        private void LDS_BTN_Click(object sender, EventArgs e)
        {
            this.chart = new STRUCT_HART();
            this.chart.mod = new STRUC_HMODULE[this.mainform.module.MAX_MODULE];
            this.chart.cmd = new STRUCT_HART_CMD[this.mainform.module.MAX_USER_CMD + (this.mainform.module.MAX_MODULE * 2)];

            chart.sys.setting.module_count = 1;
            // Must equal the eleven user slots filled below, because the tree and the copy loops
            // read only the first cmd_count user slots.
            chart.sys.setting.cmd_count = 11;
            chart.sys.setting.cmd_interval = 1000;
            chart.sys.setting.cmd_timeout = 1000;
            chart.sys.setting.auto_polling = 1;
            chart.sys.setting.retry_cnt = 3;

            chart.sys.setting.MSet.com.port = this.mainform.module.hart_mf_net.hart[0].sys.setting.MSet.com.port;
            // Keeps the main form's port number unless it is 0, in which case 3 is used.
            if (chart.sys.setting.MSet.com.port == 0)
            {
                chart.sys.setting.MSet.com.port = 3;
            }
            chart.sys.setting.MSet.com.baud = 115200;
            chart.sys.setting.MSet.com.databits = 8;
            chart.sys.setting.MSet.com.stopbits = 1;
            chart.sys.setting.MSet.com.parity = 0;
            chart.sys.setting.MSet.protocol = 1;
            chart.sys.setting.MSet.netid = 1;
            chart.sys.setting.MSet.swap_code = 0;

            chart.mod[0].setting.ch = 0;
            chart.mod[0].setting.auto_config = 1;
            chart.mod[0].setting.preamble_len = 5;
            chart.mod[0].setting.master_type = 1;
            chart.mod[0].setting.frame_type = 0;
            chart.mod[0].setting.network = 0;
            chart.mod[0].setting.address = 0;
            chart.mod[0].setting.manufacturerid = 22;
            chart.mod[0].setting.devicetype = 133;
            chart.mod[0].setting.hartdeviceid = 723522;
            chart.mod[0].setting.cmd0_mode = 1;
            chart.mod[0].setting.cmd3_mode = 2;
            chart.mod[0].setting.auto_getid = 0;
            
            int index;


            // Builds the default slots the same way SetModSetting does. Only module 0 has nonzero
            // modes here. For it, slot 0 gets command 0 as Initial (setting.mode 0) at in_addr
            // 1012, and slot 1 gets command 3 as Polling (setting.mode 1) at 1236. Every other
            // default slot gets mode 0.
            for (byte md_index = 0; md_index < this.mainform.module.MAX_MODULE; md_index++)
            {
                index = md_index * 2;

                if (chart.mod[md_index].setting.cmd0_mode > 0)
                {
                    chart.cmd[index].mode = 1;
                    chart.cmd[index].setting.mod_index = md_index;
                    chart.cmd[index].setting.cmd_num = 0;
                    if (chart.mod[md_index].setting.cmd0_mode == 1)
                    {
                        chart.cmd[index].setting.mode = 0;
                    }
                    else
                    {
                        chart.cmd[index].setting.mode = 1;
                    }
                    chart.cmd[index].setting.in_len = 14;
                    chart.cmd[index].setting.out_len = 0;
                    chart.cmd[index].setting.in_addr = DB_MCMD0_Addr + (uint)(md_index * 14);
                    chart.cmd[index].setting.out_addr = 0;
                    chart.cmd[index].setting.in_offset = 0;
                }
                else
                {
                    chart.cmd[index].mode = 0;
                }

                index = (md_index * 2) + 1;

                if (chart.mod[md_index].setting.cmd3_mode > 0)
                {
                    chart.cmd[index].mode = 1;
                    chart.cmd[index].setting.mod_index = md_index;
                    chart.cmd[index].setting.cmd_num = 3;
                    if (chart.mod[md_index].setting.cmd3_mode == 1)
                    {
                        chart.cmd[index].setting.mode = 0;
                    }
                    else
                    {
                        chart.cmd[index].setting.mode = 1;
                    }
                    chart.cmd[index].setting.in_len = 26;
                    chart.cmd[index].setting.out_len = 0;
                    chart.cmd[index].setting.in_addr = DB_MCMD3_Addr + (uint)(md_index * 26);
                    chart.cmd[index].setting.out_addr = 0;
                    chart.cmd[index].setting.in_offset = 0;
                }
                else
                {
                    chart.cmd[index].mode = 0;
                }
            }


            // User commands start right after the default slots. Their in_addr values follow the
            // packing Resort_UCmd produces: each starts where the previous one ended, rounded up
            // to even. For example, 0 + 7 = 7 becomes 8, 8 + 10 = 18, and 18 + 3 = 21 becomes 22.
            index = (int)this.mainform.module.MAX_MODULE*2;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 1;
            chart.cmd[index].setting.mode = 1;
            chart.cmd[index].setting.in_len = 7;
            chart.cmd[index].setting.out_len = 0;
            chart.cmd[index].setting.in_addr = 0;
            chart.cmd[index].setting.out_addr = 0;
            chart.cmd[index].setting.in_offset = 0;
            index++;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 2;
            chart.cmd[index].setting.mode = 1;
            chart.cmd[index].setting.in_len = 10;
            chart.cmd[index].setting.out_len = 0;
            chart.cmd[index].setting.in_addr = 8;
            chart.cmd[index].setting.out_addr = 0;
            chart.cmd[index].setting.in_offset = 0;
            index++;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 6;
            // setting.mode 2 reads as Manual in the list view, and the manual commands here are
            // the ones with a nonzero out_len.
            chart.cmd[index].setting.mode = 2;
            chart.cmd[index].setting.in_len = 3;
            chart.cmd[index].setting.out_len = 1;
            chart.cmd[index].setting.in_addr = 18;
            chart.cmd[index].setting.out_addr = 0;
            chart.cmd[index].setting.in_offset = 0;
            index++;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 12;
            chart.cmd[index].setting.mode = 1;
            chart.cmd[index].setting.in_len = 26;
            chart.cmd[index].setting.out_len = 0;
            chart.cmd[index].setting.in_addr = 22;
            // out_addr follows the same packing. The earlier command with out_len 1 at address 0
            // ends at 1, rounded to 2. Commands with out_len 0 share that start until the one with
            // out_len 24 moves the next start to 26.
            chart.cmd[index].setting.out_addr = 2;
            chart.cmd[index].setting.in_offset = 0;
            index++;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 13;
            chart.cmd[index].setting.mode = 1;
            chart.cmd[index].setting.in_len = 23;
            chart.cmd[index].setting.out_len = 0;
            chart.cmd[index].setting.in_addr = 48;
            chart.cmd[index].setting.out_addr = 2;
            chart.cmd[index].setting.in_offset = 0;
            index++;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 14;
            chart.cmd[index].setting.mode = 1;
            chart.cmd[index].setting.in_len = 18;
            chart.cmd[index].setting.out_len = 0;
            chart.cmd[index].setting.in_addr = 72;
            chart.cmd[index].setting.out_addr = 2;
            chart.cmd[index].setting.in_offset = 0;
            index++;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 15;
            chart.cmd[index].setting.mode = 1;
            chart.cmd[index].setting.in_len = 19;
            chart.cmd[index].setting.out_len = 0;
            chart.cmd[index].setting.in_addr = 90;
            chart.cmd[index].setting.out_addr = 2;
            chart.cmd[index].setting.in_offset = 0;
            index++;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 16;
            chart.cmd[index].setting.mode = 1;
            chart.cmd[index].setting.in_len = 5;
            chart.cmd[index].setting.out_len = 0;
            chart.cmd[index].setting.in_addr = 110;
            chart.cmd[index].setting.out_addr = 2;
            chart.cmd[index].setting.in_offset = 0;
            index++;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 17;
            chart.cmd[index].setting.mode = 2;
            chart.cmd[index].setting.in_len = 26;
            chart.cmd[index].setting.out_len = 24;
            chart.cmd[index].setting.in_addr = 116;
            chart.cmd[index].setting.out_addr = 2;
            chart.cmd[index].setting.in_offset = 0;
            index++;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 18;
            chart.cmd[index].setting.mode = 2;
            chart.cmd[index].setting.in_len = 23;
            chart.cmd[index].setting.out_len = 21;
            chart.cmd[index].setting.in_addr = 142;
            chart.cmd[index].setting.out_addr = 26;
            chart.cmd[index].setting.in_offset = 0;
            index++;
            chart.cmd[index].mode = 2;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 19;
            chart.cmd[index].setting.mode = 2;
            chart.cmd[index].setting.in_len = 5;
            chart.cmd[index].setting.out_len = 3;
            chart.cmd[index].setting.in_addr = 166;
            chart.cmd[index].setting.out_addr = 48;
            chart.cmd[index].setting.in_offset = 0;

            this.UpdateSetting();
        }

        /// <summary>
        /// Writes chart to a file in the layout LoadSetting reads, using the same buffer length as
        /// LFF_BTN_Click.
        /// </summary>
        private void STF_BTN_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Stream myWriteStream;
                int buflen = this.mainform.module.MAX_USER_CMD + (10 * (this.mainform.module.MAX_USER_CMD + (this.mainform.module.MAX_MODULE * 2))) + (15 * this.mainform.module.MAX_MODULE) + 19;
                byte[] buf = new byte[buflen];

                this.SaveSetting(ref buf);

                if ((myWriteStream = saveFileDialog1.OpenFile()) != null)
                {
                    BinaryWriter writer = new BinaryWriter(myWriteStream);
                    writer.Write(buf, 0 ,buflen);
                    
                    myWriteStream.Close();
                }
            }
        }

        /// <summary>
        /// Starts a device write only when the main form's iScanUserProcess is 0. sdata is filled
        /// and iodataupdate is cleared before iScanUserProcess receives the request code, so
        /// timer1_Tick acts only after iodataupdate becomes true again.
        /// </summary>
        private void STD_BTN_Click(object sender, EventArgs e)
        {
            if (mainform.module.iScanUserProcess == 0)
            {
                this.ioevent = 0x22;
                
                this.SendSystemSettingData();

                this.iodataupdate_tri = true;
                this.Disable_Control_Object();
                this.mainform.module.iodataupdate = false;
                this.mainform.module.iScanUserProcess = this.ioevent;
            }
        }

        /// <summary>
        /// Serialises chart into the main form's sdata in the device layout. This layout differs
        /// from SaveSetting's file layout: a 20-byte header with parity ahead of the baud rate, 16
        /// bytes per module, and 12 bytes per user command. Default slots are not sent. A trailer
        /// with an XOR check byte follows.
        /// </summary>
        private void SendSystemSettingData()
        {
            // Every module and every user slot is written, not only the counted ones; unused
            // entries go out with whatever values chart holds for them.
            int md_cnt = this.mainform.module.MAX_MODULE;
            int cmd_cnt = this.mainform.module.MAX_USER_CMD;
            int count = 0;
            byte lrc = 0;

            this.mainform.module.sdata[0] = chart.sys.setting.module_count;
            this.mainform.module.sdata[1] = chart.sys.setting.cmd_count;
            // 16-bit values are sent low byte first; cmd_interval 1000 (0x03E8) gives 0xE8 and
            // then 0x03.
            this.mainform.module.sdata[2] = (byte)(chart.sys.setting.cmd_interval >> 0);
            this.mainform.module.sdata[3] = (byte)(chart.sys.setting.cmd_interval >> 8);
            this.mainform.module.sdata[4] = (byte)(chart.sys.setting.cmd_timeout >> 0);
            this.mainform.module.sdata[5] = (byte)(chart.sys.setting.cmd_timeout >> 8);
            this.mainform.module.sdata[6] = (byte)chart.sys.setting.auto_polling;
            this.mainform.module.sdata[7] = (byte)chart.sys.setting.retry_cnt;
            this.mainform.module.sdata[8] = (byte)chart.sys.setting.MSet.com.port;
            this.mainform.module.sdata[9] = (byte)(chart.sys.setting.MSet.com.parity);
            // The baud rate takes four bytes, low byte first; 115200 gives 0x00, 0xC2, 0x01, 0x00.
            this.mainform.module.sdata[10] = (byte)(chart.sys.setting.MSet.com.baud >> 0);
            this.mainform.module.sdata[11] = (byte)(chart.sys.setting.MSet.com.baud >> 8);
            this.mainform.module.sdata[12] = (byte)(chart.sys.setting.MSet.com.baud >> 16);
            this.mainform.module.sdata[13] = (byte)(chart.sys.setting.MSet.com.baud >> 24); 
            this.mainform.module.sdata[14] = (byte)chart.sys.setting.MSet.com.databits;
            this.mainform.module.sdata[15] = (byte)chart.sys.setting.MSet.com.stopbits;
            this.mainform.module.sdata[16] = (byte)chart.sys.setting.MSet.protocol;
            this.mainform.module.sdata[17] = (byte)chart.sys.setting.MSet.netid;
            this.mainform.module.sdata[18] = (byte)chart.sys.setting.MSet.swap_code;
            this.mainform.module.sdata[19] = 0; //reserve

            for (int i = 0; i < md_cnt; i++)
            {
                // Module i's record starts at 20 + 16i, so module 2 starts at byte 52.
                count = 20 + (i * 16);
                this.mainform.module.sdata[count] = chart.mod[i].setting.ch; count++;
                this.mainform.module.sdata[count] = chart.mod[i].setting.auto_config; count++;
                this.mainform.module.sdata[count] = chart.mod[i].setting.preamble_len; count++;
                this.mainform.module.sdata[count] = chart.mod[i].setting.master_type; count++;
                this.mainform.module.sdata[count] = chart.mod[i].setting.frame_type; count++;
                this.mainform.module.sdata[count] = chart.mod[i].setting.network; count++;
                this.mainform.module.sdata[count] = chart.mod[i].setting.address; count++;
                this.mainform.module.sdata[count] = chart.mod[i].setting.manufacturerid; count++;
                this.mainform.module.sdata[count] = chart.mod[i].setting.devicetype; count++;
                // hartdeviceid is sent as its low three bytes; higher bits are dropped.
                this.mainform.module.sdata[count] = (byte)(chart.mod[i].setting.hartdeviceid >> 0); count++;
                this.mainform.module.sdata[count] = (byte)(chart.mod[i].setting.hartdeviceid >> 8); count++;
                this.mainform.module.sdata[count] = (byte)(chart.mod[i].setting.hartdeviceid >> 16); count++;
                this.mainform.module.sdata[count] = chart.mod[i].setting.cmd0_mode; count++;
                this.mainform.module.sdata[count] = chart.mod[i].setting.cmd3_mode; count++;
                this.mainform.module.sdata[count] = (byte)(chart.mod[i].setting.auto_getid&0x01); count++;
                this.mainform.module.sdata[count] = 0; count++;  //reserve
            }

            for (int i = 0; i < cmd_cnt; i++)
            {
                // User command i starts at 20 + 16 * MAX_MODULE + 12i and is read from chart slot
                // i + 2 * MAX_MODULE. With MAX_MODULE = 4, user command 0 starts at byte 84 and
                // comes from slot 8.
                count = 20 + (16 * md_cnt) + (i * 12);
                this.mainform.module.sdata[count] = chart.cmd[i+(md_cnt*2)].setting.mod_index; count++;
                this.mainform.module.sdata[count] = chart.cmd[i+(md_cnt*2)].setting.cmd_num; count++;
                this.mainform.module.sdata[count] = chart.cmd[i+(md_cnt*2)].setting.mode; count++;
                this.mainform.module.sdata[count] = 0; count++; //reserve
                this.mainform.module.sdata[count] = 0; count++; //reserve
                // in_offset, in_len and out_len occupy record bytes 5 to 7. in_addr and out_addr
                // fill the last four bytes, low byte first.
                this.mainform.module.sdata[count] = chart.cmd[i+(md_cnt*2)].setting.in_offset; count++;
                this.mainform.module.sdata[count] = chart.cmd[i+(md_cnt*2)].setting.in_len; count++;
                this.mainform.module.sdata[count] = chart.cmd[i+(md_cnt*2)].setting.out_len; count++;
                this.mainform.module.sdata[count] = (byte)(chart.cmd[i+(md_cnt*2)].setting.in_addr >> 0); count++;
                this.mainform.module.sdata[count] = (byte)(chart.cmd[i+(md_cnt*2)].setting.in_addr >> 8); count++;
                this.mainform.module.sdata[count] = (byte)(chart.cmd[i+(md_cnt*2)].setting.out_addr >> 0); count++; ;
                this.mainform.module.sdata[count] = (byte)(chart.cmd[i+(md_cnt*2)].setting.out_addr >> 8); count++;
            }

            // count now points one past the last user record, so the check byte is the XOR of
            // every byte before the trailer. For example, the XOR of 0x01 and 0x03 alone would
            // give 0x02.
            for (int i = 0; i < count; i++)
            {
                lrc ^= this.mainform.module.sdata[i];
            }

            // The trailer is four fixed bytes, the check byte and a zero, starting where the XOR
            // stopped. With MAX_MODULE = 4 and MAX_USER_CMD = 8 it fills bytes 180 to 185.
            count = 20 + (16 * md_cnt) + (cmd_cnt * 12);
            this.mainform.module.sdata[count] = 0x48; count++;
            this.mainform.module.sdata[count] = 0x41; count++;
            this.mainform.module.sdata[count] = 0x52; count++;
            this.mainform.module.sdata[count] = 0x54; count++;
            this.mainform.module.sdata[count] = lrc; count++;
            this.mainform.module.sdata[count] = 0; count++;
        }

        /// <summary>
        /// Polls the main form's iodataupdate flag. The first block finishes a settings write: it
        /// asks whether to reset the device, then either posts a reset and keeps the controls
        /// locked, or warns and unlocks them. The second block finishes a reset by unlocking the
        /// controls.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            DialogResult MsgBoxResult;
            // iodataupdate_tri limits this block to requests raised by STD_BTN_Click.
            if (this.iodataupdate_tri && this.mainform.module.iodataupdate)
            {
                this.iodataupdate_tri = false;
                this.mainform.module.iodataupdate = false;
                
                if (this.ioevent == 0x22)
                {
                    MsgBoxResult = MessageBox.Show("Do you want to reset the device to bring the settings into effect ?", "Question", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                    if (MsgBoxResult == DialogResult.OK)
                    {
                        // SystemResetCMD clears iodataupdate before the second block below runs,
                        // so the reset completion is handled on a later tick.
                        this.SystemResetCMD();
                    }
                    else
                    {
                        MessageBox.Show("The module must be reset tht Power to bring the settings into effect.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.Enable_Control_Object();  
                    }
                }
                // Cleared for any request code, although only 0x22 shows the prompt.
                this.ioevent = 0;
            }

            if (this.sys_reset_event && this.mainform.module.iodataupdate)
            {
                this.sys_reset_event = false;
                this.mainform.module.iodataupdate = false;
                this.Enable_Control_Object();
            }
        }

        /// <summary>
        /// Posts request code 12 to the main form and keeps the buttons and menus locked until
        /// timer1_Tick sees iodataupdate set again. iodataupdate is cleared before the code is set,
        /// in the same order STD_BTN_Click uses.
        /// </summary>
        private void SystemResetCMD()
        {
            sys_reset_event = true;
            this.Disable_Control_Object();

            mainform.module.iodataupdate = false;
            mainform.module.iScanUserProcess = 12;
        }

        /// <summary>
        /// Decodes the file image written by SaveSetting into chart, which the caller has just
        /// reallocated. The header occupies bytes 0 to 18. Module i sits at 19 + 15i, and command
        /// slot i at 19 + 15 * MAX_MODULE + 10i with no in_offset byte. The in_offset block comes
        /// last.
        /// </summary>
        private void LoadSetting(ref byte[] buf)
        {
            uint count = 0;

            chart.sys.setting.module_count = buf[0];
            chart.sys.setting.cmd_count = buf[1];
            // Little-endian 16-bit value: bytes 0xE8 and 0x03 give 1000.
            chart.sys.setting.cmd_interval = (uint)((buf[3] << 8) + buf[2]);
            chart.sys.setting.cmd_timeout = (uint)((buf[5] << 8) + buf[4]);
            chart.sys.setting.auto_polling = buf[6];
            chart.sys.setting.retry_cnt = buf[7];
            chart.sys.setting.MSet.com.port = buf[8];

            // Bytes 9 to 12 form a little-endian value; 0x00, 0xC2, 0x01, 0x00 give 115200.
            chart.sys.setting.MSet.com.baud = (uint)((buf[12] << 24) + (buf[11] << 16) + (buf[10] << 8) + buf[9]);
            chart.sys.setting.MSet.com.databits = buf[13];
            chart.sys.setting.MSet.com.stopbits = buf[14];
            chart.sys.setting.MSet.com.parity = buf[15];

            chart.sys.setting.MSet.protocol = buf[16];
            chart.sys.setting.MSet.netid = buf[17];
            chart.sys.setting.MSet.swap_code = buf[18];

            for (int i = 0; i < this.mainform.module.MAX_MODULE; i++)
            {
                // Module i starts at 19 + 15i, so module 1 starts at byte 34.
                count = (uint)(15 * i) + 19;

                chart.mod[i].setting.ch = buf[count];
                chart.mod[i].setting.auto_config = buf[count+1];
                chart.mod[i].setting.preamble_len = buf[count+2];
                chart.mod[i].setting.master_type = buf[count+3];
                chart.mod[i].setting.frame_type = buf[count+4];
                chart.mod[i].setting.network = buf[count+5];
                chart.mod[i].setting.address = buf[count + 6];
                chart.mod[i].setting.manufacturerid = buf[count + 7];
                chart.mod[i].setting.devicetype = buf[count + 8];
                // Three-byte little-endian value taken from record bytes 9 to 11.
                chart.mod[i].setting.hartdeviceid = (uint)((buf[count + 11] << 16) + (buf[count + 10] << 8) + buf[count + 9]);
                chart.mod[i].setting.cmd0_mode = buf[count + 12];
                chart.mod[i].setting.cmd3_mode = buf[count + 13];
                // Only bit 0 of auto_getid is kept.
                chart.mod[i].setting.auto_getid = (byte)(buf[count + 14] & 0x01);
            }

            for (int i = 0; i < this.mainform.module.MAX_USER_CMD + (this.mainform.module.MAX_MODULE*2); i++)
            {
                // With MAX_MODULE = 4, slot 0 starts at 19 + 60 = 79 and slot 3 at 109.
                count = (uint)((10 * i) + (15 * this.mainform.module.MAX_MODULE) + 19);

                chart.cmd[i].mode = (byte)(buf[count]);

                chart.cmd[i].setting.mod_index = (byte)(buf[count + 1]);
                chart.cmd[i].setting.cmd_num = (byte)(buf[count + 2]);
                chart.cmd[i].setting.mode = (byte)(buf[count + 3]);
                chart.cmd[i].setting.in_len = (byte)(buf[count + 4]);
                chart.cmd[i].setting.out_len = (byte)(buf[count + 5]);
                chart.cmd[i].setting.in_addr = (uint)((buf[count + 7] << 8) + buf[count + 6]);
                chart.cmd[i].setting.out_addr = (uint)((buf[count + 9] << 8) + buf[count + 8]);                
            }

            for (int i = 0; i < this.mainform.module.MAX_USER_CMD; i++)
            {
                // in_offset sits in its own block after all command records, one byte per user
                // command, from the first user slot on, and the records themselves hold no
                // in_offset byte. This must stay in step with SaveSetting.
                count = (uint)(i + (10 * (this.mainform.module.MAX_USER_CMD + (this.mainform.module.MAX_MODULE * 2))) + (15 * this.mainform.module.MAX_MODULE) + 19);

                chart.cmd[i + (this.mainform.module.MAX_MODULE * 2)].setting.in_offset = (byte)(buf[count]);
            }
        }

        /// <summary>
        /// Encodes chart into the file image that LoadSetting reads back, using the same offsets.
        /// Every module and every command slot is written regardless of the counts. The caller
        /// allocates buf with the length both file handlers compute.
        /// </summary>
        private void SaveSetting(ref byte[] buf)
        {
            uint count = 0;

            buf[0] = chart.sys.setting.module_count;
            buf[1] = chart.sys.setting.cmd_count;
            buf[2] = (byte)(chart.sys.setting.cmd_interval >> 0);
            buf[3] = (byte)(chart.sys.setting.cmd_interval >> 8);
            buf[4] = (byte)(chart.sys.setting.cmd_timeout >> 0);
            buf[5] = (byte)(chart.sys.setting.cmd_timeout >> 8);
            buf[6] = chart.sys.setting.auto_polling;
            buf[7] = chart.sys.setting.retry_cnt;
            buf[8] = chart.sys.setting.MSet.com.port;

            buf[9] = (byte)(chart.sys.setting.MSet.com.baud >> 0); 
            buf[10] = (byte)(chart.sys.setting.MSet.com.baud >> 8);
            buf[11] = (byte)(chart.sys.setting.MSet.com.baud >> 16);
            buf[12] = (byte)(chart.sys.setting.MSet.com.baud >> 24);
            buf[13] = chart.sys.setting.MSet.com.databits;
            buf[14] = chart.sys.setting.MSet.com.stopbits;
            buf[15] = chart.sys.setting.MSet.com.parity;

            buf[16] = chart.sys.setting.MSet.protocol;
            buf[17] = chart.sys.setting.MSet.netid;
            buf[18] = chart.sys.setting.MSet.swap_code;

            for (int i = 0; i < this.mainform.module.MAX_MODULE; i++)
            {
                count = (uint)(15 * i) + 19;

                buf[count] = chart.mod[i].setting.ch;
                buf[count + 1] = chart.mod[i].setting.auto_config;
                buf[count + 2] = chart.mod[i].setting.preamble_len;
                buf[count + 3] = chart.mod[i].setting.master_type;
                buf[count + 4] = chart.mod[i].setting.frame_type;
                buf[count + 5] = chart.mod[i].setting.network;
                buf[count + 6] = chart.mod[i].setting.address;
                buf[count + 7] = chart.mod[i].setting.manufacturerid;
                buf[count + 8] = chart.mod[i].setting.devicetype;
                // Only the low three bytes of hartdeviceid are stored.
                buf[count + 9] = (byte)(chart.mod[i].setting.hartdeviceid);
                buf[count + 10] = (byte)(chart.mod[i].setting.hartdeviceid >> 8);
                buf[count + 11] = (byte)(chart.mod[i].setting.hartdeviceid >> 16);

                buf[count + 12] = chart.mod[i].setting.cmd0_mode;
                buf[count + 13] = chart.mod[i].setting.cmd3_mode;
                buf[count + 14] = chart.mod[i].setting.auto_getid;
            }

            for (int i = 0; i < this.mainform.module.MAX_USER_CMD + (this.mainform.module.MAX_MODULE * 2); i++)
            {
                count = (uint)((10 * i) + (15 * this.mainform.module.MAX_MODULE) + 19);

                buf[count] = (byte)(chart.cmd[i].mode);

                buf[count + 1] = chart.cmd[i].setting.mod_index;
                buf[count + 2] = chart.cmd[i].setting.cmd_num;
                buf[count + 3] = chart.cmd[i].setting.mode;
                buf[count + 4] = chart.cmd[i].setting.in_len;
                buf[count + 5] = chart.cmd[i].setting.out_len;
                buf[count + 6] = (byte)(chart.cmd[i].setting.in_addr >> 0);
                buf[count + 7] = (byte)(chart.cmd[i].setting.in_addr >> 8);
                buf[count + 8] = (byte)(chart.cmd[i].setting.out_addr >> 0);
                buf[count + 9] = (byte)(chart.cmd[i].setting.out_addr >> 8);
            }

            for (int i = 0; i < this.mainform.module.MAX_USER_CMD; i++)
            {
                // Same block position as the read loop in LoadSetting. With MAX_MODULE = 4 and
                // MAX_USER_CMD = 8 the block covers bytes 239 to 246, the last bytes of the
                // 247-byte buffer.
                count = (uint)(i + (10 * (this.mainform.module.MAX_USER_CMD + (this.mainform.module.MAX_MODULE * 2))) + (15 * this.mainform.module.MAX_MODULE) + 19);

                buf[count] = (byte)(chart.cmd[i + (this.mainform.module.MAX_MODULE * 2)].setting.in_offset);
            }
        }

        /// <summary>
        /// Copies the editable system fields into the dialog's structure. module_count and
        /// cmd_count are left out, so Sys_Edit cannot change them.
        /// </summary>
        private void GetSysSetting(ref STRUC_HSYS_Setting setting)
        {
            setting.cmd_interval = chart.sys.setting.cmd_interval;
            setting.cmd_timeout = chart.sys.setting.cmd_timeout;
            setting.auto_polling = chart.sys.setting.auto_polling;
            setting.retry_cnt = chart.sys.setting.retry_cnt;
            setting.MSet.com.port = chart.sys.setting.MSet.com.port;
            setting.MSet.com.baud = chart.sys.setting.MSet.com.baud;
            setting.MSet.com.databits = chart.sys.setting.MSet.com.databits;
            setting.MSet.com.stopbits = chart.sys.setting.MSet.com.stopbits;
            setting.MSet.com.parity = chart.sys.setting.MSet.com.parity;
            setting.MSet.protocol = chart.sys.setting.MSet.protocol;
            setting.MSet.netid= chart.sys.setting.MSet.netid;
            setting.MSet.swap_code = chart.sys.setting.MSet.swap_code;
        }

        /// <summary>
        /// Counterpart of GetSysSetting. It writes back the same fields only, so the module and
        /// command counts stay as they are.
        /// </summary>
        private void SetSysSetting(ref STRUC_HSYS_Setting setting)
        {
            chart.sys.setting.cmd_interval = setting.cmd_interval;
            chart.sys.setting.cmd_timeout = setting.cmd_timeout;
            chart.sys.setting.auto_polling = setting.auto_polling;
            chart.sys.setting.retry_cnt = setting.retry_cnt;
            chart.sys.setting.MSet.com.port = setting.MSet.com.port;
            chart.sys.setting.MSet.com.baud = setting.MSet.com.baud;
            chart.sys.setting.MSet.com.databits = setting.MSet.com.databits;
            chart.sys.setting.MSet.com.stopbits = setting.MSet.com.stopbits;
            chart.sys.setting.MSet.com.parity = setting.MSet.com.parity;
            chart.sys.setting.MSet.protocol = setting.MSet.protocol;
            chart.sys.setting.MSet.netid = setting.MSet.netid;
            chart.sys.setting.MSet.swap_code = setting.MSet.swap_code;
        }

        /// <summary>
        /// Copies module index's settings out for the edit dialog or for Mod_Del's swaps.
        /// </summary>
        private void GetModSetting(ref STRUC_HModule_Setting setting, byte index)
        {
            setting.ch = chart.mod[index].setting.ch;
            setting.auto_config = chart.mod[index].setting.auto_config;
            setting.preamble_len = chart.mod[index].setting.preamble_len;
            setting.master_type = chart.mod[index].setting.master_type;
            setting.frame_type = chart.mod[index].setting.frame_type;
            setting.network = chart.mod[index].setting.network;
            setting.address = chart.mod[index].setting.address;
            setting.manufacturerid = chart.mod[index].setting.manufacturerid;
            setting.devicetype = chart.mod[index].setting.devicetype;
            setting.hartdeviceid = chart.mod[index].setting.hartdeviceid;
            setting.cmd0_mode = chart.mod[index].setting.cmd0_mode;
            setting.cmd3_mode = chart.mod[index].setting.cmd3_mode;
            setting.auto_getid = chart.mod[index].setting.auto_getid;
        }

        /// <summary>
        /// Stores module settings at index and rebuilds that module's two default command slots
        /// from cmd0_mode and cmd3_mode, so the default commands follow the stored module settings.
        /// A mode of 0 empties its slot, 1 gives an Initial command (setting.mode 0), and any other
        /// value a Polling one (setting.mode 1). With new_module the count grows by one, so callers
        /// that add a module pass module_count as index.
        /// </summary>
        private void SetModSetting(ref STRUC_HModule_Setting setting, bool new_module, byte index)
        {
            chart.mod[index].setting.ch = setting.ch;
            chart.mod[index].setting.auto_config = setting.auto_config;
            chart.mod[index].setting.preamble_len = setting.preamble_len;
            chart.mod[index].setting.master_type = setting.master_type;
            chart.mod[index].setting.frame_type = setting.frame_type;
            chart.mod[index].setting.network = setting.network;
            chart.mod[index].setting.address = setting.address;
            chart.mod[index].setting.manufacturerid = setting.manufacturerid;
            chart.mod[index].setting.devicetype = setting.devicetype;
            chart.mod[index].setting.hartdeviceid = setting.hartdeviceid;
            chart.mod[index].setting.cmd0_mode = setting.cmd0_mode;
            chart.mod[index].setting.cmd3_mode = setting.cmd3_mode;
            chart.mod[index].setting.auto_getid = setting.auto_getid;

            if (setting.cmd0_mode == 0)
            {
                chart.cmd[index * 2].mode = 0;
                chart.cmd[index * 2].setting.mod_index = 0;
                chart.cmd[index * 2].setting.cmd_num = 0;
                chart.cmd[index * 2].setting.mode = 0;
                chart.cmd[index * 2].setting.in_len = 0;
                chart.cmd[index * 2].setting.out_len = 0;
                chart.cmd[index * 2].setting.in_addr = 0;
                chart.cmd[index * 2].setting.out_addr = 0;
                chart.cmd[index * 2].setting.in_offset = 0;
            }
            else
            {
                chart.cmd[index * 2].mode = 1;
                chart.cmd[index * 2].setting.mod_index = index;
                chart.cmd[index * 2].setting.cmd_num = 0;
                if (setting.cmd0_mode == 1)
                {
                    chart.cmd[index * 2].setting.mode = 0;
                }
                else
                {
                    chart.cmd[index * 2].setting.mode = 1;
                }
                chart.cmd[index * 2].setting.in_len = 14;
                chart.cmd[index * 2].setting.out_len = 0;
                // Module 3's command 0 reads 14 bytes at 1012 + 42 = 1054.
                chart.cmd[index * 2].setting.in_addr = DB_MCMD0_Addr + (uint)(index * 14);
                chart.cmd[index * 2].setting.out_addr = 0;
                chart.cmd[index * 2].setting.in_offset = 0;
            }

            if (setting.cmd3_mode == 0)
            {
                chart.cmd[(index * 2) + 1].mode = 0;
                chart.cmd[(index * 2) + 1].setting.mod_index = 0;
                chart.cmd[(index * 2) + 1].setting.cmd_num = 0;
                chart.cmd[(index * 2) + 1].setting.mode = 0;
                chart.cmd[(index * 2) + 1].setting.in_len = 0;
                chart.cmd[(index * 2) + 1].setting.out_len = 0;
                chart.cmd[(index * 2) + 1].setting.in_addr = 0;
                chart.cmd[(index * 2) + 1].setting.out_addr = 0;
                chart.cmd[(index * 2) + 1].setting.in_offset = 0;
            }
            else
            {
                chart.cmd[(index * 2) + 1].mode = 1;
                chart.cmd[(index * 2) + 1].setting.mod_index = index;
                chart.cmd[(index * 2) + 1].setting.cmd_num = 3;
                if (setting.cmd3_mode == 1)
                {
                    chart.cmd[(index * 2) + 1].setting.mode = 0;
                }
                else
                {
                    chart.cmd[(index * 2) + 1].setting.mode = 1;
                }
                chart.cmd[index * 2 + 1].setting.in_len = 26;
                chart.cmd[index * 2 + 1].setting.out_len = 0;
                // Module 3's command 3 reads 26 bytes at 1236 + 78 = 1314.
                chart.cmd[(index * 2) + 1].setting.in_addr = DB_MCMD3_Addr + (uint)(index * 26);
                chart.cmd[(index * 2) + 1].setting.out_addr = 0;
                chart.cmd[(index * 2) + 1].setting.in_offset = 0;
            }

            if (new_module)
            {
                chart.sys.setting.module_count++;
            }
        }

        /// <summary>
        /// Removes module index by swapping it one place at a time toward the end of the used
        /// modules, moving user-command ownership with each swap. It then clears the last used
        /// module and deletes that module's commands. For modules A, B, C and index 0, the swaps
        /// give B, A, C and then B, C, A; A is cleared at position 2 and module_count drops to 2.
        /// Callers run Resort_UCmd afterwards to close gaps in the user slots.
        /// </summary>
        private void Mod_Del(int index)
        {
            STRUC_HModule_Setting setting1 = new STRUC_HModule_Setting();
            STRUC_HModule_Setting setting2 = new STRUC_HModule_Setting();
            int md_cnt = this.mainform.module.MAX_MODULE;
            int cnt = chart.sys.setting.module_count;
            int cmd_cnt = this.mainform.module.MAX_USER_CMD + (md_cnt * 2);
            // i starts one past index. If index is the last module, the loop does not run and i -
            // 1 is index itself.
            int i = index + 1;

            //Module data resort
            for (; i < cnt; i++)
            {
                this.GetModSetting(ref setting1, (byte)(i - 1));
                this.GetModSetting(ref setting2, (byte)(i));

                // SetModSetting also rebuilds the default slots at both positions, so their
                // mod_index follows the swap.
                this.SetModSetting(ref setting1, false, (byte)(i));
                this.SetModSetting(ref setting2, false, (byte)(i - 1));

                // The two flag arrays record which user commands belonged to each of the two
                // modules before anything changes. Without them, a command moved from i to i - 1
                // would be moved back in the same pass.
                bool[] chg1 = new bool[cmd_cnt];
                bool[] chg2 = new bool[cmd_cnt];

                //Initial
                for (int j = md_cnt * 2; j < cmd_cnt; j++)
                {
                    chg1[j] = false;
                    chg2[j] = false;

                    if (chart.cmd[j].mode == 2) //User-define Command
                    {
                        if (chart.cmd[j].setting.mod_index == i)
                        {
                            chg1[j] = true;
                        }
                        if (chart.cmd[j].setting.mod_index == (i - 1))
                        {
                            chg2[j] = true;
                        }
                    }
                }

                for (int j = md_cnt * 2; j < cmd_cnt; j++) //Cmd Mod_index Fresh
                {
                    if (chg1[j])
                    {
                        chart.cmd[j].setting.mod_index = (byte)(i - 1);
                    }
                    if (chg2[j])
                    {
                        chart.cmd[j].setting.mod_index = (byte)(i);
                    }
                }
            }

            //Last Module data Clean
            chart.mod[(i - 1)].setting.ch = 0;
            chart.mod[(i - 1)].setting.auto_config = 0;
            chart.mod[(i - 1)].setting.preamble_len = 0;
            chart.mod[(i - 1)].setting.master_type = 0;
            chart.mod[(i - 1)].setting.frame_type = 0;
            chart.mod[(i - 1)].setting.network = 0;
            chart.mod[(i - 1)].setting.address = 0;
            chart.mod[(i - 1)].setting.manufacturerid = 0;
            chart.mod[(i - 1)].setting.devicetype = 0;
            chart.mod[(i - 1)].setting.hartdeviceid = 0;
            chart.mod[(i - 1)].setting.cmd0_mode = 0;
            chart.mod[(i - 1)].setting.cmd3_mode = 0;
            chart.mod[(i - 1)].setting.auto_getid = 0;

            //Default command Clean
            for (int j = 0; j < cmd_cnt; j++)
            {
                // mode != 0 limits deletion to used slots. At this point the moved module's
                // default slots and its user commands all carry mod_index i - 1.
                if ((chart.cmd[j].mode != 0) && (chart.cmd[j].setting.mod_index == (i - 1)))
                {
                    this.Cmd_Del(j);
                }
            }

            chart.sys.setting.module_count--;
        }

        /// <summary>
        /// Copies slot index out for Resort_UCmd's swaps and for the command edit dialog.
        /// </summary>
        private void GetCmdSetting(ref STRUCT_HART_CMD setting, int index)
        {
            setting.mode = chart.cmd[index].mode;
            setting.setting.mod_index = chart.cmd[index].setting.mod_index;
            setting.setting.cmd_num = chart.cmd[index].setting.cmd_num;
            setting.setting.mode = chart.cmd[index].setting.mode;
            setting.setting.in_len = chart.cmd[index].setting.in_len;
            setting.setting.out_len = chart.cmd[index].setting.out_len;
            setting.setting.in_addr = chart.cmd[index].setting.in_addr;
            setting.setting.out_addr = chart.cmd[index].setting.out_addr;
            setting.setting.in_offset = chart.cmd[index].setting.in_offset;
        }

        /// <summary>
        /// Writes all fields into slot index. new_command raises cmd_count, which MACmd_Item_Click
        /// relies on when it appends a command.
        /// </summary>
        private void SetCmdSetting(ref STRUCT_HART_CMD setting, bool new_command, int index)
        {
            int md_cnt = this.mainform.module.MAX_MODULE;
            chart.cmd[index].mode = setting.mode;
            chart.cmd[index].setting.mod_index = setting.setting.mod_index;
            chart.cmd[index].setting.cmd_num = setting.setting.cmd_num;
            chart.cmd[index].setting.mode = setting.setting.mode;
            chart.cmd[index].setting.in_len = setting.setting.in_len;
            chart.cmd[index].setting.out_len = setting.setting.out_len;
            chart.cmd[index].setting.in_addr = setting.setting.in_addr;
            chart.cmd[index].setting.out_addr = setting.setting.out_addr;
            chart.cmd[index].setting.in_offset = setting.setting.in_offset;

            if (new_command)
            {
                chart.sys.setting.cmd_count++;
            }

            
        }

        /// <summary>
        /// Empties slot index. cmd_count drops only for user commands (mode 2), because it counts
        /// user slots alone. The emptied slot leaves a gap that Resort_UCmd closes.
        /// </summary>
        private void Cmd_Del(int index)
        {
            if (chart.cmd[index].mode == 2)
            {
                chart.sys.setting.cmd_count--;
            }

            chart.cmd[index].mode = 0;
            chart.cmd[index].setting.mod_index = 0;
            chart.cmd[index].setting.cmd_num = 0;
            chart.cmd[index].setting.mode = 0;
            chart.cmd[index].setting.in_len = 0;
            chart.cmd[index].setting.out_len = 0;
            chart.cmd[index].setting.in_addr = 0;
            chart.cmd[index].setting.out_addr = 0;
            chart.cmd[index].setting.in_offset = 0;
        }

        //Command Resort
        private void Resort_UCmd()
        {
            // Packs user commands from slot 2 * MAX_MODULE onward, grouped in module order and
            // keeping their order within each module. It reassigns in_addr and out_addr as one
            // contiguous run, rounding each start up to even. Default slots are marked processed
            // first, so they never move. For example, module 0's commands with in_len 7 and 10 and
            // module 1's with in_len 3 get in_addr 0, 8 and 18 and occupy the first three user
            // slots.
            STRUCT_HART_CMD setting1 = new STRUCT_HART_CMD();
            STRUCT_HART_CMD setting2 = new STRUCT_HART_CMD();

            uint addr_in = 0;
            uint addr_out = 0;
            int md_cnt = this.mainform.module.MAX_MODULE;
            int cmd_cnt = this.mainform.module.MAX_USER_CMD + (md_cnt * 2);
            // Next packed position; every slot before it holds a processed command.
            int cmd_chk = md_cnt * 2;
            
            int index_md;
            int index_cmd;
            bool[] chg = new bool[cmd_cnt];

            //Init
            for (index_md = 0; index_md < md_cnt*2; index_md++)
            {
                chg[(index_md)] = true;
            }

            for (index_md = (md_cnt*2); index_md < cmd_cnt; index_md++)
            {
                chg[(index_md)] = false;
            }


            for (index_md = 0; index_md < md_cnt; index_md++)
            {
                for (index_cmd = (md_cnt * 2); index_cmd < cmd_cnt; index_cmd++)
                {
                    if (chg[(index_cmd)] == false) //Unprocessed
                    {
                        if (chart.cmd[(index_cmd)].mode == 2) //User-define Command
                        {
                            if (chart.cmd[(index_cmd)].setting.mod_index == index_md)
                            {
                                // Addresses are set before the swap below, so they travel with the
                                // command to its new slot.
                                chart.cmd[index_cmd].setting.in_addr = addr_in;
                                chart.cmd[index_cmd].setting.out_addr = addr_out;

                                addr_in += chart.cmd[index_cmd].setting.in_len;
                                addr_out += chart.cmd[index_cmd].setting.out_len;
                                
                                
                                // Rounds up to even: an end of 7 makes the next start 8.
                                if (((addr_in % 2) != 0))
                                {
                                    addr_in++;
                                }
                                if (((addr_out % 2) != 0))
                                {
                                    addr_out++;
                                }

                                chg[(index_cmd)] = true;

                                // The slot at cmd_chk is unprocessed, so the swap moves it behind
                                // the scan, where a later module's pass can still find it. Empty
                                // slots drift toward the end this way.
                                if (cmd_chk != index_cmd) //swap
                                {
                                    bool tmp;
                                    tmp = chg[cmd_chk];
                                    chg[(cmd_chk)] = chg[(index_cmd)];
                                    chg[(index_cmd)] = tmp;

                                    this.GetCmdSetting(ref setting1, cmd_chk);
                                    this.GetCmdSetting(ref setting2, index_cmd);

                                    this.SetCmdSetting(ref setting1, false, (index_cmd));
                                    this.SetCmdSetting(ref setting2, false, cmd_chk);
                                    
                                }
                                cmd_chk++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits system settings through Sys_Edit. chart changes and the tree is rebuilt only when
        /// the dialog returns OK.
        /// </summary>
        private void SEdit_Item_Click(object sender, EventArgs e)
        {
            STRUC_HSYS_Setting setting = new STRUC_HSYS_Setting();
            this.GetSysSetting(ref setting);

            Sys_Edit win = new Sys_Edit(ref setting, mainform);
            
            if (win.ShowDialog() == DialogResult.OK)
            {
                win.WriteSetting(ref setting);
                win.Close();
                this.SetSysSetting(ref setting);
                this.UpdateSetting();
            }
        }

        /// <summary>
        /// Adds a module after the count limit check and the edit dialog. It then applies channel
        /// and network rules that depend on the device name, and appends the module with
        /// SetModSetting if they pass.
        /// </summary>
        private void SAMod_Item_Click(object sender, EventArgs e)
        {
            string str;
            int i;
            byte[] ch_chk = new byte[8];

            if (chart.sys.setting.module_count >= this.mainform.module.MAX_MODULE)
            {
                str = this.mainform.module.MAX_MODULE.ToString();
                MessageBox.Show("Module count can bigger than " + str, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            
            STRUC_HModule_Setting setting = new STRUC_HModule_Setting();

            Mod_Edit win = new Mod_Edit(mainform, ref setting, true);

            if (win.ShowDialog() == DialogResult.OK)
            {
                win.WriteSetting(ref setting);

                // Any device name other than the one compared here allows channel 0 only. A
                // point-to-point module 0 allows no second module, and after a multi-drop module 0
                // each new module must also be multi-drop.
                if (string.Compare("I-9720", this.mainform.module.devicename) != 0)
                {
                    if (setting.ch > 0)
                    {
                        str = "";
                        str = this.mainform.module.devicename.TrimEnd('\0') + " just supports one HART Channel : 0.";
                        MessageBox.Show(str, this.mainform.module.devicename, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }

                    if (chart.sys.setting.module_count >= 1)
                    {
                        if (chart.mod[0].setting.network == 0) //HR_PM_NET_PTP
                        {
                            str = "";
                            str = "Because \"HART Device 0\" is already \"Ponit to Point\" mode, it just supports one HART device !!";
                            MessageBox.Show(str, this.mainform.module.devicename, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        else
                        {
                            if (setting.network == 0)
                            {
                                MessageBox.Show("Because \"HART Device 0\" is already \"Multi-Drop\" mode,  the \"Ponit to Point\" mode is not allowed !!", this.mainform.module.devicename, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // For this device name, channels 0 and 1 are allowed, and the point-to-point
                    // and multi-drop rules are checked per channel.
                    if (setting.ch > 1)
                    {
                        str = "";
                        str = this.mainform.module.devicename.TrimEnd('\0') + " just supports HART Channel 0 & 1.";
                        MessageBox.Show(str, this.mainform.module.devicename, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }

                    
                    // ch_chk[ch] holds network + 1 of the last existing module on channel ch: 0
                    // free, 1 point-to-point, 2 multi-drop. The extra pass at i == module_count
                    // checks the new module. A free channel accepts it, a point-to-point channel
                    // rejects it, and a multi-drop channel rejects a new point-to-point module.
                    // For example, an existing channel 0 module with network 1 sets ch_chk[0] = 2.
                    // A new channel 0 module with network 0 is then rejected, while one on channel
                    // 1 is accepted.
                    for (i = 0; i <= chart.sys.setting.module_count; i++)
                    {
                        if (i < chart.sys.setting.module_count)
                        {
                            ch_chk[chart.mod[(i)].setting.ch] = (byte)(chart.mod[(i)].setting.network + 1);
                        }
                        else
                        {
                            if (ch_chk[setting.ch] == 0)
                            {
                                ch_chk[setting.ch] = (byte)(setting.network + 1);
                                break;
                            }
                            else if (ch_chk[setting.ch] == 1)
                            {
                                str = "";
                                str = "\"Ponit to Point\" mode is already set in CH" + setting.ch + "\r\n=> Add HART Device " + chart.sys.setting.module_count + " Error !!";
                                MessageBox.Show(str, this.mainform.module.devicename, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                            else if ((ch_chk[setting.ch] == 2) && (setting.network == 0))
                            {
                                str = "";
                                str = "\"Multi-Drop\" mode is already set in CH" + setting.ch + "\r\n=> Add HART Device " + chart.sys.setting.module_count + " Error !!";
                                MessageBox.Show(str, this.mainform.module.devicename, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                        }
                    }
                }

                win.Close();

                // Passing module_count as index appends the module, and new_module then raises the
                // count.
                this.SetModSetting(ref setting, true, chart.sys.setting.module_count);
                this.UpdateSetting();
            }
        }

        /// <summary>
        /// Finds the selected module's index and edits it. SetModSetting rebuilds its default
        /// command slots to match the new cmd0 and cmd3 modes.
        /// </summary>
        private void MEdit_Item_Click(object sender, EventArgs e)
        {
            bool md_node = false;
            int md_index;

            for (md_index = 0; md_index < chart.sys.setting.module_count; md_index++)
            {
                if (this.SelectNode == this.tree_node.modnode[md_index])
                {
                    md_node = true;
                    break;
                }
            }

            if (!md_node)
            {
                return;
            }

            STRUC_HModule_Setting setting = new STRUC_HModule_Setting();
            this.GetModSetting(ref setting, (byte)md_index);

            Mod_Edit win = new Mod_Edit(mainform, ref setting, false);

            if (win.ShowDialog() == DialogResult.OK)
            {
                win.WriteSetting(ref setting);
                win.Close();

                this.SetModSetting(ref setting, false, (byte)(md_index));
                this.UpdateSetting();
            }
        }

        /// <summary>
        /// Deletes the selected module, then packs the user commands again before redrawing,
        /// because Mod_Del leaves gaps in the user slots.
        /// </summary>
        private void MDel_Item_Click(object sender, EventArgs e)
        {
            bool md_node = false;
            int md_index;

            md_index = 0;
            while (md_index < chart.sys.setting.module_count)
            {
                if (this.SelectNode == this.tree_node.modnode[md_index])
                {
                    md_node = true;
                    break;
                }
                md_index++;
            }

            if (!md_node)
            {
                return;
            }

            this.Mod_Del(md_index);
            this.Resort_UCmd();
            this.UpdateSetting();
        }

        /// <summary>
        /// Appends a user command for the selected module. cmd_cnt is the first free user slot,
        /// which holds while user commands are packed. The start addresses are the end of the slot
        /// before it, rounded up to even; for example, in_addr 166 with in_len 5 gives 172.
        /// Resort_UCmd then reassigns every user command's addresses.
        /// </summary>
        private void MACmd_Item_Click(object sender, EventArgs e)
        {
            bool md_node = false;
            int md_index;
            byte md_cnt = this.mainform.module.MAX_MODULE;
            int cmd_cnt = chart.sys.setting.cmd_count + (md_cnt * 2);
            uint in_s;
            uint out_s;
            

            if (chart.sys.setting.cmd_count >= this.mainform.module.MAX_USER_CMD)
            {
                string str = this.mainform.module.MAX_USER_CMD.ToString();
                MessageBox.Show("Command count can bigger than " + str, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            

            md_index = 0;
            while (md_index < chart.sys.setting.module_count)
            {
                if (this.SelectNode == this.tree_node.modnode[md_index])
                {
                    md_node = true;
                    break;
                }
                md_index++;
            }

            if (!md_node)
            {
                return;
            }

            // When cmd_count is 0, cmd_cnt - 1 is the last default slot, so the start comes from
            // that slot's addresses.
            in_s = chart.cmd[cmd_cnt - 1].setting.in_addr + chart.cmd[cmd_cnt - 1].setting.in_len;
            out_s = chart.cmd[cmd_cnt - 1].setting.out_addr + chart.cmd[cmd_cnt - 1].setting.out_len;

            if ((in_s % 2) != 0)
            {
                in_s++;
            }
            if ((out_s % 2) != 0)
            {
                out_s++;
            }

            
            STRUCT_HART_CMD setting = new STRUCT_HART_CMD();

            Cmd_Edit win = new Cmd_Edit(ref setting, true, in_s, out_s);

            if (win.ShowDialog() == DialogResult.OK)
            {
                win.WriteSetting(ref setting);
                win.Close();

                // The dialog's values are kept except the slot type, owner module and start
                // addresses, which are set here.
                setting.mode = 2;
                setting.setting.mod_index = (byte)(md_index);
                setting.setting.in_addr = in_s;
                setting.setting.out_addr = out_s;
                // new_command is true, so cmd_count grows to include the new slot.
                this.SetCmdSetting(ref setting, true, cmd_cnt);

                this.Resort_UCmd();
                this.UpdateSetting();
            }
        }

        /// <summary>
        /// Edits the selected user command. in_s and out_s are the end of the last user command
        /// minus this command's own length, rounded up to even, and are passed to Cmd_Edit with the
        /// current settings. Resort_UCmd then recomputes all addresses from the new lengths.
        /// </summary>
        private void CEdit_Item_Click(object sender, EventArgs e)
        {
            byte md_cnt = this.mainform.module.MAX_MODULE;
            int cmd_cnt = chart.sys.setting.cmd_count + (md_cnt * 2);
            int tmp = 0;

            bool cmd_node = false;

            byte cmd_index = 0;
            while (cmd_index < cmd_cnt)
            {
                if (this.SelectNode == this.tree_node.cmd[cmd_index].cmdnode)
                {
                    cmd_node = true;
                    break;
                }
                cmd_index++;
            }

            if (!cmd_node)
            {
                return;
            }

            //set in_addr
            tmp = this.tree_node.cmd[cmd_index].cmdindex; 

            // Example: the last command at 166 with in_len 5, and this command with in_len 3, give
            // 166 + 5 - 3 = 168, already even.
            uint in_s = chart.cmd[cmd_cnt - 1].setting.in_addr + chart.cmd[cmd_cnt - 1].setting.in_len - chart.cmd[(tmp)].setting.in_len; ;
            uint out_s = chart.cmd[cmd_cnt - 1].setting.out_addr + chart.cmd[cmd_cnt - 1].setting.out_len - chart.cmd[(tmp)].setting.out_len;

            if ((in_s % 2) != 0)
            {
                in_s++;
            }

            if ((out_s % 2) != 0)
            {
                out_s++;
            }


            STRUCT_HART_CMD setting = new STRUCT_HART_CMD();
            GetCmdSetting(ref setting, (byte)(tmp));

            Cmd_Edit win = new Cmd_Edit(ref setting, false, in_s, out_s);

            if (win.ShowDialog() == DialogResult.OK)
            {
                win.WriteSetting(ref setting);
                win.Close();

                SetCmdSetting(ref setting, false, (tmp));
                this.Resort_UCmd();
                this.UpdateSetting();
            }
        }

        /// <summary>
        /// Deletes the selected user command, repacks the remaining ones and their addresses with
        /// Resort_UCmd, then redraws.
        /// </summary>
        private void CDel_Item_Click(object sender, EventArgs e)
        {
            byte md_cnt = this.mainform.module.MAX_MODULE;
            byte cmd_cnt = (byte)(chart.sys.setting.cmd_count + (md_cnt * 2));
            int tmp = 0;

            bool cmd_node = false;

            byte cmd_index = 0;
            while (cmd_index < cmd_cnt)
            {
                if (this.SelectNode == this.tree_node.cmd[cmd_index].cmdnode)
                {
                    cmd_node = true;
                    break;
                }
                cmd_index++;
            }

            if (!cmd_node)
            {
                return;
            }

            tmp = this.tree_node.cmd[cmd_index].cmdindex;
            this.Cmd_Del(tmp);
            this.Resort_UCmd();
            this.UpdateSetting();
        }

        /// <summary>
        /// Disposes the designer-created components, such as timer1 and the context menus, before
        /// the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the tree on the left, the list and operation buttons on the right. It
        /// wires AfterSelect and MouseUp on treeView1, the five button handlers, the menu items and
        /// timer1_Tick. timer1 is enabled at once, so polling runs while the form is open. Both
        /// file dialogs default to the same file name.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceConfig));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.LDS_BTN = new System.Windows.Forms.Button();
            this.STD_BTN = new System.Windows.Forms.Button();
            this.STF_BTN = new System.Windows.Forms.Button();
            this.LFD_BTN = new System.Windows.Forms.Button();
            this.LFF_BTN = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.Sys_CMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SEdit_Item = new System.Windows.Forms.ToolStripMenuItem();
            this.SAMod_Item = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_CMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MEdit_Item = new System.Windows.Forms.ToolStripMenuItem();
            this.MDel_Item = new System.Windows.Forms.ToolStripMenuItem();
            this.MACmd_Item = new System.Windows.Forms.ToolStripMenuItem();
            this.Cmd_CMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.CEdit_Item = new System.Windows.Forms.ToolStripMenuItem();
            this.CDel_Item = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.Sys_CMenu.SuspendLayout();
            this.Mod_CMenu.SuspendLayout();
            this.Cmd_CMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitContainer1.Panel2.BackgroundImage")));
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Panel2.Controls.Add(this.listView1);
            this.splitContainer1.Size = new System.Drawing.Size(526, 386);
            this.splitContainer1.SplitterDistance = 180;
            this.splitContainer1.TabIndex = 0;
            // 
            // treeView1
            // 
            this.treeView1.Location = new System.Drawing.Point(3, 3);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(176, 379);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseUp);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.LDS_BTN);
            this.groupBox2.Controls.Add(this.STD_BTN);
            this.groupBox2.Controls.Add(this.STF_BTN);
            this.groupBox2.Controls.Add(this.LFD_BTN);
            this.groupBox2.Controls.Add(this.LFF_BTN);
            this.groupBox2.Location = new System.Drawing.Point(3, 302);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(336, 79);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Operation";
            // 
            // LDS_BTN
            // 
            this.LDS_BTN.Location = new System.Drawing.Point(215, 19);
            this.LDS_BTN.Name = "LDS_BTN";
            this.LDS_BTN.Size = new System.Drawing.Size(114, 25);
            this.LDS_BTN.TabIndex = 4;
            this.LDS_BTN.Text = "Load Default Setting";
            this.LDS_BTN.UseVisualStyleBackColor = true;
            this.LDS_BTN.Click += new System.EventHandler(this.LDS_BTN_Click);
            // 
            // STD_BTN
            // 
            this.STD_BTN.Location = new System.Drawing.Point(100, 49);
            this.STD_BTN.Name = "STD_BTN";
            this.STD_BTN.Size = new System.Drawing.Size(109, 25);
            this.STD_BTN.TabIndex = 3;
            this.STD_BTN.Text = "Save to Device";
            this.STD_BTN.UseVisualStyleBackColor = true;
            this.STD_BTN.Click += new System.EventHandler(this.STD_BTN_Click);
            // 
            // STF_BTN
            // 
            this.STF_BTN.Location = new System.Drawing.Point(6, 49);
            this.STF_BTN.Name = "STF_BTN";
            this.STF_BTN.Size = new System.Drawing.Size(88, 25);
            this.STF_BTN.TabIndex = 2;
            this.STF_BTN.Text = "Save to File";
            this.STF_BTN.UseVisualStyleBackColor = true;
            this.STF_BTN.Click += new System.EventHandler(this.STF_BTN_Click);
            // 
            // LFD_BTN
            // 
            this.LFD_BTN.Location = new System.Drawing.Point(100, 19);
            this.LFD_BTN.Name = "LFD_BTN";
            this.LFD_BTN.Size = new System.Drawing.Size(109, 25);
            this.LFD_BTN.TabIndex = 1;
            this.LFD_BTN.Text = "Load From Device";
            this.LFD_BTN.UseVisualStyleBackColor = true;
            this.LFD_BTN.Click += new System.EventHandler(this.LFD_BTN_Click);
            // 
            // LFF_BTN
            // 
            this.LFF_BTN.Location = new System.Drawing.Point(6, 19);
            this.LFF_BTN.Name = "LFF_BTN";
            this.LFF_BTN.Size = new System.Drawing.Size(88, 25);
            this.LFF_BTN.TabIndex = 0;
            this.LFF_BTN.Text = "Load From File";
            this.LFF_BTN.UseVisualStyleBackColor = true;
            this.LFF_BTN.Click += new System.EventHandler(this.LFF_BTN_Click);
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.Location = new System.Drawing.Point(3, 3);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(336, 294);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Item";
            this.columnHeader1.Width = 126;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 205;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.FileName = "Hart_Sys_Setting";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "Hart_Sys_Setting";
            // 
            // Sys_CMenu
            // 
            this.Sys_CMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SEdit_Item,
            this.SAMod_Item});
            this.Sys_CMenu.Name = "Sys_CMenu";
            this.Sys_CMenu.ShowImageMargin = false;
            this.Sys_CMenu.Size = new System.Drawing.Size(105, 48);
            // 
            // SEdit_Item
            // 
            this.SEdit_Item.Name = "SEdit_Item";
            this.SEdit_Item.Size = new System.Drawing.Size(127, 22);
            this.SEdit_Item.Text = "Edit";
            this.SEdit_Item.Click += new System.EventHandler(this.SEdit_Item_Click);
            // 
            // SAMod_Item
            // 
            this.SAMod_Item.Name = "SAMod_Item";
            this.SAMod_Item.Size = new System.Drawing.Size(127, 22);
            this.SAMod_Item.Text = "Add Module";
            this.SAMod_Item.Click += new System.EventHandler(this.SAMod_Item_Click);
            // 
            // Mod_CMenu
            // 
            this.Mod_CMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MEdit_Item,
            this.MDel_Item,
            this.MACmd_Item});
            this.Mod_CMenu.Name = "Mod_CMenu";
            this.Mod_CMenu.ShowImageMargin = false;
            this.Mod_CMenu.Size = new System.Drawing.Size(118, 70);
            // 
            // MEdit_Item
            // 
            this.MEdit_Item.Name = "MEdit_Item";
            this.MEdit_Item.Size = new System.Drawing.Size(127, 22);
            this.MEdit_Item.Text = "Edit";
            this.MEdit_Item.Click += new System.EventHandler(this.MEdit_Item_Click);
            // 
            // MDel_Item
            // 
            this.MDel_Item.Name = "MDel_Item";
            this.MDel_Item.Size = new System.Drawing.Size(127, 22);
            this.MDel_Item.Text = "Delete";
            this.MDel_Item.Click += new System.EventHandler(this.MDel_Item_Click);
            // 
            // MACmd_Item
            // 
            this.MACmd_Item.Name = "MACmd_Item";
            this.MACmd_Item.Size = new System.Drawing.Size(127, 22);
            this.MACmd_Item.Text = "Add Command";
            this.MACmd_Item.Click += new System.EventHandler(this.MACmd_Item_Click);
            // 
            // Cmd_CMenu
            // 
            this.Cmd_CMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CEdit_Item,
            this.CDel_Item});
            this.Cmd_CMenu.Name = "Cmd_CMenu";
            this.Cmd_CMenu.ShowImageMargin = false;
            this.Cmd_CMenu.Size = new System.Drawing.Size(128, 70);
            // 
            // CEdit_Item
            // 
            this.CEdit_Item.Name = "CEdit_Item";
            this.CEdit_Item.Size = new System.Drawing.Size(127, 22);
            this.CEdit_Item.Text = "Edit";
            this.CEdit_Item.Click += new System.EventHandler(this.CEdit_Item_Click);
            // 
            // CDel_Item
            // 
            this.CDel_Item.Name = "CDel_Item";
            this.CDel_Item.Size = new System.Drawing.Size(127, 22);
            this.CDel_Item.Text = "Delete";
            this.CDel_Item.Click += new System.EventHandler(this.CDel_Item_Click);
            // 
            // DeviceConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(526, 386);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "DeviceConfig";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Device Configuration";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.Sys_CMenu.ResumeLayout(false);
            this.Mod_CMenu.ResumeLayout(false);
            this.Cmd_CMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
