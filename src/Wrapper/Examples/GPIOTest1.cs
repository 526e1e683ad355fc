/*
 * Handles a GPIO interrupt on a worker thread until the user stops the test from the console.
 * GPIO_StartInterruptThread sets GPIO A's direction, starts InterruptThread and then blocks
 * reading console lines; when it gets an empty line it sets the shared static bBreak.
 * InterruptThread creates a native auto-reset event and puts its handle into the static
 * AutoResetEvent. It then registers that event for both-edge interrupts on GPIO A and polls it
 * every 100 ms, driving GPIO E high when the event is signalled and low otherwise. When the loop
 * ends it leaves GPIO E high, clears the interrupt and closes the event.
 */
using System;
using System.Threading;
using uint32 = System.UInt32;
using System.Runtime.InteropServices;


namespace CSharp_DHHalLib_Wrapper_App
{
    class GPIOTest1
    {
        /// <summary>
        /// The handle this object creates is replaced in InterruptThread, so from then on it only
        /// wraps the native event.
        /// </summary>
        static AutoResetEvent arEvent = new AutoResetEvent(false); // not signalled / nonsignalled

        /// <summary>
        /// Written by the console thread and read by the polling loop on every pass.
        /// </summary>
        static Boolean bBreak = false;

        // To import a win32 api, use the platform invoke (P/Invoke) service to access unmanaged code.
        [DllImport("coredll.dll", EntryPoint = "OpenEventW", CharSet = CharSet.Auto)]
        static extern IntPtr OpenEvent(uint32 dwDesiredAccess, Boolean bInheritHandle, string lpName);
        /// <summary>
        /// Declares the Windows CE CreateEventW from coredll.dll. Passing false for bManualReset
        /// makes it an auto-reset event.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateEventW", CharSet = CharSet.Auto)]
        static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        public static void InterruptThread()
        {
            // EVENT_ALL_ACCESS  
            uint32 dwDesiredAccess = 0x1F0003;

            IntPtr openEvent = IntPtr.Zero;


            // Create an event object 
            openEvent = CreateEvent(openEvent, false, false, "");


            // CreateEvent returns zero on failure. In that case the interrupt is never registered
            // and the thread ends.
            if (IntPtr.Zero == openEvent)
            {
                Console.WriteLine("OpenEvent failed");
            }
            else
            {

                // The wrapper's own handle is closed before Handle is overwritten, so that handle
                // is not lost. After this, the wrapper waits on the native event.
                arEvent.SafeWaitHandle.Close();
                arEvent.Handle = openEvent;

                WaitHandle[] waitHandles = { arEvent };

                // Wait for the event object to be signaled

                // Set user port interrupt to both edges 
                DHHalLib.GPIOSetInterrupt(DHCOM_GPIOEnum.DHCOM_GPIO_A, DHCOM_GPIOISRType.DHCOM_GPIO_INTR_BOTH_EDGE, arEvent.SafeWaitHandle);

                while (!bBreak)
                {
                    // A timeout of 0 turns WaitAny into a non-blocking poll. It returns
                    // WaitTimeout when the event is not signalled, or index 0 for this one-element
                    // array when it is. A successful wait also resets the auto-reset event.
                    int waitResult = WaitHandle.WaitAny(waitHandles, 0);

                    if (waitResult == WaitHandle.WaitTimeout)
                    {
                        Console.WriteLine(" WaitAny timed out.");
                        DHHalLib.GPIOSetPin(DHCOM_GPIOEnum.DHCOM_GPIO_E, false);
                    }
                    else if (waitResult == 0)
                    {

                        Console.WriteLine("0 == waitResult. Yippee !!!");
                        DHHalLib.GPIOSetPin(DHCOM_GPIOEnum.DHCOM_GPIO_E, true);

                    }
                    else if (waitResult == 1)
                    {
                        Console.WriteLine("1 == waitResult !!!");
                    }
                    else
                    {
                        Console.WriteLine("Error else");
                    }
                    // Sets the poll period. An interrupt between polls leaves the event signalled
                    // until the next poll, so several edges within one period are counted once.
                    Thread.Sleep(100);
                }
                // Set GPIO E high 
                DHHalLib.GPIOSetPin(DHCOM_GPIOEnum.DHCOM_GPIO_E, true);

                // The interrupt registration is removed before the event that was registered is
                // closed.
                DHHalLib.GPIOClearInterrupt(DHCOM_GPIOEnum.DHCOM_GPIO_A);
                arEvent.Close();
            }
        }

        public static void Testcode()
        {
            // C# GPIO Code Example
            GPIO_StartInterruptThread();
        }

        private static void GPIO_StartInterruptThread()
        {
            // Create GPIO Interrupt Thread

            ThreadStart InterruptThreadRef = new ThreadStart(InterruptThread);

            Thread InterruptThreadObj = new Thread(InterruptThreadRef);

            // Set User Port direction
            DHHalLib.GPIOSetDirection(DHCOM_GPIOEnum.DHCOM_GPIO_A, true, false);

            // GPIO A's direction has already been set when the thread starts and registers its
            // interrupt.
            InterruptThreadObj.Start();

            Console.WriteLine("Press Enter to stop Test");
            // ReadLine returns an empty string for a bare Enter and null at end of input. Either
            // one ends this loop.
            while (!String.IsNullOrEmpty(Console.ReadLine()))
            {
            }
            Console.WriteLine("GPIO Interrupt Test stopped!"); 
            // The worker sees this on its next poll, within about 100 ms. Testcode returns without
            // waiting for the thread, so the thread's cleanup may still be running as Program
            // moves on.
            bBreak = true;
        }
    }
}
