/*
 * Sends one line over COM2 using the .NET SerialPort class and prints up to 25 bytes of the reply,
 * decoded as UTF-8. The port is set to 115200 baud, 8 data bits, no parity, one stop bit and no
 * handshake. Any exception prints a fixed error message, and the finally block always closes the
 * port.
 */
using System;
using System.IO.Ports;

namespace CSharp_DHHalLib_Wrapper_App
{
    class UARTTest
    {
        public static void Testcode()
        {
            // UART Example Test Code 

            UART_WriteRead();
        }

        private static void UART_WriteRead()
        {
            Byte[] ByteValue = new Byte[100];

            SerialPort _serialPort = new SerialPort("COM2:");

            _serialPort.BaudRate = 115200;
            _serialPort.Parity = Parity.None;
            // The enum value is the bit count itself, so this sets 8.
            _serialPort.DataBits = (int)DHCOM_UARTByteSizeEnum.DHCOM_8BIT;
            _serialPort.StopBits = StopBits.One;
            _serialPort.Handshake = Handshake.None;
            // A Read that gets nothing for 30000 ms throws TimeoutException, which the catch below
            // handles.
            _serialPort.ReadTimeout = 30000;
            _serialPort.WriteTimeout = 30000;
            _serialPort.ReadBufferSize = 25;
            _serialPort.WriteBufferSize = 25;
            try
            {
                _serialPort.Open();

                // Drops anything already received before the test string is sent, so only the
                // reply is read.
                _serialPort.DiscardInBuffer();
                if (_serialPort.IsOpen) // check to ensure the port is open before going forward  
                {
                    _serialPort.WriteLine("Teststring!"); //send your command, e.g. IDN for instrument.  

                    // Read returns as soon as any bytes are available, so iCount can be anywhere
                    // from 1 to 25. Only those iCount bytes are decoded.
                    int iCount = _serialPort.Read(ByteValue, 0, 25);

                    string temp = System.Text.Encoding.UTF8.GetString(ByteValue, 0, iCount);
                    Console.WriteLine("UART Return Data: {0}", temp);

                }
            }
            catch (Exception)
            {
                Console.WriteLine("Fehler beim Senden/Empfangen von UART Daten!");
                // Error
            }
            finally
            {
                _serialPort.Close();
            }
        }

        private static void DataReceivedHandler(
                            object sender,
                            SerialDataReceivedEventArgs e)
        {
            SerialPort rs232 = (SerialPort)sender;
            string input = rs232.ReadExisting();
            Console.WriteLine("Data Received:");
            Console.Write(input);
            rs232.Close();
        }
    }
}
