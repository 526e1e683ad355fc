/*
 * Runs two write-then-read checks against device 0x50 on DHCOM_I2C0 at I2C_400K. The first writes
 * and reads one byte at register 0x10, and the second writes and reads four bytes starting at the
 * same register. Each check passes only if the bytes read back equal the bytes written. The
 * DHHalLib calls' own Boolean results are ignored, so a failed transfer shows up only as a
 * mismatch.
 */
using System;

namespace CSharp_DHHalLib_Wrapper_App
{
    class I2CTest
    {
        public static void Testcode()
        {
            // C# I2C Code Example 

            I2C_WriteRead();

            I2C_WriteRead_Multiple();
        }


        private static void I2C_WriteRead()
        {
            Byte[] ByteValueRd = new Byte[1];

            // String concatenation prints these constants in decimal, so 0x50 shows as 80 and 0x10
            // as 16.
            const byte cDevice = 0x50;
            const byte cRegister = 0x10;
            const byte cValue1 = 0x10;
            
            Console.WriteLine(
                    "I2C Write REG: " + cDevice +
                    " ADDR: " + cRegister +
                    " VAL: " + cValue1);
            // I2C write  
            DHHalLib.I2CWrite(DHCOM_I2CEnum.DHCOM_I2C0,
                    DHCOM_I2CFREQMode.I2C_400K, cDevice, cRegister, cValue1);

            // I2C read  
            DHHalLib.I2CRead(DHCOM_I2CEnum.DHCOM_I2C0,
                    DHCOM_I2CFREQMode.I2C_400K, cDevice, cRegister, ByteValueRd);

            Console.WriteLine(
                 "I2C Read REG: " +cDevice+
                 " ADDR: " + cRegister +
                 " VAL: "+ ByteValueRd[0]);

            Console.WriteLine("----------------------------------");
            // Compares against the buffer's only element, which still holds 0 from the allocation
            // if the read left it unchanged.
            if (cValue1 == ByteValueRd[0])
            {
                Console.WriteLine("I2C Write/Read Test passed");
            }
            else
            {
                Console.WriteLine("I2C Write/Read Test failed");
            }
            Console.WriteLine("----------------------------------");
        }


        private static void I2C_WriteRead_Multiple()
        {
            //Define Byte-Array Values//
            Byte[] IN = new Byte[4];
            IN[0] = 1;
            IN[1] = 2;
            IN[2] = 3;
            IN[3] = 4;
            //Define Device and Adress of 1st Register//
            Byte Device = 80; //80 = 50H
            Byte Register = 16; //16 = 10H
            // Must not be larger than either array, since both DHHalLib calls use it as their byte
            // count.
            Byte No_Of_Bytes = 4;

            //Define Array for returning of Read Values//
            Byte[] BytesOrDataRead = new Byte[4];

            //Loop to Print Each Byte to Transmit//
            int i = 0;
            Console.WriteLine("I2C Write REG: " + Device + " ADDR: " + Register);
            foreach (Byte data in IN)
            {
                // Prints through the index i instead of the foreach variable. i stays in step with
                // it because it starts at 0 and grows by one on each pass.
                Console.WriteLine(" VAL " + i + ": " + IN[i]);
                i += 1;
            }

            // The write and the following read both start at register 16 and cover four bytes, so
            // the read returns what was just written.
            DHHalLib.I2CWriteMultipleBytes(
                DHCOM_I2CEnum.DHCOM_I2C0, 
                DHCOM_I2CFREQMode.I2C_400K,
                Device, Register,
                No_Of_Bytes, IN);

            DHHalLib.I2CReadMultipleBytes(
                DHCOM_I2CEnum.DHCOM_I2C0, 
                DHCOM_I2CFREQMode.I2C_400K,
                Device, Register, No_Of_Bytes, BytesOrDataRead);

            Console.WriteLine("I2C Read REG: " + Device + " ADDR: " + Register);

            //Loop to Print Each Byte that was Read//
            i = 0;
            foreach (Byte data in BytesOrDataRead)
            {
                Console.WriteLine(" VAL " + i + ": " + BytesOrDataRead[i]);
                i += 1;
            }

            Console.WriteLine("----------------------------------");

            // Loop throught the Arrays and check whether all values are equal
            bool bEqual = IN.Length == BytesOrDataRead.Length;
            // bEqual is part of the loop condition, so the loop stops at the first mismatch. For
            // example, if {1,2,3,4} is written and {1,2,9,4} is read, k=2 sets it false and the
            // loop ends.
            for (int k = 0; bEqual && k < IN.Length; k++)
            {
                if (IN[k] != BytesOrDataRead[k])
                {
                    bEqual = false;
                }
            }
            if (bEqual)
            {
                Console.WriteLine("I2C Write/Read Multiple Test passed");
            }
            else
            {
                Console.WriteLine("I2C Write/Read Multiple Test failed");
            }
            Console.WriteLine("----------------------------------");
        }
    }
}
