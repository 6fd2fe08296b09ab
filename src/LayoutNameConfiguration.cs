/*
 * Lets the user edit the TX and RX layout name templates in a modal dialog. The constructor fills
 * the two text boxes, and the caller reads them back through RXLayoutName and TXLayoutName after
 * the dialog closes. The macro buttons and Reset change only the boxes whose TX or RX checkbox is
 * ticked. Each text change strips backslash, period and double quote and shows a tooltip, which
 * clicks, focus changes, key presses and form moves hide again. OK closes the dialog only when
 * ValidateFormContents accepts both names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using torneTec.BusNavigator.BusConfigurationDocument;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    ///  This form allows the user to configure user-define TX and RX layout names
    /// </summary>
    public class LayoutNameConfiguration : Form
    {
        /// <summary>
        /// Used only in the Load handler, where its SystemName prefixes the window caption.
        /// </summary>
        private IBusConfigurationInternal m_Configuration;

        /// <summary>
        /// Together with m_RegexForName this is the full set of characters IsNameValid accepts.
        /// Space, period, backslash and double quote are not in it, so a name such as "TX %MsgID"
        /// is rejected.
        /// </summary>
        private readonly string m_SpecialCharacters = @"^~`!@#$%&*()_-+={}|:;'<,>/?[]";
        private readonly string m_RegexForName = @"[a-zA-Z0-9]";
        /// <summary>
        /// Kept in lower case because HasRequiredMacros lowercases the name first, so "%MsgID"
        /// typed in any case still matches "%msgid".
        /// </summary>
        private readonly string m_MessageNameMacro = "%msgname";
        private readonly string m_MessageIDMacro = "%msgid";

        /// <summary>
        /// Both defaults contain %MsgID and %MsgName and use only letters and '%', so they pass
        /// every check in ValidateFormContents.
        /// </summary>
        private const string DefaultRxLayoutName = "RX%MsgID%MsgName%Bus";
        private const string DefaultTxLayoutName = "TX%MsgID%MsgName%Bus";

        /// <summary>
        /// Constructor Layout Name Configuration Form
        /// </summary>
        /// <param name="rxDefaultName"></param>
        /// <param name="txDefaultName"></param>
        /// <param name="busConfiguration"></param>
        public LayoutNameConfiguration(string rxDefaultName, string txDefaultName, IBusConfigurationInternal busConfiguration)
        {
            // Must run first because it creates the text boxes and wires TextChanged. Setting Text
            // below therefore already strips restricted characters from the values passed in.
            InitializeComponent();
            this.m_Configuration = busConfiguration;
            this.txtRXLayoutName.Text = rxDefaultName;
            this.txtTXLayoutName.Text = txDefaultName;
        }

        /// <summary>
        /// Gets the RX layout name
        /// </summary>
        public string RXLayoutName
        {
            get
            {
                return this.txtRXLayoutName.Text;
            }
        }

        /// <summary>
        /// Gets the TX layout name
        /// </summary>
        public string TXLayoutName
        {
            get
            {
                return this.txtTXLayoutName.Text;
            }
        }

        private void LayoutNameConfiguration_Load(object sender, EventArgs e)
        {
            // Running this again would add a second prefix, but Load fires only once per form.
            this.Text = this.m_Configuration.SystemName + " : " + this.Text;

            this.Move += this.HideToolTip;
            this.Click += this.HideToolTip;

            // Hooks the form's direct children and their children only, which reaches the buttons
            // and text boxes inside the two group boxes. Any control nested one level deeper would
            // not hide the tooltip.
            foreach (Control ctrl in this.Controls)
            {
                ctrl.Click += this.HideToolTip;
                ctrl.Enter += this.HideToolTip;

                if (ctrl.Controls != null && ctrl.Controls.Count > 0)
                {
                    foreach (Control item in ctrl.Controls)
                    {
                        item.Click += this.HideToolTip;
                        item.Enter += this.HideToolTip;
                    }
                }
            }
        }

        private void TextboxTXLayoutNameKeyDown(object sender, KeyEventArgs e)
        {
            // Deactivating keeps the tooltip from showing until ReplaceRestrictedCharacters sets
            // Active back to true.
            this.toolTipLayoutName.Active = false;
        }

        private void TextboxTXLayoutNameMouseDown(object sender, MouseEventArgs e)
        {
            this.toolTipLayoutName.Active = false;
        }

        private void TextboxRXLayoutNameMouseDown(object sender, MouseEventArgs e)
        {
            this.toolTipLayoutName.Active = false;
        }

        private void OntxtRXLayoutNameKeyDown(object sender, KeyEventArgs e)
        {
            this.toolTipLayoutName.Active = false;
        }

        private void HideToolTip(object sender, EventArgs e)
        {
            // Both boxes are hidden because either one may be the box the tooltip was last shown
            // on.
            this.toolTipLayoutName.Hide(this.txtRXLayoutName);
            this.toolTipLayoutName.Hide(this.txtTXLayoutName);
        }

        private void OntxtRXLayoutNameTextChanged(object sender, EventArgs e)
        {
            // Only one kind of character is removed per call. Replacing Text raises TextChanged
            // again, so pasted "a.b\c" loses "\" first and then "." on the next event, until none
            // of the three remain.
            if (this.txtRXLayoutName.Text.Contains(@"\"))
            {
                this.ReplaceRestrictedCharacters(this.txtRXLayoutName, '\\');
            }
            else if (this.txtRXLayoutName.Text.Contains("."))
            {
                this.ReplaceRestrictedCharacters(this.txtRXLayoutName, '.');
            }
            else if (this.txtRXLayoutName.Text.Contains("\""))
            {
                this.ReplaceRestrictedCharacters(this.txtRXLayoutName, '\"');
            }
        }

        private void OntxtTXLayoutNameTextChanged(object sender, EventArgs e)
        {
            if (this.txtTXLayoutName.Text.Contains(@"\"))
            {
                this.ReplaceRestrictedCharacters(this.txtTXLayoutName, '\\');
            }
            else if (this.txtTXLayoutName.Text.Contains("."))
            {
                this.ReplaceRestrictedCharacters(this.txtTXLayoutName, '.');
            }
            else if (this.txtTXLayoutName.Text.Contains("\""))
            {
                this.ReplaceRestrictedCharacters(this.txtTXLayoutName, '\"');
            }
        }

        private void OnbtnCancelClick(object sender, EventArgs e)
        {
            this.Close();
            this.DialogResult = DialogResult.Cancel;
        }

        private void OnbtnOkClick(object sender, EventArgs e)
        {
            // If validation fails the dialog stays open. ValidateFormContents has by then shown
            // the error and selected the offending box.
            if (this.ValidateFormContents(this.txtTXLayoutName.Text, this.txtRXLayoutName.Text))
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void OnbtnResetClick(object sender, EventArgs e)
        {
            // With both boxes ticked both are reset. With neither ticked nothing changes.
            if (this.chkbxTXMacro.Checked && this.chkbxRXMacro.Checked)
            {
                this.txtRXLayoutName.Text = DefaultRxLayoutName;
                this.txtTXLayoutName.Text = DefaultTxLayoutName;
            }
            else if (this.chkbxTXMacro.Checked)
            {
                this.txtTXLayoutName.Text = DefaultTxLayoutName;
            }
            else if (this.chkbxRXMacro.Checked)
            {
                this.txtRXLayoutName.Text = DefaultRxLayoutName;
            }
        }

        private void OnbtnControllerClick(object sender, EventArgs e)
        {
            this.AddMacroNames(sender, e);
        }

        private void OnbtnBusClick(object sender, EventArgs e)
        {
            this.AddMacroNames(sender, e);
        }

        private void OnbtnECUClick(object sender, EventArgs e)
        {
            this.AddMacroNames(sender, e);
        }

        private void OnbtnMsgNameClick(object sender, EventArgs e)
        {
            this.AddMacroNames(sender, e);
        }

        private void OnbtnMsgIDClick(object sender, EventArgs e)
        {
            this.AddMacroNames(sender, e);
        }

        private void AddMacroNames(object sender, EventArgs e)
        {
            // Only the five macro buttons are wired here, so sender is always one of them.
            Button btn = sender as Button;
            string macro = string.Empty;
            // Only the first '&' is removed, so "%Co&ntroller" becomes "%Controller". A caption
            // without '&' leaves macro empty and nothing is appended.
            if (btn.Text.Contains("&"))
            {
                // Remove the "&" symbol from the Button's Macro Display Text (Only for Mnemonics Navigation)
                int index = btn.Text.IndexOf("&");
                macro = btn.Text.Remove(index, 1);
            }

            if (this.chkbxTXMacro.Checked && this.chkbxRXMacro.Checked)
            {
                var sbTX = new StringBuilder(this.txtTXLayoutName.Text);
                sbTX.Append(macro);
                this.txtTXLayoutName.Text = sbTX.ToString();

                var sbRX = new StringBuilder(this.txtRXLayoutName.Text);
                sbRX.Append(macro);
                this.txtRXLayoutName.Text = sbRX.ToString();
            }
            else if (this.chkbxTXMacro.Checked)
            {
                var sb = new StringBuilder(this.txtTXLayoutName.Text);
                sb.Append(macro);
                this.txtTXLayoutName.Text = sb.ToString();
            }
            else if (this.chkbxRXMacro.Checked)
            {
                var sb = new StringBuilder(this.txtRXLayoutName.Text);
                sb.Append(macro);
                this.txtRXLayoutName.Text = sb.ToString();
            }

            // Moves the caret to the end of both boxes, so further typing continues after the
            // appended macro.
            this.txtTXLayoutName.Select(this.txtTXLayoutName.Text.Length, 0);
            this.txtRXLayoutName.Select(this.txtRXLayoutName.Text.Length, 0);
        }

        /// <summary>
        /// Empty names are replaced by the defaults but still count as invalid, so the user sees
        /// the substitution before confirming again. The remaining checks run as an else-if chain
        /// on the original arguments, stop at the first failure and select that box. For example,
        /// an empty TX name gets the default text, passes IsValidLength with length 0, then fails
        /// HasRequiredMacros(""). Every failure shows the same error ID.
        /// </summary>
        private bool ValidateFormContents(string txLayoutName, string rxLayoutName)
        {
            bool isValid = true;
            if (string.IsNullOrEmpty(txLayoutName))
            {
                this.txtTXLayoutName.Text = DefaultTxLayoutName;
                isValid = false;
            }

            if (string.IsNullOrEmpty(rxLayoutName))
            {
                this.txtRXLayoutName.Text = DefaultRxLayoutName;
                isValid = false;
            }

            if (!this.IsValidLength(txLayoutName))
            {
                this.txtTXLayoutName.Select();
                isValid = false;
            }
            else if (!this.IsValidLength(rxLayoutName))
            {
                this.txtRXLayoutName.Select();
                isValid = false;
            }
            else if (!this.HasRequiredMacros(txLayoutName))
            {
                this.txtTXLayoutName.Select();
                isValid = false;
            }
            else if (!this.HasRequiredMacros(rxLayoutName))
            {
                this.txtRXLayoutName.Select();
                isValid = false;
            }
            else if (!this.IsNameValid(this.txtTXLayoutName.Text))
            {
                this.txtTXLayoutName.Select();
                isValid = false;
            }
            else if (!this.IsNameValid(this.txtRXLayoutName.Text))
            {
                this.txtRXLayoutName.Select();
                isValid = false;
            }

            if (!isValid)
            {
                BusNavigatorErrorHandlerCD.ShowError((int)ErrorIDs.LayoutNameInvalidMacroError,
                    torneTec.BusNavigator.Internal.DialogFormat.dsOK);
            }

            return isValid;
        }

        private void ReplaceRestrictedCharacters(TextBox layoutName, char restrictedChar)
        {
            // Re-enables the tooltip that the key and mouse handlers deactivated.
            this.toolTipLayoutName.Active = true;

            int index = 0;
            this.toolTipLayoutName.Show(
                "A LayoutName cannot contain any of the following characters:\r\n . \" \\", layoutName);

            // The index of the first occurrence is taken before removal, and Replace removes all
            // occurrences. For "ab.c" the index is 2, the text becomes "abc" and the caret lands
            // before "c". Callers check Contains first, so the index is never -1.
            index = layoutName.Text.IndexOf(restrictedChar);
            layoutName.Text = layoutName.Text.Replace(restrictedChar.ToString(CultureInfo.InvariantCulture), "");

            layoutName.Select(index, 0);
        }

        private bool IsValidLength(string layoutName)
        {
            bool isValidLength = true;
            // Only a length of exactly 1 is rejected. Lengths 0 and 2 pass here.
            if (layoutName.Length == 1)
            {
                isValidLength = false;
            }

            return isValidLength;
        }

        private bool HasRequiredMacros(string layoutName)
        {
            // Either macro suffices, matched without regard to case, so "RX%MSGNAME" passes.
            string strLayoutName = layoutName.ToLower();
            return strLayoutName.Contains(this.m_MessageNameMacro) || strLayoutName.Contains(this.m_MessageIDMacro);
        }

        private bool IsNameValid(string layoutName)
        {
            // The pattern is tested against single-character strings. Each character must
            // therefore be an ASCII letter or digit, or appear in m_SpecialCharacters. The loop
            // continues after a failure, but the result stays false.
            Regex regEx = new Regex(this.m_RegexForName);
            bool isValidName = true;
            char[] chars = layoutName.ToCharArray();

            for (int charCount = 0; charCount < chars.Length; charCount++)
            {
                if (!regEx.IsMatch(chars[charCount].ToString(CultureInfo.InvariantCulture))
                    && !this.m_SpecialCharacters.Contains(chars[charCount].ToString(CultureInfo.InvariantCulture)))
                {
                    isValidName = false;
                }
            }

            return isValidName;
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it disposes the tooltip too.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        #pragma warning disable 1591
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnBus;
        private System.Windows.Forms.Button btnMsgName;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnEcu;
        private System.Windows.Forms.Button btnMsgID;
        private System.Windows.Forms.Button btnController;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkbxRXMacro;
        private System.Windows.Forms.CheckBox chkbxTXMacro;
        private System.Windows.Forms.TextBox txtTXLayoutName;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.TextBox txtRXLayoutName;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ToolTip toolTipLayoutName;
        private System.Windows.Forms.Button btnOk;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnBus = new System.Windows.Forms.Button();
            this.btnMsgName = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnEcu = new System.Windows.Forms.Button();
            this.btnMsgID = new System.Windows.Forms.Button();
            this.btnController = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkbxRXMacro = new System.Windows.Forms.CheckBox();
            this.chkbxTXMacro = new System.Windows.Forms.CheckBox();
            this.txtTXLayoutName = new System.Windows.Forms.TextBox();
            this.btnReset = new System.Windows.Forms.Button();
            this.txtRXLayoutName = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolTipLayoutName = new System.Windows.Forms.ToolTip(this.components);
            this.btnOk = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnBus
            // 
            this.btnBus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBus.Location = new System.Drawing.Point(104, 30);
            this.btnBus.Name = "btnBus";
            this.btnBus.Size = new System.Drawing.Size(89, 23);
            this.btnBus.TabIndex = 6;
            this.btnBus.Text = "%&Bus";
            this.btnBus.UseVisualStyleBackColor = true;
            this.btnBus.Click += new System.EventHandler(this.OnbtnBusClick);
            // 
            // btnMsgName
            // 
            this.btnMsgName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMsgName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMsgName.Location = new System.Drawing.Point(295, 30);
            this.btnMsgName.Name = "btnMsgName";
            this.btnMsgName.Size = new System.Drawing.Size(89, 23);
            this.btnMsgName.TabIndex = 8;
            this.btnMsgName.Text = "%&MsgName";
            this.btnMsgName.UseVisualStyleBackColor = true;
            this.btnMsgName.Click += new System.EventHandler(this.OnbtnMsgNameClick);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnEcu);
            this.groupBox2.Controls.Add(this.btnBus);
            this.groupBox2.Controls.Add(this.btnMsgName);
            this.groupBox2.Controls.Add(this.btnMsgID);
            this.groupBox2.Controls.Add(this.btnController);
            this.groupBox2.Location = new System.Drawing.Point(12, 141);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(489, 81);
            this.groupBox2.TabIndex = 13;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Predefined macros";
            // 
            // btnEcu
            // 
            this.btnEcu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEcu.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEcu.Location = new System.Drawing.Point(199, 30);
            this.btnEcu.Name = "btnEcu";
            this.btnEcu.Size = new System.Drawing.Size(89, 23);
            this.btnEcu.TabIndex = 7;
            this.btnEcu.Text = "%EC&U";
            this.btnEcu.UseVisualStyleBackColor = true;
            this.btnEcu.Click += new System.EventHandler(this.OnbtnECUClick);
            // 
            // btnMsgID
            // 
            this.btnMsgID.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMsgID.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMsgID.Location = new System.Drawing.Point(390, 30);
            this.btnMsgID.Name = "btnMsgID";
            this.btnMsgID.Size = new System.Drawing.Size(89, 23);
            this.btnMsgID.TabIndex = 9;
            this.btnMsgID.Text = "%Msg&ID";
            this.btnMsgID.UseVisualStyleBackColor = true;
            this.btnMsgID.Click += new System.EventHandler(this.OnbtnMsgIDClick);
            // 
            // btnController
            // 
            this.btnController.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnController.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnController.Location = new System.Drawing.Point(9, 30);
            this.btnController.Name = "btnController";
            this.btnController.Size = new System.Drawing.Size(89, 23);
            this.btnController.TabIndex = 5;
            this.btnController.Text = "%Co&ntroller";
            this.btnController.UseVisualStyleBackColor = true;
            this.btnController.Click += new System.EventHandler(this.OnbtnControllerClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkbxRXMacro);
            this.groupBox1.Controls.Add(this.chkbxTXMacro);
            this.groupBox1.Controls.Add(this.txtTXLayoutName);
            this.groupBox1.Controls.Add(this.btnReset);
            this.groupBox1.Controls.Add(this.txtRXLayoutName);
            this.groupBox1.Location = new System.Drawing.Point(12, 25);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(489, 110);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Layout name";
            // 
            // chkbxRXMacro
            // 
            this.chkbxRXMacro.AutoSize = true;
            this.chkbxRXMacro.Checked = true;
            this.chkbxRXMacro.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkbxRXMacro.Location = new System.Drawing.Point(9, 53);
            this.chkbxRXMacro.Name = "chkbxRXMacro";
            this.chkbxRXMacro.Size = new System.Drawing.Size(73, 17);
            this.chkbxRXMacro.TabIndex = 2;
            this.chkbxRXMacro.Text = "&RX layout";
            this.chkbxRXMacro.UseVisualStyleBackColor = true;
            // 
            // chkbxTXMacro
            // 
            this.chkbxTXMacro.AutoSize = true;
            this.chkbxTXMacro.Checked = true;
            this.chkbxTXMacro.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkbxTXMacro.Location = new System.Drawing.Point(9, 18);
            this.chkbxTXMacro.Name = "chkbxTXMacro";
            this.chkbxTXMacro.Size = new System.Drawing.Size(72, 17);
            this.chkbxTXMacro.TabIndex = 0;
            this.chkbxTXMacro.Text = "&TX layout";
            this.chkbxTXMacro.UseVisualStyleBackColor = true;
            // 
            // txtTXLayoutName
            // 
            this.txtTXLayoutName.Location = new System.Drawing.Point(104, 18);
            this.txtTXLayoutName.Name = "txtTXLayoutName";
            this.txtTXLayoutName.Size = new System.Drawing.Size(346, 20);
            this.txtTXLayoutName.TabIndex = 1;
            this.txtTXLayoutName.TextChanged += new System.EventHandler(this.OntxtTXLayoutNameTextChanged);
            this.txtTXLayoutName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextboxTXLayoutNameKeyDown);
            this.txtTXLayoutName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextboxTXLayoutNameMouseDown);
            // 
            // btnReset
            // 
            this.btnReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnReset.Location = new System.Drawing.Point(373, 80);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(77, 23);
            this.btnReset.TabIndex = 4;
            this.btnReset.Text = "R&eset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.OnbtnResetClick);
            // 
            // txtRXLayoutName
            // 
            this.txtRXLayoutName.Location = new System.Drawing.Point(104, 51);
            this.txtRXLayoutName.Name = "txtRXLayoutName";
            this.txtRXLayoutName.Size = new System.Drawing.Size(346, 20);
            this.txtRXLayoutName.TabIndex = 3;
            this.txtRXLayoutName.TextChanged += new System.EventHandler(this.OntxtRXLayoutNameTextChanged);
            this.txtRXLayoutName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OntxtRXLayoutNameKeyDown);
            this.txtRXLayoutName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextboxRXLayoutNameMouseDown);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(424, 228);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(77, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnbtnCancelClick);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(332, 228);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(77, 23);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.OnbtnOkClick);
            // 
            // LayoutNameConfiguration
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(523, 266);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayoutNameConfiguration";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configure Layout Names";
            this.Load += new System.EventHandler(this.LayoutNameConfiguration_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #pragma warning restore 1591

        #endregion
    }
}
