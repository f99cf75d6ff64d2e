/*
 * Shows or hides the connection fields of the power-supply options page to match the selected
 * device type. The designer puts the port number on top of the board ID and the baud-rate list
 * almost on top of the primary address. So every case of the selection handler sets the visibility
 * of all five field pairs and the hint label, showing at most one control from each overlapping
 * pair. The hint label shows the serial settings the device expects. When a settings page was
 * passed to the constructor, the handler then gives it the selected item's text so that page can
 * set its channel count.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORREVEX.Options
{
    public partial class CommunicationOptionsControl : LORREVEX.Framework.Options.OptionsControl
    {
        /// <summary>
        /// Parameterless constructor, which the Windows Forms designer needs to create the control.
        /// It leaves settingsOptionsControl null, so the selection handler never calls
        /// SetNumberChannels.
        /// </summary>
        public CommunicationOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The field is readonly, so this constructor is the only place it can be set. It is
        /// assigned before InitializeComponent, which wires up the selection handler, so the
        /// handler sees the field from its first call. A null argument behaves like the
        /// parameterless constructor.
        /// </summary>
        public CommunicationOptionsControl(SettingsOptionsControl settingsOptionsControl)
        {
            this.settingsOptionsControl = settingsOptionsControl;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every change of the device-type selection, because InitializeComponent
        /// subscribes it to SelectedIndexChanged.
        /// </summary>
        private void DeviceTypeComboBoxSelectedIndexChanged(Object sender, EventArgs e)
        {
            // If the selection is cleared (SelectedIndex -1), SelectedItem is null and this
            // ToString call throws a NullReferenceException.
            string deviceTypeText = deviceTypeComboBox.SelectedItem.ToString();
            // Maps the display text to an enum member by removing slashes and spaces. For example,
            // "Gossen SSP 120/240/320 via RS232" becomes GossenSSP120240320viaRS232, and "Toellner
            // 8805 via NI488" becomes Toellner8805viaNI488. Enum.Parse is case-sensitive here and
            // throws an ArgumentException for text with no matching member, so a new combo item
            // needs an enum member whose name is its text with those characters removed.
            PowerSupplyType deviceType = (PowerSupplyType)Enum.Parse(typeof(PowerSupplyType), deviceTypeText.Replace("/", "").Replace(" ", ""));

            // There is no default case, so a member without a case keeps whatever visibility the
            // previous selection left. Each case assigns the same ten properties, so the result
            // does not depend on which device was selected before.
            switch (deviceType)
            {
                // Bus-addressed layout: the port number is hidden and the board ID shown in its
                // place. The primary address takes the slot shared with the baud-rate list. The
                // hint is hidden and cleared.
                case PowerSupplyType.Toellner8805viaNI488:
                    comPortNumericUpDown.Visible = false;
                    comPortLabel.Visible = false;
                    primaryAddressLabel.Visible = true;
                    primaryAddressNumericUpDown.Visible = true;
                    boardIdNumericUpDown.Visible = true;
                    boardIdLabel.Visible = true;
                    hintLabel.Visible = false;
                    hintLabel.Text = "";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
                // Serial layout with a selectable baud rate. The hint lists only framing and
                // handshake, because the baud rate comes from the visible baud-rate list, which
                // covers the primary-address slot.
                case PowerSupplyType.Toellner887xviaRS232:
                    comPortNumericUpDown.Visible = true;
                    comPortLabel.Visible = true;
                    primaryAddressLabel.Visible = false;
                    primaryAddressNumericUpDown.Visible = false;
                    boardIdNumericUpDown.Visible = false;
                    boardIdLabel.Visible = false;
                    hintLabel.Visible = true;
                    hintLabel.Text = "Settings:\nData:      8\nParity:    NONE\nStopbits:  1\nHandshake: XON/XOFF";
                    baudrateLabel.Visible = true;
                    baudrateCombobox.Visible = true;
                    break;
                // Same layout and hint as the 887x case.
                case PowerSupplyType.Toellner8952viaRS232:
                    comPortNumericUpDown.Visible = true;
                    comPortLabel.Visible = true;
                    primaryAddressLabel.Visible = false;
                    primaryAddressNumericUpDown.Visible = false;
                    boardIdNumericUpDown.Visible = false;
                    boardIdLabel.Visible = false;
                    hintLabel.Visible = true;
                    hintLabel.Text = "Settings:\nData:      8\nParity:    NONE\nStopbits:  1\nHandshake: XON/XOFF";
                    baudrateLabel.Visible = true;
                    baudrateCombobox.Visible = true;
                    break;
                // Serial layout with the baud rate fixed at 9600 in the hint, so the baud-rate
                // list stays hidden. Unlike the other serial hints, parity here is Even.
                case PowerSupplyType.GossenSSP120240320viaRS232:
                    comPortNumericUpDown.Visible = true;
                    comPortLabel.Visible = true;
                    primaryAddressLabel.Visible = false;
                    primaryAddressNumericUpDown.Visible = false;
                    boardIdNumericUpDown.Visible = false;
                    boardIdLabel.Visible = false;
                    hintLabel.Visible = true;
                    hintLabel.Text = "Settings:\nBaudRate:  9600\nData:      8\nParity:    Even\nStopbits:  1\nHandshake: None";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;

                // Only the port number is shown. The hint label is made visible but given empty
                // text, so nothing is displayed under the fields.
                case PowerSupplyType.VellemanPS3005D:
                    comPortNumericUpDown.Visible = true;
                    comPortLabel.Visible = true;
                    primaryAddressLabel.Visible = false;
                    primaryAddressNumericUpDown.Visible = false;
                    boardIdNumericUpDown.Visible = false;
                    boardIdLabel.Visible = false;
                    hintLabel.Visible = true;
                    hintLabel.Text = "";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;

                // Serial layout with a fixed 9600 baud, no parity, and no handshake stated in the
                // hint. The baud-rate list stays hidden. The E3634A, E3640A and E3649A serial
                // cases below use the same settings.
                case PowerSupplyType.AgilentE3632AviaRS232:
                    comPortNumericUpDown.Visible = true;
                    comPortLabel.Visible = true;
                    primaryAddressLabel.Visible = false;
                    primaryAddressNumericUpDown.Visible = false;
                    boardIdNumericUpDown.Visible = false;
                    boardIdLabel.Visible = false;
                    hintLabel.Visible = true;
                    hintLabel.Text = "Settings:\nBaudRate:  9600\nData:      8\nParity:    None\nStopbits:  1\nHandshake: None";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
                // Same bus-addressed layout as the Toellner 8805 case. The other NI488 and IEC
                // cases below repeat it.
                case PowerSupplyType.AgilentE3632AviaNI488:
                    comPortNumericUpDown.Visible = false;
                    comPortLabel.Visible = false;
                    primaryAddressLabel.Visible = true;
                    primaryAddressNumericUpDown.Visible = true;
                    boardIdNumericUpDown.Visible = true;
                    boardIdLabel.Visible = true;
                    hintLabel.Visible = false;
                    hintLabel.Text = "";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
                case PowerSupplyType.AgilentE3632AviaIEC:
                    comPortNumericUpDown.Visible = false;
                    comPortLabel.Visible = false;
                    primaryAddressLabel.Visible = true;
                    primaryAddressNumericUpDown.Visible = true;
                    boardIdNumericUpDown.Visible = true;
                    boardIdLabel.Visible = true;
                    hintLabel.Visible = false;
                    hintLabel.Text = "";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
                case PowerSupplyType.AgilentE3634AviaNI488:
                    comPortNumericUpDown.Visible = false;
                    comPortLabel.Visible = false;
                    primaryAddressLabel.Visible = true;
                    primaryAddressNumericUpDown.Visible = true;
                    boardIdNumericUpDown.Visible = true;
                    boardIdLabel.Visible = true;
                    hintLabel.Visible = false;
                    hintLabel.Text = "";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
 
            // IEC variant of the E3634A. It uses the same fields as its NI488 case.
            case PowerSupplyType.AgilentE3634AviaIEC:
                    comPortNumericUpDown.Visible = false;
                    comPortLabel.Visible = false;
                    primaryAddressLabel.Visible = true;
                    primaryAddressNumericUpDown.Visible = true;
                    boardIdNumericUpDown.Visible = true;
                    boardIdLabel.Visible = true;
                    hintLabel.Visible = false;
                    hintLabel.Text = "";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
                // Same fixed 9600-baud serial layout and hint as the E3632A serial case.
                case PowerSupplyType.AgilentE3634AviaRS232:
                    comPortNumericUpDown.Visible = true;
                    comPortLabel.Visible = true;
                    primaryAddressLabel.Visible = false;
                    primaryAddressNumericUpDown.Visible = false;
                    boardIdNumericUpDown.Visible = false;
                    boardIdLabel.Visible = false;
                    hintLabel.Visible = true;
                    hintLabel.Text = "Settings:\nBaudRate:  9600\nData:      8\nParity:    None\nStopbits:  1\nHandshake: None";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
                case PowerSupplyType.AgilentE3640AviaRS232:
                    comPortNumericUpDown.Visible = true;
                    comPortLabel.Visible = true;
                    primaryAddressLabel.Visible = false;
                    primaryAddressNumericUpDown.Visible = false;
                    boardIdNumericUpDown.Visible = false;
                    boardIdLabel.Visible = false;
                    hintLabel.Visible = true;
                    hintLabel.Text = "Settings:\nBaudRate:  9600\nData:      8\nParity:    None\nStopbits:  1\nHandshake: None";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
                case PowerSupplyType.AgilentE3649AviaRS232:
                    comPortNumericUpDown.Visible = true;
                    comPortLabel.Visible = true;
                    primaryAddressLabel.Visible = false;
                    primaryAddressNumericUpDown.Visible = false;
                    boardIdNumericUpDown.Visible = false;
                    boardIdLabel.Visible = false;
                    hintLabel.Visible = true;
                    hintLabel.Text = "Settings:\nBaudRate:  9600\nData:      8\nParity:    None\nStopbits:  1\nHandshake: None";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
                // Bus-addressed layout, the same as the other NI488 cases.
                case PowerSupplyType.AgilentN6700BviaNI488:
                    comPortNumericUpDown.Visible = false;
                    comPortLabel.Visible = false;
                    primaryAddressLabel.Visible = true;
                    primaryAddressNumericUpDown.Visible = true;
                    boardIdNumericUpDown.Visible = true;
                    boardIdLabel.Visible = true;
                    hintLabel.Visible = false;
                    hintLabel.Text = "";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
                // Bus-addressed layout, the same as the other IEC cases.
                case PowerSupplyType.AgilentN6700BviaIEC:
                    comPortNumericUpDown.Visible = false;
                    comPortLabel.Visible = false;
                    primaryAddressLabel.Visible = true;
                    primaryAddressNumericUpDown.Visible = true;
                    boardIdNumericUpDown.Visible = true;
                    boardIdLabel.Visible = true;
                    hintLabel.Visible = false;
                    hintLabel.Text = "";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;
                // Serial layout with a selectable baud rate, as for the 887x. The hint also gives
                // the master address 0 and slave addresses starting at 1.
                case PowerSupplyType.LambdaviaRS232:
                    comPortNumericUpDown.Visible = true;
                    comPortLabel.Visible = true;
                    primaryAddressLabel.Visible = false;
                    primaryAddressNumericUpDown.Visible = false;
                    boardIdNumericUpDown.Visible = false;
                    boardIdLabel.Visible = false;
                    hintLabel.Visible = true;
                    hintLabel.Text = "Settings:\nData:      8\nParity:    NONE\nStopbits:  1\nHandshake: NONE\nMaster Adress: 0\nSlave Adresses 1..n";
                    baudrateLabel.Visible = true;
                    baudrateCombobox.Visible = true;
                    break;

                // Hides every connection field, since no port, address or baud rate is asked for
                // here. Only the hint stays visible, pointing to the script engine.
                case PowerSupplyType.Userimplentedpowersupply:
                    comPortNumericUpDown.Visible = false;
                    comPortLabel.Visible = false;
                    primaryAddressLabel.Visible = false;
                    primaryAddressNumericUpDown.Visible = false;
                    boardIdNumericUpDown.Visible = false;
                    boardIdLabel.Visible = false;
                    hintLabel.Visible = true;
                    hintLabel.Text = "An user defined power supply is\nimplemented via the script engine";
                    baudrateLabel.Visible = false;
                    baudrateCombobox.Visible = false;
                    break;


            }
            // Null when the parameterless constructor was used. The raw item text, still
            // containing spaces and slashes, is passed on rather than the parsed enum value.
            if (settingsOptionsControl != null)
            {
                settingsOptionsControl.SetNumberChannels(deviceTypeText);
            }
        }
    }
}
