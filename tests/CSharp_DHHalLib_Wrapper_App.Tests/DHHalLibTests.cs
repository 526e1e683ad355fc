/*
 * Checks the wrapper calls that the examples never make, through DHHalLib's own declarations,
 * asserting on the values they return. Each test calls the library directly: CAN setup and
 * readback, version queries, physical address access, backlight and touch, and reset and registry
 * backup. The CAN test keeps the channel open only inside try/finally. The reset test's order
 * matters: it sets state, resets, checks the state, and then tries a registry restore both before
 * and after a backup is made.
 */
using System;
using Xunit;

namespace CSharp_DHHalLib_Wrapper_App.Tests
{
    // The wrapper's calls that no example makes, through DHHalLib's own declarations.
    public class DHHalLibTests
    {
        [Fact]
        public void CAN_message_parameters_come_back_as_configured()
        {
            // The outputs start at -1 so that each assertion shows the call really wrote the
            // field.
            int iMsgID = 0, iLength = -1, iFrame = -1, iTXAbort = -1;
            Byte cPrio = 0;
            UInt32 lTimeout = 0;

            // The open stays outside the try, so a failed open skips CANClose.
            Assert.True(DHHalLib.CANOpen(DHCOM_CANEnum.DHCOM_CAN1, DHCOM_CANModeEnum.DHCOM_CAN_EXTENDED));
            try
            {
                Assert.True(DHHalLib.CANConfigureTiming(DHCOM_CANEnum.DHCOM_CAN1, 4, 1, 6, 2, 1));
                Assert.True(DHHalLib.CANResetFilter(DHCOM_CANEnum.DHCOM_CAN1));
                Assert.True(DHHalLib.CANConfigureMessage(DHCOM_CANEnum.DHCOM_CAN1,
                                DHCOM_CANFrameEnum.DHCOM_CAN_REMOTE, 0x123, 7, 2500, true));
                Assert.True(DHHalLib.CANGetMessageParameter(DHCOM_CANEnum.DHCOM_CAN1, ref iMsgID, ref iLength,
                                ref iFrame, ref cPrio, ref lTimeout, ref iTXAbort, true));

                Assert.Equal(0x123, iMsgID);
                // No length is passed for a remote frame, so the expected length is 0.
                Assert.Equal(0, iLength);
                Assert.Equal((int)DHCOM_CANFrameEnum.DHCOM_CAN_REMOTE, iFrame);
                Assert.Equal(7, cPrio);
                Assert.Equal(2500u, lTimeout);
                Assert.Equal(0, iTXAbort);
            }
            finally
            {
                DHHalLib.CANClose(DHCOM_CANEnum.DHCOM_CAN1);
            }
        }

        [Fact]
        public void Versions_are_given()
        {
            Assert.NotEqual(0u, DHHalLib.DHHalLibGetVersion());
            Assert.NotEqual(0u, DHHalLib.WinCEImageGetVersion());
            Assert.NotEqual(0u, DHHalLib.BSPGetVersion());
        }

        [Fact]
        public void Physical_address_keeps_the_value_cut_to_the_register_width()
        {
            const int iPhyAddr = 0x53F84000;

            // Writing 0x12345678 at width 16 should keep only the low 16 bits, 0x5678. A 32-bit
            // read then sees no upper bits, and an 8-bit read sees only 0x78.
            Assert.Equal(0x5678, DHHalLib.WritePhysicalAddress(iPhyAddr, 16, 0x12345678, true));
            Assert.Equal(0x5678, DHHalLib.ReadPhysicalAddress(iPhyAddr, 32));
            Assert.Equal(0x78, DHHalLib.ReadPhysicalAddress(iPhyAddr, 8));
        }

        [Fact]
        public void Backlight_and_touch_calls_succeed()
        {
            Assert.True(DHHalLib.SetBacklightLevel(80));
            Assert.True(DHHalLib.SetBacklightSuspend(60, true));
            Assert.True(DHHalLib.CalibrateTouch());
            Assert.True(DHHalLib.ClearTouchCalibrationData());
        }

        [Fact]
        public void SoftReset_restores_power_on_state_and_registry_backup_restores_once_made()
        {
            // I2CRead fills a caller-supplied buffer, here one byte for one register.
            Byte[] ByteValueRd = new Byte[1];

            DHHalLib.GPIOSetPin(DHCOM_GPIOEnum.DHCOM_GPIO_B, true);
            DHHalLib.I2CWrite(DHCOM_I2CEnum.DHCOM_I2C1, DHCOM_I2CFREQMode.I2C_100K, 0x50, 0x20, 0x42);
            // Before the reset, GPIO_B is high and register 0x20 of device 0x50 holds 0x42.
            // Afterwards the pin should read low and the register 0.
            DHHalLib.SoftReset();
            Assert.False(DHHalLib.GPIOGetPin(DHCOM_GPIOEnum.DHCOM_GPIO_B));
            Assert.True(DHHalLib.I2CRead(DHCOM_I2CEnum.DHCOM_I2C1, DHCOM_I2CFREQMode.I2C_100K, 0x50, 0x20, ByteValueRd));
            Assert.Equal(0, ByteValueRd[0]);

            // SaveRegistry alone does not make a restore possible; the restore is expected to fail
            // until CreateRegistryBackup has run.
            DHHalLib.SaveRegistry();
            Assert.False(DHHalLib.RestoreRegistryBackup());
            Assert.True(DHHalLib.CreateRegistryBackup());
            Assert.True(DHHalLib.RestoreRegistryBackup());
        }
    }
}
