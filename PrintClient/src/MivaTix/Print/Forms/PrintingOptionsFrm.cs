/*
 * A print-options dialog that loads settings from EDI.XML in the startup folder into its
 * checkboxes and text boxes, and writes them back when OK is pressed. DoLoad first decides which
 * tab pages remain from IsCoType and PrintClass.FZCoasCoType, then calls LoadXMLData. Each control
 * maps to an XML node named by its Name minus the first three characters. That node sits under the
 * section named by FZCoasCoType, or under "FX" when PrintClass.DataType is FX. DoSave uses the
 * same mapping in reverse, so renaming a control changes which node it reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MivaTix.Print.Forms
{
    public partial class PrintingOptionsFrm : BaseFrm
    {
        /// <summary>
        /// When true, only the certificate tab is kept; when false, FZCoasCoType picks the tab.
        /// </summary>
        public bool IsCoType = false;
        public PrintingOptionsFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// IsCoType is set after InitializeComponent, but it is only read later in DoLoad, so the
        /// order is harmless.
        /// </summary>
        public PrintingOptionsFrm(bool aIsCoType)
        {
            InitializeComponent();
            IsCoType = aIsCoType;
        }

        /// <summary>
        /// Tab pages are removed before LoadXMLData runs, so the Visible checks there see the final
        /// tab layout.
        /// </summary>
        protected override void DoLoad()
        {
            base.DoLoad();

            if (IsCoType)
            {
                // Only the certificate tab remains, and its caption comes from the type code.
                tabCtl.TabPages.Remove(tabIV);
                tbCo.Text = GetTabCaptionN();
            }
            else
            {
                try
                {
                    // Type "IV" keeps only the invoice tab; any other type clears every page,
                    // leaving the tab control empty. Exceptions here are ignored.
                    if (PrintClass.FZCoasCoType == "IV")
                    {
                        tabCtl.TabPages.Remove(tbCo);
                    }
                    else
                    {
                        tabCtl.TabPages.Clear();
                    }
                }
                catch
                {
                }
            }

            LoadXMLData();
        }

        private void LoadXMLData()
        {
            string sFile;
            // The path is built by plain concatenation, so load and save always target the same
            // file.
            sFile = System.Windows.Forms.Application.StartupPath + "\\EDI.XML";
            XMLClass xmlIO = new XMLClass(sFile);
            // The comparison ignores case. For FX, only grpCo is loaded, through the "FX" section;
            // otherwise each group is loaded from the FZCoasCoType section.
            if (PrintClass.DataType.ToUpper() == "FX")
            {
                SetGroupValue_FX(grpCo, xmlIO);
            }
            else
            {
                if (grpIV.Visible)
                {
                    SetGroupValue(grpIV, xmlIO);
                }

                if (grpCo.Visible)
                {
                    SetGroupValue(grpCo, xmlIO);
                }
            }
        }

        private void SetGroupValue(GroupBox aGroup, XMLClass aXMLClass)
        {
            string ctlName = "";
            string NodeVal = "";

            // Controls whose Visible is false are skipped. The designer hides CKB_KaTaEr and
            // chkPrintEmptyMark, so those two are never loaded here.
            foreach (Control ct in aGroup.Controls)
            {
                if (!ct.Visible)
                    continue;

                ctlName = ct.Name;
                // This is an exact type match, so labels, the inner group box and any subclass of
                // TextBox or CheckBox are ignored.
                if (ct.GetType() == typeof(TextBox))
                {
                    // For example, edtInvNoWrap maps to node "InvNoWrap" and edtReCreateHeigh to
                    // "ReCreateHeigh". A blank or whitespace value empties the box.
                    NodeVal = aXMLClass.GetNodeValue(PrintClass.FZCoasCoType, ctlName.Substring(3, ctlName.Length - 3));
                    if (NodeVal.Trim().Length == 0)
                        ct.Text = "";
                    else ct.Text = NodeVal.Trim();
                }
                else if (ct.GetType() == typeof(CheckBox))
                {
                    // The checkbox is always assigned, even when the node value is empty.
                    NodeVal = aXMLClass.GetNodeValue(PrintClass.FZCoasCoType, ctlName.Substring(3, ctlName.Length - 3));
                    ((CheckBox)ct).Checked = DataConvert.GetBool(NodeVal.Trim());
                }
            }
        }

        /// <summary>
        /// This is the same as SetGroupValue but uses the fixed "FX" section.
        /// </summary>
        private void SetGroupValue_FX(GroupBox aGroup, XMLClass aXMLClass)
        {
            string ctlName = "";
            string NodeVal = "";

            foreach (Control ct in aGroup.Controls)
            {
                if (!ct.Visible)
                    continue;

                ctlName = ct.Name;
                if (ct.GetType() == typeof(TextBox))
                {
                    NodeVal = aXMLClass.GetNodeValue("FX", ctlName.Substring(3, ctlName.Length - 3));
                    if (NodeVal.Trim().Length == 0)
                        ct.Text = "";
                    else ct.Text = NodeVal.Trim();
                }
                else if (ct.GetType() == typeof(CheckBox))
                {
                    NodeVal = aXMLClass.GetNodeValue("FX", ctlName.Substring(3, ctlName.Length - 3));
                    // Unlike the non-FX path, an empty or null value leaves the checkbox as the
                    // designer set it.
                    if (!string.IsNullOrEmpty(NodeVal))
                    {
                        ((CheckBox)ct).Checked = DataConvert.GetBool(NodeVal.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// The type code is upper-cased first, so "co" and "CO" get the same caption. CO and ECO
        /// share one caption. Any unlisted code, such as "FX_99", is prefixed to the generic
        /// caption.
        /// </summary>
        private string GetTabCaptionN()
        {
            string UcaseForeName;
            UcaseForeName = PrintClass.FZCoasCoType.ToUpper();
            switch (UcaseForeName)
            {
                case "CO":
                case "ECO":
                    return "产地证";
                case "FX_10":
                    return "新西兰产地证";
                case "FX_11":
                    return "新加坡产地证";
                case "FX_01":
                    return "亚太产地证";
                case "FX_12":
                    return "秘鲁产地证";
                default:
                    return UcaseForeName + "产地证";
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it without saving.
            DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The save, including its message box, finishes before DialogResult closes the dialog.
            DoSave();

            DialogResult = DialogResult.OK;
        }

        private void DoSave()
        {
            try
            {
                // For example, "40" gives 40f. Text that cannot be parsed is ignored, which leaves
                // the previous ForceIndentHeightCurr unchanged. This runs whether or not the
                // height box is on a shown tab.
                PrintClass.ForceIndentHeightCurr = float.Parse(this.edtReCreateHeigh.Text.Trim());
            }
            catch { }

            string sFile;
            sFile = System.Windows.Forms.Application.StartupPath + "\\EDI.XML";
            XMLClass xmlIO = new XMLClass(sFile);
            // This chooses the same groups and sections as LoadXMLData, so saved nodes match the
            // ones that are loaded.
            if (PrintClass.DataType.ToUpper() == "FX")
            {
                SetXMLValue_FX(grpCo, xmlIO);
            }
            else
            {
                if (grpIV.Visible)
                {
                    SetXMLValue(grpIV, xmlIO);
                }

                if (grpCo.Visible)
                {
                    SetXMLValue(grpCo, xmlIO);
                }
            }
            // The file is written once, after every group has been copied in.
            xmlIO.SaveXml();

            // This message is shown whenever SaveXml returns.
            MsgBox.Show("数据保存成功.");
        }

        private void SetXMLValue(GroupBox aGroup, XMLClass aXMLClass)
        {
            string ctlName = "";
            string NodeVal = "";

            foreach (Control ct in aGroup.Controls)
            {
                if (!ct.Visible)
                    continue;

                ctlName = ct.Name;
                if (ct.GetType() == typeof(TextBox))
                {
                    NodeVal = ct.Text.Trim();
                    aXMLClass.SetNodeValue(PrintClass.FZCoasCoType, ctlName.Substring(3, ctlName.Length - 3), NodeVal);
                }
                else if (ct.GetType() == typeof(CheckBox))
                {
                    // Checkboxes are stored as the literal strings "true" and "false".
                    NodeVal = ((CheckBox)ct).Checked ? "true" : "false";
                    aXMLClass.SetNodeValue(PrintClass.FZCoasCoType, ctlName.Substring(3, ctlName.Length - 3), NodeVal);
                }
            }
        }

        /// <summary>
        /// This is the same as SetXMLValue but writes under the fixed "FX" section.
        /// </summary>
        private void SetXMLValue_FX(GroupBox aGroup, XMLClass aXMLClass)
        {
            string ctlName = "";
            string NodeVal = "";

            foreach (Control ct in aGroup.Controls)
            {
                if (!ct.Visible)
                    continue;

                ctlName = ct.Name;
                if (ct.GetType() == typeof(TextBox))
                {
                    NodeVal = ct.Text.Trim();
                    aXMLClass.SetNodeValue("FX", ctlName.Substring(3, ctlName.Length - 3), NodeVal);
                }
                else if (ct.GetType() == typeof(CheckBox))
                {
                    NodeVal = ((CheckBox)ct).Checked ? "true" : "false";
                    aXMLClass.SetNodeValue("FX", ctlName.Substring(3, ctlName.Length - 3), NodeVal);
                }
            }
        }

        private void PrintingOptionsFrm_Shown(object sender, EventArgs e)
        {
        }

        private void PrintingOptionsFrm_Load(object sender, EventArgs e)
        {
            // The match on "zcoas_print" is case-sensitive; every other print type gets the
            // shorter 306-pixel window.
            switch (PrintClass.PrintType)
            {
                case "zcoas_print":
                    this.Height = 450;
                    break;
                default:
                    this.Height = 306;
                    break;
            }
        }
    }
}
