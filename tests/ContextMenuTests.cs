/*
 * Checks the context menus that CDContextMenuProvider gives the navigator, and the two dialogs
 * they open: message Properties and Layout Names. Each test builds a document from a configuration
 * with CAN and LIN buses and reads the tree under m_Host.Root on the UI thread. The dialog helpers
 * register a Ui.WhenShown handler before clicking the menu item, because the dialog opens modally
 * during the click. That handler reads or edits the controls and then closes the dialog with a
 * button. The container handed to every menu is disposed on the UI thread along with the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ControlDesk;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.BusConfigurationDocument;
using Xunit;

namespace ControlDesk.BusNavigatorInterfacesCD.Tests
{
    /// <summary>The menus the navigator gets from the adapter's CDContextMenuProvider.</summary>
    public class ContextMenuTests : IDisposable
    {
        /// <summary>
        /// These are the default layout names that Reset restores and that an emptied box is filled
        /// with on OK.
        /// </summary>
        private const string DefaultRx = "RX%MsgID%MsgName%Bus", DefaultTx = "TX%MsgID%MsgName%Bus";
        private readonly HostSide m_Host = new HostSide("ds1006");
        /// <summary>
        /// Every menu is built against this container, so whatever a menu adds to it is disposed in
        /// Dispose.
        /// </summary>
        private readonly Container m_Components = new Container(); // the navigator's components

        public ContextMenuTests() => m_Host.Create(m_Host.SingleSdf("CAN", "LIN"));

        public void Dispose()
        {
            Ui.Run(() => m_Components.Dispose());
            m_Host.Dispose();
        }

        /// <summary>The configuration's tree node (UI thread).</summary>
        private TreeNode CanHardware() => m_Host.Root.Nodes[0].Nodes[0];

        /// <summary>
        /// Reads a value on the UI thread; the value is only valid if Ui.Run waits for the call.
        /// </summary>
        private static T OnUi<T>(Func<T> get)
        {
            T value = default(T);
            Ui.Run(() => value = get());
            return value;
        }

        /// <summary>
        /// The path is configuration, then CAN hardware, then its first child node, then the
        /// message at index. In these tests index 0 is the output message EngineData and index 1 is
        /// an input message.
        /// </summary>
        private BusMessage Message(int index) => OnUi(() => (BusMessage)CanHardware().Nodes[0].Nodes[index].Tag);

        private IBusConfigurationInternal Document() => m_Host.Document;

        /// <summary>
        /// The names are joined with TX first, then RX; the expected strings in the tests use the
        /// same order.
        /// </summary>
        private string Names() => Document().TXMacroName + "|" + Document().RXMacroName;

        /// <summary>A right click as the navigator makes it (node Tag, its components); clicks the item named.</summary>
        private string[] RightClick(object item, string click = null)
        {
            // The item is clicked before the texts are returned, so a handler registered with
            // Ui.WhenShown runs inside this call. First throws if no item has that text.
            ContextMenuStrip menu = new CDContextMenuProvider().GetContextMenu(item, m_Components);
            var items = menu.Items.Cast<ToolStripItem>().ToArray();
            if (click != null) items.First(i => i.Text == click).PerformClick();
            return items.Select(i => i.Text).ToArray();
        }

        /// <summary>Properties of a message: what the dialog shows (name: text, name?: visible); then a button.</summary>
        private Dictionary<string, object> Properties(IBnMessage message, string button, bool check = false)
        {
            var seen = new Dictionary<string, object>();
            Ui.Run(() =>
            {
                // The handler is registered before the click that opens the dialog. Keys ending in
                // "?" hold visibility. "Moved" is true when the database value label sits where
                // the configuration value label is.
                Ui.WhenShown<MessageProperties>(dialog =>
                {
                    seen["Title"] = dialog.Text;
                    foreach (Control c in Ui.Find<Control>(dialog, "tabGeneral").Controls) { seen[c.Name] = c.Text; seen[c.Name + "?"] = c.Visible; }
                    seen["Moved"] = Ui.Find<Label>(dialog, "lblDatabaseVal").Location == Ui.Find<Label>(dialog, "lblConfigVal").Location;
                    // The read-only box is ticked before the button, so that button decides
                    // whether the change is written back.
                    if (check) Ui.Find<CheckBox>(dialog, "checkReadOnly").Checked = true;
                    Ui.Find<Button>(dialog, button).PerformClick();
                });
                seen["Menu"] = RightClick(message, "Properties");
            });
            return seen;
        }

        /// <summary>Layout Names... on the configuration; the dialog is cancelled if the answer leaves it open.</summary>
        private void LayoutDialog(Action<LayoutNameConfiguration> answer)
        {
            Ui.Run(() =>
            {
                Ui.WhenShown<LayoutNameConfiguration>(dialog =>
                {
                    answer(dialog);
                    // An invalid OK leaves the dialog open, so Cancel closes it and the modal call
                    // can return.
                    if (dialog.Visible) Ui.Find<Button>(dialog, "btnCancel").PerformClick();
                });
                // The configuration node's menu is expected to contain only this one item.
                Assert.Equal(new[] { "Layout Names..." }, RightClick(m_Host.Root.Tag, "Layout Names..."));
            });
        }

        private static TextBox Box(Form dialog, string rxOrTx) => Ui.Find<TextBox>(dialog, "txt" + rxOrTx + "LayoutName");

        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// The tooltip is a private field, so it is read through reflection, and its Active flag
        /// shows whether it is showing.
        /// </summary>
        private static bool TipActive(Form dialog) => ((ToolTip)typeof(LayoutNameConfiguration).GetField("toolTipLayoutName", Hidden).GetValue(dialog)).Active;

        [Fact]
        public void PropertiesOfAMessageShowItAndOkWritesReadOnlyBack()
        {
            // EngineData has ID 123 and is an Output message; OK with read-only ticked sets its
            // ReadOnly flag to true.
            BusMessage message = Message(0);

            var seen = Properties(message, "btnOK", true);

            Assert.Equal(new[] { "Properties" }, seen["Menu"]);
            Assert.Equal("EngineData : Properties", seen["Title"]);
            Assert.Equal("123", seen["lblIDValue"]);
            Assert.Equal("Output", seen["lblConfigVal"]);
            Assert.Equal(m_Host.Win("model.dbc"), seen["lblDatabaseVal"]);
            Assert.Equal(true, seen["checkReadOnly?"]);
            Assert.True(message.ReadOnly);
            // Other nodes get only the navigator's own items: none for "Messages" (no Tag), a monitor's.
            Assert.Empty(OnUi(() => RightClick(CanHardware().Nodes[0].Tag)));
            Assert.Equal(new[] { "Show view", "Start monitoring" }, OnUi(() => RightClick(CanHardware().Nodes[1].Tag)));
        }

        [Theory]
        [InlineData(0, "Output", true, "btnCancel")]
        [InlineData(1, "Input", false, "btnOK")]
        public void OnlyOutputMessagesOfferReadOnlyAndCancelWritesNothing(int index, string type, bool offered, string button)
        {
            BusMessage message = Message(index);

            // Row 0 is an Output message, so the box is offered and ticked, but Cancel writes
            // nothing. Row 1 is an Input message, so the box is hidden and OK leaves ReadOnly
            // false.
            var seen = Properties(message, button, offered);

            Assert.Equal(type, seen["lblConfigVal"]);
            Assert.Equal(offered, seen["checkReadOnly?"]);
            Assert.Equal(true, seen["lblConfigurationCaption?"]);
            Assert.False(message.ReadOnly);
        }

        [Fact]
        public void SettingTheMessageMenusTagAgainKeepsOnePropertiesItem()
        {
            BusMessage first = Message(0), second = Message(1);

            string[] items = OnUi(() =>
            {
                IContextMenuStrip menu = new MessageContextMenuCD(m_Components, first);
                // The same Tag is set twice, yet the menu must still hold only one Properties
                // item.
                menu.Tag = second;
                menu.Tag = second;
                Assert.Same(second, menu.Tag);
                return ((ContextMenuStrip)menu).Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
            });

            Assert.Equal(new[] { "Properties" }, items);
        }

        /// <summary>No configuration file gives a FlexRay message; this one hangs on the CAN hardware.</summary>
        private class FlexRayMessage : IBnMessage
        {
            public string Name { get; set; }
            public object Parent { get; set; }
            public bool ReadOnly { get; set; }
            /// <summary>
            /// An ID of 4095 is shown in hex as "FFF".
            /// </summary>
            public int ID => 4095;
            public MessageType MessageType => MessageType.Input;
            public ProtocolType ProtocolType => ProtocolType.FlexRay;
        }

        [Fact]
        public void AFlexRayMessageMovesTheSourceFileIntoTheConfigurationRow()
        {
            // Its parent is the CAN hardware of message 0, so the source file shown is that
            // hardware's model.dbc.
            var seen = Properties(new FlexRayMessage { Name = "Frame1", Parent = Message(0).Hardware }, "btnCancel");

            Assert.Equal("FFF", seen["lblIDValue"]);
            Assert.Equal("Source file", seen["lblDatabaseCaption"]);
            Assert.Equal(m_Host.Win("model.dbc"), seen["lblDatabaseVal"]);
            // For FlexRay the database value moves into the configuration row, and that row's own
            // label and caption are hidden.
            Assert.Equal(new object[] { true, false, false }, new[] { seen["Moved"], seen["lblConfigVal?"], seen["lblConfigurationCaption?"] });
        }

        [Fact]
        public void LayoutNamesFromTheConfigurationMenuReachTheLayoutGeneratorAndAreSaved()
        {
            // The RX name is set before the dialog opens so the dialog has a value to show. SaveAs
            // gives the later save a file to write to.
            Ui.Run(() => ((IBusConfigurationInternal)m_Host.Root.Tag).RXMacroName = "A%MsgName"); // the dialog shows it
            m_Host.SaveAs(m_Host.Win("config.xml"));
            string title = null, shown = null, generated = null;
            Action<string, string> listen = (rx, tx) => generated = rx + "|" + tx;
            // MacrosChanged is a static event, so the listener is removed in finally to keep it
            // from outliving this test.
            BusNavigatorLayoutGeneratorCD.MacrosChanged += listen;
            try
            {
                LayoutDialog(dialog =>
                {
                    title = dialog.Text;
                    shown = Box(dialog, "RX").Text + "|" + Box(dialog, "TX").Text;
                    Box(dialog, "RX").Text = "R%MsgName";
                    Box(dialog, "TX").Text = "T%MsgID";
                    Ui.Find<Button>(dialog, "btnOk").PerformClick();
                });
            }
            finally { BusNavigatorLayoutGeneratorCD.MacrosChanged -= listen; }

            Assert.Equal("SP-System : Configure Layout Names", title);
            Assert.Equal("A%MsgName|" + DefaultTx, shown);
            Assert.Equal("R%MsgName|T%MsgID", generated);
            // OK marks the document modified, and the new names appear only after the save. In
            // config.layouts the first line is skipped, then come the RX and TX names.
            Assert.True(m_Host.Events.GetModified());
            Ui.Run(() => m_Host.Main.SaveBusConfiguration());
            Assert.Contains("RXMacroName=\"R%MsgName\" TXMacroName=\"T%MsgID\"", File.ReadAllText(m_Host.Dir + "config.xml"));
            Assert.Equal(new[] { "R%MsgName", "T%MsgID" }, File.ReadAllLines(m_Host.Dir + "config.layouts").Skip(1));
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(false, false)]
        public void MacroButtonsAppendToAndResetRestoresOnlyTheCheckedBoxes(bool rx, bool tx)
        {
            string appended = null, reset = null;

            LayoutDialog(dialog =>
            {
                Box(dialog, "RX").Text = "a";
                Box(dialog, "TX").Text = "b";
                Ui.Find<CheckBox>(dialog, "chkbxRXMacro").Checked = rx;
                Ui.Find<CheckBox>(dialog, "chkbxTXMacro").Checked = tx;
                // The buttons append their macros in click order, and only to boxes whose checkbox
                // is ticked. Example with rx ticked and tx not:
                // "a%Controller%Bus%ECU%MsgName%MsgID|b", which Reset turns into
                // "RX%MsgID%MsgName%Bus|b".
                foreach (string button in new[] { "btnController", "btnBus", "btnEcu", "btnMsgName", "btnMsgID" }) Ui.Find<Button>(dialog, button).PerformClick();
                appended = Box(dialog, "RX").Text + "|" + Box(dialog, "TX").Text;
                Ui.Find<Button>(dialog, "btnReset").PerformClick();
                reset = Box(dialog, "RX").Text + "|" + Box(dialog, "TX").Text;
            });

            const string macros = "%Controller%Bus%ECU%MsgName%MsgID";
            Assert.Equal((rx ? "a" + macros : "a") + "|" + (tx ? "b" + macros : "b"), appended);
            Assert.Equal((rx ? DefaultRx : "a") + "|" + (tx ? DefaultTx : "b"), reset);
            // LayoutDialog ends with Cancel, so the document keeps its default names.
            Assert.Equal(DefaultTx + "|" + DefaultRx, Names()); // Cancel sets nothing
        }

        /// <summary>Typing a restricted character removes it and shows the tooltip; a key or mouse down hides it.</summary>
        [Theory]
        [InlineData("a\\b%MsgID", "OnKeyDown")]
        [InlineData("a.b%MsgID", "OnMouseDown")]
        [InlineData("a\"b%MsgID", "OnKeyDown")]
        [InlineData("a.\\\"b%MsgID", "OnMouseDown")]
        public void RestrictedCharactersAreRemovedWithATooltip(string typed, string hideBy)
        {
            var seen = new List<string>();

            LayoutDialog(dialog =>
            {
                foreach (TextBox box in new[] { Box(dialog, "RX"), Box(dialog, "TX") })
                {
                    // Backslash, dot and double quote are removed as the text is set, and the
                    // tooltip switches on. For example, "a.\\\"b%MsgID" becomes "ab%MsgID".
                    box.Text = typed;
                    seen.Add(box.Text + " " + TipActive(dialog));
                    EventArgs args = hideBy == "OnKeyDown" ? (EventArgs)new KeyEventArgs(Keys.A) : new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
                    // OnKeyDown and OnMouseDown are protected, so they are called through
                    // reflection to simulate the key or click that hides the tooltip.
                    typeof(Control).GetMethod(hideBy, Hidden).Invoke(box, new object[] { args });
                    seen.Add(TipActive(dialog).ToString());
                }
            });

            Assert.Equal(new[] { "ab%MsgID True", "False", "ab%MsgID True", "False" }, seen);
        }

        [Theory]
        [InlineData("T", "R%MsgID", "TX")]
        [InlineData("Tonly", "R", "RX")] // length is checked before the macros
        [InlineData("Tonly", "R%MsgID", "TX")]
        [InlineData("T%MsgID", "Ronly", "RX")]
        [InlineData("T %MsgID", "R%MsgID", "TX")]
        [InlineData("T%MsgID", "Rä%MsgID", "RX")]
        [InlineData("", "R%MsgID", "TX")]
        [InlineData("T%MsgID", "", "RX")]
        [InlineData("t%msgname^~`!@#$&*()_-+={}|:;'<,>/?[]", "r%MSGID", null)]
        public void OkAcceptsOnlyValidNamesAndReplacesAnEmptyOne(string tx, string rx, string focused)
        {
            string after = null, active = null;
            // Rows with a focused box expect error id 9, the dialog still open and focus on that
            // box. An emptied box is filled with its default but still counts as an error. The
            // last row shows lower-case macros and that punctuation is accepted.
            bool open = false; // the dialog stays open on an error

            LayoutDialog(dialog =>
            {
                Box(dialog, "TX").Text = tx;
                Box(dialog, "RX").Text = rx;
                Ui.Find<Button>(dialog, "btnOk").PerformClick();
                open = dialog.Visible;
                after = Box(dialog, "TX").Text + "|" + Box(dialog, "RX").Text;
                if (open) active = dialog.ActiveControl.Name;
            });

            // Text is compared after OK, so an empty entry reads as its default, while a rejected
            // entry stays as it was typed.
            Assert.Equal((tx == "" ? DefaultTx : tx) + "|" + (rx == "" ? DefaultRx : rx), after);
            Assert.Equal(focused != null, open);
            Assert.Equal(focused != null, m_Host.Ids("Error").Contains(9)); // LayoutNameInvalidMacroError
            Assert.Equal(focused == null ? null : "txt" + focused + "LayoutName", active);
            // The document's names change only when OK succeeds; otherwise the defaults remain.
            Assert.Equal(focused == null ? tx + "|" + rx : DefaultTx + "|" + DefaultRx, Names());
        }
    }
}
