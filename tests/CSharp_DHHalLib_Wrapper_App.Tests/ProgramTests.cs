/*
 * Runs the whole example program under mono as a child process and checks its output for each
 * example's result line. socat makes a pseudo-terminal linked as "COM2:" in the working directory
 * and pipes written bytes back. The UART example can then read its own string. Parallel runs are
 * turned off because the tests share the board's state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// The tests share the state of the board's stand-in.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CSharp_DHHalLib_Wrapper_App.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Redirecting standard input and output requires UseShellExecute to be false.
        /// </summary>
        private static Process Start(string fileName, string arguments, string directory)
        {
            ProcessStartInfo info = new ProcessStartInfo(fileName, arguments);
            info.WorkingDirectory = directory;
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }

        [Fact]
        public void Program_runs_every_example_against_the_board()
        {
            string directory = AppDomain.CurrentDomain.BaseDirectory;
            string uart2 = Path.Combine(directory, "COM2:");
            // Deleting an old link first means the wait below only passes once socat has made a
            // fresh one.
            File.Delete(uart2);
            using (Process peer = Start("socat", "PTY,link=COM2:,raw,echo=0 PIPE", directory))
            {
                try
                {
                    Assert.True(SpinWait.SpinUntil(() => File.Exists(uart2), 10000));
                    Process program = Start("mono", "CSharp_DHHalLib_Wrapper_App.exe", directory);
                    // Output is drained asynchronously before input is written, so a full output
                    // pipe cannot stall the program.
                    Task<string> output = program.StandardOutput.ReadToEndAsync();
                    // An empty line ends the GPIO test, the next one the program.
                    program.StandardInput.Write("not empty\n\n\n");
                    // Closing stdin means any later read gets end of input rather than blocking.
                    program.StandardInput.Close();
                    Assert.True(program.WaitForExit(60000));

                    Assert.Contains("UART Return Data: Teststring!", output.Result);
                    Assert.Contains("GPIO Interrupt Test stopped!", output.Result);
                    Assert.Contains("CAN Return Data: 30-31-32-33-34-35-36-37", output.Result);
                    Assert.Contains("CAN Result Code: 8", output.Result);
                    Assert.Contains("I2C Write/Read Test passed", output.Result);
                    Assert.Contains("I2C Write/Read Multiple Test passed", output.Result);
                    Assert.Contains("Data 0:0x20FAA", output.Result);
                }
                finally
                {
                    // socat runs until killed, so it is stopped here and its link removed even
                    // when an assertion fails.
                    peer.Kill();
                    File.Delete(uart2);
                }
            }
        }
    }
}
