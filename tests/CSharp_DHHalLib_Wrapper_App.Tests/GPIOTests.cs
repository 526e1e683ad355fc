/*
 * Runs GPIOTest1.Testcode on its own thread and drives it through the console. Input comes from a
 * queue the test fills, and output goes to a buffer the test polls. The test sets GPIO_A to fire
 * the interrupt, then sends an empty line to stop the run. After that it expects GPIO_E high.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Xunit;

namespace CSharp_DHHalLib_Wrapper_App.Tests
{
    public class GPIOTests
    {
        // Standard input that hands out the lines a test gives it, waiting for each.
        private class LineReader : TextReader
        {
            /// <summary>
            /// Take blocks until the test adds a line, so Testcode waits at ReadLine until the test
            /// chooses to go on.
            /// </summary>
            public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();

            public override string ReadLine()
            {
                return Lines.Take();
            }
        }

        [Fact]
        public void Pushing_button_1_signals_the_interrupt_and_stopping_sets_GPIO_E_high()
        {
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            LineReader input = new LineReader();
            StringWriter output = new StringWriter();
            TextWriter writer = TextWriter.Synchronized(output);
            // Testcode writes from other threads. The lookup locks the synchronized writer so that
            // reading the buffer does not race those writes.
            Func<string, bool> printed = text => { lock (writer) return output.ToString().Contains(text); };
            Console.SetIn(input);
            Console.SetOut(writer);
            try
            {
                Thread test = new Thread(GPIOTest1.Testcode);
                test.Start();
                // The timeout message shows the wait loop is running, so the pin change lands
                // while it waits.
                Assert.True(SpinWait.SpinUntil(() => printed(" WaitAny timed out."), 10000));

                DHHalLib.GPIOSetPin(DHCOM_GPIOEnum.DHCOM_GPIO_A, true);
                Assert.True(SpinWait.SpinUntil(() => printed("0 == waitResult. Yippee !!!"), 10000));

                input.Lines.Add("");
                Assert.True(test.Join(10000));
                // The interrupt thread ends within one turn of its 100 ms loop.
                Thread.Sleep(500);
                Assert.True(DHHalLib.GPIOGetPin(DHCOM_GPIOEnum.DHCOM_GPIO_E));
            }
            finally
            {
                // Both streams are restored even on failure, so later tests get the real console.
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
        }
    }
}
