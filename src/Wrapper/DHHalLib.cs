/*
 * Declares the enums and P/Invoke entry points that let managed code drive GPIO, I2C, SPI and CAN,
 * physical memory access, backlight, touch calibration and registry backup through the native
 * DHHalLib.dll. Every enum crosses the boundary as its underlying int value, so each enum's
 * numbering has to match what the native library expects. Every static method in DHHalLib is bound
 * to the native export of the same name. Bus devices are used in the order open, configure,
 * transfer, close. GPIO calls work on a pin directly, and a GPIO interrupt is given a wait handle
 * for the caller to wait on.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Threading;

namespace CSharp_DHHalLib_Wrapper_App
{
    /// <summary>
    /// PortController types
    /// </summary>

    public enum DHCOM_UARTEnum
    {
        /// <summary>
        /// UART numbering starts at 1, so DHCOM_UART2 is 2 and DHCOM_UART3 is 3.
        /// </summary>
        DHCOM_UART1 = 1,
        DHCOM_UART2,
        DHCOM_UART3,
    };

    /// <summary>
    /// Handshake codes start at 1: off is 1, software is 2 and hardware is 3.
    /// </summary>
    public enum DHCOM_UARTModeEnum
    {
        DHCOM_HSHAKE_OFF = 1,
        DHCOM_HSHAKE_SOFTWARE,
        DHCOM_HSHAKE_HARDWARE
    };

    public enum DHCOM_UARTByteSizeEnum
    {
        /// <summary>
        /// Each value equals its data-bit count, which lets UARTTest cast DHCOM_8BIT straight to
        /// SerialPort.DataBits as 8.
        /// </summary>
        DHCOM_5BIT = 5,
        DHCOM_6BIT = 6,
        DHCOM_7BIT = 7,
        DHCOM_8BIT = 8
    };

    public enum DHCOM_UARTParityEnum
    {
        /// <summary>
        /// Parity codes count up from 0: none 0, odd 1, even 2, mark 3, space 4.
        /// </summary>
        DHCOM_NOPARITY = 0,
        DHCOM_ODDPARITY,
        DHCOM_EVENPARITY,
        DHCOM_MARKPARITY,
        DHCOM_SPACEPARITY
    };

    public enum DHCOM_UARTStopBitEnum
    {
        /// <summary>
        /// These are codes, not bit counts: one stop bit is 0, one and a half is 1 and two is 2.
        /// </summary>
        DHCOM_ONESTOPBIT = 0,
        DHCOM_ONE5STOPBITS,
        DHCOM_TWOSTOPBITS
    };

    public enum DHCOM_I2CEnum
    {
        /// <summary>
        /// I2C buses are numbered from 0, and DHCOM_I2C_NOT_DEFINED follows the last bus with the
        /// value 4.
        /// </summary>
        DHCOM_I2C0 = 0,
        DHCOM_I2C1,
        DHCOM_I2C2,
        DHCOM_I2C3,
        DHCOM_I2C_NOT_DEFINED
    };

    public enum DHCOM_I2CFREQMode
    {
        /// <summary>
        /// These are ordinal codes 0 to 5, not rates, so I2C_400K is passed to the native side as
        /// 1.
        /// </summary>
        I2C_100K = 0,
        I2C_400K,
        I2C_800K,
        I2C_1600K,
        I2C_2400K,
        I2C_3200K
    };

    public enum DHCOM_SPIEnum
    {
        /// <summary>
        /// Unlike UART and CAN, SPI ports are numbered from 0, and DHCOM_SPI_NOT_DEFINED is 2.
        /// </summary>
        DHCOM_SPI1 = 0,
        DHCOM_SPI2,
        DHCOM_SPI_NOT_DEFINED
    };

    public enum DHCOM_SPIModeEnum
    {
        /// <summary>
        /// Chip-select codes 0 to 3, passed to SPIConfigure.
        /// </summary>
        SPI_CS0 = 0,
        SPI_CS1,        
        SPI_CS2,        
        SPI_CS3     
    };

    public enum DHCOM_CANFrameEnum
    {
        /// <summary>
        /// Frame type given to CANConfigureMessage: a data frame is 0 and a remote frame is 1.
        /// </summary>
        DHCOM_CAN_DATA = 0,
        DHCOM_CAN_REMOTE = 1
    };

    public enum DHCOM_CANModeEnum
    {
        /// <summary>
        /// Standard is 0 and extended is 1. CANOpen and CANConfigureMode both take this enum.
        /// </summary>
        DHCOM_CAN_STANDARD = 0,
        DHCOM_CAN_EXTENDED
    };

    public enum DHCOM_CANEnum
    {
        /// <summary>
        /// The only CAN port, numbered 1.
        /// </summary>
        DHCOM_CAN1 = 1
    };


    public enum DHCOM_PHYEnum
    {
        /// <summary>
        /// PHY codes run from 1 to 9.
        /// </summary>
        DHCOM_PHY1 = 1,
        DHCOM_PHY2,
        DHCOM_PHY3,
        DHCOM_PHY4,
        DHCOM_PHY5,
        DHCOM_PHY6,
        DHCOM_PHY7,
        DHCOM_PHY8,
        DHCOM_PHY9
    };

    public enum DHCOM_UARTWEvent
    {
        /// <summary>
        /// Each member is a single bit, so several events can be combined into one mask with |. For
        /// example, RX char detect | TX buffer empty is 0x5.
        /// </summary>
        SIG_RX_CHAR_DETECT_Flag = 0x1,
        SIG_RX_EVENT_DETECT_Flag = 0x2,
        SIG_TX_BUFFER_EMPTY_Flag = 0x4,
        SIG_CTS_CHANGED_Flag = 0x8,
        SIG_DSR_CHANGED_Flag = 0x10,
        SIG_RLSD_CHANGED_Flag = 0x20,
        SIG_BREAK_DETECT_Error = 0x40,
        SIG_LINE_STATUS_Error = 0x80,
        SIG_RING_DETECT_Error = 0x200
    };

    /// <summary>
    /// GPIO ids start at 1, so A to W are 1 to 23. The UART CTS and RTS pins follow as 24 to 33,
    /// for example UART1_CTS is 24 and UART5_RTS is 33, and DHCOM_GPIO_NOT_DEFINED is 34.
    /// </summary>
    public enum DHCOM_GPIOEnum
    {
        // GPIOs on reset
        DHCOM_GPIO_A = 1,
        DHCOM_GPIO_B,
        DHCOM_GPIO_C,
        DHCOM_GPIO_D,
        DHCOM_GPIO_E,
        DHCOM_GPIO_F,
        DHCOM_GPIO_G,
        DHCOM_GPIO_H,
        DHCOM_GPIO_I,
        DHCOM_GPIO_J,
        DHCOM_GPIO_K,
        DHCOM_GPIO_L,
        DHCOM_GPIO_M,
        DHCOM_GPIO_N,
        DHCOM_GPIO_O,
        DHCOM_GPIO_P,
        DHCOM_GPIO_Q,
        DHCOM_GPIO_R,
        DHCOM_GPIO_S,
        DHCOM_GPIO_T,
        DHCOM_GPIO_U,
        DHCOM_GPIO_V,
        DHCOM_GPIO_W,
        // UART HW flow control configurable GPIOs
        DHCOM_GPIO_UART1_CTS,
        DHCOM_GPIO_UART1_RTS,
        DHCOM_GPIO_UART2_CTS,
        DHCOM_GPIO_UART2_RTS,
        DHCOM_GPIO_UART3_CTS,
        DHCOM_GPIO_UART3_RTS,
        DHCOM_GPIO_UART4_CTS,
        DHCOM_GPIO_UART4_RTS,
        DHCOM_GPIO_UART5_CTS,
        DHCOM_GPIO_UART5_RTS,

        // just notdefined enum ;)
        DHCOM_GPIO_NOT_DEFINED
    }

    public enum GPIOConvertType
    {
        /// <summary>
        /// Three codes in order: id 0, port 1, pin 2.
        /// </summary>
        DHCOM_GPIO_ID = 0,
        DHCOM_GPIO_PORT,
        DHCOM_GPIO_PIN
    }

    public enum DHCOM_GPIOISRType
    {
        /// <summary>
        /// Trigger kinds for GPIOSetInterrupt, numbered 0 to 5. Both edges is 4 and none is 5.
        /// </summary>
        DHCOM_GPIO_INTR_LOW_LEV = 0,
        DHCOM_GPIO_INTR_HIGH_LEV,
        DHCOM_GPIO_INTR_RISE_EDGE,
        DHCOM_GPIO_INTR_FALL_EDGE,
        DHCOM_GPIO_INTR_BOTH_EDGE,
        DHCOM_GPIO_INTR_NONE,
    };

    /// <summary>
    /// Holds only extern declarations, with no managed logic. The DLL is not loaded until the first
    /// call, so a missing DHHalLib.dll or entry point shows up as a DllNotFoundException or
    /// EntryPointNotFoundException at that call, not at startup.
    /// </summary>
    public static class DHHalLib
    {
        /// <summary>
        /// Every DllImport below uses this constant, so the library file name is set in one place.
        /// </summary>
        private const String LibName = "DHHalLib.dll";

        /// <summary>
        /// Each version getter returns a raw UInt32. Nothing here splits it into parts.
        /// </summary>
        [DllImport(LibName, EntryPoint = "DHHalLibGetVersion")]
        public static extern UInt32 DHHalLibGetVersion();

        [DllImport(LibName, EntryPoint = "WinCEImageGetVersion")]
        public static extern UInt32 WinCEImageGetVersion();

        [DllImport(LibName, EntryPoint = "BSPGetVersion")]
        public static extern UInt32 BSPGetVersion();

        /// <summary>
        /// The two flags are marshalled as one-byte booleans (U1). The returned Boolean uses the
        /// default four-byte BOOL marshalling. GPIOTest1 calls this with (GPIO_A, true, false)
        /// before it registers the pin's interrupt.
        /// </summary>
        [DllImport(LibName, EntryPoint = "GPIOSetDirection")]
        public static extern Boolean GPIOSetDirection(
                        DHCOM_GPIOEnum eGpio,
                        [MarshalAs(UnmanagedType.U1)] Boolean bInOut,
                        [MarshalAs(UnmanagedType.U1)] Boolean bDefaultState);


        /// <summary>
        /// Returns void, so the caller gets no indication of whether the pin was set.
        /// </summary>
        [DllImport(LibName, EntryPoint = "GPIOSetPin")]
        public static extern void GPIOSetPin(
                        DHCOM_GPIOEnum eGpio,
                        [MarshalAs(UnmanagedType.U1)] Boolean bState);

        /// <summary>
        /// Returns the pin state through default BOOL marshalling.
        /// </summary>
        [DllImport(LibName, EntryPoint = "GPIOGetPin")]
        public static extern Boolean GPIOGetPin(
                        DHCOM_GPIOEnum eGpio);

        /// <summary>
        /// The SafeWaitHandle is passed as the raw event handle. GPIOTest1 passes the handle of the
        /// event it then polls, so that event must stay open until GPIOClearInterrupt has been
        /// called.
        /// </summary>
        [DllImport(LibName, EntryPoint = "GPIOSetInterrupt")]
        public static extern Boolean GPIOSetInterrupt(
                        DHCOM_GPIOEnum eGpio,
                         DHCOM_GPIOISRType eISRType,
                        SafeWaitHandle hEvent);

        /// <summary>
        /// GPIOTest1 calls this before it closes the event that was registered, which keeps that
        /// order.
        /// </summary>
        [DllImport(LibName, EntryPoint = "GPIOClearInterrupt")]
        public static extern Boolean GPIOClearInterrupt(
                        DHCOM_GPIOEnum eGpio);

        /// <summary>
        /// Takes the bus and a frequency code. Note that the read and write calls below take the
        /// frequency again on every call.
        /// </summary>
        [DllImport(LibName, EntryPoint = "I2COpen")]
        public static extern Boolean I2COpen(DHCOM_I2CEnum eI2CPort, DHCOM_I2CFREQMode eI2CFreq);

        [DllImport(LibName, EntryPoint = "I2CClose")]
        public static extern void I2CClose(DHCOM_I2CEnum eI2CPort);

        /// <summary>
        /// The byte array is passed as a pointer to its first element, so the caller owns and sizes
        /// the buffer. I2CTest passes a one-byte array and reads element 0 afterwards.
        /// </summary>
        [DllImport(LibName, EntryPoint = "I2CRead")]
        public static extern Boolean I2CRead(DHCOM_I2CEnum eI2CPort, DHCOM_I2CFREQMode eI2CFreq, Byte cDevId, Byte cI2CReg, Byte[] pOutBuffer);

        [DllImport(LibName, EntryPoint = "I2CWrite")]
        public static extern Boolean I2CWrite(DHCOM_I2CEnum eI2CPort, DHCOM_I2CFREQMode eI2CFreq, Byte cDevId, Byte cI2CReg, Byte cValue);

        /// <summary>
        /// cBytes is the transfer length. I2CTest passes 4 with a four-byte array for both the read
        /// and the write.
        /// </summary>
        [DllImport(LibName, EntryPoint = "I2CReadMultipleBytes")]
        public static extern Boolean I2CReadMultipleBytes(DHCOM_I2CEnum eI2CPort, DHCOM_I2CFREQMode eI2CFreq, Byte cDevId, Byte cI2CReg, byte cBytes, Byte[] pOutBuffer);

        /// <summary>
        /// The buffer that holds the data to send is also named pOutBuffer here.
        /// </summary>
        [DllImport(LibName, EntryPoint = "I2CWriteMultipleBytes")]
        public static extern Boolean I2CWriteMultipleBytes(DHCOM_I2CEnum eI2CPort, DHCOM_I2CFREQMode eI2CFreq, Byte cDevId, Byte cI2CReg, byte cBytes, Byte[] pOutBuffer);

        /// <summary>
        /// SPITest uses the order SPIOpen, SPIConfigure, one or more SPIExchange calls, then
        /// SPIClose.
        /// </summary>
        [DllImport(LibName, EntryPoint = "SPIOpen")]
        public static extern Boolean SPIOpen(DHCOM_SPIEnum eSPIPort);

        [DllImport(LibName, EntryPoint = "SPIClose")]
        public static extern void SPIClose(DHCOM_SPIEnum eSPIPort);

        /// <summary>
        /// SPITest passes 1000000 as iSPIFreq with chip select 0. useDMA crosses as a single byte.
        /// </summary>
        [DllImport(LibName, EntryPoint = "SPIConfigure")]
        public static extern Boolean SPIConfigure(DHCOM_SPIEnum eSPIPort, DHCOM_SPIModeEnum eSPIMode, UInt32 iSPIFreq, [MarshalAs(UnmanagedType.U1)] Boolean useDMA);

        /// <summary>
        /// Data is carried in 64-bit words, and iBitCount gives the number of bits to exchange.
        /// SPITest passes 24 and 56 with three-element arrays for both directions.
        /// </summary>
        [DllImport(LibName, EntryPoint = "SPIExchange")]
        public static extern Boolean SPIExchange(DHCOM_SPIEnum eSPIPort, int iBitCount, UInt64[] pOutBuffer, UInt64[] pInBuffer);

        /// <summary>
        /// CANTest opens the port in standard mode and then passes the mode again to
        /// CANConfigureMode.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CANOpen")]
        public static extern Boolean CANOpen(DHCOM_CANEnum eCANPort, DHCOM_CANModeEnum eCANMode);

        [DllImport(LibName, EntryPoint = "CANClose")]
        public static extern void CANClose(DHCOM_CANEnum eCANPort);

        /// <summary>
        /// The optional parameters are filled in at the call site, so any argument left out is sent
        /// as 0 or false.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CANConfigureMode")]
        public static extern Boolean CANConfigureMode(DHCOM_CANEnum eCANPort,
                                            DHCOM_CANModeEnum eCANMode,
                                            UInt32 lCANFreq = 0,
                                            [MarshalAs(UnmanagedType.U1)] Boolean bCANTLPrio = false,
                                            [MarshalAs(UnmanagedType.U1)] Boolean bCANLoopback = false);

        /// <summary>
        /// The prescaler is 32-bit. The segment lengths and resync jump width are each a single
        /// byte.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CANConfigureTiming")]
        public static extern Boolean CANConfigureTiming(DHCOM_CANEnum eCANPort,
                                                        UInt32 lPrescaler, Byte cPropSeg,
                                                        Byte cPhase1Seg, Byte cPhase2Seg, Byte RJW);

        /// <summary>
        /// The ID and mask are ints. The format and remote flags cross as single bytes.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CANConfigureFilter")]
        public static extern Boolean CANConfigureFilter(DHCOM_CANEnum eCANPort, int iFilterID,
                                                        int iFilterIDMask,
                                                        [MarshalAs(UnmanagedType.U1)] Boolean bFilterFormat,
                                                        [MarshalAs(UnmanagedType.U1)] Boolean bFilterRemote);

        [DllImport(LibName, EntryPoint = "CANResetFilter")]
        public static extern Boolean CANResetFilter(DHCOM_CANEnum eCANPort);

        /// <summary>
        /// bReadWrite tells the two message objects apart. CANTest configures one with false and
        /// one with true, both with ID 0, priority 0 and timeout 4000.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CANConfigureMessage")]
        public static extern Boolean CANConfigureMessage(DHCOM_CANEnum eCANPort,
                                                       DHCOM_CANFrameEnum eCANFrame,
                                                       int iCANMsgID,
                                                       Byte cCANMsgPrio,
                                                       UInt32 lCANMsgTimeout,
                                                       [MarshalAs(UnmanagedType.U1)] Boolean bReadWrite);

        /// <summary>
        /// Every parameter except the port and bReadWrite is passed by reference, so the call can
        /// return values through the caller's variables. bReadWrite is the same flag that
        /// CANConfigureMessage takes.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CANGetMessageParameter")]
        public static extern Boolean CANGetMessageParameter(DHCOM_CANEnum eCANPort,
                                                       ref int iCANMsgID,
                                                       ref int iCANMsgLength,
                                                       ref int iCANFrame,
                                                       ref Byte cCANMsgPrio,
                                                       ref UInt32 lCANMsgTimeout,
                                                       ref int iTXAbort,
                                                       [MarshalAs(UnmanagedType.U1)] Boolean bReadWrite);

        /// <summary>
        /// iDataLength is the byte count for the buffer, and iResult comes back through a
        /// reference. CANTest uses 8 with an eight-byte array.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CANRead")]
        public static extern Boolean CANRead(DHCOM_CANEnum eCANPort, Byte[] pInBuffer, int iDataLength, ref int iResult);

        /// <summary>
        /// Same shape as CANRead. The caller's buffer supplies the bytes to send.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CANWrite")]
        public static extern Boolean CANWrite(DHCOM_CANEnum eCANPort, Byte[] pOutBuffer, int iDataLength, ref int iResult);


        /// <summary>
        /// cRegSize gives the access width, and the value comes back as an int.
        /// </summary>
        [DllImport(LibName, EntryPoint = "ReadPhysicalAddress")]
        public static extern int ReadPhysicalAddress(int iPhyAddr, Byte cRegSize);

        /// <summary>
        /// bReadBack defaults to false when the caller leaves it out.
        /// </summary>
        [DllImport(LibName, EntryPoint = "WritePhysicalAddress")]
        public static extern int WritePhysicalAddress(int iPhyAddr, Byte cRegSize, int iValue,
                                           [MarshalAs(UnmanagedType.U1)] Boolean bReadBack = false);


        /// <summary>
        /// iLevel is passed through unchanged.
        /// </summary>
        [DllImport(LibName, EntryPoint = "SetBacklightLevel")]
        public static extern Boolean SetBacklightLevel(int iLevel);

        /// <summary>
        /// The timeout is an int, and the enable flag crosses as a single byte.
        /// </summary>
        [DllImport(LibName, EntryPoint = "SetBacklightSuspend")]
        public static extern Boolean SetBacklightSuspend(int Timeout,
                                                [MarshalAs(UnmanagedType.U1)] Boolean bEnable);


        /// <summary>
        /// Neither touch call takes arguments. Each reports success as a Boolean.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CalibrateTouch")]
        public static extern Boolean CalibrateTouch();

        [DllImport(LibName, EntryPoint = "ClearTouchCalibrationData")]
        public static extern Boolean ClearTouchCalibrationData();


        /// <summary>
        /// SoftReset and SaveRegistry return void, so the caller gets no result from either.
        /// </summary>
        [DllImport(LibName, EntryPoint = "SoftReset")]
        public static extern void SoftReset();

        [DllImport(LibName, EntryPoint = "SaveRegistry")]
        public static extern void SaveRegistry();


        /// <summary>
        /// Both backup calls take no arguments and return a Boolean result.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CreateRegistryBackup")]
        public static extern Boolean CreateRegistryBackup();

        [DllImport(LibName, EntryPoint = "RestoreRegistryBackup")]
        public static extern Boolean RestoreRegistryBackup();
    }
}
