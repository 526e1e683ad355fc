/*
 * Runs each example in a fixed order: UART, GPIO interrupt, CAN, I2C, then SPI. It prints a prompt
 * before each one saying what the next test waits for, and waits for one console line before it
 * exits.
 */
using System;
using System.IO.Ports;


namespace CSharp_DHHalLib_Wrapper_App
{
    class Program
    {

        static void Main(string[] args)
        {

            Console.WriteLine("Welcome to C# DHHalLib Wrapper Examples");
            Console.WriteLine("---------------------------------------");

            Console.WriteLine("\nPlease write UART data to device");
            UARTTest.Testcode();

            Console.WriteLine("\nPlease push button 1 for interrupt");
            // Returns when the user enters an empty line, while the interrupt thread may still be
            // finishing its cleanup.
            GPIOTest1.Testcode();

            Console.WriteLine("\nPlease write CAN data to device");
            CANTest.Testcode();

            Console.WriteLine("\nPlease wait for I2C Read/Write Test");
            I2CTest.Testcode();

            Console.WriteLine("\nPlease wait for SPI Read/Write Test");
            SPITest.Testcode();

            Console.WriteLine("\nPlease any key to exit program");
            Console.ReadLine();
        }
    }
}
