/*
 * Shows diagnostics for the device held by the main form's module object: a tree of the device,
 * its system entry, each configured module and the commands under it, plus a two-column list
 * describing whichever node is selected. Requests are never answered inline. A button handler
 * stores a request code in ioevent, marks it pending and writes the code into
 * mainform.module.iScanUserProcess. timer1_Tick later sees mainform.module.iodataupdate become
 * true and renders the reply, either by rebuilding the tree or by decoding an error record from
 * mainform.module.rdata. The buttons stay disabled from a request until its reply arrives, and
 * while Auto is checked the timer issues status requests by itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TortaVel
{
    public partial class DeviceDiag : Form
    {
        /// <summary>
        /// Main form whose module object supplies every name, setting, status and raw record byte
        /// shown here, and through which requests are posted.
        /// </summary>
        MForm mainform;
        /// <summary>
        /// Pairs a tree node with the slot in hart[0].cmd whose settings and status it displays.
        /// </summary>
        public struct STRUCT_CMD_NODE
        {
            /// <summary>
            /// Slot in hart[0].cmd: i * 2 for module i's first default command, i * 2 + 1 for its
            /// second, and MAX_MODULE * 2 + j for user command j.
            /// </summary>
            public int cmdindex;
            public TreeNode cmdnode;
        };
        /// <summary>
        /// Nodes built by tree_init. modnode is indexed by module number, while cmd is filled in
        /// build order from slot 0, so a position in cmd does not equal its command slot.
        /// </summary>
        public struct STRUCT_TREE_NODE
        {
            public TreeNode[] modnode;
            public STRUCT_CMD_NODE[] cmd;
        };
        STRUCT_TREE_NODE tree_node;
        /// <summary>
        /// True from the moment a request is posted until timer1_Tick consumes its reply; only when
        /// this and mainform.module.iodataupdate are both true is a reply handled.
        /// </summary>
        bool iodataupdate_tri;
        /// <summary>
        /// Code of the pending request: 14 is a status update and 16, 18 and 20 are error records 1
        /// to 3. It is reset to 0 once the reply is handled.
        /// </summary>
        byte ioevent;
        /// <summary>
        /// Counts timer ticks while Auto is checked; the post-increment test fires when the old
        /// value is 10, so a status request goes out every 11 ticks.
        /// </summary>
        byte Status_Update_Cnt;
        //----------------------------------------------------------------------------------------------------

        //----------------------------------------------------------------------------------------------------
        public DeviceDiag(MForm myForm)
        {
            // Must run first, because tree_init and list_init fill treeView1 and listView1.
            InitializeComponent();
            mainform = myForm;
            tree_node.modnode = new TreeNode[(int)mainform.module.MAX_MODULE];
            // Room for two default commands per module plus every user command.
            tree_node.cmd = new STRUCT_CMD_NODE[mainform.module.MAX_USER_CMD + mainform.module.MAX_MODULE * 2];
            tree_init();
            // Shows the device summary before any node is selected.
            list_init();
            // Requests status right away so the tree gets fresh icons when the reply comes. If the
            // module is already busy (iScanUserProcess not 0), nothing is sent and the buttons
            // stay enabled.
            SUpdate_BTN_Click(null, null);
        }
        //----------------------------------------------------------------------------------------------------
        private void tree_init()
        {
            // Next free slot in tree_node.cmd.
            byte cnt = 0;
            string str;
            TreeNode parent1 = new TreeNode();
            TreeNode parent2 = new TreeNode();
            // Clearing lets this method run again on every status reply; a new ImageList is
            // attached on each call as well.
            treeView1.Nodes.Clear();
            // Image order is relied on everywhere: 0 find, 1 ok, 2 warning, 3 error.
            ImageList imgList = new ImageList();
            imgList.Images.Add(TortaVel.Properties.Resources.find);
            imgList.Images.Add(TortaVel.Properties.Resources.ok);
            imgList.Images.Add(TortaVel.Properties.Resources.warning);
            imgList.Images.Add(TortaVel.Properties.Resources.error);
            treeView1.ImageList = imgList;
            treeView1.ImageIndex = 0;
            // Because the selected index is 0, any selected node shows the find icon instead of
            // its status icon.
            treeView1.SelectedImageIndex = 0;
            parent1 = treeView1.Nodes.Add(mainform.module.devicename);
            parent1.ImageIndex = 1;
            // The system node must be the first child of the root, since treeView1_AfterSelect
            // recognises it as Nodes[0].FirstNode.
            parent2 = parent1.Nodes.Add(mainform.module.systemname);
            parent2.ImageIndex = 1;
            // Module nodes are stored by module number so that treeView1_AfterSelect can match a
            // selection back to its module.
            for (int i = 0; i < mainform.module.hart_mf_net.hart[0].sys.setting.module_count; i++)
            {
                tree_node.modnode[i] = parent1.Nodes.Add(mainform.module.modulename[i]);
                tree_node.modnode[i].ImageIndex = 1;
                // A nonzero cmd0_mode enables the module's first default command at slot i * 2;
                // for example, module 2 uses slot 4 here and slot 5 for the second command below.
                if (mainform.module.hart_mf_net.hart[0].mod[i].setting.cmd0_mode != 0)
                {
                    tree_node.cmd[cnt].cmdindex = i * 2;
                    tree_node.cmd[cnt].cmdnode = tree_node.modnode[i].Nodes.Add(mainform.module.dcmd0name);
                    tree_node.cmd[cnt].cmdnode.ImageIndex = 2;
                    byte status = mainform.module.hart_mf_net.hart[0].cmd[i * 2].status;
                    // Status 0 shows the ok icon, 1 the warning icon and any other value the error
                    // icon.
                    switch (status)
                    {
                        case 0: tree_node.cmd[cnt].cmdnode.ImageIndex = 1; break;
                        case 1: tree_node.cmd[cnt].cmdnode.ImageIndex = 2; break;
                        default: tree_node.cmd[cnt].cmdnode.ImageIndex = 3; break;
                    }
                    cnt++;
                }
                if (mainform.module.hart_mf_net.hart[0].mod[i].setting.cmd3_mode != 0)
                {
                    tree_node.cmd[cnt].cmdindex = i * 2 + 1;
                    tree_node.cmd[cnt].cmdnode = tree_node.modnode[i].Nodes.Add(mainform.module.dcmd3name);
                    tree_node.cmd[cnt].cmdnode.ImageIndex = 2;
                    byte status = mainform.module.hart_mf_net.hart[0].cmd[i * 2 + 1].status;
                    switch (status)
                    {
                        case 0: tree_node.cmd[cnt].cmdnode.ImageIndex = 1; break;
                        case 1: tree_node.cmd[cnt].cmdnode.ImageIndex = 2; break;
                        default: tree_node.cmd[cnt].cmdnode.ImageIndex = 3; break;
                    }
                    cnt++;
                }
                // User commands follow the 2 * MAX_MODULE default slots. Only those with mode 2
                // whose mod_index equals this module are placed under it, labelled with their
                // command number in parentheses, e.g. ucmdname + "(48)".
                for (int j = 0; j < mainform.module.hart_mf_net.hart[0].sys.setting.cmd_count; j++)
                {
                    if (mainform.module.hart_mf_net.hart[0].cmd[j + mainform.module.MAX_MODULE * 2].mode == 2)
                    {
                        if (mainform.module.hart_mf_net.hart[0].cmd[j + mainform.module.MAX_MODULE * 2].setting.mod_index == i)
                        {
                            str = "(" + mainform.module.hart_mf_net.hart[0].cmd[j + mainform.module.MAX_MODULE * 2].setting.cmd_num.ToString() + ")";
                            tree_node.cmd[cnt].cmdindex = j + mainform.module.MAX_MODULE * 2;
                            tree_node.cmd[cnt].cmdnode = tree_node.modnode[i].Nodes.Add(mainform.module.ucmdname + str);
                            switch (mainform.module.hart_mf_net.hart[0].cmd[j + mainform.module.MAX_MODULE * 2].status)
                            {
                                case 0: tree_node.cmd[cnt].cmdnode.ImageIndex = 1; break;
                                case 1: tree_node.cmd[cnt].cmdnode.ImageIndex = 2; break;
                                default: tree_node.cmd[cnt].cmdnode.ImageIndex = 3; break;
                            }
                            cnt++;
                        }
                    }
                }
            }
            treeView1.ExpandAll();
        }
        //----------------------------------------------------------------------------------------------------
        private void list_init()
        {
            // Adds rows without clearing the list, so it suits only the empty list right after
            // construction; the rows match what the root node shows when selected.
            ListViewItem myItem = new ListViewItem();
            myItem = listView1.Items.Add("Module Name");
            myItem.SubItems.Add(mainform.module.devicename);
            myItem = listView1.Items.Add("Firmware Version");
            myItem.SubItems.Add(mainform.module.fwversion);
        }
        //----------------------------------------------------------------------------------------------------
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode tnode = new TreeNode();
            ListViewItem myItem = new ListViewItem();
            // Each selection replaces the whole list.
            listView1.Items.Clear();
            tnode = treeView1.Nodes[0];
            if (e.Node == tnode)
            {
                myItem = listView1.Items.Add("Module Name");
                myItem.SubItems.Add(mainform.module.devicename);
                myItem = listView1.Items.Add("Firmware Version");
                myItem.SubItems.Add(mainform.module.fwversion);
                return;
            }
            // The system node shows the state machine, user command counters and the latest error.
            if (e.Node == tnode.FirstNode)
            {
                myItem = listView1.Items.Add("Module Name");
                myItem.SubItems.Add(mainform.module.systemname);
                listView1.Items.Add(" ");
                myItem = listView1.Items.Add("State Machine");
                // State codes 0 to 4 map to text; any other value reads "Unknow".
                byte status = mainform.module.hart_mf_net.hart[0].sys.status.state_machine;
                switch (status)
                {
                    case 0: myItem.SubItems.Add("IO IDLE"); break;
                    case 1: myItem.SubItems.Add("Wait to Send"); break;
                    case 2: myItem.SubItems.Add("Command Sending"); break;
                    case 3: myItem.SubItems.Add("Wait to Receive"); break;
                    case 4: myItem.SubItems.Add("Command Receiving"); break;
                    default: myItem.SubItems.Add("Unknow"); break;
                }
                listView1.Items.Add(" ");
                listView1.Items.Add("[ --- User CMD --- ]");
                myItem = listView1.Items.Add("Request Count");
                myItem.SubItems.Add(mainform.module.hart_mf_net.hart[0].sys.status.request_count.ToString());
                myItem = listView1.Items.Add("Response Count");
                myItem.SubItems.Add(mainform.module.hart_mf_net.hart[0].sys.status.response_count.ToString());
                myItem = listView1.Items.Add("Error Count");
                myItem.SubItems.Add(mainform.module.hart_mf_net.hart[0].sys.status.error_count.ToString());
                myItem = listView1.Items.Add("Latest Error Status");
                // Uses the same 0 to 9 error table as the per-command view below.
                byte status1 = mainform.module.hart_mf_net.hart[0].sys.status.error_status;
                switch (status1)
                {
                    case 0: myItem.SubItems.Add("No Error"); break;
                    case 1: myItem.SubItems.Add("Uninitial"); break;
                    case 2: myItem.SubItems.Add("Receive Timeout"); break;
                    case 3: myItem.SubItems.Add("Receive Data is Too Short"); break;
                    case 4: myItem.SubItems.Add("Delimiter Error"); break;
                    case 5: myItem.SubItems.Add("Address Data Error (Master Mode)"); break;
                    case 6: myItem.SubItems.Add("Address Data Error (Burst Mode)"); break;
                    case 7: myItem.SubItems.Add("Receive Data have Command Error"); break;
                    case 8: myItem.SubItems.Add("Receive Data have Parity Error"); break;
                    case 9: myItem.SubItems.Add("Response Data have Some Error"); break;
                    default: myItem.SubItems.Add("Unknow"); break;
                }
                myItem = listView1.Items.Add("Error Index of Command");
                // A value of 255 means no command has failed, so "No Error" is shown in place of
                // the number.
                if (mainform.module.hart_mf_net.hart[0].sys.status.error_cmd_index == 255)
                {
                    myItem.SubItems.Add("No Error");
                    return;
                }
                myItem.SubItems.Add(mainform.module.hart_mf_net.hart[0].sys.status.error_cmd_index.ToString());
                return;
            }
            bool dev_node, cmd_node;
            dev_node = false; cmd_node = false;
            int i, j;
            i = 0; j = 0;
            // Device Node
            for (i = 0; i < mainform.module.hart_mf_net.hart[0].sys.setting.module_count; i++)
            {
                // A module node ends the search; its list stays empty.
                if (e.Node == tree_node.modnode[i]) { dev_node = true; break; }
            }
            // CMD Node
            if (!dev_node)
            {
                j = 0;
                // When a match is found, j is left on the matching slot of tree_node.cmd. A
                // removed node from an earlier build cannot be selected, so only nodes of the
                // current build can match.
                for (; j < mainform.module.hart_mf_net.hart[0].sys.setting.cmd_count + mainform.module.MAX_MODULE * 2; j++)
                {
                    if (e.Node == tree_node.cmd[j].cmdnode) { cmd_node = true; break; }
                }
            }
            // List View
            if (dev_node)
            {
                return;
            }
            else if (cmd_node)
            {
                // index is the hart[0].cmd slot, not the position in tree_node.cmd.
                int index = tree_node.cmd[j].cmdindex;
                string str = "(" + mainform.module.hart_mf_net.hart[0].cmd[index].setting.cmd_num.ToString() + ")";
                myItem = listView1.Items.Add("Commnad Name");
                // Mode 1 is a default command, named by command number 0 or 3, with any other
                // number shown as "xxxx". Mode 2 is a user command, named the same way as in the
                // tree.
                if (mainform.module.hart_mf_net.hart[0].cmd[index].mode == 1)
                {
                    if (mainform.module.hart_mf_net.hart[0].cmd[index].setting.cmd_num == 0) myItem.SubItems.Add(mainform.module.dcmd0name);
                    else if (mainform.module.hart_mf_net.hart[0].cmd[index].setting.cmd_num == 3) myItem.SubItems.Add(mainform.module.dcmd3name);
                    else myItem.SubItems.Add("xxxx");
                }
                else if (mainform.module.hart_mf_net.hart[0].cmd[index].mode == 2)
                {
                    myItem.SubItems.Add(mainform.module.ucmdname + str);
                }
                myItem = listView1.Items.Add("HART Device Index");
                myItem.SubItems.Add(mainform.module.hart_mf_net.hart[0].cmd[index].setting.mod_index.ToString());
                // Slots at or beyond 2 * MAX_MODULE are user commands. Subtracting gives their
                // user index, e.g. slot 2 * MAX_MODULE + 3 shows 3.
                if (index >= mainform.module.MAX_MODULE * 2)
                {
                    int ucmd_id = index - mainform.module.MAX_MODULE * 2;
                    myItem = listView1.Items.Add("User Command Index");
                    myItem.SubItems.Add(ucmd_id.ToString());
                }
                myItem = listView1.Items.Add("Command No.");
                myItem.SubItems.Add(mainform.module.hart_mf_net.hart[0].cmd[index].setting.cmd_num.ToString());
                myItem = listView1.Items.Add("Error Status");
                // Same code table as the system view's latest error.
                switch (mainform.module.hart_mf_net.hart[0].cmd[index].status)
                {
                    case 0: myItem.SubItems.Add("No Error"); break;
                    case 1: myItem.SubItems.Add("Uninitial"); break;
                    case 2: myItem.SubItems.Add("Receive Timeout"); break;
                    case 3: myItem.SubItems.Add("Receive Data is Too Short"); break;
                    case 4: myItem.SubItems.Add("Delimiter Error"); break;
                    case 5: myItem.SubItems.Add("Address Data Error (Master Mode)"); break;
                    case 6: myItem.SubItems.Add("Address Data Error (Burst Mode)"); break;
                    case 7: myItem.SubItems.Add("Receive Data have Command Error"); break;
                    case 8: myItem.SubItems.Add("Receive Data have Parity Error"); break;
                    case 9: myItem.SubItems.Add("Response Data have Some Error"); break;
                    default: myItem.SubItems.Add("Unknow"); break;
                }
            }
        }
        //----------------------------------------------------------------------------------------------------
        private void show_error_record(byte error_index)
        {
            // Decodes whatever error record the module last placed in rdata; error_index only
            // picks the heading. The layout read is rdata[0] send length, rdata[1..] sent bytes,
            // rdata[54] receive length, rdata[55..] received bytes and rdata[110..113] a 32-bit
            // little-endian time stamp.
            int i;
            string str;
            ListViewItem myItem = new ListViewItem();
            listView1.Items.Clear();
            // An index outside 0 to 2 adds no heading row.
            switch (error_index)
            {
                case 0: myItem = listView1.Items.Add("Error Record 1"); break;
                case 1: myItem = listView1.Items.Add("Error Record 2"); break;
                case 2: myItem = listView1.Items.Add("Error Record 3"); break;
            }
            listView1.Items.Add(" ");
            // A send length of zero marks an empty record; the method returns before reading the
            // time stamp.
            if (mainform.module.rdata[0] == 0)
            {
                listView1.Items.Add("No Data");
                return;
            }
            uint time_stamp, time_stamp1, time_stamp2;
            time_stamp2 = ((uint)mainform.module.rdata[113] << 8 | (uint)mainform.module.rdata[112]);
            time_stamp1 = ((uint)mainform.module.rdata[111] << 8 | (uint)mainform.module.rdata[110]);
            // Bytes 110 and 111 form the low half and 112 and 113 the high half. For example,
            // 0x34, 0x12, 0x01, 0x00 give 0x1234 and 0x0001, so the stamp is 0x00011234 = 70196.
            time_stamp = time_stamp2 << 16 | time_stamp1;
            myItem = listView1.Items.Add("Time Stamp");
            myItem.SubItems.Add(time_stamp.ToString());
            myItem = listView1.Items.Add("Send Cmd Length");
            myItem.SubItems.Add(mainform.module.rdata[0].ToString());
            myItem = listView1.Items.Add("Send Data");
            str = "";
            // Sent bytes print as hex, five per row, each row labelled "Send Data". A length of 7
            // gives a row of five and a row of two; a length of 5 gives one row, since no new row
            // starts after the last byte.
            for (i = 0; i < mainform.module.rdata[0]; i++)
            {
                str = str + "0x" + mainform.module.rdata[i + 1].ToString("X2") + " ";
                if (i % 5 == 4)
                {
                    myItem.SubItems.Add(str);
                    if (i != mainform.module.rdata[0] - 1) myItem = listView1.Items.Add("Send Data");
                    str = "";
                }
                // On the last byte, flushes a group shorter than five; an empty string means the
                // group was already written.
                if (i == mainform.module.rdata[0] - 1 && str != "") myItem.SubItems.Add(str);
            }
            listView1.Items.Add(" ");
            // A zero receive length ends the record after the send part.
            if (mainform.module.rdata[54] == 0)
            {
                listView1.Items.Add("No Receive Data");
                return;
            }
            myItem = listView1.Items.Add("Receive Cmd Length");
            myItem.SubItems.Add(mainform.module.rdata[54].ToString());
            myItem = listView1.Items.Add("Receive Data");
            str = "";
            // Same grouping for the received bytes, which start at offset 55.
            for (i = 0; i < mainform.module.rdata[54]; i++)
            {
                str = str + "0x" + mainform.module.rdata[i + 55].ToString("X2") + " ";
                if (i % 5 == 4)
                {
                    myItem.SubItems.Add(str);
                    if (i != mainform.module.rdata[54] - 1) myItem = listView1.Items.Add("Receive Data");
                    str = "";
                }
                if (i == mainform.module.rdata[54] - 1 && str != "") myItem.SubItems.Add(str);
            }
        }
        //----------------------------------------------------------------------------------------------------
        private void SUpdate_BTN_Click(object sender, EventArgs e)
        {
            // NMA Command
            if (mainform.module.iScanUserProcess == 0)
            {
                // Runs only while iScanUserProcess is 0, so a request still being processed is
                // never overwritten. Code 14 makes the timer rebuild the tree from the new status.
                ioevent = 14;
                iodataupdate_tri = true;

                // Buttons stay off until timer1_Tick handles the reply.
                Disable_Control_Object();

                //---------- Execution Command ----------
                mainform.module.iodataupdate = false;
                // iodataupdate is cleared before the code is written, so a true value left over
                // from an earlier reply cannot be taken as the answer to this one.
                mainform.module.iScanUserProcess = ioevent;
                //----------
            }
        }
        //----------------------------------------------------------------------------------------------------
        private void Record1_BTN_Click(object sender, EventArgs e)
        {
            // NMA Command
            if (mainform.module.iScanUserProcess == 0)
            {
                // Code 16 fetches record 1; its reply is shown through show_error_record(0).
                ioevent = 16;
                iodataupdate_tri = true;

                Disable_Control_Object();

                //---------- Execution Command ----------
                mainform.module.iodataupdate = false;
                mainform.module.iScanUserProcess = ioevent;
                //----------
            }
        }
        //----------------------------------------------------------------------------------------------------
        private void Record2_BTN_Click(object sender, EventArgs e)
        {
            // NMA Command
            if (mainform.module.iScanUserProcess == 0)
            {
                // Code 18 fetches record 2, shown through show_error_record(1).
                ioevent = 18;
                iodataupdate_tri = true;

                Disable_Control_Object();

                //---------- Execution Command ----------
                mainform.module.iodataupdate = false;
                mainform.module.iScanUserProcess = ioevent;
                //----------
            }
        }
        //----------------------------------------------------------------------------------------------------
        private void Record3_BTN_Click(object sender, EventArgs e)
        {
            // NMA Command
            if (mainform.module.iScanUserProcess == 0)
            {
                // Code 20 fetches record 3, shown through show_error_record(2).
                ioevent = 20;
                iodataupdate_tri = true;

                Disable_Control_Object();

                //---------- Execution Command ----------
                mainform.module.iodataupdate = false;
                mainform.module.iScanUserProcess = ioevent;
                //----------
            }
        }
        //----------------------------------------------------------------------------------------------------
        private void Disable_Control_Object()
        {
            SUpdate_BTN.Enabled = false;
            Record1_BTN.Enabled = false;
            Record2_BTN.Enabled = false;
            Record3_BTN.Enabled = false;
        }
        //----------------------------------------------------------------------------------------------------
        private void Enable_Control_Object()
        {
            // While Auto is checked the buttons stay disabled, because the timer is issuing the
            // requests.
            if (chk_AutoUpdate.Checked == false)
            {
                SUpdate_BTN.Enabled = true;
                Record1_BTN.Enabled = true;
                Record2_BTN.Enabled = true;
                Record3_BTN.Enabled = true;
            }
        }
        //----------------------------------------------------------------------------------------------------
        private void timer1_Tick(object sender, EventArgs e)
        {
            // NMA Response
            if (iodataupdate_tri && mainform.module.iodataupdate)
            {
                // Both flags are cleared first, so each reply is handled once.
                iodataupdate_tri = false;

                mainform.module.iodataupdate = false;
                // An unknown ioevent is still consumed, but nothing is shown and the buttons are
                // not re-enabled.
                switch (ioevent)
                {
                    case 14: tree_init();
                        if (chk_AutoUpdate.Checked == false) Enable_Control_Object();
                        break;
                    case 16: show_error_record(0);
                        if (chk_AutoUpdate.Checked == false) Enable_Control_Object();
                        break;
                    case 18: show_error_record(1);
                        if (chk_AutoUpdate.Checked == false) Enable_Control_Object();
                        break;
                    case 20: show_error_record(2);
                        if (chk_AutoUpdate.Checked == false) Enable_Control_Object();
                        break;
                }
                ioevent = 0;
            }
            if (chk_AutoUpdate.Checked == true)
            {
                // With no Interval set in the designer, the Timer's 100 ms default applies, so
                // this is about every 1.1 s. A request is skipped, not queued, while the module is
                // still busy.
                if (Status_Update_Cnt++ >= 10)
                {
                    Status_Update_Cnt = 0;
                    SUpdate_BTN_Click(null, null);
                }
            }
        }
        //----------------------------------------------------------------------------------------------------

        private void chk_AutoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            // Checking Auto disables the buttons. Unchecking re-enables them, even if a request is
            // still pending.
            if (chk_AutoUpdate.Checked == true)
            {
                Disable_Control_Object();
            }
            else
            {
                Enable_Control_Object();
            }
        }
        //----------------------------------------------------------------------------------------------------
    }
}
