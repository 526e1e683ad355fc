/*
 * Opens SPI1 on chip select 0 at 1000000, exchanges 24 bits and then 56 bits from the same write
 * array, prints the words read back in hex, and closes the port. Both exchanges fill the same read
 * array, so the second one overwrites the values of the first.
 */
using System;

namespace CSharp_DHHalLib_Wrapper_App
{
    class SPITest
    {
        public static void Testcode()
        {
            // SPI Loopback Example

            SPI_WriteLoopbackTest();
        }

        private static void SPI_WriteLoopbackTest()
        {
            uint iSPIFreq = 1000000;
            ulong[] ulValueRead = new ulong[3];
            ulong[] ulValueWrite = new ulong[3];
            int n = 0;
            ulValueWrite[0] = 0x20FAA;

            Console.WriteLine("----------------------------------");
            Console.WriteLine("Single 32 bit data test");
            // Setup SPI1
            DHHalLib.SPIOpen(DHCOM_SPIEnum.DHCOM_SPI1);
            DHHalLib.SPIConfigure(DHCOM_SPIEnum.DHCOM_SPI1,
                                  DHCOM_SPIModeEnum.SPI_CS0, iSPIFreq, false);
            DHHalLib.SPIExchange(DHCOM_SPIEnum.DHCOM_SPI1, 24, ulValueWrite, ulValueRead);

            // X4 pads to at least four hex digits but is not a maximum, so a value such as 0x20FAA
            // prints in full.
            Console.WriteLine("Data 0:" + string.Format("0x{0:X4}", ulValueRead[0]));

            Console.WriteLine("----------------------------------");
            Console.WriteLine("Multiple 32 bit data test");
            // Only element 0 of the write array was set, so elements 1 and 2 are still 0.
            DHHalLib.SPIExchange(DHCOM_SPIEnum.DHCOM_SPI1, 56, ulValueWrite, ulValueRead);
            // Prints all three elements, whatever the 56-bit exchange left in each of them.
            foreach (ulong data in ulValueRead)
            {
                Console.WriteLine("Data " + n + ": " + string.Format("0x{0:X4}", data));
                n = n + 1;
            }

            // Close SPI1
            DHHalLib.SPIClose(DHCOM_SPIEnum.DHCOM_SPI1);
            Console.WriteLine("----------------------------------");
        }
    }
}
