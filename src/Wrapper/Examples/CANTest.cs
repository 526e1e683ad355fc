/*
 * Runs one CAN exchange on DHCOM_CAN1 in this order: open, set the mode, set up two message
 * objects, set a filter, write eight bytes, read eight bytes back into the same buffer, then
 * close. The results of all the setup calls are ignored. Only the read's Boolean and the shared
 * iResult are reported.
 */
using System;
using System.IO.Ports;

namespace CSharp_DHHalLib_Wrapper_App
{
    class CANTest
    {
        public static void Testcode()
        {
            // C# CAN Code Example
            CAN_WriteRead();
        }

        private static void DataReceivedHandler(
                    object sender)
        {
            Console.WriteLine("Data Received:" );
        }

        private static void CAN_WriteRead()
        {
            // Sample data
            Byte[] ByteValue = new Byte[8];

            string sData;

            // encode a string 
            ByteValue = System.Text.Encoding.ASCII.GetBytes("01234567");

            // Result Code
            int iResult = 0;


            // Open CAN
            DHCOM_CANModeEnum eCANMode = DHCOM_CANModeEnum.DHCOM_CAN_STANDARD;
            // The port is opened in standard mode, and CANConfigureMode below is given standard
            // mode as well.
            DHHalLib.CANOpen(DHCOM_CANEnum.DHCOM_CAN1, eCANMode);

            // Configure CAN
            DHCOM_CANModeEnum eCANMode0 = DHCOM_CANModeEnum.DHCOM_CAN_STANDARD;
            // This value goes in as lCANFreq, with priority and loopback both turned off.
            const int iCANFreq = 500000;
            const bool bPrio = false;
            const bool bLoopback = false;
            DHHalLib.CANConfigureMode(
                                DHCOM_CANEnum.DHCOM_CAN1,
                                eCANMode0, iCANFreq, bPrio, bLoopback);

            // Configure Transmit Message
            DHCOM_CANFrameEnum FrameType0 = DHCOM_CANFrameEnum.DHCOM_CAN_DATA;
            const int iMsgID = 0;
            const byte cPrio = 0;
            const uint lTimeout = 4000;
            const bool bReadWrite = false;

            // The first message object uses bReadWrite false. The second, configured just below,
            // uses true with the same ID, priority and timeout.
            DHHalLib.CANConfigureMessage(DHCOM_CANEnum.DHCOM_CAN1,
                                FrameType0, iMsgID, cPrio, lTimeout, bReadWrite);

            // Configure Receive Message
            const int iMsgID0 = 0;
            const byte cPrio0 = 0;
            const uint lTimeout0 = 4000;
            const bool bReadWrite0 = true;

            DHHalLib.CANConfigureMessage(DHCOM_CANEnum.DHCOM_CAN1,
                            FrameType0, iMsgID0, cPrio0, lTimeout0, bReadWrite0);

            // Configure Filter
            const int iFilter = 0;
            const int iFilterMask = 0;
            const bool bFilterFormat = false;
            const bool bFilterRemote = false;

            // Filter ID and mask are both 0, and both flags are false.
            DHHalLib.CANConfigureFilter(DHCOM_CANEnum.DHCOM_CAN1,
                    iFilter, iFilterMask, bFilterFormat, bFilterRemote);

            // Write CAN Message 
            DHHalLib.CANWrite(DHCOM_CANEnum.DHCOM_CAN1,
                                ByteValue, 8, ref iResult);

            // Read CAN Message
            if (DHHalLib.CANRead(DHCOM_CANEnum.DHCOM_CAN1,
                                ByteValue, 8, ref iResult))
            {
                // Prints the eight bytes as hyphen-separated hex pairs. If the buffer still held
                // the ASCII text "01234567", this would print 30-31-32-33-34-35-36-37.
                sData = BitConverter.ToString(ByteValue, 0, 8);
                Console.WriteLine("CAN Return Data: {0}", sData);
            }
            // Printed whether or not the read succeeded. It shows whatever the last call left in
            // iResult, starting from 0.
            Console.WriteLine("CAN Result Code: {0}", iResult);

            // Close CAN
            DHHalLib.CANClose(DHCOM_CANEnum.DHCOM_CAN1);
        }
    }
}
