/*
 * Stand-in for DHHalLib.dll, the DHCOM board's native hardware library,
 * for running the C# wrapper (src/Wrapper/DHHalLib.cs) without a board.
 * Not the board's code: a plain model of it written from the wrapper's
 * declarations. Each I2C bus holds a 256 byte register file per device,
 * both SPI ports are wired MISO to MOSI, the CAN bus has one more node that
 * sends every data frame back, and pushing the button is GPIOSetPin on an
 * armed input, which signals the interrupt's event through coredll's SetEvent.
 */
#include <stdint.h>
#include <string.h>

#define TRUE 1
#define FALSE 0

#define GPIO_COUNT 33   /* DHCOM_GPIO_A (1) to DHCOM_GPIO_UART5_RTS */
#define I2C_BUSES 4
#define SPI_PORTS 2
#define DHCOM_CAN1 1
#define PHYS_WORDS 64

enum { INTR_LOW_LEV, INTR_HIGH_LEV, INTR_RISE_EDGE, INTR_FALL_EDGE, INTR_BOTH_EDGE, INTR_NONE };

int SetEvent(void *hEvent);

struct can_message
{
    int frame, id, prio;
    uint32_t timeout;
    int length;
    uint8_t data[8];
};

/* Everything that SoftReset puts back into its power-on state (all zero). */
static struct
{
    struct { uint8_t output, level, armed; int isr; void *event; } gpio[GPIO_COUNT + 1];
    uint8_t i2c[I2C_BUSES][128][256];
    uint8_t spi_open[SPI_PORTS];
    struct
    {
        uint8_t open, tl_prio, loopback, filter_format, filter_remote, pending;
        int mode, filter_id, filter_mask;
        uint32_t freq, prescaler;
        uint8_t prop_seg, phase1_seg, phase2_seg, rjw;
        struct can_message tx, rx;
    } can;
    struct { int addr; uint32_t value; } phys[PHYS_WORDS];
    int phys_used;
    int backlight_level, backlight_timeout;
    uint8_t backlight_suspend;
} board;

static int registry_backup;

uint32_t DHHalLibGetVersion(void) { return 0x00010000; }
uint32_t WinCEImageGetVersion(void) { return 0x00060000; }
uint32_t BSPGetVersion(void) { return 0x00010002; }

static int gpio_valid(int eGpio)
{
    return eGpio >= 1 && eGpio <= GPIO_COUNT;
}

int GPIOSetDirection(int eGpio, uint8_t bInOut, uint8_t bDefaultState)
{
    if (!gpio_valid(eGpio))
        return FALSE;
    board.gpio[eGpio].output = !bInOut;
    if (!bInOut)
        board.gpio[eGpio].level = bDefaultState != 0;
    return TRUE;
}

void GPIOSetPin(int eGpio, uint8_t bState)
{
    int old, now, isr, fire;

    if (!gpio_valid(eGpio))
        return;
    old = board.gpio[eGpio].level;
    now = bState != 0;
    board.gpio[eGpio].level = now;
    if (old == now || board.gpio[eGpio].output || !board.gpio[eGpio].armed)
        return;
    isr = board.gpio[eGpio].isr;
    fire = isr == INTR_BOTH_EDGE
        || (now && (isr == INTR_RISE_EDGE || isr == INTR_HIGH_LEV))
        || (!now && (isr == INTR_FALL_EDGE || isr == INTR_LOW_LEV));
    if (fire)
        SetEvent(board.gpio[eGpio].event);
}

int GPIOGetPin(int eGpio)
{
    return gpio_valid(eGpio) && board.gpio[eGpio].level;
}

int GPIOSetInterrupt(int eGpio, int eISRType, void *hEvent)
{
    if (!gpio_valid(eGpio) || eISRType < INTR_LOW_LEV || eISRType > INTR_NONE)
        return FALSE;
    board.gpio[eGpio].armed = TRUE;
    board.gpio[eGpio].isr = eISRType;
    board.gpio[eGpio].event = hEvent;
    return TRUE;
}

int GPIOClearInterrupt(int eGpio)
{
    if (!gpio_valid(eGpio))
        return FALSE;
    board.gpio[eGpio].armed = FALSE;
    board.gpio[eGpio].event = NULL;
    return TRUE;
}

/* Points at the 256 registers of device cDevId, or NULL for an undefined bus, frequency or address. */
static uint8_t *i2c_device(int eI2CPort, int eI2CFreq, uint8_t cDevId)
{
    if (eI2CPort < 0 || eI2CPort >= I2C_BUSES || eI2CFreq < 0 || eI2CFreq > 5 || cDevId > 127)
        return NULL;
    return board.i2c[eI2CPort][cDevId];
}

int I2COpen(int eI2CPort, int eI2CFreq)
{
    return i2c_device(eI2CPort, eI2CFreq, 0) != NULL;
}

void I2CClose(int eI2CPort)
{
}

int I2CWriteMultipleBytes(int eI2CPort, int eI2CFreq, uint8_t cDevId, uint8_t cI2CReg, uint8_t cBytes, uint8_t *pOutBuffer)
{
    uint8_t *regs = i2c_device(eI2CPort, eI2CFreq, cDevId);
    int i;

    if (regs == NULL)
        return FALSE;
    for (i = 0; i < cBytes; i++)
        regs[(uint8_t)(cI2CReg + i)] = pOutBuffer[i];
    return TRUE;
}

int I2CReadMultipleBytes(int eI2CPort, int eI2CFreq, uint8_t cDevId, uint8_t cI2CReg, uint8_t cBytes, uint8_t *pOutBuffer)
{
    uint8_t *regs = i2c_device(eI2CPort, eI2CFreq, cDevId);
    int i;

    if (regs == NULL)
        return FALSE;
    for (i = 0; i < cBytes; i++)
        pOutBuffer[i] = regs[(uint8_t)(cI2CReg + i)];
    return TRUE;
}

int I2CWrite(int eI2CPort, int eI2CFreq, uint8_t cDevId, uint8_t cI2CReg, uint8_t cValue)
{
    return I2CWriteMultipleBytes(eI2CPort, eI2CFreq, cDevId, cI2CReg, 1, &cValue);
}

int I2CRead(int eI2CPort, int eI2CFreq, uint8_t cDevId, uint8_t cI2CReg, uint8_t *pOutBuffer)
{
    return I2CReadMultipleBytes(eI2CPort, eI2CFreq, cDevId, cI2CReg, 1, pOutBuffer);
}

static int spi_valid(int eSPIPort)
{
    return eSPIPort >= 0 && eSPIPort < SPI_PORTS;
}

int SPIOpen(int eSPIPort)
{
    if (!spi_valid(eSPIPort))
        return FALSE;
    board.spi_open[eSPIPort] = TRUE;
    return TRUE;
}

void SPIClose(int eSPIPort)
{
    if (spi_valid(eSPIPort))
        board.spi_open[eSPIPort] = FALSE;
}

int SPIConfigure(int eSPIPort, int eSPIMode, uint32_t iSPIFreq, uint8_t useDMA)
{
    return spi_valid(eSPIPort) && board.spi_open[eSPIPort];
}

/* MISO is wired to MOSI: every bit clocked out comes back in, 32 bits a word. */
int SPIExchange(int eSPIPort, int iBitCount, uint64_t *pOutBuffer, uint64_t *pInBuffer)
{
    int word, bits;

    if (!spi_valid(eSPIPort) || !board.spi_open[eSPIPort])
        return FALSE;
    for (word = 0; iBitCount > 0; word++, iBitCount -= bits)
    {
        bits = iBitCount < 32 ? iBitCount : 32;
        pInBuffer[word] = pOutBuffer[word] & ((1ULL << bits) - 1);
    }
    return TRUE;
}

static int can_open(int eCANPort)
{
    return eCANPort == DHCOM_CAN1 && board.can.open;
}

int CANOpen(int eCANPort, int eCANMode)
{
    if (eCANPort != DHCOM_CAN1)
        return FALSE;
    board.can.open = TRUE;
    board.can.mode = eCANMode;
    return TRUE;
}

void CANClose(int eCANPort)
{
    if (eCANPort == DHCOM_CAN1)
        board.can.open = FALSE;
}

int CANConfigureMode(int eCANPort, int eCANMode, uint32_t lCANFreq, uint8_t bCANTLPrio, uint8_t bCANLoopback)
{
    if (!can_open(eCANPort))
        return FALSE;
    board.can.mode = eCANMode;
    board.can.freq = lCANFreq;
    board.can.tl_prio = bCANTLPrio;
    board.can.loopback = bCANLoopback;
    return TRUE;
}

int CANConfigureTiming(int eCANPort, uint32_t lPrescaler, uint8_t cPropSeg, uint8_t cPhase1Seg, uint8_t cPhase2Seg, uint8_t RJW)
{
    if (!can_open(eCANPort))
        return FALSE;
    board.can.prescaler = lPrescaler;
    board.can.prop_seg = cPropSeg;
    board.can.phase1_seg = cPhase1Seg;
    board.can.phase2_seg = cPhase2Seg;
    board.can.rjw = RJW;
    return TRUE;
}

int CANConfigureFilter(int eCANPort, int iFilterID, int iFilterIDMask, uint8_t bFilterFormat, uint8_t bFilterRemote)
{
    if (!can_open(eCANPort))
        return FALSE;
    board.can.filter_id = iFilterID;
    board.can.filter_mask = iFilterIDMask;
    board.can.filter_format = bFilterFormat;
    board.can.filter_remote = bFilterRemote;
    return TRUE;
}

int CANResetFilter(int eCANPort)
{
    return CANConfigureFilter(eCANPort, 0, 0, FALSE, FALSE);
}

int CANConfigureMessage(int eCANPort, int eCANFrame, int iCANMsgID, uint8_t cCANMsgPrio, uint32_t lCANMsgTimeout, uint8_t bReadWrite)
{
    struct can_message *msg = bReadWrite ? &board.can.rx : &board.can.tx;

    if (!can_open(eCANPort))
        return FALSE;
    msg->frame = eCANFrame;
    msg->id = iCANMsgID;
    msg->prio = cCANMsgPrio;
    msg->timeout = lCANMsgTimeout;
    return TRUE;
}

int CANGetMessageParameter(int eCANPort, int *iCANMsgID, int *iCANMsgLength, int *iCANFrame, uint8_t *cCANMsgPrio,
                           uint32_t *lCANMsgTimeout, int *iTXAbort, uint8_t bReadWrite)
{
    struct can_message *msg = bReadWrite ? &board.can.rx : &board.can.tx;

    if (!can_open(eCANPort))
        return FALSE;
    *iCANMsgID = msg->id;
    *iCANMsgLength = msg->length;
    *iCANFrame = msg->frame;
    *cCANMsgPrio = (uint8_t)msg->prio;
    *lCANMsgTimeout = msg->timeout;
    *iTXAbort = 0;
    return TRUE;
}

/* The other node sends every data frame back; it waits in the receive message if it passes the filter. */
int CANWrite(int eCANPort, uint8_t *pOutBuffer, int iDataLength, int *iResult)
{
    int mask = board.can.filter_mask;

    *iResult = 0;
    if (!can_open(eCANPort) || iDataLength < 0 || iDataLength > 8)
        return FALSE;
    memcpy(board.can.tx.data, pOutBuffer, iDataLength);
    board.can.tx.length = iDataLength;
    *iResult = iDataLength;
    if (board.can.tx.frame == 0 && (board.can.tx.id & mask) == (board.can.filter_id & mask))
    {
        board.can.rx.length = iDataLength;
        memcpy(board.can.rx.data, pOutBuffer, iDataLength);
        board.can.pending = TRUE;
    }
    return TRUE;
}

int CANRead(int eCANPort, uint8_t *pInBuffer, int iDataLength, int *iResult)
{
    int n = board.can.rx.length < iDataLength ? board.can.rx.length : iDataLength;

    *iResult = 0;
    if (!can_open(eCANPort) || !board.can.pending || n < 0)
        return FALSE;
    memcpy(pInBuffer, board.can.rx.data, n);
    board.can.pending = FALSE;
    *iResult = n;
    return TRUE;
}

/* The stand-in's physical memory: a few words, found by address. */
static uint32_t reg_mask(uint8_t cRegSize)
{
    return cRegSize >= 32 ? 0xFFFFFFFFu : (1u << cRegSize) - 1;
}

int ReadPhysicalAddress(int iPhyAddr, uint8_t cRegSize)
{
    int i;

    for (i = 0; i < board.phys_used; i++)
        if (board.phys[i].addr == iPhyAddr)
            return (int)(board.phys[i].value & reg_mask(cRegSize));
    return 0;
}

int WritePhysicalAddress(int iPhyAddr, uint8_t cRegSize, int iValue, uint8_t bReadBack)
{
    int i;

    for (i = 0; i < board.phys_used && board.phys[i].addr != iPhyAddr; i++)
        ;
    if (i == PHYS_WORDS)
        return 0;
    if (i == board.phys_used)
        board.phys_used++;
    board.phys[i].addr = iPhyAddr;
    board.phys[i].value = (uint32_t)iValue & reg_mask(cRegSize);
    return (int)board.phys[i].value;
}

int SetBacklightLevel(int iLevel)
{
    board.backlight_level = iLevel;
    return TRUE;
}

int SetBacklightSuspend(int Timeout, uint8_t bEnable)
{
    board.backlight_timeout = Timeout;
    board.backlight_suspend = bEnable;
    return TRUE;
}

int CalibrateTouch(void)
{
    return TRUE;
}

int ClearTouchCalibrationData(void)
{
    return TRUE;
}

void SoftReset(void)
{
    memset(&board, 0, sizeof board);
}

void SaveRegistry(void)
{
}

int CreateRegistryBackup(void)
{
    registry_backup = TRUE;
    return TRUE;
}

int RestoreRegistryBackup(void)
{
    return registry_backup;
}
